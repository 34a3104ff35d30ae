/*
 * Fills the shop's ten slots with localized names, descriptions and fixed price labels. It then
 * hides the slots of one-time items already bought, going by their "_purchased" flags in
 * AppPlayerPrefs, and shrinks the panel width by 215 for each hidden slot. purchaseItem() hands a
 * product id to the Purchaser and closes the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class InappGUI : Gui {
	public Text title;
	public Text inapp_msg;
	public Text[] prices;	
	public Text[] inapp_names;
	public Text[] inapp_descrip;
	public GameObject[] inapp_slots;
	public RectTransform Inapps_panel;
	public Purchaser purchaser;

	new public void show()
	{

		base.show();	
		Analytics.GetInstance().SendScreen("INAPP");
		title.text = Language.Get("shop", "General").ToUpper();
		inapp_msg.text = Language.Get("inapp_msg", "General");
		inapp_names[0].text = Language.Get("hunter_bow", "General").ToUpper();
		inapp_names[1].text = Language.Get("explorer_bag", "General").ToUpper();
		inapp_names[2].text = Language.Get("battery", "General").ToUpper();
		inapp_names[3].text = Language.Get("periapt", "General").ToUpper();
		inapp_names[4].text = Language.Get("coin_pack", "General").ToUpper();
		inapp_names[5].text = Language.Get("survival_pack", "General").ToUpper();
		inapp_names[6].text = Language.Get("craft_pack", "General").ToUpper();
		inapp_names[7].text = Language.Get("potion_pack", "General").ToUpper();
		inapp_names[8].text = Language.Get("teleporter", "General").ToUpper();
		inapp_names[9].text = Language.Get("chest_keys", "General").ToUpper();
		inapp_descrip[0].text = Language.Get("hunter_bow_descrip", "General");
		inapp_descrip[1].text = Language.Get("explorer_bag_descrip", "General");
		inapp_descrip[2].text = Language.Get("battery_descrip", "General");
		inapp_descrip[3].text = Language.Get("periapt_descrip", "General");
		inapp_descrip[4].text = Language.Get("teleporter_descrip", "General");
		inapp_descrip[5].text = Language.Get("chest_keys_descrip", "General");

		// Prices are fixed text set here, not read from the store's product data.
		prices[0].text = "20元";
		prices[1].text = "20元";
		prices[2].text = "20元";
		prices[3].text = "20元";
		prices[4].text = "10元";
		prices[5].text = "10元";
		prices[6].text = "10元";
		prices[7].text = "10元";
		prices[8].text = "10元";
		prices[9].text = "10元";

		// Only the hunter bow, explorer bag, battery, periapt and teleporter are checked, so the
		// pack and chest key slots always stay visible.
		int count = 0;
		if(AppPlayerPrefs.getValue("hunter_bow_purchased", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
		{
			inapp_slots[0].SetActive(false);
			count++;
		}

		if(AppPlayerPrefs.getValue("explorer_bag_purchased", AppPlayerPrefs.PARAM_TYPE.INT) == "1"){
			inapp_slots[1].SetActive(false);
			count++;
		}

		if(AppPlayerPrefs.getValue("battery_purchased", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
		{
			inapp_slots[2].SetActive(false);
			count++;
		}

		if(AppPlayerPrefs.getValue("periapt_purchased", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
		{
			inapp_slots[3].SetActive(false);
			count++;
		}

		if(AppPlayerPrefs.getValue("teleporter_purchased", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
		{
			inapp_slots[8].SetActive(false);
			count++;
		}

		// With two items bought the width is 2130 - 2 × 215 = 1700; at most five slots can be
		// hidden, giving 1055.
		Inapps_panel.sizeDelta = new Vector2(2130 - count * 215, 100);	
	}

	new public void hide()
	{
		base.hide();
	}

	void Awake(){
		hide();
	}

	public void purchaseItem(string item)
	{
		// The screen is hidden right after the call, without waiting for the purchase result.
		purchaser.BuyProduct(item);
		hide();
	}
}
