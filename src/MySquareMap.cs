/*
 * Builds one clickable tile object per valid grid cell and turns mouse clicks into a start tile,
 * an end tile or blocked tiles. Tiles are named after their grid index, so a raycast hit is parsed
 * back to its node and the same name finds the tile again when recolouring. Each handled click
 * resets old colours, recolours start, end and neighbour tiles through UpdateMarked, then rebuilds
 * the path markers. Blocked nodes live in invalidNodes and shape both the neighbour search and the
 * path cost.
 */
using UnityEngine;
using System.Collections.Generic;

using MapNavKit;

public class MySquareMap : MapNavSquare {

	public GameObject tileFab;
	public GameObject pathMarkerFab;
	
	MapNavNode selectedNode;
	MapNavNode altSelectedNode;
	
	/// <summary>
	/// Tiles coloured by UpdateMarked; ClearMarkedNodes turns exactly these back to white, while
	/// blocked tiles are coloured directly in Update and not listed here.
	/// </summary>
	List<GameObject> markedObjects = new List<GameObject>();
	List<MapNavNode> invalidNodes = new List<MapNavNode>();

	protected void Start() {
		FocusCamera();
	}

	public override void OnGridChanged(bool created) {
		Transform _container = gameObject.transform;
		if (created) {
			selectedNode = null;
			altSelectedNode = null;
			
			// Node references from the old grid are dropped so selection, blocked set and path all
			// start empty on the new grid.
			invalidNodes.Clear();
			ClearMarkedNodes();
			
			GeneratePath();
		
			// grid has been resized - remove existing gameObjects 
			for (int i = _container.childCount - 1; i >= 0; i--) {
				if (Application.isPlaying)
					Destroy(_container.GetChild(i).gameObject);
				else
					DestroyImmediate(_container.GetChild(i).gameObject);
			}
			
			// create a new gameObject for each valid grid cell
			for (int i = 0; i < grid.Length; i++) {
				if (!grid[i].isValid) {
					continue;
				}
				
				GameObject _tileObj = (GameObject)Instantiate(tileFab);
				// The name carries the grid index, e.g. grid[12] becomes "Tile 12", which Update
				// parses back and UpdateMarked finds by.
				_tileObj.name = "Tile " + i.ToString();
				_tileObj.transform.position = grid[i].position;
				
				_tileObj.transform.parent = _container;
			}
		} else {
			// just updating gameObjects - find children and re-position them
			
			for (int i = 0; i < grid.Length; i++) {
				if (!grid[i].isValid) {
					continue;
				}
				
				// Relies on a tile made by an earlier created pass under the same index.
				GameObject _tileObj = _container.Find("Tile " + i.ToString()).gameObject;
				_tileObj.transform.position = grid[i].position;
			}
		}
		
		if (Application.isPlaying)
			FocusCamera();
	}
	
	void FocusCamera() {
		Vector3 targetPos = Vector3.zero;
		
		int horizontalCenter = mapHorizontalSize / 2;
		int verticalCenter = mapVerticalSize / 2;
		MapNavNode node = NodeAt<MapNavNode>(horizontalCenter, verticalCenter);
		if (node != null)
			targetPos = node.position;
		
		Camera.main.GetComponent<CameraController>().Refocus(targetPos);
	}
	
	public void UpdateNeighbours() {
		UpdateMarked();
	}

