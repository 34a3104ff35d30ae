/*
 * Runs the player character as an action state machine that LateUpdate advances each frame. It
 * reads character_action and the time since ini_action_time, and from these it walks the character
 * along scenario markers, finishes timed work actions, or alternates ATTACK and WAIT_ATTACK in
 * combat. Health (PV), energy (PE) and the four survival values (hunger, thirst, cold, tiredness)
 * live both in fields and in ItemsActivity status params. Every update method clamps the field and
 * writes it back, which keeps the two in step. A background coroutine drains survival values on a
 * timer and scales the loss by temperature; a low value first shows a warning, then costs health
 * or energy on each later update. Combat starts in PrepareCombat and ends in EndCombat,
 * WaitForAttack and HitCoroutine time each blow, and each status effect is a coroutine that sets a
 * flag, waits, then clears it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;

/// <summary>
/// Awake and the update methods use anim, tent, transporter_glow, fishing_cam, the four status
/// indicators, combat_mode_canvas and scenario_manager directly, so these must be assigned before
/// the component wakes.
/// </summary>
public class Character : MonoBehaviour
{
	/// <summary>
	/// FREE is the only state in which LateUpdate moves the character. DIG, CHOP, BUILD, PLANT,
	/// CULTIVATE and CUT last Params.ACTIONS_TIME, PICKUP lasts 0.4 s and TELEPORTING lasts 3 s.
	/// DEATH is sticky: ChangeActionTo refuses to leave it, so only a direct assignment, as in
	/// DeathCoroutine, can reset it.
	/// </summary>
	public enum action{
		FREE,
		ATTACK,
		WAIT_ATTACK,
		HIT,
		SKILL,
		DEATH,
		DIG,
		CHOP,
		BUILD,
		PLANT,
		CULTIVATE,
		CUT,
		PICKUP,
		TELEPORTING
	};
	/// <summary>
	/// Target the character walks toward while FREE. When it is null, LateUpdate does no movement
	/// at all.
	/// </summary>
	public Transform dest_point;
	public GameObject dest_point_signal;
	
	public Animation anim;
	public ScenarioManager scenario_manager;
	
	public GameObject lantern;
	public Transform tool_parent;
	public Transform tool_parent_left;
	public GameObject arrow_GO;
	public GameObject[] tools_prefabs;
	
	public CanvasGroup combat_mode_canvas;
	
	public GameObject hungry_st, thirsty_st, cold_st, tiredness_st;
	
	public GameObject mun_status;
	public GameObject tent;
	public GameObject character_GO;
	public GameObject transporter_glow;
	public GameObject fishing_cam;
	public MonsterController enemy_target;
	public CombatGUI combat_GUI;
	
	/// <summary>
	/// These defaults only seed the status params on a first run. Awake then overwrites MAX_PV and
	/// MAX_PE through calculateMaxPV and calculateMaxPE.
	/// </summary>
	public int current_PV=125, MAX_PV=125, current_PE=125, MAX_PE=125;
	/// <summary>
	/// Each value is kept within 0..100 by its update method, and a high value means the need is
	/// met. The warning thresholds are below 10 for hunger, cold and tiredness, and below 5 for
	/// thirst.
	/// </summary>
	public int current_HUNGRY = 100, current_TIREDNESS = 100, current_COLD = 100, current_THIRST = 100;
	/// <summary>
	/// Recomputed from AGILITY: current_speed stays within 4..6 and attack_wait_time within 2..4
	/// seconds.
	/// </summary>
	public float current_speed = 4, attack_wait_time = 4;
	public int ATTACK_DAMAGE = 30;
	
	/// <summary>
	/// Parsed from the second space-separated word of the name of the marker the character has just
	/// reached.
	/// </summary>
	public int current_block_id=-1;
	/// <summary>
	/// Time.time at which the current action began; every timed state measures its length from this
	/// value. ChangeActionTo keeps the old value when the previous action was HIT or ATTACK.
	/// </summary>
	private float ini_action_time;
	
	public bool combat_enabled;
	/// <summary>
	/// Set and cleared by the state coroutines below. hitCharacter reads b_shell, HitCoroutine
	/// reads b_confussion, b_intimidate and b_courage, and LateUpdate reads b_speed_up.
	/// </summary>
	public bool b_confussion, b_intimidate, b_poison, b_shell, b_courage, b_speed_up, b_angel, b_levelUp, b_luck, b_love;
	public CombatManager combat_manager;
	public Character.action character_action;
	/// <summary>
	/// b_sleep and b_wait stop sleep and wait from running twice at once. b_action_waiting keeps
	/// WaitForAttack to one running instance and makes LateUpdate hold the ATTACK state while that
	/// instance runs.
	/// </summary>
	private bool b_sleep = false, b_wait = false, b_action_waiting = false;
	private string attack_anim = "Attack1";
	/// <summary>
	/// Only one particle effect exists at a time: skillParticles does nothing while this is set, so
	/// a second state shows no particles until the first state's particles are destroyed.
	/// </summary>
	private GameObject skill_particles;
	
	public GameObject energy_effect;
	
	public bool b_died;
	
	private GameObject cure_effect;
	
	/// <summary>
	/// Raised by sleep, wait and LockCharacter, and cleared again by UnlockCharacter or at the end
	/// of sleep and wait.
	/// </summary>
	public bool b_action_locked;

	/// <summary>
	/// A LEVEL of 0 means nothing has been stored yet, so the Inspector values seed the store along
	/// with EXP_POINTS 100 and LEVEL 1. Otherwise the saved values replace the fields.
	/// </summary>
	void Awake(){
		if (ItemsActivity.getInstance ().getStatusParam ("LEVEL") == 0) {
			ItemsActivity.getInstance ().addStatusParam ("PV", current_PV);
			ItemsActivity.getInstance ().addStatusParam ("PE", current_PE);
			ItemsActivity.getInstance ().addStatusParam ("HUNGRY", current_HUNGRY);
			ItemsActivity.getInstance ().addStatusParam ("THIRST", current_THIRST);
			ItemsActivity.getInstance ().addStatusParam ("COLD", current_COLD);
			ItemsActivity.getInstance ().addStatusParam ("TIREDNESS", current_TIREDNESS);
			ItemsActivity.getInstance ().addStatusParam ("EXP_POINTS", 100);
			ItemsActivity.getInstance ().addStatusParam ("LEVEL", 1);
		} else {
			current_PV = ItemsActivity.getInstance ().getStatusParam ("PV");
			current_PE = ItemsActivity.getInstance ().getStatusParam ("PE");
			current_HUNGRY = ItemsActivity.getInstance ().getStatusParam ("HUNGRY");
			current_THIRST = ItemsActivity.getInstance ().getStatusParam ("THIRST");
			current_COLD = ItemsActivity.getInstance ().getStatusParam ("COLD");
			current_TIREDNESS = ItemsActivity.getInstance ().getStatusParam ("TIREDNESS");
		}
		// A character loaded with 0 PV gets 10 back. This happens before the max values are
		// recomputed, so the clamp in cureCharacter still uses the Inspector MAX_PV.
		if (current_PV == 0) {
			cureCharacter (10);
		}
		// Maximums and AGILITY-based timings must come from the status params before the drain
		// coroutine starts and the GUI is refreshed.
		calculateMaxPV ();
		calculateMaxPE ();
		UpdateCurrentSpeed ();
		UpdateAttackWaitTime ();
		StartCoroutine (SpecialStatesCoroutine ());
		MainActivity.getInstance ().Main_GUI.updateCharacterStatus ();
		tent.SetActive (false);
		transporter_glow.SetActive (false);
		fishing_cam.SetActive (false);
	}

	/// <summary>
	/// Example: AGILITY 15 gives 4 + 1.5 = 5.5; AGILITY 20 or more is capped at 6.
	/// </summary>
	public void UpdateCurrentSpeed(){
		current_speed = 4 + ItemsActivity.getInstance().getStatusParam("AGILITY") / 10f;
		if (current_speed > 6) {
			current_speed = 6;
		}
	}

	/// <summary>
	/// Example: AGILITY 15 gives 4 - 1.5 = 2.5 seconds; AGILITY 20 or more gives the floor of 2.
	/// LateUpdate halves this value while b_speed_up is set.
	/// </summary>
	public void UpdateAttackWaitTime(){
		attack_wait_time = 4 - ItemsActivity.getInstance().getStatusParam("AGILITY") / 10f;
		
		if(attack_wait_time < 2){
			attack_wait_time = 2;
		}
	}

	/// <summary>
	/// After 2 seconds, zero increments refresh the indicators against the loaded values, then the
	/// loop runs for the life of the object. Each tick waits 25 + STAMINA seconds, so STAMINA 5
	/// means a drain every 30 seconds.
	/// </summary>
	IEnumerator SpecialStatesCoroutine(){
		yield return new WaitForSeconds(2);
		updateHungry(0);
		updateThirsty(0);
		updateCold(0);
		updateTiredness(0);
		while(true){
			yield return new WaitForSeconds(25+ItemsActivity.getInstance().getStatusParam("STAMINA"));
			// Nothing drains while quest_lock is set, while b_ini_menu is set, or while the
			// scenario's current cell is 56, the cell DeathCoroutine teleports to.
			if(!QuestActivity.getInstance().quest_lock && !MainActivity.getInstance().b_ini_menu && MainActivity.getInstance().scenario_manager.current_cell!=56){
				
				updateHungry(-1);
				updateTiredness(-1);
				updateThirsty(-1);
				
				bool b_resistent=false, b_coat = false;
				
				// STAMINA of 10 or more protects against cold exactly as owning a COAT does.
				if(ItemsActivity.getInstance().getStatusParam("STAMINA") >=10 ){
					b_resistent=true;
				}
				if(ItemsActivity.getInstance().getInventoryNumObject("COAT")>0){
					b_coat=true;
				}
				
				// The bands are checked from the top, each one up to and including its bound. For
				// example, 3 falls in the "<= 5" band: cold drops by 2 without protection or by 1
				// with it. At 38 without resistance, thirst loses 2 here on top of the base 1
				// above, and cold rises by 5. From 11 to 25 the character slowly warms, and above
				// 100 no band matches.
				int current_temp = MainActivity.getInstance().temperature;
				if(current_temp <=0){
					if(b_coat == false && b_resistent == false){
						updateCold(-5);
					}else{
						updateCold(-2);
					}
				}else if(current_temp <=5){
					if(b_coat == false && b_resistent == false){
						updateCold(-2);
					}else{
						updateCold(-1);
					}
				}else if(current_temp <=10){
					if(b_coat == false && b_resistent == false){
						updateCold(-1);
					}
				}else if(current_temp <=25){
					updateCold(1);
				}else if(current_temp <=35){
					updateThirsty(-1);
					updateCold(1);
				}else if(current_temp <=40){
					if(b_resistent == false){
						updateThirsty(-2);
					}else{
						updateThirsty(-1);
					}
					
					updateCold(5);
				}else if(current_temp <=100){
					if(b_resistent == false){
						updateThirsty(-5);
					}else{
						updateThirsty(-2);
					}
					
					updateCold(10);
				}
				
			}
		}
	}

	/// <summary>
	/// health_value is a percentage of MAX_PV, worked out in float and then truncated. Example:
	/// MAX_PV 310 with health_value 10 heals 31 PV.
	/// </summary>
	public void eatSomething(int health_value, int hungry_value){
		SoundManagerActivity.getInstance().PlaySound (SoundManagerActivity.eat, 0, false,0.3f);
		cureCharacter((int)(MAX_PV*health_value/100F));
		updateHungry(hungry_value);
	}

	/// <summary>
	/// b_sound lets a caller drink without the drink sound; the health part works as in
	/// eatSomething.
	/// </summary>
	public void drinkSomething(int health_value, int thirsty_value, bool is_well=true, bool b_sound=true){
		cureCharacter((int)(MAX_PV*health_value/100F));
		if (b_sound) {
			SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.drink, 0, false, 1);
		}
		if (is_well) {
			updateThirsty (thirsty_value);
		} else {
			// Water that is not from a well can only raise thirst up to 50. Example: at 40, +30
			// becomes +10. At 50 or above, it adds nothing.
			if ((current_THIRST + thirsty_value) > 50) {
				updateThirsty (Mathf.Clamp (50 - current_THIRST, 0, 50));
			} else {
				updateThirsty (thirsty_value);
			}
		}
	}

	/// <summary>
	/// With b_ANK true the tent is not shown while sleeping.
	/// </summary>
	public void sleep(bool b_ANK=false){
		StartCoroutine (waitSleep (b_ANK));
	}

	/// <summary>
	/// Guarded by b_sleep, so calls made during a sleep do nothing. The character stays hidden for
	/// 3 seconds, and 0.5 seconds after the fade the climate is told to pass time. The 10000
	/// increments are clamped, so PV and PE end full, while hunger and thirst each drop by 20.
	/// </summary>
	IEnumerator waitSleep(bool b_ANK=false){
		if (b_sleep == false) {
			SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.sleep, 0, false, 0.3f);
			b_sleep = true;
			b_action_locked = true;
			if (b_ANK == false) {
				tent.SetActive (true);
			}
			character_GO.SetActive (false);
			yield return new WaitForSeconds (3);
			MainActivity.getInstance().Main_GUI.NextMessage();
			Visor3DActivity.getInstance().Fade();
			yield return new WaitForSeconds (0.5F);
			MainActivity.getInstance().climate.b_pass_time = true;
			tent.SetActive (false);
			character_GO.SetActive (true);
			updateTiredness (100);
			updateEnergy (10000);
			cureCharacter (10000);
			updateThirsty (-20);
			updateHungry (-20);
			updateCold(100);
			b_sleep = false;
			b_action_locked = false;
		}
	}

	public void wait(){
		StartCoroutine (waitWait ());
	}

	/// <summary>
	/// Works like waitSleep but shows no tent and restores less: tiredness +50 and half of MAX_PE,
	/// with cold and PV left unchanged.
	/// </summary>
	IEnumerator waitWait(){
		if (b_wait == false) {
			b_action_locked = true;
			b_wait = true;
			yield return new WaitForSeconds (3);
			MainActivity.getInstance().Main_GUI.NextMessage();
			Visor3DActivity.getInstance().Fade();
			yield return new WaitForSeconds (0.5F);
			MainActivity.getInstance().climate.b_pass_time = true;
			updateTiredness (50);
			updateEnergy ((int)(0.5f*MAX_PE));
			updateThirsty (-20);
			updateHungry (-20);
			b_action_locked = false;
			b_wait = false;
		}

	}

	/// <summary>
	/// The Cure_effect object is made only once and is shared with cureCharacter. The cold value is
	/// then filled to 100.
	/// </summary>
	public void warm(){
		if (cure_effect == null) {
			cure_effect = Instantiate (TemplatesActivity.getInstance ().getTemplateGObyName ("Cure_effect"))as GameObject;
			cure_effect.transform.SetParent (transform);
			cure_effect.transform.localPosition = new Vector3 (0, 1, 0);
		}
		updateCold (100);
	}

	/// <summary>
	/// Same pattern in all four survival updaters: clamp to 0..100, store, then check the
	/// threshold. On the first update below 10 the indicator is off, so only the warning shows. On
	/// later updates below 10 the indicator is already on, so health is lost. During combat the
	/// method returns before any of this, leaving the indicator as it was.
	/// </summary>
	private void updateHungry(int increment){
		current_HUNGRY = Mathf.Clamp (current_HUNGRY + increment, 0, 100);
		ItemsActivity.getInstance ().setStatusParam ("HUNGRY", current_HUNGRY);
		if (current_HUNGRY < 10) {
			if (combat_enabled) {
				return;
			}
			if (hungry_st.activeSelf == false) {
				MainActivity.getInstance().TypeTextMessage (Language.Get ("hungry", "Mun_dialog"), 11, 0);
				// The tutorial arrow appears only while the first_hungry preference still reads
				// "0".
				if (AppPlayerPrefs.getValue ("first_hungry", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
					MainActivity.getInstance ().Main_GUI.showTutoArrow (MainActivity.getInstance ().Main_GUI.health_bar.transform.position + new Vector3 (60, 50, 0), false);
				}
			}else{
				// b_status true skips dodge and armour and can never kill: damage equal to or
				// above current PV becomes 0. Example: LEVEL 3 costs 6 PV per tick.
				hitCharacter(2*ItemsActivity.getInstance().getStatusParam("LEVEL"),string.Empty, true);
			}
			hungry_st.SetActive (true);
		} else {
			hungry_st.SetActive (false);
		}
	}
	/// <summary>
	/// Zero increments change no value but re-run each threshold check, updating indicators and
	/// possibly dealing status damage.
	/// </summary>
	public void UpdateSurvivalStates(){
		updateThirsty (0);
		updateHungry (0);
		updateCold (0);
		updateTiredness (0);
	}

	/// <summary>
	/// Thirst warns below 5, not 10; otherwise it follows updateHungry.
	/// </summary>
	private void updateThirsty(int increment){
		current_THIRST = Mathf.Clamp (current_THIRST + increment, 0, 100);
		ItemsActivity.getInstance ().setStatusParam ("THIRST", current_THIRST);
		if (current_THIRST < 5) {
			if (combat_enabled) {
				return;
			}
			if (thirsty_st.activeSelf == false) {
				MainActivity.getInstance().TypeTextMessage (Language.Get ("thirsty", "Mun_dialog"), 11, 0);
			}else{
				hitCharacter(2*ItemsActivity.getInstance().getStatusParam("LEVEL"),string.Empty, true);
			}
			thirsty_st.SetActive (true);
		} else {
			thirsty_st.SetActive (false);
		}
	}

	/// <summary>
	/// Unlike hunger and thirst, cold below 10 costs energy (2 × LEVEL) rather than health.
	/// </summary>
	private void updateCold(int increment){
		current_COLD = Mathf.Clamp (current_COLD + increment, 0, 100);
		ItemsActivity.getInstance ().setStatusParam ("COLD", current_COLD);
		if (current_COLD < 10) {
			if (combat_enabled) {
				return;
			}
			if (cold_st.activeSelf == false) {
				MainActivity.getInstance().TypeTextMessage (Language.Get ("cold", "Mun_dialog"), 10, 0);
			}else{
				updateEnergy (- 2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
			}
			cold_st.SetActive (true);
		} else {
			cold_st.SetActive (false);
		}
	}

	/// <summary>
	/// Low tiredness, like cold, costs 2 × LEVEL energy on each later update below 10.
	/// </summary>
	private void updateTiredness(int increment){
		current_TIREDNESS = Mathf.Clamp (current_TIREDNESS + increment, 0, 100);
		ItemsActivity.getInstance().setStatusParam("TIREDNESS",current_TIREDNESS);
		if (current_TIREDNESS < 10) {
			if (combat_enabled) {
				return;
			}
			if (tiredness_st.activeSelf == false) {
				MainActivity.getInstance().TypeTextMessage (Language.Get ("tiredness", "Mun_dialog"), 13, 0);
			}else{
				updateEnergy (- 2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
			}
			tiredness_st.SetActive (true);
		} else {
			tiredness_st.SetActive (false);
		}
	}

	/// <summary>
	/// Example: LEVEL 2 and STAMINA 4 give 200 + 50 + 60 = 310. current_PV is not clamped here; the
	/// next cure or damage does that.
	/// </summary>
	public void calculateMaxPV(){
		MAX_PV = 200+ItemsActivity.getInstance().getStatusParam("LEVEL")*25+ItemsActivity.getInstance().getStatusParam("STAMINA")*15;
	}

	/// <summary>
	/// Example: LEVEL 2 and INTELLIGENCE 3 give 100 + 50 + 30 = 180.
	/// </summary>
	public void calculateMaxPE(){
		MAX_PE = 100+ItemsActivity.getInstance().getStatusParam("LEVEL")*25+ItemsActivity.getInstance().getStatusParam("INTELLIGENCE")*10;
	}

	/// <summary>
	/// If the combat target is gone, combat ends before the state dispatch below.
	/// </summary>
	void LateUpdate(){
		if(enemy_target ==null && combat_enabled){
			EndCombat();
		}
		

		if(character_action==action.FREE){
			if(dest_point != null){ //Mira al destino
				Vector3 forward_vect = (dest_point.transform.position - transform.position);
				// On a slope, the character rises at 4 units/s only while more than 1 unit away,
				// and sinks only once within 1.5 units. Each move snaps to the target height if it
				// overshoots.
				if(forward_vect.y != 0){//Pendiente
					float distance = Vector3.Distance(transform.position,dest_point.transform.position);
					Vector3 dest_position = dest_point.transform.position;
					if(dest_position.y > transform.position.y && distance > 1){
						transform.position += new Vector3(0,4*Time.deltaTime,0);
						if(transform.position.y > dest_point.transform.position.y){
							transform.position = new Vector3(transform.position.x,dest_point.transform.position.y,transform.position.z);
						}
					}
					if(dest_position.y < transform.position.y && distance < 1.5f){
						transform.position -= new Vector3(0,4*Time.deltaTime,0);
						if(transform.position.y < dest_point.transform.position.y){
							transform.position = new Vector3(transform.position.x,dest_point.transform.position.y,transform.position.z);
						}
					}
				}
				// Facing and movement use only the horizontal part of the direction.
				forward_vect = new Vector3(forward_vect.x,0,forward_vect.z);
				// Beyond 0.05 units the character runs, and the Lerp eases from the previous
				// rotation toward the new facing by deltaTime × 10 each frame.
				if(forward_vect.magnitude > 0.05f){
					if(anim.IsPlaying("Run") == false){
						anim.CrossFade("Run",0.1f);
					}
					Quaternion last_quaternion = transform.localRotation;
					transform.forward = forward_vect;
					transform.localRotation = Quaternion.Lerp(last_quaternion,transform.localRotation,Time.deltaTime*10f);
				}else if(scenario_manager.markers.Count > 0){ 
					if(scenario_manager.enemy_target != null && Vector3.Distance(transform.position,scenario_manager.enemy_target.transform.position) <2.5f && scenario_manager.enemy_target.current_hp != 0){
						PrepareCombat(scenario_manager.enemy_target);
						return;
					}
					if(dest_point != null){ //Mira al destino
						forward_vect = (dest_point.transform.position - transform.position);
						forward_vect = new Vector3(forward_vect.x,0,forward_vect.z);
					}
					
					current_block_id = int.Parse(scenario_manager.markers[0].name.Split(' ')[1]);
					if(anim.IsPlaying("Run") == false){
						anim.CrossFade("Run",0.1f);
					}
					scenario_manager.NextNode();
				}else if(scenario_manager.location_target !=null){
					scenario_manager.interactLocation();
					scenario_manager.location_target = null;
					anim.CrossFade("Idle4",0.1f);
					scenario_manager.dest_point_signal.SetActive(false);
				}else{
					anim.CrossFade("Idle4",0.1f);
					scenario_manager.dest_point_signal.SetActive(false);
				}
				//Se mueve al destino
				transform.position = Vector3.MoveTowards(transform.position, transform.position + forward_vect, Time.deltaTime*current_speed);
			}
		}else if(character_action == action.ATTACK){
			// ATTACK is held while WaitForAttack runs. After that it lasts 80% of the attack clip,
			// then switches to WAIT_ATTACK.
			if(b_action_waiting){
				return;
			}
			if(Time.time - ini_action_time < anim[attack_anim].length*0.8f){
				return;
			}else{
				ChangeActionTo(action.WAIT_ATTACK);
			}
		}else if(character_action == action.HIT){
			// HIT lasts 85% of the Hit clip, then returns to WAIT_ATTACK in combat or to FREE
			// outside it.
			if(Time.time - ini_action_time < anim["Hit"].length*0.85f){
				return;
			}else{
				if(combat_enabled){
					ChangeActionTo(action.WAIT_ATTACK);
				}else{
					ChangeActionTo(action.FREE);
				}
			}
		}else if(character_action == action.WAIT_ATTACK){
			// Example: with attack_wait_time 3 the pause is 3 seconds, or 1.5 seconds with
			// b_speed_up.
			bool b_wait_until = false;
			if(b_speed_up){
				if(Time.time - ini_action_time < attack_wait_time/2){
					b_wait_until = true;
				}
			}else{
				if(Time.time - ini_action_time < attack_wait_time){
					b_wait_until = true;
				}
			}
			if(b_wait_until){
				return;
			}else{
				ChangeActionTo(action.ATTACK);
			}
			
		}else if(character_action == action.DIG){
			// The six work-action branches match apart from their state. Each shows a countdown
			// with 1 added to the remaining seconds, then at the end returns to FREE and costs 10
			// energy.
			if(Time.time - ini_action_time < Params.ACTIONS_TIME){
				MainActivity.getInstance().Main_GUI.action_time_count.text = Params.getTime(Params.ACTIONS_TIME - (Time.time - ini_action_time) + 1);
				return;
			}else{
				ChangeActionTo(action.FREE);
				updateEnergy(-10);
			}
		}else if(character_action == action.CHOP){
			if(Time.time - ini_action_time < Params.ACTIONS_TIME){
				MainActivity.getInstance().Main_GUI.action_time_count.text = Params.getTime(Params.ACTIONS_TIME - (Time.time - ini_action_time) + 1);
				return;
			}else{
				ChangeActionTo(action.FREE);
				updateEnergy(-10);
			}
		}else if(character_action == action.BUILD){
			if(Time.time - ini_action_time < Params.ACTIONS_TIME){
				MainActivity.getInstance().Main_GUI.action_time_count.text = Params.getTime(Params.ACTIONS_TIME - (Time.time - ini_action_time) + 1);
				return;
			}else{
				ChangeActionTo(action.FREE);
				updateEnergy(-10);
			}
		}else if(character_action == action.PLANT){
			if(Time.time - ini_action_time < Params.ACTIONS_TIME){
				MainActivity.getInstance().Main_GUI.action_time_count.text = Params.getTime(Params.ACTIONS_TIME - (Time.time - ini_action_time) + 1);
				return;
			}else{
				ChangeActionTo(action.FREE);
				updateEnergy(-10);
			}
		}else if(character_action == action.CULTIVATE){
			if(Time.time - ini_action_time < Params.ACTIONS_TIME){
				MainActivity.getInstance().Main_GUI.action_time_count.text = Params.getTime(Params.ACTIONS_TIME - (Time.time - ini_action_time) + 1);
				return;
			}else{
				ChangeActionTo(action.FREE);
				updateEnergy(-10);
			}
		}else if(character_action == action.CUT){
			if(Time.time - ini_action_time < Params.ACTIONS_TIME){
				MainActivity.getInstance().Main_GUI.action_time_count.text = Params.getTime(Params.ACTIONS_TIME - (Time.time - ini_action_time) + 1);
				return;
			}else{
				ChangeActionTo(action.FREE);
				updateEnergy(-10);
			}
		}else if(character_action == action.PICKUP){
			if(Time.time - ini_action_time < 0.4F){
				return;
			}else{
				ChangeActionTo(action.FREE);
			}
		}else if(character_action == action.TELEPORTING){
			// Teleporting always lasts 3 seconds; its countdown is built from 4 minus the elapsed
			// time.
			if(Time.time - ini_action_time < 3){
				MainActivity.getInstance().Main_GUI.action_time_count.text = Params.getTime(4 - (Time.time - ini_action_time));
				return;
			}else{
				ChangeActionTo(action.FREE);
			}
		}
		// In combat an Idle4 animation becomes AttackIdle, but only on frames that reach this
		// line; the early returns above skip it.
		if(combat_enabled && anim.IsPlaying("Idle4")){
			anim.CrossFade("AttackIdle");
		}
	}

	/// <summary>
	/// Does nothing for a null target or while combat is already on. With the BOW selected the
	/// monster is not switched to ATTACK here. The camera distance is 20 for melee against a normal
	/// monster, and 30 for the bow or a boss.
	/// </summary>
	public void PrepareCombat(MonsterController _enemy_target){
		if(_enemy_target != null && combat_enabled == false){
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.enemy_notify, 0, false, 0.7f);
			if(!SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Fight_theme)){
				SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Fight_theme, 0, false, 0.5f);
			}
			enemy_target = _enemy_target.gameObject.GetComponent<MonsterController>();
			if(MainActivity.getInstance().Main_GUI.selected_tool != Params.Tool.BOW){
				enemy_target.ChangeActionTo(MonsterController.action.ATTACK);
			}
			scenario_manager.disableModes();
			scenario_manager.stopCharacter();
			Vector3 forward_vect = enemy_target.transform.position - transform.position;
			forward_vect = new Vector3(forward_vect.x,0,forward_vect.z);
			transform.forward = forward_vect;
			ChangeActionTo(action.ATTACK);
			if(MainActivity.getInstance().Main_GUI.selected_tool != Params.Tool.BOW && ! enemy_target.b_boss){
				Visor3DActivity.getInstance().desiredDistance = 20;
			}else{
				Visor3DActivity.getInstance().desiredDistance = 30;
			}
			combat_enabled = true;
			MainActivity.getInstance().Main_GUI.selectTool(MainActivity.getInstance().Main_GUI.selected_tool);
			Visor3DActivity.getInstance().b_zoom_enable = false;
			
			combat_mode_canvas.alpha = 1;
			
			MainActivity.getInstance().Main_GUI.status_group.anchoredPosition = new Vector2(58,-100);
			
			UpdateDamage();
		}
		
		
	}

	/// <summary>
	/// The base is 25 + 2 × LEVEL + 2 × STRENGTH, plus a tool bonus of a multiplier times the tool
	/// level squared. Example: LEVEL 3, STRENGTH 2 and SPEAR level 2 give 25 + 6 + 4 + 5 × 4 = 55.
	/// No tool subtracts 10, and tools not listed add nothing. int.Parse throws if the stored level
	/// is not numeric.
	/// </summary>
	private void UpdateDamage(){
		ATTACK_DAMAGE = 25 + ItemsActivity.getInstance().getStatusParam ("LEVEL") * 2 + ItemsActivity.getInstance().getStatusParam ("STRENGTH") * 2;
		int tool_level = int.Parse (AppPlayerPrefs.getValue (MainActivity.getInstance ().Main_GUI.selected_tool.ToString () + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
		if (MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.HOE ||
		    MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.SHOVEL) {
			ATTACK_DAMAGE += tool_level * tool_level;
		} else if (MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.PICKAXE ||
		           MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.SICKLE) {
			ATTACK_DAMAGE += 2 * tool_level * tool_level;
		} else if (MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.HAMMER || 
			MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.SAW) {
			ATTACK_DAMAGE += 3 * tool_level * tool_level;
		} else if (MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.BOW || 
			MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.SPEAR) {
			ATTACK_DAMAGE += 5 * tool_level * tool_level;
		} else if (MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.NONE) {
			ATTACK_DAMAGE -=10;
		}

	}

	/// <summary>
	/// Only acts while combat is on: it restores camera distance 40, zoom, the hidden combat canvas
	/// and the normal status panel position.
	/// </summary>
	public void EndCombat(){
		if(combat_enabled){
			combat_enabled = false;
			ChangeActionTo(action.FREE);
			Visor3DActivity.getInstance().desiredDistance = 40;
			MainActivity.getInstance().Main_GUI.selectTool(MainActivity.getInstance().Main_GUI.selected_tool);
			Visor3DActivity.getInstance().b_zoom_enable = true;
			combat_mode_canvas.alpha = 0;
			MainActivity.getInstance().Main_GUI.status_group.anchoredPosition = new Vector2(58,-60);
		}
	}

	/// <summary>
	/// The start time is reset unless the previous action was HIT or ATTACK. So after HIT,
	/// WAIT_ATTACK counts from the moment of the hit. Because the reset comes before the DEATH
	/// check, it also runs while dead. ACTIONS_TIME is recomputed on every change. With a PERIAPT
	/// it is 1. Otherwise it is 5 minus (tool level - 1, clamped to 0..2) minus (AGILITY/10,
	/// clamped to 0..2); for example, tool level 2 and AGILITY 15 give 5 - 1 - 1.5 = 2.5.
	/// </summary>
	public void ChangeActionTo(action Action){
		if(character_action != action.HIT && character_action != action.ATTACK){
			ini_action_time = Time.time;
		}
		if (character_action == action.DEATH) {
			return;
		}
		character_action = Action;
		
		if(ItemsActivity.getInstance().getInventoryNumObject("PERIAPT")>0){
			Params.ACTIONS_TIME = 1;
		}else{
			float tool_value = Mathf.Clamp(int.Parse (AppPlayerPrefs.getValue (MainActivity.getInstance ().Main_GUI.selected_tool.ToString () + "_LV", AppPlayerPrefs.PARAM_TYPE.INT))-1,0,2);
			float agility_value = Mathf.Clamp(ItemsActivity.getInstance ().getStatusParam ("AGILITY")/10f,0,2);
			Params.ACTIONS_TIME = 5 - tool_value - agility_value;
		}

		// ATTACK starts WaitForAttack, FREE unlocks the character, and the work actions and
		// TELEPORTING lock it.
		if(character_action == action.ATTACK){
			anim.CrossFade("AttackIdle");
			StartCoroutine(WaitForAttack());
		}else if(character_action == action.WAIT_ATTACK){
			anim.CrossFade("AttackIdle");
		}else if(character_action == action.SKILL){
			anim.CrossFade("Hability");
		}else if(character_action == action.HIT){
			anim.CrossFade("Hit");
		}else if(character_action == action.DEATH){
			EndCombat();
			anim.CrossFade("Die");
		}else if(character_action == action.FREE){
			// A running Run animation is kept so that movement is not cut to idle.
			if(anim.IsPlaying("Run")==false){
				anim.CrossFade("Idle4");
			}
			UnlockCharacter();
		}else if(character_action == action.CHOP){
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.effort, 0, false, 0.3f);
			LockCharacter();
			anim.CrossFade("Action3");
		}else if(character_action == action.DIG){
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.effort2, 0, false, 0.3f);
			LockCharacter();
			anim.CrossFade("Action1");
		}else if(character_action == action.PLANT){
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.effort3, 0, false, 0.3f);
			LockCharacter();
			anim.CrossFade("Action3");
		}else if(character_action == action.BUILD){
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.effort3, 0, false, 0.3f);
			LockCharacter();
			anim.CrossFade("Action4");
		}else if(character_action == action.CUT){
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.effort, 0, false, 0.3f);
			LockCharacter();
			anim.CrossFade("Action2");
		}else if(character_action == action.CULTIVATE){
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.effort2, 0, false, 0.3f);
			LockCharacter();
			anim.CrossFade("Action4");
		}else if(character_action == action.PICKUP){
			anim.CrossFade("Pickup");
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.pick, 0.1f, false, 1);
		}else if(character_action == action.TELEPORTING){
			LockCharacter();
			anim.CrossFade("Teleporting");
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.magic_effect, 1, false, 0.3f);
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.magic_spell, 2, false, 0.3f);
		}
	}

	/// <summary>
	/// b_action_waiting keeps this to one instance. It waits until combat_manager.locked_action is
	/// clear and one second has passed since ini_action_time. If the character is dead or the
	/// target has 0 HP it releases the lock and stops. Otherwise it holds locked_action for one
	/// second around the blow. Random.Range with int bounds (1,4) picks clip 1, 2 or 3.
	/// </summary>
	IEnumerator WaitForAttack(){
		if(b_action_waiting){
			yield break;
		}else{
			b_action_waiting = true;
			while(combat_manager.locked_action && character_action != action.DEATH){
				yield return new WaitForEndOfFrame();
			}
			while(Time.time - ini_action_time<1){
				yield return new WaitForEndOfFrame();
			}
			if(character_action == action.DEATH || (enemy_target != null && enemy_target.current_hp == 0)){
				b_action_waiting = false;
				combat_manager.locked_action = false;
				yield break;
			}
			// Set directly rather than through ChangeActionTo, which would start another
			// WaitForAttack.
			character_action = action.ATTACK;
			ini_action_time = Time.time;
			combat_manager.locked_action = true;
			if (MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.NONE) {
				attack_anim = "Attack"+ UnityEngine.Random.Range(1,4);
				StartCoroutine(HitCoroutine());
			} else if (MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.BOW) {
				// The bow attacks only when tool_parent has a child to throw, which updateTool
				// places there for the BOW. No HitCoroutine is started for the bow.
				if (tool_parent.childCount > 0) {
					attack_anim = "BowAttack";
					if(enemy_target != null){
						tool_parent.GetChild(0).GetComponent<ThrowSimulation>().Throw(enemy_target.transform);
					}
				}
			} else {
				attack_anim = "ToolAttack"+ UnityEngine.Random.Range(1,4);
				StartCoroutine(HitCoroutine());
				// The attack sound plays one time in three, split evenly between the two clips.
				if(UnityEngine.Random.Range(0,3) == 0){
					if(UnityEngine.Random.Range(0,2) == 0){
						SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.attack, 0, false, 0.3f);
					}else{
						SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.attack2, 0, false, 0.3f);
					}
				}
			}
			anim.CrossFade(attack_anim);
			yield return new WaitForSeconds(1);
			b_action_waiting = false;
			combat_manager.locked_action = false;
		}
	}

	/// <summary>
	/// Damage lands halfway through the attack clip. Only one modifier applies, in this order:
	/// confusion (a coin flip between full damage and 0), intimidation (×0.8), courage (×1.5).
	/// Example: 55 becomes 44 or 82.
	/// </summary>
	IEnumerator HitCoroutine(){
		yield return new WaitForSeconds(anim[attack_anim].length/2);
		if(enemy_target !=null){
			if(b_confussion){
				if(UnityEngine.Random.Range(0,2) == 0){
					enemy_target.hitMonster(ATTACK_DAMAGE);
				}else{
					enemy_target.hitMonster(0);
				}
			}else if(b_intimidate){
				enemy_target.hitMonster((int)(ATTACK_DAMAGE*0.8F));
			}else if(b_courage){
				enemy_target.hitMonster((int)(ATTACK_DAMAGE*1.5F));
			}else{
				enemy_target.hitMonster(ATTACK_DAMAGE);
			}
		}
	}

	/// <summary>
	/// Creates the damage popup once, under combat_GUI.
	/// </summary>
	private void showMunStatus(){
		if (mun_status == null) {
			mun_status = Instantiate (TemplatesActivity.getInstance ().getTemplateGObyName ("MunStatus"))as GameObject;
			mun_status.transform.SetParent (combat_GUI.transform);
		}
	}

	/// <summary>
	/// Does nothing once PV is 0. A normal hit is dodged when Random.Range(0,30) &lt; AGILITY and a
	/// coin flip both pass: AGILITY 6 gives 6/30 × 1/2 = 10%. Armour subtracts 2 × STAMINA, or 3 ×
	/// STAMINA with b_shell: with STAMINA 5, a hit of 20 becomes 10, or 5 with b_shell, and it
	/// never goes below 0.
	/// </summary>
	public void hitCharacter(int damage, string key_particles="", bool b_status=false){
		if(current_PV <=0){
			return;
		}
		if(b_status){
			if(damage < current_PV){
				damageCharacter(damage);
			}else{
				damage = 0;
			}
		}else{
			if(UnityEngine.Random.Range(0,30)<ItemsActivity.getInstance().getStatusParam("AGILITY") && UnityEngine.Random.Range(0,2) == 0){
				damage = 0;
			}else{
				if (b_shell) {
					damage = Mathf.Clamp ((int)(damage - ItemsActivity.getInstance ().getStatusParam ("STAMINA") * 2*1.5f), 0, 10000);
				} else {
					damage = Mathf.Clamp (damage - ItemsActivity.getInstance ().getStatusParam ("STAMINA") * 2, 0, 10000);
				}
			}
			damageCharacter(damage);
		}
		// STAMINA can resist an effect: the method returns early when Random.Range(0,60) < STAMINA
		// and a coin flip both pass. That return also skips the death check, the popup and the HIT
		// change below.
		if(key_particles!=string.Empty){
			if(UnityEngine.Random.Range(0,60)<ItemsActivity.getInstance().getStatusParam("STAMINA")){
				if(UnityEngine.Random.Range(0,2) == 0){
					return;
				}
			}
			if(key_particles=="Confussion"){
				StartCoroutine(ConfussionState());
			}else if(key_particles == "Intimidate"){
				StartCoroutine(IntimidateState());
			}else if(key_particles == "Poison"){
				StartCoroutine(PoisonState());
			}else if(key_particles == "Steal_soul"){
				skillParticles(key_particles);
				updateEnergy(-MAX_PE/5);
			}else if(key_particles == "Suction"){
				skillParticles(key_particles);
				// The Suction hit has no key, so it goes through dodge and armour, and the enemy
				// is healed by the full MAX_PV / 5.
				hitCharacter(MAX_PV/5,string.Empty);
				if(enemy_target !=null){
					enemy_target.cureMonster(MAX_PV/5);
				}
			}else{
				skillParticles(key_particles);
			}
		}
		// A GOLDEN_FEATHER is used up to refill PV in place of dying.
		if(current_PV<=0){
			if(ItemsActivity.getInstance().getInventoryNumObject("GOLDEN_FEATHER") > 0){
				cureCharacter(10000);
				ItemsActivity.getInstance().removeInventoryNumObject("GOLDEN_FEATHER",1,true);
			}else{
				Die();
			}
		}else if((key_particles != string.Empty && damage > 0 ) || key_particles == string.Empty){
			if(b_status){
				if(damage != 0){
					showMunStatus();
					mun_status.GetComponent<EnemyStatusController>().Damage(damage,true);
				}
			}else{
				showMunStatus();
				mun_status.GetComponent<EnemyStatusController>().Damage(damage,true);
			}
		}
		if(damage != 0){
			// The HIT reaction only follows non-status damage, and in combat only while AttackIdle
			// plays, so an attack in progress is not cut off.
			if((combat_enabled && anim.IsPlaying("AttackIdle")) || combat_enabled == false){
				if(b_status == false){
					ChangeActionTo(action.HIT);
				}
				
			}
		}
		
		
	}

	/// <summary>
	/// The template's own position becomes the local offset under the character. Nothing happens
	/// while any skill particle object already exists.
	/// </summary>
	public void skillParticles(string key){
		if(skill_particles==null){
			skill_particles = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName(key)) as GameObject;
			Vector3 temp = skill_particles.transform.position;
			skill_particles.transform.SetParent(transform);
			skill_particles.transform.localPosition = temp;
		}
	}

	/// <summary>
	/// The flag guard ignores repeats while the state is active. At the end, the particles get 1
	/// second to stop before they are destroyed. The object destroyed is whatever skill_particles
	/// holds at that moment.
	/// </summary>
	IEnumerator ConfussionState(){
		if(b_confussion == false){
			MainActivity.getInstance().Main_GUI.ShowAlterateState("CONFUSSION");
			b_confussion = true;
			skillParticles("Confussion");
			yield return new WaitForSeconds(Params.CONFUSSION_TIME);
			b_confussion = false;
			MainActivity.getInstance().Main_GUI.HideAlterateState("CONFUSSION");
			if(skill_particles !=null){
				skill_particles.GetComponent<ParticleSystem>().Stop();
				yield return new WaitForSeconds(1);
				Destroy(skill_particles);
			}
		}
	}

	IEnumerator IntimidateState(){
		if(b_intimidate == false){
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.fear, 0, false, 0.3f);
			MainActivity.getInstance().Main_GUI.ShowAlterateState("INTIMIDATION");
			b_intimidate = true;
			skillParticles("Intimidate");
			yield return new WaitForSeconds(Params.INTIMIDATE_TIME);
			b_intimidate = false;
			MainActivity.getInstance().Main_GUI.HideAlterateState("INTIMIDATION");
			if(skill_particles !=null){
				skill_particles.GetComponent<ParticleSystem>().Stop();
				yield return new WaitForSeconds(1);
				Destroy(skill_particles);
			}
		}
	}

	public void PoisonCharacter(){
		StartCoroutine (PoisonState ());
	}
	/// <summary>
	/// Every 5 seconds the poison deals MAX_PV / 20 as a normal hit, so dodge and armour apply.
	/// Example: MAX_PV 300 and POISSON_TIME 20 give about four hits of 15. Setting POISSON_TIME to
	/// 0 ends the inner wait at once, and the outer loop then exits because elapsed time is never
	/// below 0.
	/// </summary>
	IEnumerator PoisonState(){
		if (b_poison == false) {
			MainActivity.getInstance ().Main_GUI.ShowAlterateState ("POISON");
			b_poison = true;
			skillParticles ("Poison");
			float last_time = Time.time;
			while (Time.time - last_time < Params.POISSON_TIME) {
				float current_time = Time.time;
				while (Time.time - current_time < 5 && Params.POISSON_TIME != 0) {
					yield return new WaitForEndOfFrame ();
				}
				if (Params.POISSON_TIME != 0) {
					hitCharacter (MAX_PV / 20, string.Empty);
				}
			}
			b_poison = false;
			MainActivity.getInstance ().Main_GUI.HideAlterateState ("POISON");
			if (skill_particles != null) {
				skill_particles.GetComponent<ParticleSystem> ().Stop ();
				yield return new WaitForSeconds (1);
				Destroy (skill_particles);
			}
		}
	}

	/// <summary>
	/// Holding POISSON_TIME at 0 for one second ends any running PoisonState loop. It is then set
	/// to 20, so later poisons last 20 seconds.
	/// </summary>
	IEnumerator Antidot(){
		Params.POISSON_TIME = 0;
		yield return new WaitForSeconds (1);
		Params.POISSON_TIME = 20;
	}

	/// <summary>
	/// Lasts Params.COURAGE_TIME; while it is active, hitCharacter takes 1.5 times the usual armour
	/// off each normal hit.
	/// </summary>
	IEnumerator ShellState(){
		if(b_shell == false){
			MainActivity.getInstance().Main_GUI.ShowAlterateState("SHELL");
			b_shell = true;
			skillParticles("Shell");
			yield return new WaitForSeconds(Params.COURAGE_TIME);
			b_shell = false;
			MainActivity.getInstance().Main_GUI.HideAlterateState("SHELL");
			if(skill_particles !=null){
				skill_particles.GetComponent<ParticleSystem>().Stop();
				yield return new WaitForSeconds(1);
				Destroy(skill_particles);
			}
		}
	}

	/// <summary>
	/// Lasts Params.COURAGE_TIME; HitCoroutine multiplies damage by 1.5, unless confusion or
	/// intimidation takes priority.
	/// </summary>
	IEnumerator CourageState(){
		if(b_courage == false){
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.drum, 0, false, 1);
			MainActivity.getInstance().Main_GUI.ShowAlterateState("COURAGE");
			b_courage = true;
			skillParticles("Courage");
			yield return new WaitForSeconds(Params.COURAGE_TIME);
			b_courage = false;
			MainActivity.getInstance().Main_GUI.HideAlterateState("COURAGE");
			if(skill_particles !=null){
				skill_particles.GetComponent<ParticleSystem>().Stop();
				yield return new WaitForSeconds(1);
				Destroy(skill_particles);
			}
		}
	}

	/// <summary>
	/// Lasts Params.COURAGE_TIME; while it is active, the combat pause in LateUpdate is halved.
	/// </summary>
	IEnumerator Speed_upState(){
		if(b_speed_up == false){
			MainActivity.getInstance().Main_GUI.ShowAlterateState("SPEED");
			b_speed_up = true;
			skillParticles("Speed_up");
			yield return new WaitForSeconds(Params.COURAGE_TIME);
			b_speed_up = false;
			MainActivity.getInstance().Main_GUI.HideAlterateState("SPEED");
			if(skill_particles !=null){
				skill_particles.GetComponent<ParticleSystem>().Stop();
				yield return new WaitForSeconds(1);
				Destroy(skill_particles);
			}
		}

	}

	/// <summary>
	/// Lasts four times COURAGE_TIME and shows no particles; this class never reads b_angel.
	/// </summary>
	IEnumerator AngelState(){
		if(b_angel == false){
			MainActivity.getInstance().Main_GUI.ShowAlterateState("PROTECTION");
			b_angel = true;
			yield return new WaitForSeconds(Params.COURAGE_TIME*4);
			b_angel = false;
			MainActivity.getInstance().Main_GUI.HideAlterateState("PROTECTION");
		}
	}

	/// <summary>
	/// Lasts twice COURAGE_TIME.
	/// </summary>
	IEnumerator LoveState(){
		if(b_love == false){
			MainActivity.getInstance().Main_GUI.ShowAlterateState("LOVE");
			b_love = true;
			skillParticles("Love_particles");
			yield return new WaitForSeconds(Params.COURAGE_TIME*2);
			b_love = false;
			MainActivity.getInstance().Main_GUI.HideAlterateState("LOVE");
			if(skill_particles !=null){
				skill_particles.GetComponent<ParticleSystem>().Stop();
				yield return new WaitForSeconds(1);
				Destroy(skill_particles);
			}
		}
	}

	/// <summary>
	/// Lasts ten times COURAGE_TIME, and Params.updateExtra(false) runs at both its start and its
	/// end.
	/// </summary>
	IEnumerator LevelupState(){
		if(b_levelUp == false){
			MainActivity.getInstance().Main_GUI.ShowAlterateState("LEARN");
			b_levelUp = true;
			Params.updateExtra(false);
			yield return new WaitForSeconds(Params.COURAGE_TIME*10);
			b_levelUp = false;
			MainActivity.getInstance().Main_GUI.HideAlterateState("LEARN");
			Params.updateExtra(false);
		}
	}

	/// <summary>
	/// Lasts ten times COURAGE_TIME; this class never reads b_luck.
	/// </summary>
	IEnumerator LuckState(){
		if(b_luck == false){
			MainActivity.getInstance().Main_GUI.ShowAlterateState("LUCK");
			b_luck = true;
			yield return new WaitForSeconds(Params.COURAGE_TIME*10);
			b_luck = false;
			MainActivity.getInstance().Main_GUI.HideAlterateState("LUCK");
		}
	}

	/// <summary>
	/// PV is clamped to 0..MAX_PV and stored, then a hit sound plays one time in three, picked
	/// evenly from three clips.
	/// </summary>
	public void damageCharacter(int damage){
		current_PV = Mathf.Clamp(current_PV-damage, 0, MAX_PV);
		ItemsActivity.getInstance().setStatusParam("PV",current_PV);
		ItemsActivity.getInstance().Main_GUI.updateCharacterStatus();
		if(UnityEngine.Random.Range(0,3) == 0){
			int rand = UnityEngine.Random.Range(0,3);
			if(rand == 0){
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.hit1, 0, false, 0.3f);
			}else if(rand == 1){
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.hit2, 0, false, 0.3f);
			}else{
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.hit3, 0, false, 0.3f);
			}
		}
	}

	/// <summary>
	/// Only a gain creates the Energy_effect, and only the first time. PE is clamped to 0..MAX_PE.
	/// </summary>
	public void updateEnergy(int increment){
		
		if(energy_effect==null && increment > 0){
			energy_effect = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Energy_effect"))as GameObject;
			energy_effect.transform.SetParent(transform);
			energy_effect.transform.localPosition = new Vector3(0,1,0);
			
		}
		
		current_PE = Mathf.Clamp(current_PE+increment, 0, MAX_PE);
		ItemsActivity.getInstance().setStatusParam("PE",current_PE);
		ItemsActivity.getInstance().Main_GUI.updateCharacterStatus();
	}

	/// <summary>
	/// b_died stops a second death from starting. Stopping the animation lets the Die cross-fade
	/// start fresh.
	/// </summary>
	private void Die(){
		if(b_died == false){
			b_died = true;
			anim.Stop ();
			StartCoroutine(DeathCoroutine());
		}
	}

	/// <summary>
	/// The death sequence shows an ad, teleports to cell 56 and fully heals. Any survival value at
	/// 10 or below then gets +20, so a warning or drain does not fire at once.
	/// </summary>
	IEnumerator DeathCoroutine(){
		ChangeActionTo(Character.action.DEATH);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.death, 0, false, 0.3f);
		yield return new WaitForSeconds(2);
		MainActivity.getInstance().ShowSleepAd();
		scenario_manager.Teleport(56);
		yield return new WaitForSeconds(0.5F);
		cureCharacter(10000);
		if(current_THIRST <= 10){
			updateThirsty(20);
		}
		if(current_HUNGRY <= 10){
			updateHungry(20);
		}
		if(current_TIREDNESS <= 10){
			updateTiredness(20);
		}
		if(current_COLD <= 10){
			updateCold(20);
		}

		// Set directly because ChangeActionTo will not leave DEATH. The call after it then runs
		// the FREE branch, which plays idle and unlocks.
		character_action = action.FREE;
		ChangeActionTo(Character.action.FREE);

		yield return new WaitForSeconds(1.2f);

		MainActivity.getInstance().Die_GUI.show();
		b_died = false;
	}

	/// <summary>
	/// Callers pass 10000 to mean a full refill; the clamp caps it at MAX_PV.
	/// </summary>
	public void cureCharacter(int cure_pv){
		if(cure_effect==null){
			cure_effect = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Cure_effect"))as GameObject;
			cure_effect.transform.SetParent(transform);
			cure_effect.transform.localPosition = new Vector3(0,1,0);
		}
		
		current_PV = Mathf.Clamp(current_PV+cure_pv, 0, MAX_PV);
		ItemsActivity.getInstance().setStatusParam("PV",current_PV);
		ItemsActivity.getInstance().Main_GUI.updateCharacterStatus();
	}

	/// <summary>
	/// Only a playing Teleporting clip counts as blocked.
	/// </summary>
	public bool IsBlocked(){
		if(anim.IsPlaying("Teleporting")){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only the first child of each hand is destroyed. The new tool is the prefab whose name is the
	/// tool name followed by its stored level, for example "SPEAR" and "2" give "SPEAR2". The bow
	/// goes in the left hand, and an arrow goes in tool_parent, where WaitForAttack finds it.
	/// </summary>
	public void updateTool(){
		Params.Tool selected_tool = scenario_manager.Main_GUI.selected_tool;
		if(tool_parent.childCount>0){
			Destroy(tool_parent.GetChild(0).gameObject);
		}
		if(tool_parent_left.childCount>0){
			Destroy(tool_parent_left.GetChild(0).gameObject);
		}
		for(int i=0;i<tools_prefabs.Length;i++){
			if(tools_prefabs[i].name == selected_tool.ToString()+AppPlayerPrefs.getValue(selected_tool.ToString()+"_LV", AppPlayerPrefs.PARAM_TYPE.INT)){
				GameObject new_tool = Instantiate(tools_prefabs[i]) as GameObject;
				if(selected_tool == Params.Tool.BOW){
					new_tool.transform.SetParent(tool_parent_left);
					new_tool.transform.localEulerAngles = new Vector3(10,12,345);
					new_tool.transform.localPosition = Vector3.zero;
					new_tool.transform.localScale = new Vector3(1,1,1);
				}else if(selected_tool == Params.Tool.MAGIC_STAFF){
					new_tool.transform.SetParent(tool_parent);
					new_tool.transform.localEulerAngles = new Vector3(174,177,-273);
					new_tool.transform.localPosition = new Vector3(-0.009f,0.4f,0.042f);
					new_tool.transform.localScale = new Vector3(0.49f,0.24f,0.24f);
				}else{
					new_tool.transform.SetParent(tool_parent);
					new_tool.transform.localEulerAngles = Vector3.zero;
					new_tool.transform.localPosition = Vector3.zero;
					new_tool.transform.localScale = new Vector3(1,1,1);
				}
				if(selected_tool == Params.Tool.BOW){
					GameObject arrow = Instantiate(arrow_GO) as GameObject;
					arrow.transform.SetParent(tool_parent);
					arrow.transform.localPosition = Vector3.zero;
					arrow.transform.localEulerAngles = new Vector3(350,307,346);
					arrow.transform.localScale = new Vector3(1,1,1);
				}
			}
		}
		// Damage depends on the tool, so it is recomputed when the tool changes mid-combat.
		if(combat_enabled){
			UpdateDamage();
		}
	}

	/// <summary>
	/// Unknown keys do nothing, and this method does not change inventory counts. SALVIA clears
	/// poison through Antidot.
	/// </summary>
	public void useItem(string key){
		if(key == "BANDAGE"){
			cureCharacter((int)(MAX_PV*0.3f));
		}else if(key == "BATTLE_FEATHER"){
			StartCoroutine(CourageState());
		}else if(key == "PAINT"){
			StartCoroutine(ShellState());
		}else if(key == "MUSHROOM_BLUE"){
			StartCoroutine(Speed_upState());
		}else if(key == "SALVIA"){
			StartCoroutine(Antidot());
		}else if(key == "MAGIC_SEED"){
			ChangeActionTo(action.PICKUP);
			scenario_manager.GrownOneVegetation();
			QuestActivity.getInstance().CheckCondition("PLANT_MAGIC_SEED");
		}else if(key == "ADVENTURE_POTION"){
			updateCold(100);
			updateThirsty(100);
			updateHungry(100);
			updateTiredness(100);
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.drink, 0, false, 1);
		}else if(key == "ANGEL_POTION"){
			StartCoroutine(AngelState());
		}else if(key == "ENERGY_POTION"){
			updateEnergy(10000);
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.drink, 0, false, 1);
		}else if(key == "HEALTH_POTION"){
			cureCharacter(10000);
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.drink, 0, false, 1);
		}else if(key == "LEAFS_POTION"){
			scenario_manager.GrownVegetation();
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.drink, 0, false, 1);
		}else if(key == "LEVEL_POTION"){
			StartCoroutine(LevelupState());
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.drink, 0, false, 1);
		}else if(key == "LOVE_POTION"){
			StartCoroutine(LoveState());
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.drink, 0, false, 1);
		}else if(key == "LUCK_POTION"){
			StartCoroutine(LuckState());
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.drink, 0, false, 1);
		}
	}
		

	public void LockCharacter(){
		b_action_locked = true;
		MainActivity.getInstance().Main_GUI.hideLockOptions();
	}

	/// <summary>
	/// The GUI is updated only when the character was actually locked.
	/// </summary>
	public void UnlockCharacter(){
		if(b_action_locked){
			b_action_locked = false;
			MainActivity.getInstance().Main_GUI.showLockOptions();
		}
	}

}
