/*
 * Clicking hides the door and adds link data from the node at node1 to the node at node2.
 */
using UnityEngine;

using MapNavKit;

public class Sample6Door : MonoBehaviour {

	public MapNavBase map;
	public Vector2 node1;
	public Vector2 node2;
		
	protected void OnMouseUpAsButton() {
		gameObject.SetActive(false);
			
		// Coordinates are truncated by the cast, so (2.7, 3) reads node (2, 3).
		MapNavNode _fromNode = map.NodeAt<MapNavNode>((int)node1.x, (int)node1.y);
		MapNavNode _toNode = map.NodeAt<MapNavNode>((int)node2.x, (int)node2.y);
	
		_fromNode.UpdateOrCreateLinkData(_toNode.idx, 0, map);
	}
}
