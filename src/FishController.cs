/*
 * Resets a fish each time it is enabled, giving its approach animation a random speed between 0.5
 * and 2, and fishEnable toggles the caught flag and the alert together.
 */
using UnityEngine;

public class FishController : MonoBehaviour {

	public GameObject fish_alert;

	public bool b_caught;

	public Animation anim;

	// Use this for initialization
	void OnEnable () {
		fish_alert.SetActive(false);
		b_caught = false;
		anim.Rewind();
		anim["fish_aprox"].speed = Random.Range(0.5f, 2f);
		
	}

	public void fishEnable()
	{
		b_caught = !b_caught;
        fish_alert.SetActive(b_caught);
	}
	
}
