/*
 * Registers each child of the scene object "/Templates" by name and hides it in Awake, so other
 * code can instantiate copies by name. getTemplateGObyName briefly reactivates the requested
 * template and hides it again at the end of the frame. The single instance is created on first
 * access and registered with ActivityManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TemplatesActivity : Activity
{
    protected static TemplatesActivity _instance;

    Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();

    #region INIT & FINISH

    public static TemplatesActivity getInstance()
    {
        if (_instance == null)
        {
            // The first call creates its own GameObject, and Awake then runs during AddComponent.
            _instance = new GameObject("TemplatesActivity").gameObject.AddComponent<TemplatesActivity>();
            ActivityManager.getInstance().register(_instance);
            Activity.moveToActivitiesGroup(_instance);
            ActivityManager.getInstance().addActivityToExceptionList(_instance);
        }

        return _instance;
    }

    public override bool init()
    {
        if(_state != Activity.State.OPENED && _state != Activity.State.OPENING)
        {
            setState = Activity.State.OPENED;
        }

        return true;
    }

    public override bool finish()
    {
        if (_state != Activity.State.CLOSED && _state != Activity.State.CLOSING)
        {
            setState = Activity.State.CLOSED;
        }
        return true;
    }


    #endregion

    public GameObject getTemplateGObyName(string GO_name)
    {
        // An unknown name throws KeyNotFoundException from the dictionary.
        templates [GO_name].SetActive (true);
        StartCoroutine (disableGO (templates [GO_name]));
        return templates [GO_name];
    }

    IEnumerator disableGO(GameObject _GO)
    {
        yield return new WaitForEndOfFrame ();

        if(_GO!=null)
            _GO.SetActive (false);
    }

	// Use this for initialization
	void Awake () {
        Transform group;

        group = GameObject.Find("/Templates").transform;

        foreach (Transform ch in group)
        {
            // Children with the same name make Dictionary.Add throw.
            templates.Add(ch.name, ch.gameObject);
            ch.gameObject.SetActive(false);
        }
    }
}
