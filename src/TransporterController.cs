/*
 * While enabled, pulses the alpha of glow_mat's _TintColor with LeanTween, looping between val1
 * and val2 every second. Each enable cancels the stored tween first, and OnDisable cancels it
 * again.
 */
using UnityEngine;

public class TransporterController : MonoBehaviour
{
    public Material glow_mat;
    public float val1 = 0.1f;
    public float val2 = 0.15f;

    public int id_tween = -1;

    public TransporterController()
    {
    }

    private void OnEnable()
    {
        LeanTween.cancel(this.id_tween);
        if (MainActivity.getInstance().scenario_manager.entry_point == 36)
        {
            // For entry point 36 the glow first fades from 1 to val1 over 2 seconds, and the loop
            // below starts after a matching 2-second delay.
            LeanTween.value(base.gameObject, this.alphaGlow, 1f, this.val1, 2f);
            this.id_tween =  LeanTween.value(base.gameObject, this.alphaGlow, this.val1, this.val2, 1f).setLoopPingPong().setDelay(2f).uniqueId;
        }
        else
        {
            this.id_tween =  LeanTween.value(base.gameObject, this.alphaGlow, this.val1, this.val2, 1f).setLoopPingPong().uniqueId;
        }
    }

    private void OnDisable()
    {
        LeanTween.cancel(this.id_tween);
    }

    private void alphaGlow(float value)
    {
        this.glow_mat.SetColor("_TintColor", new Color(1f, 1f, 1f, value));
    }
}
