/*
 * Stand-in for the MapNavKit node link: a value that a node keeps toward one other node. The game
 * reads data as 0 (open) or 1 (blocked) in its path cost.
 */
namespace MapNavKit
{
	public class MapNavNodeLink
	{
		public int data;

		// The index of the node this link points to.
		internal int nodeIdx;
	}
}
