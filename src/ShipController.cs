/*
 * sail stops ship_animation and starts a coroutine that waits frame by frame until the scenario
 * manager's b_sail flag is true, then shifts the ship's local position once by translate_vector.
 */
using UnityEngine;
using System.Collections;

public class ShipController : MonoBehaviour
{
    public Animation ship_animation;
    public Vector3 translate_vector;

    public ShipController()
    {
    }

    public void sail()
    {
        this.ship_animation.Stop();
        base.StartCoroutine(this.sailAnimation());
    }

    private IEnumerator sailAnimation()
    {
        while (!MainActivity.getInstance().scenario_manager.b_sail)
        {
            yield return new WaitForEndOfFrame();
        }
        this.transform.localPosition += this.translate_vector;
        yield return new WaitForFixedUpdate();
    }
}
