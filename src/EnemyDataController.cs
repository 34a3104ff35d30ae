/*
 * Drives an enemy's on-screen overlay with LeanTween tweens, each of which calls a setter that
 * writes one canvas group's alpha. A target marker fades in or out over 0.3 seconds, and a damage
 * popup is moved back to a fixed spot, given its text, faded in, slid up, then faded out.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyDataController : MonoBehaviour
{
    public GameObject parent_GO;
    public CanvasGroup canvas_group;
    public MonsterController monster_controller;

    public RectTransform action_bar, health_bar, energy_bar;

    public CanvasGroup damage_canvas_group;
    public Text damage_text;
    public Text health_text, energy_text;

    public CanvasGroup target_canvas_group;

    public CanvasGroup skill_canvas_group;
    public Image skill_icon;

    public ResourcesManager resources;

    public bool b_target = false;
    public Vector2 offset = new Vector2(0,0);

    // Start is called before the first frame update
    void Start()
    {
        skill_canvas_group.alpha = 0;
    }

    /// <summary>
    /// Each tween starts from a fixed end value, not the current alpha, so toggling mid-fade jumps
    /// before fading.
    /// </summary>
    public void setTarget(bool on)
    {
        if (on)
            LeanTween.value(this.gameObject, setAlphaTarget, 0, 1, 0.3f);
        else
            LeanTween.value(this.gameObject, setAlphaTarget, 1, 0, 0.3f);
    }

    public void showDamage(int damage)
    {
        // Resetting the position on every call makes each hit replay the same rise from the same
        // start.
        damage_canvas_group.GetComponent<RectTransform>().anchoredPosition = new Vector2(85, 15);

        // Zero damage shows a defend message instead of "-0".
        if (damage == 0)
            damage_text.text = "DEFEND!";
        else
            damage_text.text = "-" + damage.ToString();

        LeanTween.value(this.gameObject, setAlpha, 0, 1, 0.3f);
        LeanTween.moveY(damage_canvas_group.GetComponent<RectTransform>(), 70, 0.6f).setEase(LeanTweenType.easeOutQuart);
        // The 0.9 second delay keeps the popup fully visible from 0.3 to 0.9 seconds, and it is
        // gone at 1.2 seconds.
        LeanTween.value(this.gameObject, setAlpha, 1, 0, 0.3f).setDelay(0.9f);
    }

    public void showSkill(string key)
    {
    }

    void setAlpha(float val)
    {
        damage_canvas_group.alpha = val;
    }

    void setAlphaTarget(float val)
    {
        target_canvas_group.alpha = val;
    }

    void setAlphaSkill(float val)
    {
        skill_canvas_group.alpha = val;
    }
}
