/*
 * Stand-in for the MapNavKit sample screen that the sample map script MySquareMap reads: the
 * block-tiles switch (a button on it), the ring switch, the neighbour radius text, and the
 * distance it shows.
 */
using UnityEngine;

public class SampleGUI : MonoBehaviour
{
	public static SampleGUI Instance;

	public bool markInvalids;
	public bool neighbourRing;
	public string selRadius = "0";
	public string distance = "0";

	void Awake()
	{
		Instance = this;
	}

	// the block-tiles switch, a button that turns it on and off
	void OnGUI()
	{
		if (GUI.Button(new Rect(10, 10, 120, 20), "Block tiles"))
			markInvalids = !markInvalids;
	}
}
