/*
 * On start, hides the orb and points the tutorial arrow three units above the portal while the
 * first portal, or in cell 11 the north portal, is not enabled.
 */
using UnityEngine;

public class PortalController : MonoBehaviour
{
	public GameObject orbe;

	void Start ()
	{
		if (AppPlayerPrefs.getValue ("first_portal_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "0" ||
		    (MainActivity.getInstance ().scenario_manager.current_cell == 11 && AppPlayerPrefs.getValue ("north_portal_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "0")) {
			orbe.SetActive (false);
			MainActivity.getInstance ().ShowTutoArrow (transform.position + new Vector3 (0, 3));
		} else {
			orbe.SetActive (true);
		}
	}
}
