/*
 * Turns on light-blue linear fog, which starts at 50 units and is full at 800 units, and sets a
 * grey ambient light.
 */
using UnityEngine;

public class AddFog : MonoBehaviour  
{
	// Use this for initialization
	void Start ()
	{
		RenderSettings.fog = true;
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogColor = new Color (0.745f, 0.988f, 1);
		RenderSettings.fogDensity = 0.005f;
		RenderSettings.fogStartDistance =50f;
		RenderSettings.fogEndDistance = 800f;
		RenderSettings.ambientLight = new Color(0.345f, 0.345f, 0.345f);
	}
}
