/*
 * Shows floating damage and cure numbers over a monster, or over the player character when no
 * MonsterController is assigned. Each LateUpdate it projects that target's world position to the
 * screen. Damage and Cure set the text and then share one coroutine. The coroutine places the
 * text, tweens it upward, hides it after a second and can destroy the whole panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class EnemyStatusController : MonoBehaviour {
    public MonsterController enemy_controller;

    public RectTransform lifeBar;

    public Text damage_text;
	public Text level;

	public Camera cam;

	/// <summary>
	/// Set in Start when enemy_controller is empty, meaning this panel follows the character; while
	/// it is true, destroying calls still use the lower text offsets.
	/// </summary>
	bool b_mun = false;

    // Use this for initialization
    void Start () {
        damage_text.gameObject.SetActive(false);

        if(enemy_controller == null)
        {
            b_mun = true;
        }

	}
	
	void LateUpdate () {
        if (enemy_controller != null)
        {
            // Runs in LateUpdate, so the position is read after the target has moved this frame.
            transform.position = cam.WorldToScreenPoint(enemy_controller.gameObject.transform.position);
        }
        else
        {
            transform.position = cam.WorldToScreenPoint(MainActivity.getInstance().character.transform.position);
        }
	}

    public void Damage(int damage, bool b_destroy = false)
    {
        
        // Zero damage shows the localized miss label instead of "-0".
        if(damage == 0)
        {
            damage_text.text = Language.Get("miss", "General");
        }
        else
        {
            damage_text.text = "-" + damage.ToString();
        }
        

        StartCoroutine(DamageCoroutine(b_destroy));
    }

    IEnumerator DamageCoroutine(bool b_destroy)
    {
        // Waits for the end of the frame before showing the text and setting its start position.
        yield return new WaitForEndOfFrame();
        damage_text.gameObject.SetActive(true);

		// A destroying call on an enemy panel starts the text at y 200 and tweens it to 325; all
		// other calls go from 100 to 125. Both rise over 1 second with easeOutQuart.
		if(b_destroy && !b_mun)
		{
            damage_text.GetComponent<RectTransform>().localPosition = new Vector2(70, 200);
        }
		else
		{
            damage_text.GetComponent<RectTransform>().localPosition = new Vector2(70, 100);
        }
		

        yield return new WaitForEndOfFrame();

        if (b_destroy && !b_mun)
		{
            LeanTween.move(damage_text.GetComponent<RectTransform>(), new Vector2(70, 325), 1f).setEase(LeanTweenType.easeOutQuart);
        }
		else
		{
            LeanTween.move(damage_text.GetComponent<RectTransform>(), new Vector2(70, 125), 1f).setEase(LeanTweenType.easeOutQuart);
        }
        

        

		// This one-second wait matches the tween length, so the text hides when the motion ends.
		yield return new WaitForSeconds(1f);
        damage_text.gameObject.SetActive(false);

		// Destruction depends on b_destroy alone, so a character panel is destroyed too when
		// asked.
		if(b_destroy)
		{
            Destroy(gameObject);
        }
    }

    public void Cure(int cure, bool b_destroy = false)
    {

        // Cure reuses the damage animation; only the "+" sign differs.
        damage_text.text = "+" + cure.ToString();


        StartCoroutine(DamageCoroutine(b_destroy));
    }
}
