/*
 * Drives one terrain tile of the scene. Awake prepares the tile by type: ground tiles hide their
 * edit, fence and harvest objects, and water tiles roll a random plant and fish signal. Callers
 * then use the other methods to show edit buttons for the selected tool, place a structure prefab
 * or fence set, plant a crop and set the height marker. enableHarvest clones a crop under
 * cultivate_plane and starts HarvestWait, which counts seconds, swaps the crop's three child
 * models, saves progress to the current cell and finally raises b_harvest_ready and the alert.
 * disableCultivate destroys the crop, and that ends the timer on its next tick.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BlockController : MonoBehaviour {

	public GameObject edit_mode_GO, cultivate_plane;
	public GameObject harvest_alert;
	public GameObject canvas;
	
	/// <summary>
	/// edit_block1..4 pair with fence1..4: enableEditBlock shows each edit block only where its
	/// matching fence is hidden.
	/// </summary>
	public GameObject editBlock_GO, edit_block1, edit_block2, edit_block3, edit_block4;
	public GameObject cancel_GO, Up_GO, Down_GO;
	public GameObject fence1, fence2, fence3, fence4;
	/// <summary>
	/// Indexed by the integer value of Params.Structure, so the prefab order must follow that enum.
	/// </summary>
	public GameObject[] structures;
	/// <summary>
	/// Indexed from 1 by enableHarvest's id_harvest. Each prefab's upper-cased name picks its
	/// growth time in HarvestWait, and each prefab needs at least three children: growing,
	/// half-grown and ready.
	/// </summary>
	public GameObject[] harvests;
	public GameObject new_harvest, new_structure;
	public GameObject[] water_plants;
	/// <summary>
	/// Used as this tile's index into the current cell's harvest_time array, where HarvestWait
	/// saves progress.
	/// </summary>
	public int id;
	public Renderer height_tile;
	public Material mat_light;
	public Material mat_dark;
	public GameObject waterfall1, waterfall2, waterfall3, waterfall4;
	public GameObject fish_signal;

	/// <summary>
	/// Compared with "ground" and "water" in Awake; any other value skips both setups and only
	/// hides the edit marker.
	/// </summary>
	public string type = "ground";
	private string harvest_key = string.Empty;
	/// <summary>
	/// Becomes true only when HarvestWait finishes with the crop still present; each new wait
	/// resets it to false.
	/// </summary>
	public bool b_harvest_ready = false;

	public Text counter_time;

	public Params.Structure current_structure;

	// ----------------------
	// awake

	void Awake(){

		// waterfalls
		// ------------

		if(type == "water"){
			waterfall1.SetActive (false);
			waterfall2.SetActive (false);
			waterfall3.SetActive (false);
			waterfall4.SetActive (false);

			 // water plants
			if (Random.Range (0, 6) == 0) {
				// Runs on a 1 in 6 roll, because the int Random.Range excludes its upper bound,
				// and then shows one plant picked at random.
				water_plants [Random.Range (0, water_plants.Length)].SetActive (true);
			}

			// A 1 in 20 chance; placing a bridge on the tile later hides this signal again.
			if(Random.Range(0,20) == 0){
				fish_signal.SetActive(true);
			}
		}

		// ------------

		edit_mode_GO.SetActive (false);

		// Awake touches these edit, harvest and fence references only for ground tiles; a water
		// tile leaves them as they are.
		if (type == "ground") {
			editBlock_GO.SetActive (false);
			harvest_alert.SetActive (false);
			counter_time.text = string.Empty;
			canvas.SetActive (false);

			fence1.SetActive (false);
			fence2.SetActive (false);
			fence3.SetActive (false);
			fence4.SetActive (false);
		}

	}

	// ----------------------
	// edit

	public void enableEdit(int height_offset = 0){
		edit_mode_GO.SetActive (true);
		// Places the edit marker height_offset plus 0.1 above the tile origin, so an offset of 1
		// gives a local y of 1.1.
		edit_mode_GO.transform.localPosition = new Vector3(0,height_offset + 0.1f,0);

		// verifica a ferramenta selecionada para controla os botões de cada ferramenta
		cancel_GO.SetActive(false);
		// All three buttons are hidden first, so at most one is left visible after the tool checks
		// below.
		Up_GO.SetActive(false);
		Down_GO.SetActive(false);
		
		if(MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.HAMMER){
			
			// The hammer shows the cancel button only for the destroy ability.
			if(MainActivity.getInstance().Main_GUI.selected_hability == "destroy"){
				cancel_GO.SetActive(true);
			}
			
		} else if (MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.SHOVEL) {
			// The shovel shows Up for the "up" ability and Down for any other ability.
			if(MainActivity.getInstance().Main_GUI.selected_hability == "up"){
				Up_GO.SetActive(true);
			}else{
				Down_GO.SetActive(true);
			}
		} else if (MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.HOE){
			
			// The hoe shows cancel only when the cultivate plane is already active on this tile.
			if(MainActivity.getInstance().Main_GUI.selected_hability == "till" && cultivate_plane.activeSelf){
				cancel_GO.SetActive(true);
			}

		}
	}

	public void disableEdit(){
		edit_mode_GO.SetActive (false);
	}

	// ----------------------
	// cultivar

	/// <summary>
	/// Ativa o plano para cultivo no cenario
	/// </summary>
	public void enableCultivate(){
		cultivate_plane.SetActive (true);
	}
	/// <summary>
	/// Desativa o plano para cultivar no cenario
	/// </summary>
	public void disableCultivate(){

		cultivate_plane.SetActive (false);
		// Hiding the plane also hides any pending harvest alert.
		harvest_alert.SetActive (false);

		if (new_harvest != null) {
			// Once the crop is destroyed, HarvestWait's null check fails on its next tick, so the
			// timer stops without marking the harvest ready.
			Destroy (new_harvest);
		}

	}

	public void disableEditBlock(){

		// Only edit_block1 is checked, so the four blocks are treated as all present or all
		// absent.
		if (edit_block1 != null) {
			edit_block1.SetActive (false);
			edit_block2.SetActive (false);
			edit_block3.SetActive (false);
			edit_block4.SetActive (false);
		}
	}

	// ----------------------

	public void enableHarvest(int id_harvest, int ini_time){
		// id_harvest counts from 1: id 1 takes harvests[0].
		new_harvest = Instantiate (harvests [id_harvest -1]);
		// The key is read from the prefab, because the clone is renamed "Harvest" just below and
		// its own name would not match the keys in HarvestWait.
		harvest_key = harvests [id_harvest -1].name.ToUpper();

		new_harvest.transform.SetParent (cultivate_plane.transform);
		new_harvest.transform.localPosition = Vector3.zero;
		new_harvest.name = "Harvest";

		// ini_time is the seconds already grown, so a saved crop resumes where it stopped. The
		// timer of a crop planted before on this tile stops, so only the new one counts.
		StopAllCoroutines ();
		StartCoroutine (HarvestWait (ini_time));
	}

	// ----------------------
	// structures

	public void enableStructure(int id_structure){


		// desembarcadouro de Madeira
		if (id_structure >= 1 && id_structure <= 4) {

			// Ids 1–4 are wood stairs and 5–8 are stone stairs, one id per facing; the overload
			// turns each id back into a facing from 1 to 4.
			enableStructure (Params.Structure.WOOD_STAIRS, id_structure);
			current_structure = Params.Structure.WOOD_STAIRS;

		// desembarcadouro de pedra
		} else if (id_structure >= 5 && id_structure <= 8) {

			enableStructure (Params.Structure.STONE_STAIRS, id_structure);
			current_structure = Params.Structure.STONE_STAIRS;

		// bridge wood
		} else if (id_structure >= 9 && id_structure <= 12) {
			// Bridges use ids 9–12 for wood and 13–16 for stone, again one id per facing.
			enableStructure (Params.Structure.WOOD_BRIDGE, id_structure);
			current_structure = Params.Structure.WOOD_BRIDGE;

		// bridge stone
		} else if (id_structure >= 13 && id_structure <= 16) {
			enableStructure (Params.Structure.STONE_BRIDGE, id_structure);
			current_structure = Params.Structure.STONE_BRIDGE;

		// campfire
		} else if (id_structure == 17) {
			enableStructure (Params.Structure.CAMPFIRE, id_structure);
			current_structure = Params.Structure.CAMPFIRE;

		// well
		} else if (id_structure == 18) {
			enableStructure (Params.Structure.WELL, id_structure);
			current_structure = Params.Structure.WELL;

		// table
		} else if (id_structure == 19) {
			enableStructure (Params.Structure.TABLE, id_structure);
			current_structure = Params.Structure.TABLE;

			// kitchen
		} else if (id_structure == 20) {
			enableStructure (Params.Structure.KITCHEN, id_structure);
			current_structure = Params.Structure.KITCHEN;

			// portal
		} else if (id_structure == 21) {
			enableStructure (Params.Structure.PORTAL, id_structure);
			current_structure = Params.Structure.PORTAL;

		// ruined structure
		} else if (id_structure == 22) {
			enableStructure (Params.Structure.RUINED_STRUCT, id_structure);
			current_structure = Params.Structure.RUINED_STRUCT;
			
		} else if (id_structure >= 23 && id_structure <= 25) {
			// chests
			enableStructure (Params.Structure.CHEST, id_structure);
			// Ids 23–25 are three chest variants, which the overload resolves.
			current_structure = Params.Structure.CHEST;

		}else if(id_structure > 10000){
			// fence
			enableStructure (Params.Structure.FENCE, id_structure);
			// Ids above 10000 encode a fence layout in their digits instead of naming a prefab.
			// Ids 0, 26 to 10000 and negative ids match no branch and place nothing.
			current_structure = Params.Structure.FENCE;
		}

	} // end method

	/// <summary>
	/// Ativa uma estrutura no cenario
	/// </summary>
	/// <param name="structure">Structure.</param>
	public void enableStructure(Params.Structure structure, int id_struct, float height_offset = 0, bool b_animation = false){

		// Set here as well, so direct calls to this overload also record the kind.
		current_structure = structure;

		// Ids of 10000 and above create no clone, because fences are the tile's own fence1..4
		// objects. Every other structure is a new prefab clone parented to this tile.
		if (id_struct < 10000) {
			new_structure = Instantiate (structures [(int)structure]);
			new_structure.transform.SetParent (this.transform);
			new_structure.name = "Structure";
		}

		// se for ponte
		if (structure == Params.Structure.WOOD_BRIDGE || structure == Params.Structure.STONE_BRIDGE) {
			new_structure.transform.localPosition = new Vector3 (0, height_offset, 0);
			// Turns a bridge id into a facing from 1 to 4: wood 11 becomes 3 (east), and stone 14
			// becomes 6, then 2 (south).
			id_struct = id_struct - 8;
			if (structure == Params.Structure.STONE_BRIDGE) {
				id_struct = id_struct - 4;
			}

			if (id_struct == 1) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 0, 0); // north

			} else if (id_struct == 2) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 180, 0); // south
			} else if (id_struct == 3) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 90, 0);  // east
			} else if (id_struct == 4) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 270, 0); // west
			}

			// A bridge hides the tile's fish signal when one is assigned.
			if(fish_signal != null){
				fish_signal.SetActive(false);
			}

			// se for desembarcadouro
		} else if (structure == Params.Structure.WOOD_STAIRS || structure == Params.Structure.STONE_STAIRS) {

			// primeiro pega id em inteiro
			if (structure == Params.Structure.STONE_STAIRS) {
				// Stone stairs 5–8 become 1–4; wood stairs are already 1–4. Stairs use different
				// angles from bridges for the same facing: north is 90 here but 0 for a bridge.
				id_struct = id_struct - 4;
			}

			new_structure.transform.localPosition = new Vector3 (0, 0, 0);
			if (id_struct == 1) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 90, 0); // north

			} else if (id_struct == 2) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 270, 0); // south
			} else if (id_struct == 3) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 0, 0);  // east
			} else if (id_struct == 4) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 180, 0); // west
			}

			
		} else if (structure == Params.Structure.CAMPFIRE || structure == Params.Structure.TABLE || structure == Params.Structure.KITCHEN || structure == Params.Structure.PORTAL || structure == Params.Structure.RUINED_STRUCT) {
			new_structure.transform.localPosition = new Vector3 (0, 0, 0);

		} else if (structure == Params.Structure.CHEST) {
			new_structure.transform.localPosition = new Vector3 (0, 0, 0);

			// Ids 23, 24 and 25 pass chest variants 1, 2 and 3 to ChestController.
			if (id_struct == 23) {
				new_structure.GetComponent<ChestController>().SetChest(1);
			} else if (id_struct == 24) {
				new_structure.GetComponent<ChestController>().SetChest(2);
			} else if (id_struct == 25) {
				new_structure.GetComponent<ChestController>().SetChest(3);
			}

		} else if (structure == Params.Structure.WELL) {
			// The well is the only structure lifted above the tile origin, by 0.12.
			new_structure.transform.localPosition = new Vector3 (0, 0.12f, 0);
			
		} else if (structure == Params.Structure.FENCE) {
			
			// The digits after the leading one switch fence1..fence4 in order: 11010 turns fence1
			// on, fence2 off, fence3 on and fence4 off. Any digit other than '1' turns its fence
			// off.
			string s_combination = id_struct.ToString();
			if(s_combination[1] == '1'){
				fence1.SetActive(true);
			}else{
				fence1.SetActive(false);
			}
			if(s_combination[2] == '1'){
				fence2.SetActive(true);
			}else{
				fence2.SetActive(false);
			}
			if(s_combination[3] == '1'){
				fence3.SetActive(true);
			}else{
				fence3.SetActive(false);
			}
			if(s_combination[4] == '1'){
				fence4.SetActive(true);
			}else{
				fence4.SetActive(false);
			}
			
		}
		
		// check if it´s going to show animation
		if(b_animation){
			// Pops the structure in: its scale is saved and set to zero, then tweened back to the
			// saved value over 0.6 s with a spring ease.
			if(new_structure != null){

				Vector3 scale = new_structure.transform.localScale;
				new_structure.transform.localScale = new Vector3(0,0,0);
				LeanTween.scale(new_structure,new Vector3(scale.x,scale.y,scale.z), 0.6f).setEase(LeanTweenType.easeSpring);
			}
		}
	}
	
	/// <summary>
	/// Picks the side marker from the tile's world height: dark below 2, hidden at exactly 2, light
	/// above 2.
	/// </summary>
	public void setHeightTile(){
		
		if(transform.position.y < 2){
			height_tile.gameObject.SetActive(true);
			height_tile.material = mat_dark;
		}else if(transform.position.y == 2){
			height_tile.gameObject.SetActive(false);
		}else if(transform.position.y > 2){
			height_tile.gameObject.SetActive(true);
			height_tile.material = mat_light;
		}
		
	} // end method

	/// <summary>
	/// Seconds grown so far by the current crop; only HarvestWait uses it.
	/// </summary>
	private int current_harvest_time = 0;

	// timer enquanto a colheita não estiver pronta
	IEnumerator HarvestWait(int ini_time) {

		// Growth time is HARVEST_TIME times a factor per crop: 2 for BROCOLLI, EGG and WHEAT, 4
		// for TOMATO and GREEN_PEPPER, 6 for GRAPE and PINEAPPLE, 12 for STRAWBERRY, and 1 for any
		// other key.
		float target_harvest_time = Params.HARVEST_TIME;
		if (harvest_key == "BROCOLLI" || harvest_key == "EGG" || harvest_key == "WHEAT") {
			target_harvest_time *= 2;
		} else if (harvest_key == "TOMATO" || harvest_key == "GREEN_PEPPER") {
			target_harvest_time *= 4;
		} else if (harvest_key == "GRAPE" || harvest_key == "PINEAPPLE") {
			target_harvest_time *= 6;
		} else if (harvest_key == "STRAWBERRY") {
			target_harvest_time *= 12;
		}

		Debug.Log ("harvest_time " + ini_time);

		canvas.SetActive (true);
		b_harvest_ready = false;
		current_harvest_time = ini_time;
		counter_time.text = string.Empty;

		// Ticks once per second until the target is reached or the crop is gone. With a target of
		// 40 and ini_time of 30, it runs ten ticks, shows the half-grown child 1 because 30 is
		// past half, and counts down from 10.
		while ((target_harvest_time - current_harvest_time) > 0 && new_harvest != null) {
			
			// Child 0 shows during the first half of the time and child 1 during the second; child
			// 2 is kept for the ready state.
			if (current_harvest_time < target_harvest_time * 0.5f) {
				new_harvest.transform.GetChild (0).gameObject.SetActive (true);
				new_harvest.transform.GetChild (1).gameObject.SetActive (false);
				new_harvest.transform.GetChild (2).gameObject.SetActive (false);
			} else {
				new_harvest.transform.GetChild (0).gameObject.SetActive (false);
				new_harvest.transform.GetChild (1).gameObject.SetActive (true);
				new_harvest.transform.GetChild (2).gameObject.SetActive (false);
			}

			counter_time.text = Params.getTime(target_harvest_time - current_harvest_time);
			
			yield return new WaitForSeconds (1);

			current_harvest_time++;
			// Stored on every tick in the scenario manager's current cell, under this tile's id.
			MainActivity.getInstance().scenario_manager.cell.harvest_time[id] = current_harvest_time;
		}
		
		counter_time.text = string.Empty;
		
		// The loop ends here both on completion and after the crop is destroyed; only a crop that
		// still exists is switched to child 2 and flagged ready.
		if (new_harvest != null) {
			new_harvest.transform.GetChild (0).gameObject.SetActive (false);
			new_harvest.transform.GetChild (1).gameObject.SetActive (false);
			new_harvest.transform.GetChild (2).gameObject.SetActive (true);
			b_harvest_ready = true;
			harvest_alert.SetActive (true);
		}

		// The countdown canvas is hidden in either case.
		canvas.SetActive (false);
	}

	public void disableFences(){
		fence1.SetActive (false);
		fence2.SetActive (false);
		fence3.SetActive (false);
		fence4.SetActive (false);
	}
	public void enableEditBlock(){
		
		// Each side shows either its fence or its edit block, never both.
		editBlock_GO.SetActive (true);

		if (fence1.activeSelf) {
			edit_block1.SetActive (false);
		} else {
			edit_block1.SetActive (true);
		}
		if (fence2.activeSelf) {
			edit_block2.SetActive (false);
		} else {
			edit_block2.SetActive (true);
		}
		if (fence3.activeSelf) {
			edit_block3.SetActive (false);
		} else {
			edit_block3.SetActive (true);
		}
		if (fence4.activeSelf) {
			edit_block4.SetActive (false);
		} else {
			edit_block4.SetActive (true);
		}
	}

}
