/*
 * Stand-in for the MapNavKit square map: builds the grid from the caller's tile objects.
 */
using UnityEngine;

namespace MapNavKit
{
	public class MapNavSquare : MapNavBase
	{
		/// <summary>
		/// Makes a size x size grid with one node per tile: node i takes tiles[i]'s place (relative
		/// to this map object) and height, and is invalid where tiles[i] is null. Then calls
		/// OnGridChanged(true).
		/// </summary>
		public void CreateGrid(GameObject[] tiles, int size)
		{
			mapHorizontalSize = size;
			mapVerticalSize = size;
			grid = new MapNavNode[size * size];
			for (int i = 0; i < grid.Length; i++) {
				MapNavNode node = new MapNavNode();
				node.idx = i;
				node.map = this;
				node.isValid = i < tiles.Length && tiles[i] != null;
				if (node.isValid) {
					node.localPosition = tiles[i].transform.position - transform.position;
				}
				grid[i] = node;
			}
			OnGridChanged(true);
		}
	}
}
