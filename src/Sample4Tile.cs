/*
 * Map node carrying a unit, its scene tile object and a name.
 */
using UnityEngine;

using MapNavKit;

public class Sample4Tile : MapNavNode {

	public Sample4Unit unit;
	public GameObject tileObj;
	public string tileName = string.Empty;	// Forest, Meadow, etc
}
