/*
 * Stand-in for the MapNavKit grid node: one cell of a map's grid with its index, place, height
 * and the link data it holds toward other nodes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MapNavKit
{
	public class MapNavNode
	{
		/// <summary>Index in the map's grid.</summary>
		public int idx;
		/// <summary>False where the map has no tile; such nodes are never walked.</summary>
		public bool isValid = true;
		/// <summary>Place relative to the map object.</summary>
		public Vector3 localPosition;
		/// <summary>Links toward other nodes, one per target index; null when there are none.</summary>
		public List<MapNavNodeLink> linkData;

		internal MapNavBase map;

		/// <summary>World place: the map object's position plus localPosition.</summary>
		public Vector3 position {
			get {
				if (map == null) {
					return localPosition;
				}
				return map.transform.position + localPosition;
			}
		}

		/// <summary>
		/// The node's height in whole steps, kept as the y of localPosition, so changing either
		/// one changes both.
		/// </summary>
		public int h {
			get { return (int)System.Math.Round(localPosition.y); }
			set { localPosition = new Vector3(localPosition.x, value, localPosition.z); }
		}

		/// <summary>The link toward the node at nodeIdx, or null when there is none.</summary>
		public MapNavNodeLink GetLinkData(int nodeIdx)
		{
			if (linkData == null) {
				return null;
			}
			foreach (MapNavNodeLink link in linkData) {
				if (link.nodeIdx == nodeIdx) {
					return link;
				}
			}
			return null;
		}

		/// <summary>
		/// Sets the data of this node's link toward nodeIdx, making the link when there is none.
		/// Links go one way: the other node's links are left alone. map is the node's own map, as
		/// callers pass it; nothing more is needed from it here.
		/// </summary>
		public void UpdateOrCreateLinkData(int nodeIdx, int data, MapNavBase map)
		{
			MapNavNodeLink link = GetLinkData(nodeIdx);
			if (link == null) {
				link = new MapNavNodeLink();
				link.nodeIdx = nodeIdx;
				if (linkData == null) {
					linkData = new List<MapNavNodeLink>();
				}
				linkData.Add(link);
			}
			link.data = data;
		}
	}
}
