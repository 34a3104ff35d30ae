/*
 * Runs the main game session as a single lazily created activity that holds references to the
 * character, the GUI panels and the scene managers, and that other code reaches through
 * getInstance. Awake finds these objects by absolute hierarchy path, and Start then seeds
 * first-run stats, counts launches and starts one of two coroutine chains: the intro scene or
 * Tutorial1. Several long-running coroutines (lantern battery drain, music selection and timed
 * reward offers) poll shared state such as climate, Main_GUI flags and AppPlayerPrefs values each
 * tick. Most progress flags live in AppPlayerPrefs as "0"/"1" strings, so steps such as the
 * tutorial resume where they stopped across launches. ad_key and ad_number carry a pending ad
 * offer from ShowRewardAdvice until OnVideoReward or HandleShowResult grants it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Advertisements;

public class MainActivity : Activity
{
    /// <summary>
    /// Assigned only in getInstance, so the first call to getInstance creates the activity object.
    /// </summary>
    protected static MainActivity _instance = null;

    public int last_ini_seconds;

    public Character character;
    public MainGUI Main_GUI;
    public CraftGUI Craft_GUI;
    public ActionsGUI Actions_GUI;
    public FishingGUI Fishing_GUI;
    public MapGUI Map_GUI;
    public RunesGUI Runes_GUI;
    public MineGUI Mine_GUI;
    public MerchantGUI Merchant_GUI;
    public LevelUpGUI LevelUp_GUI;
    public PantryGUI Pantry_GUI;
    public DieGUI Die_GUI;
    public SailGUI Sail_GUI;
    public InappGUI Inapp_GUI;
    public ScreenshotHelpGUI ScreenshotHelp_GUI;
    public QuestDetailGUI QuestDetail_GUI;
    public DailyRewardGUI DailyReward_GUI;
    public RateGUI Rate_GUI;
    public BuildsManager builds_manager;
    public ScenarioManager scenario_manager;
    public DayNightCycleManager climate;
    public NotifyController notify_controller;

    public GameObject tuto_arrow;
    /// <summary>
    /// Recomputed by UpdateNightAfraid from the current cell, day time, rain and nearby structures.
    /// </summary>
    public bool b_night_afraid = false;
    public bool b_big_bag = false;
    public bool b_intro_end = false;
    public bool b_ini_menu = false;

    /// <summary>
    /// Set by getTemperature; holds the last computed value in degrees between calls.
    /// </summary>
    public int temperature = 0;
    /// <summary>
    /// In-memory copy of the stored "battery_level" (0..100), refreshed from storage on each
    /// lantern tick.
    /// </summary>
    public int bat_value = 0;
    /// <summary>
    /// Tutorial1 progress marker, from 0 before the tutorial runs up to 7 when it ends, for other
    /// code to read.
    /// </summary>
    public int tuto_step = 0;

    // Runes
    public LocationController runes_location_controller;
    /// <summary>
    /// Guards ResetGame against running twice before waitForQuit closes the application.
    /// </summary>
    public bool b_reseting = false;
    /// <summary>
    /// Item count and key of the offer currently shown in the ad slot, both set by ShowRewardAdvice
    /// and granted later by OnVideoReward or a finished ad.
    /// </summary>
    private int ad_number = 0;
    private string ad_key = string.Empty;

    public static MainActivity getInstance()
    {
        if (_instance == null)
        {
            // AddComponent runs Awake at once on an active object, so the hierarchy lookups have
            // already happened when this call returns.
            _instance = new GameObject("MainActivity").gameObject.AddComponent<MainActivity>();
            ActivityManager.getInstance().register(_instance);
            moveToActivitiesGroup(_instance);
            ActivityManager.getInstance().addActivityToExceptionList(_instance);
        }
        return _instance;
    }

    public override bool init()
    {
        // Idempotent: a second call while open or opening leaves the state unchanged, and the
        // state goes straight to OPENED with no OPENING phase.
        if (_state == State.OPENED || _state == State.OPENING)
        {
            return true;
        }
        setState = State.OPENED;
        return true;
    }

    public override bool finish()
    {
        // Mirrors init: calling it again while closed or closing has no effect, and it always
        // reports success.
        if (_state == State.CLOSED || _state == State.CLOSING)
        {
            return true;
        }
        setState = State.CLOSED;
        return true;
    }

    void Awake()
    {
        // The lookups run only when a root "/Character" object exists; otherwise every reference
        // keeps whatever it already holds. Each path must match the scene hierarchy exactly,
        // because GameObject.Find returns null for a missing path and the chained GetComponent
        // then throws a NullReferenceException.
        if (GameObject.Find("/Character"))
        {
            character = GameObject.Find("/Character").GetComponent<Character>();
            Main_GUI = GameObject.Find("/Canvas/MainGUI").GetComponent<MainGUI>();
            Craft_GUI = GameObject.Find("/Canvas/CraftGUI").GetComponent<CraftGUI>();
            Actions_GUI = GameObject.Find("/Canvas/ActionsGUI").GetComponent<ActionsGUI>();
            Fishing_GUI = GameObject.Find("/Canvas/FishingGUI").GetComponent<FishingGUI>();
            Map_GUI = GameObject.Find("/Canvas/MapGUI").GetComponent<MapGUI>();
            Runes_GUI = GameObject.Find("/Canvas/RunesGUI").GetComponent<RunesGUI>();
            Mine_GUI = GameObject.Find("/Canvas/MineGUI").GetComponent<MineGUI>();
            Merchant_GUI = GameObject.Find("/Canvas/MerchantGUI").GetComponent<MerchantGUI>();
            LevelUp_GUI = GameObject.Find("/Canvas/LevelUpGUI").GetComponent<LevelUpGUI>();
            Pantry_GUI = GameObject.Find("/Canvas/PantryGUI").GetComponent<PantryGUI>();
            Die_GUI = GameObject.Find("/Canvas/DieGUI").GetComponent<DieGUI>();
            Sail_GUI = GameObject.Find("/Canvas/SailGUI").GetComponent<SailGUI>();
            Inapp_GUI = GameObject.Find("/Canvas/InappGUI").GetComponent<InappGUI>();
            QuestDetail_GUI = GameObject.Find("/Canvas/QuestDetailGUI").GetComponent<QuestDetailGUI>();
            DailyReward_GUI = GameObject.Find("/Canvas/DailyRewardGUI").GetComponent<DailyRewardGUI>();
            ScreenshotHelp_GUI = GameObject.Find("/Canvas/Screenshot_helpGUI").GetComponent<ScreenshotHelpGUI>();
            Rate_GUI = GameObject.Find("/Canvas/RateGUI").GetComponent<RateGUI>();
            notify_controller = GameObject.Find("/Canvas/Notify").GetComponent<NotifyController>();
            builds_manager = GameObject.Find("/Main").GetComponent<BuildsManager>();
            scenario_manager = GameObject.Find("/Scenario").GetComponent<ScenarioManager>();
            climate = GameObject.Find("/Climate").GetComponent<DayNightCycleManager>();
            tuto_arrow = GameObject.Find("/Tuto_arrow");
            // The tutorial arrow starts hidden and is only shown by ShowTutoArrow.
            tuto_arrow.SetActive(false);

            // Overwrites the status window title with a fixed string instead of a localized one.
            GameObject.Find("Canvas/StatusGUI/StatusWindow/Title/Text").GetComponent<Text>().text = "角色";
        }
    }

    void Start()
    {
        // First game session
        
        if (AppPlayerPrefs.getValue("first_init", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
            AppPlayerPrefs.recordValue("first_init", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            // The timestamp is whole seconds since the Unix epoch, cast to int; the same format is
            // written on pause and quit.
            AppPlayerPrefs.recordValue("last_ini_time", ((int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

            ItemsActivity.getInstance().addStatusParam(Params.Param.STRENGTH.ToString(), 1);
            ItemsActivity.getInstance().addStatusParam(Params.Param.INTELLIGENCE.ToString(), 1);
            ItemsActivity.getInstance().addStatusParam(Params.Param.STAMINA.ToString(), 1);
            ItemsActivity.getInstance().addStatusParam(Params.Param.AGILITY.ToString(), 1);
            ItemsActivity.getInstance().setStatusParam(Params.Param.HUNGRY.ToString(), 100);
            ItemsActivity.getInstance().setStatusParam(Params.Param.THIRST.ToString(), 100);
            ItemsActivity.getInstance().setStatusParam(Params.Param.COLD.ToString(), 100);
            ItemsActivity.getInstance().setStatusParam(Params.Param.TIREDNESS.ToString(), 100);
            character.current_HUNGRY = 100;
            character.current_COLD = 100;
            character.current_THIRST = 100;
            character.current_TIREDNESS = 100;
            ItemsActivity.getInstance().addPantryNumObject("SNACK", 5);
            ItemsActivity.getInstance().addPantryNumObject("WATER_BOTTLE", 2);
            AppPlayerPrefs.recordValue("TENT_count", "3", AppPlayerPrefs.PARAM_TYPE.INT);
            loadBattery();
        }

        // Invetory Version Update
        if (ItemsActivity.getInstance().getInventoryNumObject("STAFF") > 0) {
            ItemsActivity.getInstance().removeInventoryNumObject("STAFF", 1);
            ItemsActivity.getInstance().addInventoryNumObject("ICE_STAFF", 1);
        }

        // Sets if the intro scene was seen
        if (AppPlayerPrefs.getValue("intro_end", AppPlayerPrefs.PARAM_TYPE.INT) == "1") {
            b_intro_end = true;
        }

        // Update number of inits
        int num_inits = int.Parse(AppPlayerPrefs.getValue("Num_inits", AppPlayerPrefs.PARAM_TYPE.INT));
        // The launch counter stops at 5, and a stored -1 stops it entirely. Because -1 is below 4,
        // it also keeps the rate prompt from showing.
        if (num_inits < 5 && num_inits != -1) {
            AppPlayerPrefs.recordValue("Num_inits", (num_inits + 1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
        }
        if (num_inits >= 4) Rate_GUI.show(); // from the fifth launch, until Rate or NeverRate

        Main_GUI.show();
        DailyReward_GUI.show();

        // On the first session, sees the intro scene
        if (!b_intro_end) {
            // Exactly one chain starts here: IntroScene when the intro was never finished,
            // otherwise Tutorial1, which skips any step whose stored flag is already set.
            StartCoroutine(IntroScene());
        }
        else {
            StartCoroutine(Tutorial1());
        }

        Params.updateExtra(false);

        // Purchase flags are stored as prefs, so a bought bag is restored on each launch and
        // survives ResetGame.
        if (AppPlayerPrefs.getValue("explorer_bag_purchased", AppPlayerPrefs.PARAM_TYPE.INT) == "1") {
            setBigBag();
        }

        StartCoroutine(lanternCoroutine());
        StartCoroutine(MusicCoroutine());
        StartCoroutine(RewardAdviceCoroutine());
    }

    void Update()
    {
    }

    /// <summary>
    /// Raises the global inventory cap to 500 for every code that reads Params.MAX_INVENTORY_ITEMS,
    /// not only for this object.
    /// </summary>
    public void setBigBag()
    {
        b_big_bag = true;
        Params.MAX_INVENTORY_ITEMS = 500;
        Main_GUI.setBigBag();
    }

    /// <summary>
    /// The parameter named character shadows the Character field; here it is only an int passed
    /// through to Main_GUI.
    /// </summary>
    public void TypeTextMessage (string message, int emotion = 0, int character = 0) {
        Main_GUI.TypeTextMessage(message, emotion, character);
    }

    void OnApplicationQuit()
    {
        AppPlayerPrefs.recordValue("last_ini_time", ((int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
    }
    /// <summary>
    /// Saves the timestamp only when the app goes into the background, not when it resumes.
    /// </summary>
    void OnApplicationPause(bool b_pause)
    {
        if (b_pause) {
            AppPlayerPrefs.recordValue("last_ini_time", ((int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
        }
    }

    // Enable the respective item on the crafting menu
    public void enableCraftRecipe (string key, bool b_notify = true) {
        if (System.Enum.IsDefined(typeof(Params.Tool), key)) {
            int next_lvl = int.Parse(AppPlayerPrefs.getValue(key + "_LV", AppPlayerPrefs.PARAM_TYPE.INT)) + 1;
            if (AppPlayerPrefs.getValue(key + next_lvl + "_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
                next_lvl++;
            AppPlayerPrefs.recordValue(key + next_lvl + "_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            if (b_notify)
                notify_controller.showNotify(key);
        }
        else if (AppPlayerPrefs.getValue(key + "_enabled", AppPlayerPrefs.PARAM_TYPE.INT) != "1") {
            AppPlayerPrefs.recordValue(key + "_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            if (b_notify)
                notify_controller.showNotify(key);
        }
        
        Params.increaseExpPercent(0.03f);
    }

    // Returns if the item was already enabled on the crafting menu
    public bool checkCraftRecipe (string key) {
        // Reads only key + "_enabled". For a tool, the caller must pass the key with its level,
        // such as "HAMMER2", to match what enableCraftRecipe stores. int.Parse throws if the
        // stored value is not numeric.
        return (int.Parse(AppPlayerPrefs.getValue(key + "_enabled", AppPlayerPrefs.PARAM_TYPE.INT)) == 1);
    }

    #region Menus

    public void showLevelUp()
    {
        LevelUp_GUI.show();

        // Max values are recalculated before healing, so the 10000-point cure and energy refill
        // are clamped to the new maximums and leave the character full.
        scenario_manager.character.calculateMaxPV();
        scenario_manager.character.calculateMaxPE();
        scenario_manager.character.cureCharacter(10000);
        scenario_manager.character.updateEnergy(10000);
    }

    public void updateExp() {
        Main_GUI.updateExp();
    }
    #endregion

    // Calculates the player's temperature in the map
    public void getTemperature () {
        int row = getInstance().scenario_manager.current_cell / Params.WORLD_SIZE;

        if (row == 0) {temperature = -10;}
        else if (row == 1) {temperature = 0;}
        else if (row == 2) {temperature = 5;}
        else if (row == 3) {temperature = 10;}
        else if (row == 4) {temperature = 12;}
        else if (row == 5 || row == 6) {temperature = 15;}
        else if (row == 7 || row == 8) {temperature = 20;}
        else if (row == 9) {temperature = 25;}
        else if (row == 10) {temperature = 35;}
        else if (row == 11) {temperature = 40;}

        if (!climate.b_day) {
            temperature -= 10;
        }
        if (climate.b_rain) {
            temperature -= 5;
        }

        temperature = temperature + Random.Range(-3, 3);
    }

    // Updates the respective tool level and enables its recipe slots
    public void updateTool(Params.Tool tool) {
        // The stored level is raised by one and capped at 3, so further calls at level 3 keep
        // rewriting 3 and re-run the level 3 unlocks.
        int lvl = int.Parse(AppPlayerPrefs.getValue(tool.ToString() + "_LV", AppPlayerPrefs.PARAM_TYPE.INT))+1;
        if (lvl > 3)
        {
            lvl = 3;
        }

        AppPlayerPrefs.recordValue(tool.ToString() + "_LV", lvl.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

        // Only HAMMER unlocks recipes here; other tools just record their new level.
        if (tool == Params.Tool.HAMMER) {
            if (lvl == 1) {
                enableCraftRecipe("WOOD_STAIRS");
            }
            else if (lvl == 2) {
                enableCraftRecipe("WOOD_BRIDGE");
                enableCraftRecipe("WELL");
                enableCraftRecipe("ROPE");
                enableCraftRecipe("TENT");
            }
            else if (lvl == 3) {
                enableCraftRecipe("STONE_BRIDGE");
                enableCraftRecipe("STONE_STAIRS");
                enableCraftRecipe("SILVER");
            }
        }
    }

    // Recharges the battery to full
    public void loadBattery () {
        // Writes storage and the in-memory copy together, so the lantern coroutine and any reader
        // of bat_value agree.
        AppPlayerPrefs.recordValue("battery_level", "100", AppPlayerPrefs.PARAM_TYPE.INT);
        bat_value = 100;
    }

    public void StartFishing(int id_bait) {

        // The coroutine runs synchronously up to its first yield, and the fishing GUI only opens
        // 0.5 s later, so id_bait is already set when the GUI shows.
        StartCoroutine(WaitForFish());
        Fishing_GUI.id_bait = id_bait;
    }

    IEnumerator WaitForFish() {
        Visor3DActivity.getInstance().Fade();
        // The half-second wait lets the fade cover the camera swap.
        yield return new WaitForSeconds(0.5f);

        Main_GUI.hide();
        Visor3DActivity.getInstance().cam.SetActive(false);
        character.fishing_cam.SetActive(true);
        Fishing_GUI.show();

        // Polls each frame until the fishing GUI sets end_fishing; this coroutine does not reset
        // that flag.
        while(!Fishing_GUI.end_fishing) {
            yield return new WaitForEndOfFrame();
        }

        Visor3DActivity.getInstance().Fade();
        yield return new WaitForSeconds(0.5f);

        EndFishing();
    }

    public void EndFishing () {
        Main_GUI.show();
        // Each status warning is hidden only if its meter is above its threshold (10, or 5 for
        // thirst); warnings at or below the threshold stay visible after fishing.
        if (character.current_HUNGRY > 10)
            character.hungry_st.SetActive(false);
        if (character.current_THIRST > 5)
            character.thirsty_st.SetActive(false);
        if (character.current_COLD > 10)
            character.cold_st.SetActive(false);
        if (character.current_TIREDNESS > 10)
            character.tiredness_st.SetActive(false);
        Visor3DActivity.getInstance().cam.SetActive(true);
        character.fishing_cam.SetActive(false);
        Fishing_GUI.hide();
    }

    // Applies or removes the night afraid while in some map cells
    public void UpdateNightAfraid() {
        int cell = scenario_manager.current_cell;

        // Checks run in priority order: inhabited cells are never frightening, and the four listed
        // cells are frightening day or night unless the cell contains structure 17 or 20.
        // Elsewhere only night counts, and those structures help only while heavy rain is
        // inactive.
        if (Map_GUI.isHabited(cell)) {
            b_night_afraid = false;
            return;
        }

        if (cell == 52 || cell == 53 || cell == 54 || cell == 41) {
            b_night_afraid = true;
            // Scans the whole CELL_SIZE x CELL_SIZE structure grid and stops at the first match.
            for (int i = 0; i < Params.CELL_SIZE * Params.CELL_SIZE; i++) {
                if (scenario_manager.cell.structure[i] == 17 || scenario_manager.cell.structure[i] == 20) {
                    b_night_afraid = false;
                    return;
                }
            }
            return;
        }

        if (climate.b_day) {
            b_night_afraid = false;
            return;
        }

        b_night_afraid = true;
        for (int i = 0; i < Params.CELL_SIZE * Params.CELL_SIZE; i++) {
            if (scenario_manager.cell.structure[i] == 17 || scenario_manager.cell.structure[i] == 20) {
                if (!climate.rain_heavy.activeSelf)
                    b_night_afraid = false;
                return;
            }
        }
    }

    // Subtracts energy units of batteries for every 7 seconds
    IEnumerator lanternCoroutine () {
        // Seeds the in-memory value once before the first wait, so the GUI reads a correct value
        // during the first 7 seconds.
        bat_value = int.Parse(AppPlayerPrefs.getValue("battery_level", AppPlayerPrefs.PARAM_TYPE.INT));

        while (true) {
            yield return new WaitForSeconds(7f);

            // Unlimited battery
            if (ItemsActivity.getInstance().getInventoryNumObject("BATTERY") > 0) {
                break;
            }

            if (Main_GUI.b_lantern) {
                // Rereads storage each tick so charges made elsewhere, such as loadBattery, are
                // picked up. At one unit per 7 s, a full battery lasts 100 x 7 = 700 s of lantern
                // use.
                bat_value = int.Parse(AppPlayerPrefs.getValue("battery_level", AppPlayerPrefs.PARAM_TYPE.INT));
                bat_value--;

                // Prevents negative battery values
                if (bat_value < 0)
                    bat_value = 0;
                
                AppPlayerPrefs.recordValue("battery_level", bat_value.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

                // The lantern is switched off once when the battery reaches zero. After that, the
                // lantern flag stays off until the player turns it on again, and each tick then
                // turns it back off.
                if (bat_value == 0) {
                    Main_GUI.toogleLantern();
                    TypeTextMessage(Language.Get("battery_off", "Mun_dialog"), 6);
                }
            }
        }

        loadBattery();
    }

    // Sets the right background music for the intro scene, the existence of rain and the current time
    IEnumerator MusicCoroutine () {
        // The music is chosen once per second. Tracks are started without looping, so when one
        // ends, the next check starts a new one that matches the current day, rain and intro
        // state.
        yield return new WaitForSeconds(1f);

        while (true) {
            yield return new WaitForSeconds(1f);
            if (climate.b_day) {
                // Switching between day and night stops the opposite theme first, so the idle
                // check below can start the right one within a second.
                if (SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Ankora_night_theme)) {
                        SoundManagerActivity.getInstance().StopMusic(SoundManagerActivity.Ankora_night_theme, true);
                }
                if (!SoundManagerActivity.getInstance().channelMusic1.isPlaying && !SoundManagerActivity.getInstance().channelMusic2.isPlaying) {
                    // Until the intro is over, no day music starts; the loop checks again each second.
                    if (!b_intro_end) {
                        continue;
                    }
                        // Rain only affects which day track starts next; a day theme already
                        // playing is not interrupted when rain begins.
                        if (climate.b_rain) {
                            SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Rainy_day_theme, 0f, false, 0.5f);
                        }
                        else {
                            SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Ankora_day_theme, 0f, false, 0.5f);
                        }
                }
            }
            else {
                if (SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Ankora_day_theme)) {
                        SoundManagerActivity.getInstance().StopMusic(SoundManagerActivity.Ankora_day_theme, true);
                }
                if (!SoundManagerActivity.getInstance().channelMusic1.isPlaying && !SoundManagerActivity.getInstance().channelMusic2.isPlaying) {
                    // Night music has no intro check, so it can start even before the intro is
                    // finished.
                    SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Ankora_night_theme, 0f, false, 0.5f);
                }
            }
        }
    }

    // Claims ANK runes from the ANK Vision location
    public void ClaimRunes() {
        StartCoroutine(WaitForClaim());
    }

    // Shows a ad every certain time period
    IEnumerator RewardAdviceCoroutine () {
        while (true) {
            // After each offer, the slot is hidden once REWARD_TIME has passed, whether or not the
            // offer was shown or claimed, and then a new random delay starts.
            yield return new WaitForSeconds(Random.Range(Params.REWARD_TIME_MIN, Params.REWARD_TIME_MAX));
            ShowRewardAdvice();
            yield return new WaitForSeconds(Params.REWARD_TIME);
            Main_GUI.ad_slot.SetActive(false);
        }
    }

    // Mutes the sun and moon sounds and waits for the initial menu to close
    IEnumerator IntroScene () {
        // The sun and moon sources are disabled here and are not re-enabled by this class.
        climate.sun_GO.GetComponent<AudioSource>().enabled = false;
        climate.moon_GO.GetComponent<AudioSource>().enabled = false;

        // waits for menu to close
        yield return new WaitForSeconds(1f);
        // Waits at least one second, then each frame until the initial menu clears b_ini_menu, and
        // then three more seconds before the scripted quest step.
        while (b_ini_menu) {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(3f);
        QuestActivity.getInstance().ForceEndQuest(0, 0);
    }

    // Start the last cutscene before the the game quits
    public void EndScene () {
        StartCoroutine(WaitForEndScene());
    }

    IEnumerator WaitForEndScene() {
        Visor3DActivity.getInstance().Fade();
        yield return new WaitForSeconds(0.5f);

        // Clearing the intro flag keeps MusicCoroutine from starting day music over the ending.
        b_intro_end = false;
        Main_GUI.show();
        
        SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Main_theme, 0f, true, 0.5f);

        Main_GUI.end_scene_GO.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        // Gets game's last quest
        QuestActivity.getInstance().ForceEndQuest(56, 2);

        yield return new WaitForSeconds(1.5f);

        // waits for cutscene to finish
        while (Main_GUI.queue_cnt > 0) {
            yield return new WaitForEndOfFrame();
        }

        // Waits for a while to the game quits
        yield return new WaitForSeconds(5f);
        Visor3DActivity.getInstance().FadeOut();

        yield return new WaitForSeconds(2f);
        Quit();
    }

    // First intro slide. Start the respective cutscene
    public void EndIntro (){
        StartCoroutine(EndIntroCoroutine());
    }

    IEnumerator EndIntroCoroutine() {
        // Player actions stay locked for the whole sequence, about 6 seconds, and are unlocked
        // just before the tutorial starts.
        character.b_action_locked = true;
        Main_GUI.spaceship_anim.Play();
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.spaceship, 0f, false, 0.3f);

        yield return new WaitForSeconds(3.5f);

        Visor3DActivity.getInstance().Fade();
        yield return new WaitForSeconds(0.5f);

        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.big_explosion, 0f, false, 1f);
        // The intro flag is stored before the in-memory flag is set, so a restart after this point
        // goes straight to Tutorial1.
        AppPlayerPrefs.recordValue("intro_end", "1", AppPlayerPrefs.PARAM_TYPE.INT);
        SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Mun_theme, 0f, false, 0.5f);

        b_intro_end = true;
        Main_GUI.show();

        yield return new WaitForSeconds(2f);

        character.b_action_locked = false;
        StartCoroutine(Tutorial1());
    }

    // Controls the first tutorial part, with the purpose of making the player learning some game basics
    IEnumerator Tutorial1() {
        // Each step is gated by a stored flag that other code sets to "1" when the player acts. On
        // a later launch, completed steps pass through at once, and only tuto_step and the arrows
        // are updated.
        if (AppPlayerPrefs.getValue("pantry_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
            QuestActivity.getInstance().ForceEndQuest(0, 1);
        }
        // Holds the first arrow until any message already being typed has finished.
        while (Main_GUI.b_typing_text) {
            yield return new WaitForEndOfFrame();
        }
        
        // Shows pantry button and waits for first use
        tuto_step = 1;
        // Arrow positions are world-space points in the scene, while Main_GUI.showTutoArrow
        // positions the screen-space arrow beside a button.
        ShowTutoArrow(new Vector3(-3.28f, 6.21f, -2.67f));
        while (AppPlayerPrefs.getValue("pantry_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
            yield return new WaitForEndOfFrame();
        }

        tuto_step = 2;
        HideTutoArrow();

        // Shows bag and map buttons and waits for map use
        if (AppPlayerPrefs.getValue("map_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
            TypeTextMessage(Language.Get("start_exploration", "Mun_dialog"), 5);
            
            Main_GUI.bag_GO.SetActive(true);
            Main_GUI.map_GO.SetActive(true);
            Main_GUI.showTutoArrow(Main_GUI.map_GO.transform.position + new Vector3 (20, 0), false);

            while (AppPlayerPrefs.getValue("map_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
                yield return new WaitForEndOfFrame();
            }
        }
        Main_GUI.hideTutoArrow();

        // Tells to go to east and waits for it
        tuto_step = 3;
        if (AppPlayerPrefs.getValue("direction_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
            ShowTutoArrow(new Vector3(6.24f, 3.6f, -4f));
            TypeTextMessage(Language.Get("go_to_east", "Mun_dialog"), 5);

            while (AppPlayerPrefs.getValue("direction_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
                yield return new WaitForEndOfFrame();
            }
        }

        // Tells to go to open the chest and waits for it
        tuto_step = 4;
        HideTutoArrow();

        // This wait has no flag check around it, but it ends on its first test when chest_tuto is
        // already "1".
        while (AppPlayerPrefs.getValue("chest_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
            yield return new WaitForEndOfFrame();
        }

        // Tells to go to the axe stairs and waits for it
        tuto_step = 5;
        if (AppPlayerPrefs.getValue("stairs_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
            getInstance().ShowTutoArrow(new Vector3(2f, 3.35f, 0));

            // Steps 5 and 6 are both skipped when stairs_tuto is set. Otherwise the player must
            // first reach node 44, and then use the tool shown by the second arrow.
            while (scenario_manager.current_node != 44) {
                yield return new WaitForEndOfFrame();
            }
        }

        tuto_step = 6;
        if (AppPlayerPrefs.getValue("stairs_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
            Main_GUI.showTutoArrow(Main_GUI.tool_icon.transform.position - new Vector3 (20, 0), true);

            while (AppPlayerPrefs.getValue("stairs_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
                yield return new WaitForEndOfFrame();
            }
        }

        // Ends tutorial 1
        HideTutoArrow();
        tuto_step = 7;
    }

    // Shows the rewarded video ad
    public void ShowRewardedAd()
    {
        // Loads ad slot 1 through Purchaser; the reward itself is granted when OnVideoReward runs.
        Purchaser.loadAd(1);
    }
    public void ShowSleepAd()
    {
    }

    // If possible, shows the sleep ad
    IEnumerator waitForSleepVideoAd()
    {
        // Waits half a second before checking if the "rewardedVideo" placement is ready, and shows
        // nothing if it is not.
        yield return new WaitForSeconds(0.5f);
        if (Advertisement.IsReady("rewardedVideo"))
        {

            Advertisement.Show("rewardedVideo");
        }
    }

    // Most tutorial arrows are the GO in the scene, with the respective position
    public void ShowTutoArrow(Vector3 pos) {
        // The null check lets this run when Awake did not find the arrow; HideTutoArrow has no
        // such check.
        if (tuto_arrow != null) {
            tuto_arrow.SetActive(true);
            tuto_arrow.transform.position = pos;
        }
    }
    public void HideTutoArrow() {
        tuto_arrow.SetActive(false);
    }

    // Watches ads to provide items in the inventory
    public void ShowRewardAdvice() {
        // An offer already on screen is kept, so a new roll never replaces an unclaimed reward.
        if (Main_GUI.ad_slot.activeSelf)
            return;

        if (Purchaser.isAdAvai())
        {
            // Items list and chances of coming up
            ad_number = 0;
            ad_key = string.Empty;
            // Both rolls are integers 0..9, so each rnd2 step is worth 10%. Below level 18, a
            // player under level 8 always gets the basic table; otherwise rnd1 picks basic or
            // medium with equal odds. For example, at level 10 with rnd1 = 7 and rnd2 = 5, the
            // offer is METAL x2.
            int rnd1 = Random.Range (0, 10); // basic items / medium items
            int rnd2 = Random.Range (0, 10); // basic items / medium items
            if (ItemsActivity.getInstance().getStatusParam(Params.Param.LEVEL.ToString()) < 18) {
                if (rnd1 < 5 || ItemsActivity.getInstance().getStatusParam(Params.Param.LEVEL.ToString()) < 8) {
                    // Basic table odds: WOOD 30%, ROPE 20%, BREAD 20%, SOIL, TENT and WATER_BOTTLE
                    // 10% each.
                    if (rnd2 < 3) {
                        ad_key = "WOOD";
                        ad_number = 15;
                    }
                    else if (rnd2 < 5) {
                        ad_key = "ROPE";
                        ad_number = 3;
                    }
                    else if (rnd2 < 7) {
                        ad_key = "BREAD";
                        ad_number = 3;
                    }
                    else if (rnd2 < 8) {
                        ad_key = "SOIL";
                        ad_number = 5;
                    }
                    else if (rnd2 < 9) {
                        ad_key = "TENT";
                        ad_number = 1;
                    }
                    else if (rnd2 < 10) {
                        ad_key = "WATER_BOTTLE";
                        ad_number = 2;
                    }
                }
                else {
                    // Medium table odds: SNACK 40%, METAL 30% and 100 COIN 30%.
                    if (rnd2 < 4) {
                        ad_key = "SNACK";
                        ad_number = 3;
                    }
                    else if (rnd2 < 7) {
                        ad_key = "METAL";
                        ad_number = 2;
                    }
                    else if (rnd2 < 10) {
                        ad_key = "COIN";
                        ad_number = 100;
                    }
                }
            }
            else {
                // From level 18 on, a low rnd1 gives the basic table with WHEAT and STRAWBERRY in
                // place of BREAD and SOIL. A high rnd1 gives ten rare items at 10% each.
                if (rnd1 < 5) {
                    if (rnd2 < 3) {
                        ad_key = "WOOD";
                        ad_number = 15;
                    }
                    else if (rnd2 < 5) {
                        ad_key = "ROPE";
                        ad_number = 3;
                    }
                    else if (rnd2 < 7) {
                        ad_key = "WHEAT";
                        ad_number = 2;
                    }
                    else if (rnd2 < 8) {
                        ad_key = "STRAWBERRY";
                        ad_number = 1;
                    }
                    else if (rnd2 < 9) {
                        ad_key = "TENT";
                        ad_number = 1;
                    }
                    else if (rnd2 < 10) {
                        ad_key = "WATER_BOTTLE";
                        ad_number = 2;
                    }
                }
                else {
                    if (rnd2 < 1) {
                        ad_key = "PINEAPPLE";
                        ad_number = 1;
                    }
                    else if (rnd2 < 2) {
                        ad_key = "ICECREAM";
                        ad_number = 1;
                    }
                    else if (rnd2 < 3) {
                        ad_key = "SILVER_KEY";
                        ad_number = 1;
                    }
                    else if (rnd2 < 4) {
                        ad_key = "HEALTH_POTION";
                        ad_number = 2;
                    }
                    else if (rnd2 < 5) {
                        ad_key = "ENERGY_POTION";
                        ad_number = 2;
                    }
                    else if (rnd2 < 6) {
                        ad_key = "ADVENTURE_POTION";
                        ad_number = 1;
                    }
                    else if (rnd2 < 7) {
                        ad_key = "SILVER";
                        ad_number = 1;
                    }
                    else if (rnd2 < 8) {
                        ad_key = "GEM";
                        ad_number = 1;
                    }
                    else if (rnd2 < 9) {
                        ad_key = "CHOCOLATE";
                        ad_number = 1;
                    }
                    else if (rnd2 < 10) {
                        ad_key = "COIN";
                        ad_number = 150;
                    }
                }
            }

            // Every rnd2 value is covered in each table, so ad_key and ad_number are always set
            // before the slot is filled and shown.
            Main_GUI.ad_icon.sprite = Main_GUI.getItemIcon(ad_key);
            Main_GUI.ad_text.text = "+" + ad_number;
            Main_GUI.ad_free.text = Language.Get("free", "General").ToUpper();
            Main_GUI.ad_slot.SetActive(true);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        // Only a finished ad grants the pending offer and hides the slot; a skipped or failed ad
        // leaves the offer on screen until the timed hide.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log ("The ad was successfully shown.");
                ItemsActivity.getInstance().addInventoryNumObject(ad_key, ad_number, true);
                Main_GUI.ad_slot.SetActive(false);
                break;
            case ShowResult.Skipped:
                Debug.Log ("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError ("The ad failed to be shown.");
                break;
        }
    }

    IEnumerator WaitForClaim() {
        // The fade starts only after the message has finished typing, and the runes update after
        // the 0.5 s fade-in.
        TypeTextMessage(Language.Get("ank_runes_return", "Mun_dialog"), 1);

        while (Main_GUI.b_typing_text) {
            yield return new WaitForEndOfFrame();
        }

        Visor3DActivity.getInstance().Fade();
        yield return new WaitForSeconds(0.5f);
        
        runes_location_controller.UpdateRunes();
    }

    // Returns the ANK name for the respective ank structure
    public string getANKName (int id_ANK) {
        // The array is rebuilt on each call so the localized entries follow the current language.
        // It holds 19 names: index 0 and indices 15..18 are localized, and 1..14 are fixed. Any id
        // outside 0..18 throws IndexOutOfRangeException.
        string [] ank_structures_names = {Language.Get("merchant","General").ToUpper(), "SAKARI", "HUTE", "UMI", "NODIN", "YANA", "KEME", "KODA", "LOOTAH", "HARVIR", "TADI", "HUSLU", "NIDAWI", "WAHKAN", "ADAHY", Language.Get("harvor_n","General").ToUpper(), Language.Get("harvor_e", "General").ToUpper(), Language.Get("harvor_s", "General").ToUpper(), Language.Get("harvor_w", "General").ToUpper()};
        return ank_structures_names[id_ANK];
    }

    // Quits the game
    public void Quit() {
        Application.Quit();
    }

    // Resets the game, keeping some important item unlocked for free
    public void ResetGame () {
        if (!b_reseting) {
            b_reseting = true;

            bool b_free_artifact = false;
            bool b_free_battery = false;
            bool b_free_bow = false;
            bool b_free_teleporter = false;

            // Ownership is captured before the wipe, because DeleteAll and deleteFiles erase both
            // the inventory and the purchase flags.
            if (ItemsActivity.getInstance().getInventoryNumObject("PERIAPT") > 0) {
                b_free_artifact = true;
            }
            if (ItemsActivity.getInstance().getInventoryNumObject("BATTERY") > 0) {
                b_free_battery = true;
            }
            if (ItemsActivity.getInstance().getInventoryNumObject("TELEPORTER") > 0) {
                b_free_teleporter = true;
            }
            if (AppPlayerPrefs.getValue("hunter_bow_purchased", AppPlayerPrefs.PARAM_TYPE.INT) == "1") {
                b_free_bow = true;
            }

            PlayerPrefs.DeleteAll ();
            DataActivity.getInstance().deleteFiles();

            if (b_free_artifact) {
                ItemsActivity.getInstance().addInventoryNumObject("PERIAPT", 1);
                AppPlayerPrefs.recordValue("periapt_purchased", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            }
            if (b_free_battery) {
                ItemsActivity.getInstance().addInventoryNumObject("BATTERY", 1);
                AppPlayerPrefs.recordValue("battery_purchased", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            }
            // The bag flag comes from the in-memory b_big_bag, which survives the PlayerPrefs
            // wipe.
            if (b_big_bag) {
                AppPlayerPrefs.recordValue("explorer_bag_purchased", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            }
            if (b_free_teleporter) {
                ItemsActivity.getInstance().addInventoryNumObject("TELEPORTER", 1);
                AppPlayerPrefs.recordValue("teleporter_purchased", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            }
            if (b_free_bow) {
                // The order matters. If the wiped level reads 0, the first call enables BOW1,
                // updateTool raises BOW_LV to 1, the next call enables BOW2, and the last call
                // finds BOW2 on and enables BOW3. Each call also adds 3% experience.
                getInstance().enableCraftRecipe(Params.Tool.BOW.ToString(), false);
                getInstance().updateTool(Params.Tool.BOW);
                getInstance().enableCraftRecipe(Params.Tool.BOW.ToString(), false);
                getInstance().enableCraftRecipe(Params.Tool.BOW.ToString(), false);
                getInstance().enableCraftRecipe("ARROW", false);
                AppPlayerPrefs.recordValue("hunter_bow_purchased", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            }
            // The application quits three seconds later, so the restored state is what the next
            // launch loads.
            StartCoroutine(waitForQuit());
        }
    }

    IEnumerator waitForQuit() {
        yield return new WaitForSeconds(3f);
        b_reseting = false;
        Quit();
    }

    public void OnVideoReward() {
        // Grants whatever offer ShowRewardAdvice last rolled. If nothing was ever rolled, ad_key
        // is still empty and ad_number is 0.
        ItemsActivity.getInstance().addInventoryNumObject(ad_key, ad_number, true);
        Main_GUI.ad_slot.SetActive(false);
    }
}
