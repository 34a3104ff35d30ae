/*
 * A chest standing on a tile (structure codes 23-25 give tiers 1-3, BlockController.SetChest).
 * When the character walks onto it (PickableData), OpenChest gives two of one random key from the
 * tier's first pool and one of a random key from its second pool, as the daily reward's chests
 * do, shows the counters, marks chest_tuto for the tutorial and takes the chest off its cell.
 */
using UnityEngine;

public class ChestController : MonoBehaviour {

	// The same pools as DailyRewardGUI's chests 1-3 (kept private there).
	static string[][] item_keys1 = new string[][]{
		new string[]{"BREAD", "WATER_BOTTLE", "SNACK", "TOMATO", "CARROT"},
		new string[]{"TENT", "BANDAGE", "PAINT", "COAT", "CAULDRON"},
		new string[]{"HEALTH_POTION", "ENERGY_POTION", "LEAFS_POTION", "ADVENTURE_POTION", "GOLDEN_FEATHER"}};
	static string[][] item_keys2 = new string[][]{
		new string[]{"METAL", "SILVER_STONE", "GOLD_STONE"},
		new string[]{"SILVER", "SILVER_KEY", "GOLD", "GEM"},
		new string[]{"GEM", "SILVER", "SILVER_KEY", "GOLD_KEY", "GOLD", "DIAMOND"}};

	int tier = 1;

	public void SetChest(int _tier)
	{
		tier = _tier;
	}

	public void OpenChest()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.chest_open, 0.0f, false, 1);

		string[] keys1 = item_keys1[tier - 1];
		string[] keys2 = item_keys2[tier - 1];
		ItemsActivity.getInstance().addInventoryNumObject(keys1[Random.Range(0, keys1.Length)], 2, true);
		ItemsActivity.getInstance().addInventoryNumObject(keys2[Random.Range(0, keys2.Length)], 1, true);

		AppPlayerPrefs.recordValue("chest_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);

		// The chest is a structure of its tile (BlockController puts it under the tile): clear it
		// from the cell data so it does not come back when the cell loads again.
		ScenarioManager scenario_manager = MainActivity.getInstance().scenario_manager;
		scenario_manager.cell.structure[transform.parent.GetComponent<BlockController>().id] = -1;
		scenario_manager.SaveCellData();

		Destroy(gameObject);
	}
}
