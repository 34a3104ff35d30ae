/*
 * Stand-in for the MapNavKit map base: a grid of nodes laid out in columns. Node idx sits at
 * column x = idx / mapVerticalSize and row y = idx % mapVerticalSize, so idx = x *
 * mapVerticalSize + y. Steps go between the four side neighbours only, and Distance counts such
 * steps (|dx| + |dy|). Path finds the cheapest walk with the caller's step cost.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MapNavKit
{
	public class MapNavBase : MonoBehaviour
	{
		/// <summary>True when the node may be listed.</summary>
		public delegate bool ValidationCallback(MapNavNode node);

		/// <summary>The cost of one step from fromNode to its neighbour toNode; 0 or less blocks the step.</summary>
		public delegate float NodeCostCallback(MapNavNode fromNode, MapNavNode toNode);

		public MapNavNode[] grid;
		public int mapHorizontalSize;
		public int mapVerticalSize;

		/// <summary>Called after the grid was made anew (created) or only moved.</summary>
		public virtual void OnGridChanged(bool created)
		{
		}

		/// <summary>Steps between the two nodes, going only to side neighbours.</summary>
		public int Distance(int idx1, int idx2)
		{
			int dx = idx1 / mapVerticalSize - idx2 / mapVerticalSize;
			int dy = idx1 % mapVerticalSize - idx2 % mapVerticalSize;
			return System.Math.Abs(dx) + System.Math.Abs(dy);
		}

		/// <summary>The node at column x, row y, or null outside the grid.</summary>
		public T NodeAt<T>(int x, int y) where T : MapNavNode
		{
			if (grid == null || x < 0 || y < 0 || x >= mapHorizontalSize || y >= mapVerticalSize) {
				return null;
			}
			return grid[x * mapVerticalSize + y] as T;
		}

		/// <summary>
		/// The nodes 1 to radius steps from node (node itself left out), valid ones only unless
		/// includeInvalid, and only those the callback (when given) accepts.
		/// </summary>
		public List<T> NodesAround<T>(MapNavNode node, int radius, bool includeInvalid, ValidationCallback callback) where T : MapNavNode
		{
			return NodesAt<T>(node, 1, radius, includeInvalid, callback);
		}

		/// <summary>
		/// The valid nodes whose distance from node is more than radius - width and at most
		/// radius, that the callback (when given) accepts.
		/// </summary>
		public List<T> NodesRing<T>(MapNavNode node, int radius, int width, ValidationCallback callback) where T : MapNavNode
		{
			return NodesAt<T>(node, System.Math.Max(1, radius - width + 1), radius, false, callback);
		}

		List<T> NodesAt<T>(MapNavNode node, int minDistance, int maxDistance, bool includeInvalid, ValidationCallback callback) where T : MapNavNode
		{
			List<T> result = new List<T>();
			if (node == null || grid == null) {
				return result;
			}
			for (int i = 0; i < grid.Length; i++) {
				MapNavNode other = grid[i];
				if (!other.isValid && !includeInvalid) {
					continue;
				}
				int d = Distance(node.idx, i);
				if (d < minDistance || d > maxDistance) {
					continue;
				}
				if (callback != null && !callback(other)) {
					continue;
				}
				T found = other as T;
				if (found != null) {
					result.Add(found);
				}
			}
			return result;
		}

		/// <summary>
		/// The cheapest walk from start to end over side neighbours, with each step's cost from
		/// the callback (1 each when none). The list leaves start out and ends with end; it is
		/// empty when either is null, they are the same node, or end cannot be reached. Invalid
		/// nodes are never stepped on.
		/// </summary>
		public List<T> Path<T>(T start, T end, NodeCostCallback callback) where T : MapNavNode
		{
			List<T> path = new List<T>();
			if (start == null || end == null || start == end || grid == null) {
				return path;
			}
			int count = grid.Length;
			float[] cost = new float[count];
			int[] previous = new int[count];
			bool[] done = new bool[count];
			for (int i = 0; i < count; i++) {
				cost[i] = float.PositiveInfinity;
				previous[i] = -1;
			}
			cost[start.idx] = 0f;
			int[] stepX = { 1, -1, 0, 0 };
			int[] stepY = { 0, 0, 1, -1 };
			while (true) {
				// Dijkstra: settle the cheapest node not settled yet (lowest idx on a tie).
				int current = -1;
				for (int i = 0; i < count; i++) {
					if (!done[i] && !float.IsPositiveInfinity(cost[i]) && (current < 0 || cost[i] < cost[current])) {
						current = i;
					}
				}
				if (current < 0 || current == end.idx) {
					break;
				}
				done[current] = true;
				int x = current / mapVerticalSize;
				int y = current % mapVerticalSize;
				for (int s = 0; s < 4; s++) {
					int nx = x + stepX[s];
					int ny = y + stepY[s];
					if (nx < 0 || ny < 0 || nx >= mapHorizontalSize || ny >= mapVerticalSize) {
						continue;
					}
					int next = nx * mapVerticalSize + ny;
					if (done[next] || !grid[next].isValid) {
						continue;
					}
					float step = callback != null ? callback(grid[current], grid[next]) : 1f;
					if (step <= 0f) {
						continue;
					}
					if (cost[current] + step < cost[next]) {
						cost[next] = cost[current] + step;
						previous[next] = current;
					}
				}
			}
			if (previous[end.idx] < 0) {
				return path;
			}
			for (int i = end.idx; i != start.idx; i = previous[i]) {
				path.Add((T)grid[i]);
			}
			path.Reverse();
			return path;
		}
	}
}
