/*
 * Stand-in for the MapNavKit sample screen that the sample map script MySquareMap reads: the
 * block-tiles switch (a button on it), the neighbour radius (buttons "Radius 0" to "Radius 3") and
 * ring switch (button "Ring"), which redraw the map's neighbour marking (its UpdateNeighbours),
 * and the distance it shows.
 */
using UnityEngine;
using MapNavKit;

public class SampleGUI : MonoBehaviour
{
	public static SampleGUI Instance;

	public MapNavSquare map;
	public bool markInvalids;
	public bool neighbourRing;
	public string selRadius = "0";
	public string distance = "0";

	void Awake()
	{
		Instance = this;
	}

	// the block-tiles switch, a button that turns it on and off; the radius and ring buttons
	void OnGUI()
	{
		if (GUI.Button(new Rect(10, 10, 120, 20), "Block tiles"))
			markInvalids = !markInvalids;
		for (int r = 0; r <= 3; r++)
			if (GUI.Button(new Rect(10 + 60 * r, 40, 60, 20), "Radius " + r)) {
				selRadius = r.ToString();
				Player.Call(map, "UpdateNeighbours", null);
			}
		if (GUI.Button(new Rect(10, 70, 120, 20), "Ring")) {
			neighbourRing = !neighbourRing;
			Player.Call(map, "UpdateNeighbours", null);
		}
	}
}
