/*
 * In-app purchases and ads. BuyProduct asks the store for a product of the in-app shop; only a
 * completed purchase gives the product's items and, for the one-off products, the "_purchased"
 * flag that InappGUI and MainActivity.ResetGame read. loadAd(0) shows an interstitial when one is
 * ready, loadAd(1) a rewarded video whose completion pays MainActivity.OnVideoReward, and isAdAvai
 * says whether a rewarded video is ready.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;

public class Purchaser : MonoBehaviour, IStoreListener {

	// Products in the order of InappGUI's slots, so a slot number names its product too.
	static string[] products = new string[]{"hunter_bow", "explorer_bag", "battery", "periapt", "coin_pack",
		"survival_pack", "craft_pack", "potion_pack", "teleporter", "chest_keys"};

	private StoreController store;

	public void BuyProduct(string productId)
	{
		int slot;
		if (int.TryParse(productId, out slot) && slot >= 0 && slot < products.Length) {
			productId = products[slot];
		}

		if (store == null) {
			store = new StoreController(this);
		}
		store.InitiatePurchase(productId);
	}

	// The store's answers reach only the store: no button can call them.
	void IStoreListener.OnPurchaseCompleted(string productId)
	{
		if (productId == "hunter_bow") {
			// The same steps that MainActivity.ResetGame uses to give the bow back.
			MainActivity.getInstance().enableCraftRecipe(Params.Tool.BOW.ToString(), false);
			MainActivity.getInstance().updateTool(Params.Tool.BOW);
			MainActivity.getInstance().enableCraftRecipe(Params.Tool.BOW.ToString(), false);
			MainActivity.getInstance().enableCraftRecipe(Params.Tool.BOW.ToString(), false);
			MainActivity.getInstance().enableCraftRecipe("ARROW", false);
			AppPlayerPrefs.recordValue("hunter_bow_purchased", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		}
		else if (productId == "explorer_bag") {
			AppPlayerPrefs.recordValue("explorer_bag_purchased", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			MainActivity.getInstance().setBigBag();
		}
		else if (productId == "battery") {
			ItemsActivity.getInstance().addInventoryNumObject("BATTERY", 1, true);
			AppPlayerPrefs.recordValue("battery_purchased", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		}
		else if (productId == "periapt") {
			ItemsActivity.getInstance().addInventoryNumObject("PERIAPT", 1, true);
			AppPlayerPrefs.recordValue("periapt_purchased", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		}
		else if (productId == "teleporter") {
			ItemsActivity.getInstance().addInventoryNumObject("TELEPORTER", 1, true);
			AppPlayerPrefs.recordValue("teleporter_purchased", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		}
		// The packs can be bought again and again, so they keep no flag.
		else if (productId == "coin_pack") {
			ItemsActivity.getInstance().addInventoryNumObject("COIN", 1000, true);
		}
		else if (productId == "survival_pack") {
			ItemsActivity.getInstance().addInventoryNumObject("SNACK", 5, true);
			ItemsActivity.getInstance().addInventoryNumObject("WATER_BOTTLE", 5, true);
			ItemsActivity.getInstance().addInventoryNumObject("BANDAGE", 3, true);
			ItemsActivity.getInstance().addInventoryNumObject("TENT", 2, true);
		}
		else if (productId == "craft_pack") {
			ItemsActivity.getInstance().addInventoryNumObject("WOOD", 50, true);
			ItemsActivity.getInstance().addInventoryNumObject("STONE", 50, true);
			ItemsActivity.getInstance().addInventoryNumObject("ROPE", 10, true);
			ItemsActivity.getInstance().addInventoryNumObject("METAL", 10, true);
		}
		else if (productId == "potion_pack") {
			ItemsActivity.getInstance().addInventoryNumObject("HEALTH_POTION", 3, true);
			ItemsActivity.getInstance().addInventoryNumObject("ENERGY_POTION", 3, true);
			ItemsActivity.getInstance().addInventoryNumObject("ADVENTURE_POTION", 1, true);
		}
		else if (productId == "chest_keys") {
			ItemsActivity.getInstance().addInventoryNumObject("SILVER_KEY", 3, true);
			ItemsActivity.getInstance().addInventoryNumObject("GOLD_KEY", 1, true);
		}
	}

	void IStoreListener.OnPurchaseFailed(string productId)
	{
		// Nothing is given.
		Debug.Log("Purchase not completed: " + productId);
	}

	// 0: an interstitial; 1: a rewarded video paid by MainActivity.OnVideoReward
	public static void loadAd(int type)
	{
		if (type == 0) {
			if (Advertisement.IsReady("video")) {
				Advertisement.Show("video");
			}
		}
		else if (type == 1) {
			if (Advertisement.IsReady("rewardedVideo")) {
				ShowOptions options = new ShowOptions();
				options.resultCallback = HandleRewardedResult;
				Advertisement.Show("rewardedVideo", options);
			}
		}
	}

	public static bool isAdAvai()
	{
		return Advertisement.IsReady("rewardedVideo");
	}

	static void HandleRewardedResult(ShowResult result)
	{
		// Only a video watched to the end pays; a skipped or failed one gives nothing.
		if (result == ShowResult.Finished) {
			MainActivity.getInstance().OnVideoReward();
		}
	}
}
