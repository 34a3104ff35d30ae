/*
 * Refreshes and runs the in-game tools panel. Each call to show() rebuilds the whole panel from
 * saved preferences, inventory counts and MainActivity state: it caps tool levels, picks the tool
 * icons, counts the tools to size the background, and sets the water, lantern and day/night
 * widgets. In combat, show() pauses time and hides the tent, wait and travel actions. Every action
 * button does its work and then calls hide(), and hide() always sets Time.timeScale back to 1. The
 * wait counter lives only in this instance and triggers an ad on every third wait.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ToolsGUI : Gui
{
    public MainGUI Main_GUI;
    public QuestGUI Quest_GUI;

    public Text[] tools_names;
    public Text title;
    public Text water_text;
    public Text tent_text;
    public Text transporter_text;
    public Text teleporter_text;
    public Text lantern_text;
    public Text lantern_state_text;
    public Text wait_text;
    public InventoryGUI Inventory_GUI;
    public Image[] tool_icons;
    public RectTransform background;
    public Image water_level;
    public Image wait_icon;
    public DescriptionGUI Description_GUI;

    public GameObject tent_GO;
    public GameObject wait_GO;
    public GameObject light_GO;
    public GameObject lantern_GO;
    public GameObject transporter_GO;
    public GameObject tuto_arrow;
    public GameObject wait_arrow;
    public GameObject teleporter_GO;
    /// <summary>
    /// Battery segment objects, indexed from 0; updateBattery() turns off index 2, then 1, then 0
    /// as the charge falls.
    /// </summary>
    public GameObject[] battery_lv;

    /// <summary>
    /// The wait button shows the opposite of the current time of day: the night sprite by day and
    /// the day sprite by night.
    /// </summary>
    public Sprite night;
    public Sprite day;

    /// <summary>
    /// Counts waits since the last ad; wait() resets it to 0 on the third wait.
    /// </summary>
    private int wait_count = 0;


    /// <summary>
    /// Must run before the panel is used, because every visible value is recomputed here rather
    /// than kept up to date elsewhere.
    /// </summary>
    public void show()
    {
        base.show();

        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click);

        // Command arrow "Conoce tu herramienta"
        if (AppPlayerPrefs.getValue("stairs_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "1") {
            tuto_arrow.SetActive(false);
        } else {
            Main_GUI.hideTutoArrow();
        }

          // Actualizamos el estado de la linterna
        if (Main_GUI.b_lantern) {
            lantern_state_text.text = "ON";
            light_GO.SetActive(true);
        } else {
            lantern_state_text.text = "OFF";
            light_GO.SetActive(false);
        }

        // During the day the button offers waiting for night, and at night waiting for day.
        if (MainActivity.getInstance().climate.b_day) {
            wait_icon.sprite = night;
            wait_text.text = Language.Get("wait_for_night", "General");
        } else {
            wait_icon.sprite = day;
            wait_text.text = Language.Get("wait_for_day", "General");
        }

        // Actualizamos la "carga" de la linterna
        updateBattery();           

        // Idiomas
        LocalizateTexts();

        // Desabilitamos las habilidades activas del jugador
        Main_GUI.disableActiveHabilities();

        // Herramientas que tiene el jugador
        int n_tools = 1; // Siempre tenemos los punos

              

        // Mostramos/ocultamos la tienda si se ha encontrado
        if (ItemsActivity.getInstance().getInventoryNumObject("TENT") > 0) {
            tent_GO.SetActive(true);
        } else {
            tent_GO.SetActive(false);
        }

        // WAIT ARROW thing
        wait_arrow.SetActive(false);

        // Mostramos/ocultamos la linterna si se ha encontrado
        if (AppPlayerPrefs.getValue("LANTERN_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "1") {
            lantern_GO.SetActive(true);
        } else {
            lantern_GO.SetActive(false);
            // Points the player at waiting only when they have no lantern and MainActivity reports
            // fear of the night.
            if (MainActivity.getInstance().b_night_afraid) {
                wait_arrow.SetActive(true);
            }
        }              
              
        // Mostramos/ocultamos el teleporter si se ha encontrado
        if (ItemsActivity.getInstance().getInventoryNumObject("TELEPORTER") > 0) {
            teleporter_GO.SetActive(true);
        } else {
            teleporter_GO.SetActive(false);
        }

        // Shovel
        if (AppPlayerPrefs.getValue("SHOVEL_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
            // Levels above 3 are written back to storage as 3, so the icon key below is at most
            // "SHOVEL-3". A stored "5" becomes "3" permanently.
            if (int.Parse(AppPlayerPrefs.getValue("SHOVEL_LV", AppPlayerPrefs.PARAM_TYPE.INT)) > 3) {
                AppPlayerPrefs.recordValue("SHOVEL_LV", "3", AppPlayerPrefs.PARAM_TYPE.INT);              
            }                    

            // The key is built by joining the tool name and the level, for example "SHOVEL-2", and
            // must match an icon that Main_GUI.getToolIcon knows.
            tool_icons[1].sprite = Main_GUI.getToolIcon("SHOVEL-" + int.Parse(AppPlayerPrefs.getValue("SHOVEL_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
            // The icon's parent slot is toggled, not the image, so the whole slot hides when the
            // tool is missing.
            tool_icons[1].transform.parent.gameObject.SetActive(true);
            n_tools++;
        } else {
            tool_icons[1].transform.parent.gameObject.SetActive(false);
        }

        // hammer
        if (AppPlayerPrefs.getValue("HAMMER_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
            if (int.Parse(AppPlayerPrefs.getValue("HAMMER_LV", AppPlayerPrefs.PARAM_TYPE.INT)) > 3) {
                AppPlayerPrefs.recordValue("HAMMER_LV", "3", AppPlayerPrefs.PARAM_TYPE.INT);
            }                    

            tool_icons[2].sprite = Main_GUI.getToolIcon("HAMMER-" + int.Parse(AppPlayerPrefs.getValue("HAMMER_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
            tool_icons[2].transform.parent.gameObject.SetActive(true);
            n_tools++;
        } else {
            tool_icons[2].transform.parent.gameObject.SetActive(false);
        }

        // Pickaxe
        if (AppPlayerPrefs.getValue("PICKAXE_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
            if (int.Parse(AppPlayerPrefs.getValue("PICKAXE_LV", AppPlayerPrefs.PARAM_TYPE.INT)) > 3) {
                AppPlayerPrefs.recordValue("PICKAXE_LV", "3", AppPlayerPrefs.PARAM_TYPE.INT);
            }
                     

            tool_icons[3].sprite = Main_GUI.getToolIcon("PICKAXE-" + int.Parse(AppPlayerPrefs.getValue("PICKAXE_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
            tool_icons[3].transform.parent.gameObject.SetActive(true);
            n_tools++;
        } else {
            tool_icons[3].transform.parent.gameObject.SetActive(false);
        }

        // Saw
        if (AppPlayerPrefs.getValue("SAW_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
            if (int.Parse(AppPlayerPrefs.getValue("SAW_LV", AppPlayerPrefs.PARAM_TYPE.INT)) > 3) {
                AppPlayerPrefs.recordValue("SAW_LV", "3", AppPlayerPrefs.PARAM_TYPE.INT);
            }
                    
            
            tool_icons[4].sprite = Main_GUI.getToolIcon("SAW-" + int.Parse(AppPlayerPrefs.getValue("SAW_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
            tool_icons[4].transform.parent.gameObject.SetActive(true);
            n_tools++;            
        } else {
            tool_icons[4].transform.parent.gameObject.SetActive(false);
        }

        // Hoe
        if (AppPlayerPrefs.getValue("HOE_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
            if (int.Parse(AppPlayerPrefs.getValue("HOE_LV", AppPlayerPrefs.PARAM_TYPE.INT)) > 3) {
                AppPlayerPrefs.recordValue("HOE_LV", "3", AppPlayerPrefs.PARAM_TYPE.INT);
            }                    

            tool_icons[5].sprite = Main_GUI.getToolIcon("HOE-" + int.Parse(AppPlayerPrefs.getValue("HOE_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
            tool_icons[5].transform.parent.gameObject.SetActive(true);
            n_tools++;
        } else {
            tool_icons[5].transform.parent.gameObject.SetActive(false);
        }

        // Spear
        if (AppPlayerPrefs.getValue("SPEAR_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
            if (int.Parse(AppPlayerPrefs.getValue("SPEAR_LV", AppPlayerPrefs.PARAM_TYPE.INT)) > 3) {
                AppPlayerPrefs.recordValue("SPEAR_LV", "3", AppPlayerPrefs.PARAM_TYPE.INT);
            }
                    
            
            tool_icons[6].sprite = Main_GUI.getToolIcon("SPEAR-" + int.Parse(AppPlayerPrefs.getValue("SPEAR_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
            tool_icons[6].transform.parent.gameObject.SetActive(true);
            n_tools++;            
        } else {
            tool_icons[6].transform.parent.gameObject.SetActive(false);
        }

        // Bow
        if (AppPlayerPrefs.getValue("BOW_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
            if (int.Parse(AppPlayerPrefs.getValue("BOW_LV", AppPlayerPrefs.PARAM_TYPE.INT)) > 3) {
                AppPlayerPrefs.recordValue("BOW_LV", "3", AppPlayerPrefs.PARAM_TYPE.INT);
            }
                    
            
            tool_icons[7].sprite = Main_GUI.getToolIcon("BOW-" + int.Parse(AppPlayerPrefs.getValue("BOW_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
            tool_icons[7].transform.parent.gameObject.SetActive(true);
            n_tools++;            
        } else {
            tool_icons[7].transform.parent.gameObject.SetActive(false);
        }

        // Sickle
        if (AppPlayerPrefs.getValue("SICKLE_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
            // The sickle and the magic staff cap at level 1 instead of 3.
            if (int.Parse(AppPlayerPrefs.getValue("SICKLE_LV", AppPlayerPrefs.PARAM_TYPE.INT)) > 1) {
                AppPlayerPrefs.recordValue("SICKLE_LV", "1" , AppPlayerPrefs.PARAM_TYPE.INT);
            }
                    

            tool_icons[8].sprite = Main_GUI.getToolIcon("SICKLE-" + int.Parse(AppPlayerPrefs.getValue("SICKLE_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
            tool_icons[8].transform.parent.gameObject.SetActive(true);
            n_tools++;
        } else {
            tool_icons[8].transform.parent.gameObject.SetActive(false);
        }

        // Magic Staff
        if (AppPlayerPrefs.getValue("MAGIC_STAFF_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
            if (int.Parse(AppPlayerPrefs.getValue("MAGIC_STAFF_LV", AppPlayerPrefs.PARAM_TYPE.INT)) > 1) {
                AppPlayerPrefs.recordValue("MAGIC_STAFF_LV", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            }
                
            
            tool_icons[9].sprite = Main_GUI.getToolIcon("MAGIC_STAFF-" + int.Parse(AppPlayerPrefs.getValue("MAGIC_STAFF_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
            tool_icons[9].transform.parent.gameObject.SetActive(true);
            n_tools++;            
        } else {
            tool_icons[9].transform.parent.gameObject.SetActive(false);
        }

        //Ponemos el tamaño adecuado
        int width = 750;
        int height = 420;

        if (n_tools <= 5) {
            height = 270;
            width -= (5 - n_tools) * 120;
        }

        background.sizeDelta = new Vector2(width, height);

        // Actualizamos la gfx de agua
        // El agua del jugador cuando esta deshidratado es 50
        water_level.fillAmount = Mathf.Clamp((float)(MainActivity.getInstance().character.current_THIRST - 50), 0f, 50f) * 2f / 100f;

        // Si esta enabled el combat mode desabilitamos opciones especiales del tool gui
        if (MainActivity.getInstance().character.combat_enabled == true) {
            Time.timeScale = 0; // En combat pausamos el juego
            transporter_GO.SetActive(false);
            teleporter_GO.SetActive(false);
            wait_GO.SetActive(false);
            tent_GO.SetActive(false);
        }
        
    }

    /// <summary>
    /// Because every action calls this, any action taken from the panel also ends the combat pause
    /// set in show().
    /// </summary>
    public void hide()
    {
        base.hide();

        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click);

        Time.timeScale = 1;

        // Command arrow "Conoce tu herramienta"
        if (AppPlayerPrefs.getValue("stairs_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0" && Main_GUI.selected_tool == Params.Tool.HAMMER) {
            Main_GUI.showTutoArrow(Main_GUI.hability1_icon.transform.position - new Vector3(20, 0, 0), true);
        }
    }

    /// <summary>
    /// Calls Gui's hide directly, so loading the scene plays no click sound and does not touch the
    /// time scale or the tutorial arrow.
    /// </summary>
    void Awake()
    {
        // Al cargar la escena ocultamos el gui
        base.hide();        
    }

    /// <summary>
    /// id_tool is cast straight to Params.Tool, so button values must match that enum's numbering.
    /// </summary>
    public void selectTool(int id_tool)
    {
        Main_GUI.selectTool((Params.Tool)id_tool);
        hide();
    }

    public void sleep()
    {
        MainActivity.getInstance().TypeTextMessage(Language.Get("go_to_sleep", "Mun_dialog"), 2, 0);
        MainActivity.getInstance().character.sleep(false);

        // Each tent allows a number of sleeps tracked in TENT_count. The value is clamped to 0 to
        // 3 and then reduced by one. When it reaches 0 or less, one tent is removed and the count
        // resets to 3. Starting from 3, the counts go 3→2, 2→1, then 1→0, which removes the tent.
        // A stored 0 becomes -1, which also removes a tent.
        string tentCount = AppPlayerPrefs.getValue("TENT_count", AppPlayerPrefs.PARAM_TYPE.INT);

        int tC = int.Parse(tentCount);
        tC = Mathf.Clamp(tC, 0, 3);

        tC--;
        if (tC <= 0)
        {
            tC = 3;
            ItemsActivity.getInstance().removeInventoryNumObject("TENT", 1, true);
        }
        AppPlayerPrefs.recordValue("TENT_count", tC.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);



        hide();
    }



    /// <summary>
    /// Hides the panel before the ad logic runs, so the ad appears over the game view and not over
    /// the panel.
    /// </summary>
    public void wait()
    {
        MainActivity.getInstance().TypeTextMessage(Language.Get("wait", "Mun_dialog"), 2, 0);
        MainActivity.getInstance().character.wait();
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.sleep, 0, false, 0.3f);
        hide();

        // Show an ad after waiting several times
        wait_count++;
        // The ad fires on the third, sixth, ninth wait and so on. Purchaser.loadAd(0) runs on
        // every wait, whether or not an ad was shown.
        if (wait_count == 3)
        {
           MainActivity.getInstance().ShowSleepAd();
            wait_count = 0;
        }
        Purchaser.loadAd(0);
    }

    /// <summary>
    /// tools_names is offset by one from tool_icons: tools_names[0] is the shovel, while the shovel
    /// icon is tool_icons[1].
    /// </summary>
    public void LocalizateTexts()
    {
        title.text = Language.Get("tools", "Items").ToUpper();
        tent_text.text = Language.Get("tent", "Items");
        // Uses the same thirst formula as the water bar, as a percentage. A THIRST of 80 reads
        // "60%".
        water_text.text = Language.Get("water", "Items") + " " + (Mathf.Clamp(MainActivity.getInstance().character.current_THIRST - 50, 0, 50) * 2) + "%";
        transporter_text.text = Language.Get("transporter", "Items");
        teleporter_text.text = Language.Get("teleporter", "Items");

        tools_names[0].text = Language.Get("shovel", "Items");
        tools_names[1].text = Language.Get("hammer", "Items");
        tools_names[2].text = Language.Get("pickaxe", "Items");
        tools_names[3].text = Language.Get("saw", "Items");
        tools_names[4].text = Language.Get("hoe", "Items");
        tools_names[5].text = Language.Get("spear", "Items");
        tools_names[6].text = Language.Get("bow", "Items");
        tools_names[7].text = Language.Get("sickle", "Items");
        tools_names[8].text = Language.Get("magic_staff", "Items");
    }

    /// <summary>
    /// Lantern, tent, transporter and water keys are passed unchanged. Any other key gets its saved
    /// level appended, so "HAMMER" with HAMMER_LV "2" becomes "HAMMER-2". The other items must have
    /// a matching _LV preference.
    /// </summary>
    public void ShowDescription(string key)
    {
        if (key == "LANTERN" || key == "TENT" || key == "TRANSPORTER" || key == "WATER") { 
                       
        } else {
            key += "-" + AppPlayerPrefs.getValue(key + "_LV", AppPlayerPrefs.PARAM_TYPE.INT);
        }
       
        Description_GUI.ShowDescription(key);
        // These are turned off after ShowDescription, so they stay hidden no matter what
        // ShowDescription enabled.
        Description_GUI.eat_btn.SetActive(false);
        Description_GUI.food_value_title.gameObject.SetActive(false);
        Description_GUI.health_value_title.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only asks Main_GUI for a confirmation. The teleport itself does not happen here.
    /// </summary>
    public void Teleport()
    {
        MainActivity.getInstance().Main_GUI.ShowConfirmation();

        hide();
    }

    public void TeleportMap()
    {
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.explorer_device, 0, false, 0.4f);
        // Opens the map in teleport mode with argument 0.
        MainActivity.getInstance().Map_GUI.ShowMap(MapGUI.Mode.TELEPORT, 0);
        hide();
    }

    public void showQuests()
    {
        Quest_GUI.show();
        hide();
    }

    /// <summary>
    /// The ON/OFF label is not updated here. It is refreshed from Main_GUI.b_lantern on the next
    /// show().
    /// </summary>
    public void toogleLantern()
    {
        Main_GUI.toogleLantern();
        hide();
    }

    // Actualizamos el estado de la bateria
    public void updateBattery()
    {
        // The thresholds are checked independently. A charge of 50 turns off only segment 2, a
        // charge of 30 turns off segments 2 and 1, and only exactly 0 turns off segment 0.
        // Segments below the thresholds are left in whatever state they already have.
        if (MainActivity.getInstance().bat_value < 80)
        {
            battery_lv[2].SetActive(false);
        }

        if (MainActivity.getInstance().bat_value < 40)
        {
            battery_lv[1].SetActive(false);
        }

        if (MainActivity.getInstance().bat_value == 0)
        {
            battery_lv[0].SetActive(false);
        }

        lantern_text.text = Language.Get("lantern", "Items") + " " + MainActivity.getInstance().bat_value + "%";
    }
}
