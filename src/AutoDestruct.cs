/*
 * Destroys its GameObject after destroy_time seconds: lifetimes over 5 s double any BoxCollider's
 * size 3 s in, and shorter ones can first spawn a "Death_explosion" copy at the object's position.
 */
using System.Collections;
using UnityEngine;

public class AutoDestruct : MonoBehaviour
{
	public float destroy_time = 1f;

	public bool b_explosion = false;

	private Vector3 box_collider_scale;

	private void Start()
	{
		StartCoroutine(AutoDestruction());
		if (GetComponent<BoxCollider>())
		{
			// Cached at start so the later doubling works from the original size, e.g. 1x1x1
			// becomes 2x2x2.
			box_collider_scale = GetComponent<BoxCollider>().size;
		}
	}

	private IEnumerator AutoDestruction()
	{
		// Long lifetimes never explode; e.g. destroy_time 8 waits 3 s, grows the collider, then
		// waits the remaining 5 s.
		if (destroy_time > 5f)
		{
			yield return new WaitForSeconds(3f);
			if (GetComponent<BoxCollider>())
			{
				GetComponent<BoxCollider>().size = 2f * box_collider_scale;
			}
			yield return new WaitForSeconds(destroy_time - 3f);
			Object.Destroy(base.gameObject);
			yield break;
		}
		yield return new WaitForSeconds(destroy_time);
		if (b_explosion)
		{
			GameObject explosion = Object.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Death_explosion"));
			explosion.transform.position = base.transform.position;
			// Points the explosion's up axis away from the world origin.
			explosion.transform.up = base.transform.position.normalized;
			explosion.transform.SetParent(base.transform.parent);
		}
		Object.Destroy(base.gameObject);
	}
}
