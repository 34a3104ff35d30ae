/*
 * Stand-in for the MapNavKit sample unit that the sample tile Sample4Tile refers to; it holds
 * nothing.
 */
using UnityEngine;

public class Sample4Unit : MonoBehaviour
{
}