	protected void Update() {
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
			// A non-zero hotControl means an IMGUI control owns the mouse, so the click is left to
			// the GUI.
			if (GUIUtility.hotControl != 0)
				return;
			
			Ray _ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit _hitInfo;
			if (Physics.Raycast(_ray, out _hitInfo)) {
				GameObject _tileObj = _hitInfo.collider.gameObject;
				string _tileName = _tileObj.name.Replace("Tile ", string.Empty);
	
				int _nodeIdx = -1;
				// Hit objects whose name does not reduce to a number are ignored.
				if (int.TryParse(_tileName, out _nodeIdx)) {
					ClearMarkedNodes();
					
					// invalidate node?
					if (SampleGUI.Instance.markInvalids) {
						// In block mode a click toggles the tile between blocked (black) and free
						// (white). A blocked tile is no longer the start or the end.
						if (invalidNodes.Contains(grid[_nodeIdx])) {
							invalidNodes.Remove(grid[_nodeIdx]);
							_tileObj.GetComponent<Renderer>().material.color = Color.white;
						} else {
							if (grid[_nodeIdx] == selectedNode) selectedNode = null;
							if (grid[_nodeIdx] == altSelectedNode) altSelectedNode = null;
							invalidNodes.Add(grid[_nodeIdx]);
							_tileObj.GetComponent<Renderer>().material.color = Color.black;
						}
					} else {
						// mark node - not if it's invalidated
						if (!invalidNodes.Contains(grid[_nodeIdx])) {
							
							// left click set selected - right click sets alt selected
							if (Input.GetMouseButtonDown(1)) {
								// Start and end never share a node: right-clicking the green start
								// tile leaves the end unchanged, and left-clicking the yellow end
								// tile leaves the start unchanged.
								if (grid[_nodeIdx] != selectedNode) {
									altSelectedNode = grid[_nodeIdx];
								}
							} else {
								if (grid[_nodeIdx] != altSelectedNode) {
									selectedNode = grid[_nodeIdx];
								}
							}
						}
					}
					
					// Colours and path are rebuilt after every parsed click, block toggles
					// included, so both follow the new blocked set.
					UpdateMarked();
					
					GeneratePath();
				}
			}
		}
	}
	
	void ClearMarkedNodes() {
		for (int i = 0; i < markedObjects.Count; i++) {
			markedObjects[i].GetComponent<Renderer>().material.color = Color.white;
		}
		markedObjects.Clear();
	}
	
	void UpdateMarked() {
		ClearMarkedNodes();
		
		MarkNeighbours();
						
		// Start and end colours are set after the neighbours, so they win on a tile that is both.
		if (selectedNode != null) {
			GameObject _tileObj = transform.Find("Tile " + selectedNode.idx.ToString()).gameObject;
			_tileObj.GetComponent<Renderer>().material.color = Color.green;
			
			markedObjects.Add(_tileObj);
		}
		
		if (altSelectedNode != null) {
			GameObject _tileObj = transform.Find("Tile " + altSelectedNode.idx.ToString()).gameObject;
			_tileObj.GetComponent<Renderer>().material.color = Color.yellow;
			
			markedObjects.Add(_tileObj);
		}
		
		if (selectedNode != null && altSelectedNode != null) {
			SampleGUI.Instance.distance = Distance(selectedNode.idx, altSelectedNode.idx).ToString();
		} else {
			SampleGUI.Instance.distance = "0";
		}
	}
	
	void MarkNeighbours() {
		if (selectedNode == null)
			return;
		
		// mark neighbour nodes surrounding selected node
		int _searchRadius = 0;
		
		// Radius text that is not a positive integer marks no neighbours.
		if (int.TryParse(SampleGUI.Instance.selRadius, out _searchRadius) && _searchRadius > 0) {
			List<MapNavNode> _neighbourNodes;
			
			if (SampleGUI.Instance.neighbourRing) {
				// Ring mode passes the radius plus one, area mode the radius itself.
				_neighbourNodes = NodesRing<MapNavNode>(selectedNode, _searchRadius + 1, 1, OnValidateNode); 
			} else {
				_neighbourNodes = NodesAround<MapNavNode>(selectedNode, _searchRadius, false, OnValidateNode);
			}
			
			if (_neighbourNodes != null) {
				for (int i = 0; i < _neighbourNodes.Count; i++) {
					GameObject _neighbourObj = transform.Find("Tile " + _neighbourNodes[i].idx.ToString()).gameObject;
					_neighbourObj.GetComponent<Renderer>().material.color = Color.cyan;
					
					markedObjects.Add(_neighbourObj);
				}
			}  
		}
	}
	
	bool OnValidateNode(MapNavNode node) {
		return !invalidNodes.Contains(node);
	}
	
	void GeneratePath() {
		// destory existing markers
		GameObject _markerContainer = GameObject.Find("PathMarkers");
		// The marker container is created on first use and found by name afterwards.
		if (_markerContainer == null) {
			_markerContainer = new GameObject("PathMarkers");
		}
		for (int i = _markerContainer.transform.childCount - 1; i >= 0; i--) {
			GameObject.Destroy(_markerContainer.transform.GetChild(i).gameObject);
		}
		
		List<MapNavNode> _path = Path<MapNavNode>(selectedNode, altSelectedNode, OnNodeCostCallback);
		for (int i = 0; i < _path.Count; i++) {
			GameObject _pathMarker = (GameObject)GameObject.Instantiate(pathMarkerFab, _path[i].position, Quaternion.identity);
			_pathMarker.transform.parent = _markerContainer.transform;
		}
	}
	
	/// <summary>
	/// Blocked status is checked by node identity against invalidNodes, giving 0 for a blocked
	/// target and 1 otherwise.
	/// </summary>
	float OnNodeCostCallback(MapNavNode fromNode, MapNavNode toNode) {
		return invalidNodes.Contains(toNode) ? 0.0f : 1.0f;
	}
}
