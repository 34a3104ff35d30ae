/*
 * Reacts when an object named Character enters the trigger, using the MonsterController on the
 * trigger's parent.
 */
using UnityEngine;

public class MonsterCollision : MonoBehaviour {
	
	void OnTriggerEnter(Collider col)
	{	
		if (col.gameObject.name == "Character" ) {
			// Angel characters pass non-boss monsters untouched.
			if (col.gameObject.GetComponent<Character>().b_angel && !transform.parent.gameObject.GetComponent<MonsterController>().b_boss) 
				return;
						
			// Combat starts only when the alternate selected node is the monster's current block;
			// otherwise the monster switches to attacking.
			if (MainActivity.getInstance().scenario_manager.altSelectedNode != null && MainActivity.getInstance().scenario_manager.altSelectedNode.idx == transform.parent.gameObject.GetComponent<MonsterController>().current_block_id) 
				col.gameObject.GetComponent<Character> ().PrepareCombat(transform.parent.gameObject.GetComponent<MonsterController>());
			else 
				transform.parent.gameObject.GetComponent<MonsterController>().ChangeActionTo(MonsterController.action.ATTACK);
		}
	}

}
