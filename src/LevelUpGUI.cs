/*
 * Level-up dialog offering two different stats out of the four in keys, each raisable by one. show
 * reads the four stat values and picks two distinct random indices, rerolling a pick that lands on
 * the highest stat when the spread exceeds 4. It then fills icons and texts and pauses time.
 * upgradeFeature applies the chosen stat, refreshes derived parameters and the character's speed
 * and attack wait, then hides, which unpauses. The two picks are shared with upgradeFeature and
 * showDescrip, so show must run first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpGUI : Gui {

	/// <summary>
	/// The order must match feature_sprites and the features array built in show.
	/// </summary>
	public string[] keys = new string[4]{ "STRENGTH", "INTELLIGENCE", "STAMINA", "AGILITY" };


	public Text level_text;
	public Text feature1_text;
	public Text feature2_text;
	public Text upgrade_text;
	public Text feature1_value_text;
	public Text feature2_value_text;
	public Text characteristic_descrip;
	public Image feature1_icon;
	public Image feature2_icon;

	public Sprite[] feature_sprites;

	int random_feature1;
	int random_feature2;

	public void show(){
		 
		base.show();

		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.alert, 0, false, 0.5f);

		int value_feature_1 = ItemsActivity.getInstance ().getStatusParam ("STRENGTH");
		int value_feature_2 = ItemsActivity.getInstance ().getStatusParam ("INTELLIGENCE");
		int value_feature_3 = ItemsActivity.getInstance ().getStatusParam ("STAMINA");
		int value_feature_4 = ItemsActivity.getInstance ().getStatusParam ("AGILITY");
		int[] features = new int[4]{ value_feature_1, value_feature_2, value_feature_3, value_feature_4 };

		int max_value = features.Max ();
		int min_value = features.Min ();

		// Range(0,4) yields 0 to 3. With values 10,3,4,5 (spread 7), landing on STRENGTH rerolls,
		// up to 5 times, so the max can still be picked; with 6,3,4,5 (spread 3) there is no
		// reroll.
		random_feature1 = UnityEngine.Random.Range (0, 4);
		int iter = 0;
		while (features[random_feature1] == max_value && (max_value - min_value > 4 && iter < 5) ) {
			random_feature1 = UnityEngine.Random.Range (0, 4);
			iter++;
		}

		iter = 0;
		random_feature2 = UnityEngine.Random.Range (0, 4);
		// Rerolls until the second pick differs from the first, with no cap on that; only the
		// max-avoidance part is limited by iter.
		while (random_feature1 == random_feature2 || (features[random_feature2] == max_value && (max_value - min_value > 4 && iter < 5))) {
			random_feature2 = UnityEngine.Random.Range (0, 4);
			iter++;
		}

		feature1_icon.sprite = feature_sprites[random_feature1];
		feature2_icon.sprite = feature_sprites[random_feature2];

		feature1_text.text = Language.Get (keys[random_feature1].ToLower(), "General").ToUpper();
		feature2_text.text = Language.Get (keys[random_feature2].ToLower(), "General").ToUpper();


		level_text.text = Language.Get ("level", "General").ToUpper() + " " + ItemsActivity.getInstance ().getStatusParam ("LEVEL");
		upgrade_text.text = Language.Get ("upgrade_feature", "General");

		feature1_value_text.text = features[random_feature1].ToString();
		feature2_value_text.text = features[random_feature2].ToString();

		characteristic_descrip.text = string.Empty;

		// Stays paused until hide resets timeScale.
		Time.timeScale = 0;

		Analytics.GetInstance ().SendScreen ("LEVEL UP " + ItemsActivity.getInstance ().getStatusParam("LEVEL"));
	}

	public void hide(){
		base.hide();
		Time.timeScale = 1;
	}

	// Use this for initialization
	void Awake () {
		base.hide();
	}


	public void upgradeFeature(int id){
		// id 0 upgrades the first offered stat; any other id upgrades the second.
		if (id == 0) {
			ItemsActivity.getInstance ().addStatusParam (keys [random_feature1], 1);
			Analytics.GetInstance ().SendEvent ("UPGRADE",keys [random_feature1]);
		} else {
			ItemsActivity.getInstance ().addStatusParam (keys [random_feature2], 1);
			Analytics.GetInstance ().SendEvent ("UPGRADE",keys [random_feature2]);
		}

		// After the stat rises, derived values and the character's speed and attack wait are
		// recomputed before the dialog closes.
		Params.updateExtra (false);
		MainActivity.getInstance ().scenario_manager.character.UpdateCurrentSpeed ();
		MainActivity.getInstance ().scenario_manager.character.UpdateAttackWaitTime ();

		hide ();
	}

	public void showDescrip(int id){
		if (id == 0) {
			characteristic_descrip.text = Language.Get (keys [random_feature1].ToLower () + "_descrip","General");
		} else {
			characteristic_descrip.text = Language.Get (keys [random_feature2].ToLower () + "_descrip","General");
		}
	}

}
