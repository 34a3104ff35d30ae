/*
 * Runs the merchant menu. show labels the buy, sell and rest buttons, sets both vendor icons from
 * the current cell, and enables rest only when the player holds at least 50 coins. Buy and Sell
 * hand over to ShopGUI in the matching mode and close this panel; Rest spends 50 coins and puts
 * the character to sleep.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MerchantGUI : Gui {

    public Text buy_text, sell_text, sleep_text, sleep_coin_text;

    public ShopGUI Shop_GUI;

    public Button sleep_btn;

    public Image Ank_icon1, Ank_icon2;


    public void show()
    {

        base.show();

        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.hello, 0, false, 0.3f);

        buy_text.text = Language.Get("buy", "General").ToUpper();
        sell_text.text = Language.Get("sell", "General").ToUpper();

        sleep_text.text = Language.Get("rest","General").ToUpper();

        // vendors_icon is indexed by cell id, so it must cover the current cell.
        Ank_icon1.sprite = Shop_GUI.vendors_icon[MainActivity.getInstance().scenario_manager.current_cell];
        Ank_icon2.sprite = Ank_icon1.sprite;

        if (ItemsActivity.getInstance().getInventoryNumObject("COIN") < 50)
        {
            // Dark red marks the 50-coin rest cost as unaffordable.
            sleep_coin_text.color = new Color32(154, 21, 21, 255);
            sleep_btn.interactable = false;
        }
        else
        {
            sleep_coin_text.color = new Color32(0, 0, 0, 255);
            sleep_btn.interactable = true;
        }
    }

    public override void hide()
    {

        base.hide();
    }

    // Use this for initialization
    void Awake()
    {
        hide();
    }

    // Use this for initialization
    void Start()
    {

    }

    public void Sell()
    {
        Shop_GUI.showMode("seller");

        hide();
    }

    public void Buy()
    {
        Shop_GUI.showMode("buyer");

        hide();
    }

    public void Rest()
    {
        ItemsActivity.getInstance().removeInventoryNumObject("COIN", 50);

        MainActivity.getInstance().character.sleep();

        hide();
    }
}
