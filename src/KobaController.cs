/*
 * Picks at start how this location looks from saved quest progress. When current_quest_71 is above
 * 2 it becomes a tomb; otherwise smoke shows only once current_quest_82 reaches 2.
 */
using UnityEngine;



public class KobaController : MonoBehaviour
{
    public GameObject icon_position;
    public GameObject smoke;

    void Start()
    {
        if (int.Parse(AppPlayerPrefs.getValue("current_quest_71", AppPlayerPrefs.PARAM_TYPE.INT)) > 2)
        {
            disableKoba();
        }
        else if (int.Parse(AppPlayerPrefs.getValue("current_quest_82", AppPlayerPrefs.PARAM_TYPE.INT)) < 2){
            smoke.SetActive(false);
        } else
        {
            smoke.SetActive(true);
        }
    }

    public void disableKoba()
    {
        GetComponent<LocationController>().type = LocationController.Type.TOMB;

        // Every existing child is hidden first; the Koba_tomb instance is added after the loop, so
        // it stays visible.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
        GameObject go = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Koba_tomb"));
        go.transform.SetParent(transform);
    }

}
