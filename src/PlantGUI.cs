using System;
using Shared;
using UnityEngine;
using UnityEngine.UI;

public class PlantGUI : Gui
{
    public MainGUI Main_GUI;

    public Text[] plant_names;
    public Text[] plant_cnt;
    public GameObject[] plant_slots;

    public Text title;
    public RectTransform background;

    public void show()
    {
        base.show();

        this.LocalizateTexts();

        int cnt = 0;

        //CARROT
        if (ItemsActivity.getInstance().getInventoryNumObject("CARROT") == 0)
        {
            plant_slots[0].SetActive(false);
        }
        else
        {
            plant_slots[0].SetActive(true);
            plant_cnt[0].text = ItemsActivity.getInstance().getInventoryNumObject("CARROT").ToString();
            cnt++;
        }

        //RADISH
        if (ItemsActivity.getInstance().getInventoryNumObject("RADISH") == 0)
        {
            plant_slots[1].SetActive(false);
        }
        else
        {
            plant_slots[1].SetActive(true);
            plant_cnt[1].text = ItemsActivity.getInstance().getInventoryNumObject("RADISH").ToString();    
            cnt++;
        }

        //BROCOLLI
        if (ItemsActivity.getInstance().getInventoryNumObject("BROCOLLI") == 0)
        {
            plant_slots[2].SetActive(false);
        }
        else
        {
            plant_slots[2].SetActive(true);
            plant_cnt[2].text = ItemsActivity.getInstance().getInventoryNumObject("BROCOLLI").ToString();
            cnt++;
        }

        //EGG
        if (ItemsActivity.getInstance().getInventoryNumObject("EGG") == 0)
        {
            plant_slots[3].SetActive(false);
        }
        else
        {
            plant_slots[3].SetActive(true);
            plant_cnt[3].text = ItemsActivity.getInstance().getInventoryNumObject("EGG").ToString();
            cnt++;
        }

        //TOMATO
        if (ItemsActivity.getInstance().getInventoryNumObject("TOMATO") == 0)
        {
            plant_slots[4].SetActive(false);
        }
        else
        {
            plant_slots[4].SetActive(true);
            plant_cnt[4].text = ItemsActivity.getInstance().getInventoryNumObject("TOMATO").ToString();
            cnt++;
        }

        //GREEN_PEPPER
        if (ItemsActivity.getInstance().getInventoryNumObject("GREEN_PEPPER") == 0)
        {
            plant_slots[5].SetActive(false);
        }
        else
        {
            plant_slots[5].SetActive(true);
            plant_cnt[5].text = ItemsActivity.getInstance().getInventoryNumObject("GREEN_PEPPER").ToString();
            cnt++;
        }

        //GRAPE
        if (ItemsActivity.getInstance().getInventoryNumObject("GRAPE") == 0)
        {
            plant_slots[6].SetActive(false);
        }
        else
        {
            plant_slots[6].SetActive(true);
            plant_cnt[6].text = ItemsActivity.getInstance().getInventoryNumObject("GRAPE").ToString();
            cnt++;
        }

        //PINEAPPLE
        if (ItemsActivity.getInstance().getInventoryNumObject("PINEAPPLE") == 0)
        {
            plant_slots[7].SetActive(false);
        }
        else
        {
            plant_slots[7].SetActive(true);
            plant_cnt[7].text = ItemsActivity.getInstance().getInventoryNumObject("PINEAPPLE").ToString();
            cnt++;
        }

        //STRAWBERRY
        if (ItemsActivity.getInstance().getInventoryNumObject("STRAWBERRY") == 0)
        {
            plant_slots[8].SetActive(false);
        }
        else
        {
            plant_slots[8].SetActive(true);
            plant_cnt[8].text = ItemsActivity.getInstance().getInventoryNumObject("STRAWBERRY").ToString();
            cnt++;
        }

        //WHEAT
        if (ItemsActivity.getInstance().getInventoryNumObject("WHEAT") == 0)
        {
            plant_slots[9].SetActive(false);
        }
        else
        {
            plant_slots[9].SetActive(true);
            plant_cnt[9].text = ItemsActivity.getInstance().getInventoryNumObject("WHEAT").ToString();
            cnt++;
        }

        int background_width = 650;
        int background_height = 380;
        if (cnt <= 5)
        {
            background_height = 260;
            background_width -= (5 - cnt) * 90;
        }
        background.sizeDelta = new Vector2(background_width, background_height);

        if (cnt == 0)
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("no_seeds", "Mun_dialog"), 6, 0);
            this.hide();
        }
    }

    public void hide()
    {
        base.hide();
    }

    // Use this for initialization
    void Awake()
    {
        this.hide();
    }

    void Start()
    {
         
    }

    public void selectVegetable (int id_harvest)
    {
        Main_GUI.selectHarvest((Params.Harvest)id_harvest);
        Main_GUI.scenario_manager.showHarvestNodes();

        this.hide();
    }

    public void LocalizateTexts()
    {
        title.text = Language.Get("seeds", "Items").ToUpper();
        plant_names[0].text  = Language.Get("carrot", "Items");
        plant_names[1].text  = Language.Get("radish", "Items");
        plant_names[2].text  = Language.Get("brocolli", "Items");
        plant_names[3].text  = Language.Get("egg", "Items");
        plant_names[4].text  = Language.Get("tomato", "Items");
        plant_names[5].text  = Language.Get("green_pepper", "Items");
        plant_names[6].text  = Language.Get("grape", "Items");
        plant_names[7].text  = Language.Get("pineapple", "Items");
        plant_names[8].text = Language.Get("strawberry", "Items");
        plant_names[9].text = Language.Get("wheat", "Items");
    }

}
