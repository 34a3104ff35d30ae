/*
 * Keeps a screen-space icon over its location's icon_position by projecting it through cam each
 * LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationIconController : MonoBehaviour {

	public LocationController location_controller;

	public Image icon;

	public Camera cam;

	void LateUpdate()
	{
		if (location_controller != null)
		{
			transform.position = cam.WorldToScreenPoint(location_controller.icon_position.position);
		}
	}
}
