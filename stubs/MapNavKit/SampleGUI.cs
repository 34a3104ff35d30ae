/*
 * Stand-in for the MapNavKit sample screen that the sample map script MySquareMap reads: the
 * block-tiles switch, the ring switch, the neighbour radius text, and the distance it shows.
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
}
