using System;
using System.Collections.Generic;
using Shared;
using UnityEngine;
using UnityEngine.UI;

public class PantryGUI : Gui
{
    public GameObject inventory_slot_ref;
    public GameObject pantry_slot_ref;

 
    public Transform inventory_content;
    public Transform pantry_content;

    public Text title_inventory;
    public Text title_pantry;
    public Text capacity;

    public GameObject alert_capacity;

    public List<ShopSlotItem> items_inventory = new List<ShopSlotItem>();
    public List<ShopSlotItem> items_pantry = new List<ShopSlotItem> ();

    public GameObject tuto;
    public Text tuto_text;

    public Image bag_icon;

    public void show()
    {
        base.show();

        inventory_slot_ref.SetActive(false);
        pantry_slot_ref.SetActive(false);

        items_inventory.Clear();
        items_pantry.Clear();

        if (AppPlayerPrefs.getValue("pantry_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
        {
            AppPlayerPrefs.recordValue("pantry_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            tuto.SetActive(true);
            tuto_text.text = Language.Get("pantry_tuto", "Actions");
        }
        else tuto.SetActive(false);

        MainActivity.getInstance().loadBattery(); 

        foreach (Transform child in inventory_content)
        {
            if (child.gameObject.name.Contains("Clone"))
            {
                Destroy(child.gameObject);
            }
        }

        foreach (Transform child in pantry_content)
        {
            if (child.gameObject.name.Contains("Clone"))
            {
                Destroy(child.gameObject);
            }
        }

        for (int i = 0; i < ItemsActivity.getInstance().inventory_items.Count; i++)
        {
            if (ItemsActivity.getInstance().inventory_items[i].type != Item.Type.SPECIAL)
            {
                if (ItemsActivity.getInstance().inventory_items[i].key != "COIN")
                {
                    if (ItemsActivity.getInstance().getInventoryNumObject(ItemsActivity.getInstance().inventory_items[i].key) > 0)
                    {
                        GameObject new_inventory_slot = GameObject.Instantiate(inventory_slot_ref) as GameObject;
                        new_inventory_slot.transform.SetParent(inventory_content);
                        new_inventory_slot.transform.localScale = new Vector3(1, 1, 1);

                        new_inventory_slot.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(ItemsActivity.getInstance().inventory_items[i].key);
                        new_inventory_slot.GetComponent<ShopSlotItem>().item_name.text = Language.Get(ItemsActivity.getInstance().inventory_items[i].key.ToLower(), "Items");
                        new_inventory_slot.GetComponent<ShopSlotItem>().key = ItemsActivity.getInstance().inventory_items[i].key;

                        new_inventory_slot.GetComponent<ShopSlotItem>().item_count.transform.parent.gameObject.SetActive(true);
                        new_inventory_slot.GetComponent<ShopSlotItem>().item_count.text = ItemsActivity.getInstance().getInventoryNumObject(ItemsActivity.getInstance().inventory_items[i].key).ToString();
                        items_inventory.Add(new_inventory_slot.GetComponent<ShopSlotItem>());

                        new_inventory_slot.SetActive(true);
                    }
                }
            }
        }

        for (int i = 0; i < ItemsActivity.getInstance().pantry_items.Count; i++)
        {
            if (ItemsActivity.getInstance().getPantryNumObject(ItemsActivity.getInstance().pantry_items[i].key) > 0)
            {
                GameObject new_pantry_slot = GameObject.Instantiate(pantry_slot_ref) as GameObject;
                new_pantry_slot.transform.SetParent(pantry_content);
                new_pantry_slot.transform.localScale = new Vector3(1, 1, 1);

                new_pantry_slot.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(ItemsActivity.getInstance().pantry_items[i].key);
                new_pantry_slot.GetComponent<ShopSlotItem>().item_name.text = Language.Get(ItemsActivity.getInstance().pantry_items[i].key.ToLower(), "Items");
                new_pantry_slot.GetComponent<ShopSlotItem>().key = ItemsActivity.getInstance().pantry_items[i].key;

                new_pantry_slot.GetComponent<ShopSlotItem>().item_count.transform.parent.gameObject.SetActive(true);
                new_pantry_slot.GetComponent<ShopSlotItem>().item_count.text = ItemsActivity.getInstance().getPantryNumObject(ItemsActivity.getInstance().pantry_items[i].key).ToString();
                items_pantry.Add(new_pantry_slot.GetComponent<ShopSlotItem>());

                new_pantry_slot.SetActive(true);
            }
        }

        title_inventory.text = Language.Get("inventory", "General").ToUpper();
        title_pantry.text = Language.Get("pantry", "General").ToUpper();

        inventory_content.GetComponent<RectTransform>().anchoredPosition = new Vector2(28, 0);
        pantry_content.GetComponent<RectTransform>().anchoredPosition = new Vector2(28, 0);

        inventory_content.GetComponent<RectTransform>().sizeDelta = new Vector2(480, ((items_inventory.Count / 4) + 1 )* 120);
        pantry_content.GetComponent<RectTransform>().sizeDelta = new Vector2(480, ((items_pantry.Count / 4) + 1) * 120);

        if (MainActivity.getInstance().b_big_bag)
        {
            bag_icon.sprite = MainActivity.getInstance().Main_GUI.big_bag_sprite;
        }

        this.updateCapacity();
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

    public void AddItemtoPantry(string key)
    {
        bool exists_pantry = false;
        for (int i = 0; i < items_pantry.Count; i++)
        {
            if (items_pantry[i].key == key)
            {
                items_pantry[i].item_count.text = (int.Parse(items_pantry[i].item_count.text) + 1).ToString();
                items_pantry[i].gameObject.SetActive(true);
                exists_pantry = true;
                i = items_pantry.Count;
            }
        }

        if (!exists_pantry)
        {
            GameObject new_pantry_slot = GameObject.Instantiate(pantry_slot_ref) as GameObject;
            new_pantry_slot.transform.SetParent(pantry_content);
            new_pantry_slot.transform.localScale = new Vector3(1, 1, 1);

            new_pantry_slot.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(key);
            new_pantry_slot.GetComponent<ShopSlotItem>().item_name.text = Language.Get(key.ToLower(), "Items");
            new_pantry_slot.GetComponent<ShopSlotItem>().key = key;

            new_pantry_slot.GetComponent<ShopSlotItem>().item_count.text = "1";
            items_pantry.Add(new_pantry_slot.GetComponent<ShopSlotItem>());

            new_pantry_slot.SetActive(true);

           

            pantry_content.GetComponent<RectTransform>().sizeDelta = new Vector2(480, ((items_pantry.Count / 4) + 1) * 120);
        }

        for (int i = 0; i < items_inventory.Count; i++)
        {
            if (items_inventory[i].key == key)
            {
                items_inventory[i].item_count.text = (int.Parse(items_inventory[i].item_count.text) - 1).ToString();
                if (int.Parse(items_inventory[i].item_count.text) <= 0)
                {
                    items_inventory[i].gameObject.SetActive(false);
                }
                
                i = items_inventory.Count;
            }
        }

        ItemsActivity.getInstance().removeInventoryNumObject(key, 1, false);
        ItemsActivity.getInstance().addPantryNumObject(key, 1);
      

        this.updateCapacity();
    }


    public void AddItemtoInventory(string key)
    {
        bool exists_inventory = false;
        for (int i = 0; i < items_inventory.Count; i++)
        {
            if (items_inventory[i].key == key)
            {
                items_inventory[i].item_count.text = (int.Parse(items_inventory[i].item_count.text) + 1).ToString();
                items_inventory[i].gameObject.SetActive(true);
                exists_inventory = true;
                i = items_inventory.Count;
            }
        }

        if (!exists_inventory)
        {
            GameObject new_inventory_slot = GameObject.Instantiate(inventory_slot_ref) as GameObject;
            new_inventory_slot.transform.SetParent(inventory_content);
            new_inventory_slot.transform.localScale = new Vector3(1, 1, 1);

            new_inventory_slot.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(key);
            new_inventory_slot.GetComponent<ShopSlotItem>().item_name.text = Language.Get(key.ToLower(), "Items");
            new_inventory_slot.GetComponent<ShopSlotItem>().key = key;

            new_inventory_slot.GetComponent<ShopSlotItem>().item_count.text = "1";
            items_inventory.Add(new_inventory_slot.GetComponent<ShopSlotItem>());

            new_inventory_slot.SetActive(true);

          

            inventory_content.GetComponent<RectTransform>().sizeDelta = new Vector2(480, ((items_inventory.Count/4) + 1)* 120);
        }

        for (int i = 0; i < items_pantry.Count; i++)
        {
            if (items_pantry[i].key == key)
            {
                items_pantry[i].item_count.text = (int.Parse(items_pantry[i].item_count.text) - 1).ToString();
                if (int.Parse(items_pantry[i].item_count.text) <= 0)
                {
                    items_pantry[i].gameObject.SetActive(false);
                }
                i = items_pantry.Count;
            }
        }

        ItemsActivity.getInstance().addInventoryNumObject(key, 1,false);
        ItemsActivity.getInstance().removePantryNumObject(key, 1);

        this.updateCapacity();
    }

    void updateCapacity ()
    {
        capacity.text = ItemsActivity.getInstance().total_weight.ToString() + "/" + Params.MAX_INVENTORY_ITEMS.ToString();

        if (((float)ItemsActivity.getInstance().total_weight) / ((float)Params.MAX_INVENTORY_ITEMS) > 0.9f)
        {
            capacity.color =  new Color32(255, 78, 26, 255);
            alert_capacity.SetActive(true);
        }
        else
        {
            capacity.color = new Color32(200, 200, 200, 255);
            alert_capacity.SetActive(false); 
        }
    }
}
