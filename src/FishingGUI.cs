/*
 * Runs one fishing round. show spends one bait (LARVA when id_bait is 1, SHRIMP for any other id),
 * plays sounds and reveals the fish scene. CheckCaught reads fish.b_caught and shows a result
 * panel with a random fish sprite from the bait's array, or a nothing sprite. The fish sprite's
 * name doubles as its inventory key. A coroutine then sets end_fishing after 3.5 s and, 0.4 s
 * later, grants the fish or may break the rod.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FishingGUI : Gui {

	public FishController fish;
	/// <summary>
	/// Reset to false by show and hide; only the coroutine sets it true.
	/// </summary>
	public bool end_fishing = false;
	public GameObject Mun_happy;
	public GameObject Mun_angry;
	public GameObject result_Panel;
	public GameObject fish_scene;
	public Text info_text;

	public Image fish_icon;
	public Text fish_name;

	public int id_bait = 1;

	public Sprite[] fishes_bait1;
	public Sprite[] fishes_bait2;

	public Sprite nothing_sprite;

	string fish_key = string.Empty;

	public void show(){
		end_fishing = false;
		fish_scene.SetActive (true);
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.fishing, 0, false, 1f);
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.fish_reel, 1, false, 1f);
		if (id_bait == 1) {
			ItemsActivity.getInstance ().removeInventoryNumObject ("LARVA", 1,true);
		} else {
			ItemsActivity.getInstance ().removeInventoryNumObject ("SHRIMP", 1,true);
		}

		base.show();
		result_Panel.SetActive (false);
	}

	public void hide(){
		end_fishing = false;
		base.hide();
	}

	void Awake () {
		hide ();
	}
	
	void Start () {
	}

	public void CheckCaught(){
		result_Panel.SetActive (true);
		fish_scene.SetActive (false);
		// Cleared so a miss leaves the key empty, which the coroutine reads as no catch.
		fish_key = string.Empty;
		if (fish.b_caught) {
			Mun_angry.SetActive (false);
			Mun_happy.SetActive (true);
			if (id_bait == 1) {
				fish_icon.sprite = fishes_bait1[Random.Range(0,fishes_bait1.Length)];
			} else {
				fish_icon.sprite = fishes_bait2[Random.Range(0,fishes_bait2.Length)];
			}
			// The sprite name lowercased is the localization key; unchanged, it is the item key
			// stored below.
			fish_name.text = Language.Get(fish_icon.sprite.name.ToLower(), "Items");
			info_text.text = Language.Get("fish_caught","Mun_dialog");
			fish_key = fish_icon.sprite.name;
			SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.alert, 0, false, 1f);
		} else {
			Mun_angry.SetActive (true);
			Mun_happy.SetActive (false);
			fish_icon.sprite = nothing_sprite;
			fish_name.text = Language.Get("nothing","Items");
			info_text.text = Language.Get("fish_no_caught","Mun_dialog");
			SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.alert_bad, 0, false, 1f);
		}

		StartCoroutine (waitForEndFish ());
	}

	IEnumerator waitForEndFish(){

		yield return new WaitForSeconds (3.5f);
		end_fishing = true;

		yield return new WaitForSeconds (0.4f);

		// A catch adds one of that fish and enables the FISHINGROD recipe.
		if (fish_key != string.Empty) {
			ItemsActivity.getInstance ().addInventoryNumObject (fish_key, 1,true);
			MainActivity.getInstance().enableCraftRecipe("FISHINGROD",true);
		}else if (Random.Range (0, 3) == 0) {
			ItemsActivity.getInstance ().removeInventoryNumObject ("FISHINGROD",1,true);
			SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.box_break, 0, false, 1f);
		}
	}

}
