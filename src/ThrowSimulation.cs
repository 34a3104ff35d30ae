/*
 * Flies the attached arrow to a target and restores it afterwards. Throw saves the local pose and
 * parent and starts a coroutine that aims, unparents, spends one ARROW, flies to a point 0.5 above
 * the target, then shows an explosion and hits the monster for the character's ATTACK_DAMAGE plus
 * 20. If the target becomes null, later stages are skipped. It finally sets end_throw, puts the
 * arrow back and, with no arrows left, frees the character and empties the tool.
 */
using UnityEngine;
using System.Collections;

public class ThrowSimulation : MonoBehaviour
{
    public Transform Target;
    public GameObject arrow_GO;
    private Transform myTransform;
    public Transform ini_parent;
    public Vector3 ini_position;
    public Vector3 ini_rotation;
    public GameObject explosion;
    public bool end_throw;
    private float offset = 0.5f;

    public ThrowSimulation()
    {
    }

    private void Awake()
    {
        this.myTransform = base.transform;
    }

    public void Throw(Transform target)
    {
        // Cleared so code polling end_throw sees the throw as running until the coroutine sets it
        // at its end.
        this.end_throw = false;
        this.Target = target;
        // The pose and parent are saved because the flight unparents the arrow and the coroutine
        // restores them afterwards.
        this.ini_position = base.transform.localPosition;
        this.ini_rotation = base.transform.localEulerAngles;
        this.ini_parent = base.transform.parent;
        base.StartCoroutine(this.SimulateProjectile());
    }

    private IEnumerator SimulateProjectile()
    {
        float time_ini = Time.time;
        // Aiming lasts up to 1.5 seconds, ending early if the target goes null.
        while (this.Target != null && Time.time - time_ini < 1.5f)
        {
            this.myTransform.LookAt(this.Target.position);
            yield return new WaitForEndOfFrame();
        }
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.arrow_throw, 0f, false, 0.3f);
        this.myTransform.SetParent(null);
        if (this.Target != null)
        {
            ItemsActivity.getInstance().removeInventoryNumObject("ARROW", 1, true);
        }
        // Moves at 15 units per second until within 0.1 of the aim point, e.g. a target 30 units
        // away takes about 2 seconds.
        while (this.Target != null && Vector3.Distance(this.myTransform.position, this.Target.position + 
            offset * Vector3.up) > 0.1f)
        {
            this.myTransform.LookAt(this.Target.position);
            this.transform.position = Vector3.MoveTowards(this.transform.position,  this.Target.position + 
                offset * Vector3.up, Time.deltaTime * 15f);
            yield return new WaitForEndOfFrame();
        }
        if (this.Target != null)
        {
            // Turning the explosion off before moving and enabling it makes its enable-time
            // behaviour run again even if a previous throw left it active.
            this.explosion.SetActive(false);
            this.explosion.transform.position = this.Target.position + offset * Vector3.up;
            this.explosion.SetActive(true);
            this.arrow_GO.SetActive(false);
            SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.big_explosion, 0f, false, 0.3f);
            this.Target.GetComponent<MonsterController>().hitMonster(MainActivity.getInstance().character.ATTACK_DAMAGE + 20);
            yield return new WaitForSeconds(0.5f);
        }
        this.end_throw = true;
        this.myTransform.SetParent(this.ini_parent);
        this.myTransform.localPosition = this.ini_position;
        this.myTransform.localEulerAngles = this.ini_rotation;

        // The arrow model reappears only while ARROW stock remains; otherwise a message shows, the
        // tool is emptied and the character is set FREE.
        if (ItemsActivity.getInstance().getInventoryNumObject("ARROW") > 0)
        {
            this.arrow_GO.SetActive(true);
        }
        else
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("no_arrow", "Mun_dialog"), 6, 0);
            MainActivity.getInstance().Main_GUI.selectTool(Params.Tool.EMPTY);
            MainActivity.getInstance().character.ChangeActionTo(Character.action.FREE);
        }
    }
}
