/*
 * Keeps a fire's light in step with the climate's day and night. Start subscribes to the day and
 * night events and applies the current state at once, and OnDestroy unsubscribes. After 0.2 s,
 * during heavy rain, it hides the light's parent, then asks MainActivity to update the night fear
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireController : MonoBehaviour {

    public GameObject Fire_light;


    // Use this for initialization
    void Start()
    {
        MainActivity.getInstance().climate.OnDayAction += TurnOff;
        MainActivity.getInstance().climate.OnNightAction += TurnOn;

        if (MainActivity.getInstance().climate.b_day)
        {
            TurnOff();
        }
        else
        {
            TurnOn();
        }

        StartCoroutine(waitForHardRain());
    }

    void OnDestroy()
    {
        // Handlers are removed only while /Activities/MainActivity can still be found.
        if (GameObject.Find("/Activities/MainActivity"))
        {
            MainActivity.getInstance().climate.OnDayAction -= TurnOff;
            MainActivity.getInstance().climate.OnNightAction -= TurnOn;
        }
    }

    void TurnOff()
    {
        if (Fire_light != null)
        {
            Fire_light.SetActive(false);

        }

    }

    void TurnOn()
    {
        if (Fire_light != null)
        {
            Fire_light.SetActive(true);


        }
    }

    IEnumerator waitForHardRain()
    {
        yield return new WaitForSeconds(0.2f);
        if (MainActivity.getInstance().climate.rain_heavy.activeSelf && Fire_light != null)
        {
            // Hides the light's parent rather than the light, so the whole fire disappears in
            // heavy rain.
            Fire_light.transform.parent.gameObject.SetActive(false);
        }
        MainActivity.getInstance().UpdateNightAfraid();
    }

}
