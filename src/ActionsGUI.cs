/*
 * Shows a popup of up to two options for a campfire, animal-feeding or fishing action and carries
 * out the one picked. showAction must run first: it stores the action, fills icons and localized
 * labels, sets the portrait from Mun_expresion and sizes the backgrounds for one or two rows.
 * selectAction reads the stored action with the option id (1 for the first row, anything else for
 * the second), acts on it, then hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionsGUI : Gui
{
    public enum Action
    {
        CAMPFIRE,
        FEED_ANIMAL,
        FISHING,
        NONE
    }

    public Image option1_icon;
    public Image option2_icon;
    public Text option1_text;
    public Text option2_text;
    public RectTransform background1;
    public RectTransform background2;

    public Sprite[] Mun_expresion;
    public Image Mun_icon;

    /// <summary>
    /// When set, cooking goes ahead even with no CAULDRON in the inventory.
    /// </summary>
    public bool b_cauldron;
    public int cook_idx;
    /// <summary>
    /// Written by showAction and read by selectAction; it starts as CAMPFIRE, the enum's first
    /// value.
    /// </summary>
    private Action current_action;

    public ActionsGUI()
    {
    }

    new public void show()
    {
        base.show();
    }

    public new void hide()
    {
        base.hide();
    }

    private void Awake()
    {
        // Hiding here keeps the popup closed until showAction opens it.
        this.hide();
    }

    private void Start()
    {
    }

    public void showAction(Action action)
    {
        this.show();
        this.current_action = action;
        // Each call starts from a one-row layout with the second option's parent row hidden and
        // short backgrounds; branches offering two options turn the row back on and switch to the
        // 425 and 443 heights.
        this.option2_text.transform.parent.gameObject.SetActive(false);
        this.background1.sizeDelta = new Vector2(615f, 245f);
        this.background2.sizeDelta = new Vector2(634f, 264f);
        if (action == Action.CAMPFIRE)
        {
            this.option1_icon.sprite = MainActivity.getInstance().Main_GUI.getStructureIcon("CAMPFIRE");
            this.option1_text.text = Language.Get("campfire", "Actions");
            this.option2_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon("CAULDRON");
            this.option2_text.text = Language.Get("cook", "Actions");
            this.option2_text.transform.parent.gameObject.SetActive(true);
            this.background1.sizeDelta = new Vector2(615f, 425f);
            this.background2.sizeDelta = new Vector2(634f, 443f);
            this.Mun_icon.sprite = this.Mun_expresion[0];
        }
        else if (action == Action.FEED_ANIMAL)
        {
            // Only the food of scenario_manager.animal_target is offered, so that target must be
            // set before this call.
            this.option1_icon.sprite = 
                MainActivity.getInstance().Main_GUI.getItemIcon(MainActivity.getInstance().scenario_manager.animal_target.animal_ref.food);
            this.option1_text.text = Language.Get("feed_animal", "Actions");
            this.Mun_icon.sprite = this.Mun_expresion[1];
        }
        else if (action == Action.FISHING)
        {
            this.option1_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon("LARVA");
            this.option2_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon("SHRIMP");
            this.option1_text.text = Language.Get("fish_with", "Actions") + " " + Language.Get("larva", "Items");
            this.option2_text.text = Language.Get("fish_with", "Actions") + " " + Language.Get("shrimp", "Items");
            // With no LARVA, option one becomes shrimp and row two stays hidden; both rows show
            // only when larva and shrimp are both held, e.g. 2 larva and 0 shrimp gives a single
            // larva row.
            if (ItemsActivity.getInstance().getInventoryNumObject("LARVA") == 0)
            {
                this.option1_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon("SHRIMP");
                this.option1_text.text = Language.Get("fish_with", "Actions") + " " + Language.Get("shrimp", "Items");
            }
            else if (ItemsActivity.getInstance().getInventoryNumObject("SHRIMP") > 0)
            {
                this.option2_text.transform.parent.gameObject.SetActive(true);
                this.background1.sizeDelta = new Vector2(615f, 425f);
                this.background2.sizeDelta = new Vector2(634f, 443f);
            }
            this.Mun_icon.sprite = this.Mun_expresion[0];
        }
    }

    public void selectAction(int id_option)
    {
        if (this.current_action == Action.CAMPFIRE)
        {
            if (id_option == 1)
            {
                MainActivity.getInstance().character.warm();
            }
            else if (ItemsActivity.getInstance().getInventoryNumObject("CAULDRON") > 0 || this.b_cauldron)
            {
                // The BREAD recipe is enabled if it is not yet, before cooking is prepared with
                // cook_idx and the craft screen opens.
                if (!MainActivity.getInstance().checkCraftRecipe("BREAD"))
                {
                    MainActivity.getInstance().enableCraftRecipe("BREAD", true);
                }
                MainActivity.getInstance().scenario_manager.cookPrepare(this.cook_idx);
                MainActivity.getInstance().Craft_GUI.showCraft(true);
            }
            else
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("need_cauldron", "Mun_dialog"), 6, 0);
            }
        }
        else if (this.current_action == Action.FEED_ANIMAL)
        {
            // Feeding ignores id_option; animal_target is cleared only after the two calls that
            // read it.
            ItemsActivity.getInstance().removeInventoryNumObject(MainActivity.getInstance().scenario_manager.animal_target.animal_ref.food, 1, true);
            MainActivity.getInstance().scenario_manager.animal_target.ChangeActionTo(AnimalController.action.FOLLOW);
            MainActivity.getInstance().scenario_manager.animal_target = null;
        }
        else if (this.current_action == Action.FISHING)
        {
            if (id_option == 1)
            {
                // Matches showAction: with no larva, option one was shown as shrimp, so it fishes
                // with 2 like option two.
                if (ItemsActivity.getInstance().getInventoryNumObject("LARVA") > 0)
                {
                    MainActivity.getInstance().StartFishing(1);
                }
                else
                {
                    MainActivity.getInstance().StartFishing(2);
                }
            }
            else
            {
                MainActivity.getInstance().StartFishing(2);
            }
        }
        // Every path, NONE included, ends by hiding the popup.
        base.hide();
    }
}
