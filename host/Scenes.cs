/*
 * The scenes as skeletons, registered by name with the stand-in player: "title", "test_scene"
 * and "samples" (the sample and debug scripts, which the game never loads). A skeleton is what
 * the game's code finds and asks for: the objects it finds by path, each with the components it
 * takes from them; the uniquely named children of /Templates with what the code takes from their
 * clones; and the prefabs of scene fields whose clones the
 * code asks for components (active objects under the inactive /Prefabs, as prefab assets are).
 * No layouts or art: every other field is left to the engine's wiring, which gives blanks. The
 * few fields that a scene leaves empty and the code fills at run time (targets, clones, slot
 * lists) are emptied again right after the wiring (Unset), with their blanks. Besides names, only
 * the inspector values that a job cannot run without are set: the kind of a location or a tile,
 * who lives at a location, the tile it is entered from, the method a pantry slot hands its key
 * to, what a pickable gives, the fish signal's height, the fish clip's length and events, the
 * effects' AutoDestruct, the monsters' critical tool, and blank sprites named by the keys the
 * HUD's icon lookups search. The buttons a player presses are Buttons on the objects that the code
 * shows, hides or enables for them, each with its onClick wired to its handler and argument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using MapNavKit;

public static class Scenes
{
	// the objects of the scene being built, by path
	static Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
	// fields emptied again after the wiring
	static List<KeyValuePair<Component, string>> unset = new List<KeyValuePair<Component, string>>();

	public static void Register()
	{
		Player.RegisterScene("title", Title);
		Player.RegisterScene("test_scene", Game);
		Player.RegisterScene("samples", Samples);
	}

	// MainLoadScene on MainTitle_GO (kept across the load); every other part of the title in
	// CanvasTitle, which StartButton destroys: the entries it finds and hides, the buttons with
	// their labels, the options, language, credits and reset panels (hidden until their buttons
	// show them); the camera that toggleQuality reaches through Visor3DActivity while the game
	// scene loads.
	static void Title()
	{
		made.Clear();
		const string canvas = "/MainTitle_GO/CanvasTitle/";
		MainLoadScene title = Add<MainLoadScene>("/MainTitle_GO");
		Obj("/MainTitle_GO", typeof(Canvas));
		title.MainTitle_GO = Obj("/MainTitle_GO");
		title.main_title_canvas_group = Add<CanvasGroup>(canvas + "MainTitle");
		title.main_menu_canvas_group = Obj(canvas + "MainMenu", typeof(CanvasGroup));
		foreach (string entry in new string[] { "Language", "Credits", "u77_link", "facebook", "youtube" })
			Obj(canvas + "MainMenu/" + entry);
		Btn(canvas + "MainMenu/start", title.StartButton);
		Btn(canvas + "MainMenu/options", title.showOptions);
		Btn(canvas + "options_canvas_group/music", title.toggleMusic);
		Btn(canvas + "options_canvas_group/hight_quality", title.toggleQuality);
		Btn(canvas + "options_canvas_group/language", title.hideOptions);	// the panel gives way to the next
		Btn(canvas + "options_canvas_group/language", title.showLanguage);
		Btn(canvas + "options_canvas_group/credits", title.hideOptions);
		Btn(canvas + "options_canvas_group/credits", title.showCredits);
		Btn(canvas + "options_canvas_group/reset", title.showReset);
		Btn(canvas + "options_canvas_group/back", title.hideOptions);
		Btn(canvas + "language_canvas_group/back", title.hideLanguage);
		Btn(canvas + "credits_canvas_group/back", title.hideCredits);
		Btn(canvas + "credits_canvas_group/facebook", title.goToFacebook);
		Btn(canvas + "credits_canvas_group/youtube", title.goToYoutube);
		Btn(canvas + "credits_canvas_group/gallezo", title.goToGallezo);
		Btn(canvas + "reset_GO/yes_text", title.DeleteAll);
		Btn(canvas + "reset_GO/no_text", title.hideReset);
		Btn(canvas + "Deiland_canvas_group/deiland_text", title.goToDeiland);
		Btn(canvas + "u77_btn", title.goToU77);
		Btn(canvas + "ps4_Banner", title.goToPS4);
		string[] codes = { "EN", "ES", "CA", "FR", "RU", "DE", "PL", "PT", "IT", "ZH", "CS", "JA" };	// setLanguage's flags
		for (int i = 0; i < codes.Length; i++)
			Btn(canvas + "language_canvas_group/flag" + (i + 1), title.changeLanguage, codes[i]);
		foreach (string part in new string[] { "options_canvas_group/options_title", "options_canvas_group/hight_quality/quality_icon",
			"options_canvas_group/music/music_icon", "language_canvas_group/language_title", "language_canvas_group/selected_flag",
			"language_canvas_group/translate_collaboration", "credits_canvas_group/credits_title", "reset_GO/reset_description_text" })
			Obj(canvas + part);
		// each other field: the part of its name made above, else one of its name in the canvas
		foreach (FieldInfo f in typeof(MainLoadScene).GetFields())
		{
			if (f.GetValue(title) != null || f.FieldType == typeof(Sprite)) continue;
			GameObject go = Obj(made.Keys.FirstOrDefault(p => p.StartsWith(canvas) && p.EndsWith("/" + f.Name)) ?? canvas + f.Name);
			f.SetValue(title, f.FieldType == typeof(GameObject) ? go : f.FieldType == typeof(RectTransform) ? go.transform
				: go.AddComponent(f.FieldType));
		}
		foreach (GameObject panel in new GameObject[] { title.options_canvas_group, title.language_canvas_group, title.credits_canvas_group, title.reset_GO })
			panel.SetActive(false);
		Obj("/CameraPivot/Camera", typeof(Camera), typeof(BloomOptimized));
	}

	static void Game()
	{
		made.Clear();
		unset.Clear();
		Add<Unsetter>("/Main");
		Obj("/Prefabs").SetActive(false);

		// --- roots found by path (GameObject.Find) ---
		Character character = Add<Character>("/Character");
		Obj("/Character", typeof(BoxCollider));
		CombatManager combat = Add<CombatManager>("/Main");
		Obj("/Main", typeof(BuildsManager));
		// Starts run in the order of adding: the clock's sets b_day and MainActivity's b_intro_end
		// (Character.Awake would make it last) before ScenarioManager's first load reads them
		DayNightCycleManager climate = Add<DayNightCycleManager>("/Climate");
		Unset(MainActivity.getInstance(), "tuto_arrow", "runes_location_controller");	// its Awake and a rune place set them
		ScenarioManager scenario = Add<ScenarioManager>("/Scenario");
		Obj("/Tuto_arrow");
		Obj("/CameraPivot/Camera", typeof(Camera), typeof(BloomOptimized));

		// /Canvas, a Canvas: every panel as a sibling (found by path, or the one of its type that
		// fields get), with the CanvasGroup that Gui.Awake takes from it
		Obj("/Canvas", typeof(Canvas));
		foreach (Type gui in new Type[] { typeof(MainGUI), typeof(CraftGUI), typeof(ActionsGUI), typeof(FishingGUI),
			typeof(MapGUI), typeof(RunesGUI), typeof(MineGUI), typeof(MerchantGUI), typeof(LevelUpGUI), typeof(PantryGUI),
			typeof(DieGUI), typeof(SailGUI), typeof(InappGUI), typeof(QuestDetailGUI), typeof(DailyRewardGUI), typeof(RateGUI),
			typeof(ToolsGUI), typeof(InventoryGUI), typeof(DescriptionGUI), typeof(StructuresGUI), typeof(PlantGUI),
			typeof(QuestGUI), typeof(ShopGUI) })
			Obj("/Canvas/" + gui.Name, gui, typeof(CanvasGroup));
		Obj("/Canvas/Screenshot_helpGUI", typeof(ScreenshotHelpGUI), typeof(CanvasGroup));
		Obj("/Canvas/CombatGUI", typeof(CombatGUI));
		Obj("/Canvas/InappGUI/Purchaser", typeof(Purchaser));
		Obj("/Canvas/Notify", typeof(NotifyController));
		Obj("/Canvas/Fade", typeof(Image));
		Obj("/Canvas/StatusGUI/StatusWindow/Title/Text", typeof(Text));

		// --- the world: /Scenario keeps only Dest_point (child 0) across clearScenario, so
		// everything its fields point at lives elsewhere ---
		scenario.dest_point_signal = Obj("/Scenario/Dest_point");
		// the cell that the scene was saved with, cleared by the first load; before it, the pantry step
		// that MainActivity's Start may end (Tutorial1) finds /Scenario's child 1
		Obj("/Scenario/saved_cell");
		scenario.enemies_parent = combat.enemies_parent = Obj("/Enemies").transform;
		scenario.animals_parent = Obj("/Animals").transform;
		scenario.birds = Obj("/Birds");
		climate.sun_GO = Obj("/Climate/sun_GO", typeof(AudioSource)).transform;
		climate.moon_GO = Obj("/Climate/moon_GO", typeof(AudioSource)).transform;
		Unset(scenario, "enemy_target", "animal_target", "location_target", "nodes", "markers");
		Unset(character, "dest_point", "enemy_target", "mun_status", "energy_effect");
		// its model's, as the wiring gave it, so that the fish's is not the scene's only Animation,
		// which the wiring would give every Animation field
		character.anim = Add<Animation>("/Character/anim");
		character.lantern = Obj("/Character/lantern");	// switched on from the tool belt only
		character.lantern.SetActive(false);

		// tiles: the code names them "Tile i"; taps hit them on the "Tiles" layer
		GameObject[] structures = new GameObject[Enum.GetValues(typeof(Params.Structure)).Length];
		foreach (Params.Structure s in Enum.GetValues(typeof(Params.Structure)))
			structures[(int)s] = Prefab(s.ToString());
		Obj("/Prefabs/CHEST", typeof(ChestController), typeof(PickableData), typeof(BoxCollider));	// walked onto
		foreach (string fire in new string[] { "CAMPFIRE", "KITCHEN" })	// heavy rain hides the light's parent
			Obj("/Prefabs/" + fire, typeof(FireController)).GetComponent<FireController>().Fire_light = Obj("/Prefabs/" + fire + "/fire/Fire_light");
		Obj("/Prefabs/PORTAL", typeof(PortalController));	// its orbe (wired) is the child 0 the code tests
		List<GameObject> harvests = new List<GameObject>();
		foreach (Params.Harvest h in Enum.GetValues(typeof(Params.Harvest)))
		{
			harvests.Add(Prefab(h.ToString()));	// the name gives the growth time
			foreach (string stage in new string[] { "stage1", "stage2", "ripe" })
				Obj("/Prefabs/" + h + "/" + stage);
		}
		scenario.block_prefab = Block("Block", structures, harvests.ToArray());
		scenario.empty_block_prefab = Block("Empty_block", structures, harvests.ToArray());
		scenario.block_water_prefab = Block("Water_block", structures, harvests.ToArray());
		BlockController water = scenario.block_water_prefab.GetComponent<BlockController>();
		water.type = "water";
		water.fish_signal = Obj("/Prefabs/Water_block/Fish_signal");	// tapped by that name
		// shown by BlockController; 0.55 below a bank tile's walker, as the tap's height test asks
		water.fish_signal.transform.localPosition = new Vector3(0f, -0.35f, 0f);
		water.fish_signal.SetActive(false);

		// scenery the code only places, in arrays indexed by cell codes
		GameObject prop = Prefab("Prop");
		scenario.vegetation_forest1_prefabs = Many(prop, 5);
		scenario.vegetation_forest2_prefabs = Many(prop, 5);
		scenario.vegetation_forest3_prefabs = Many(prop, 5);
		scenario.vegetation_forest4_prefabs = Many(prop, 5);
		scenario.vegetation_desert_prefabs = Many(prop, 5);
		scenario.vegetation_snow_prefabs = Many(prop, 5);
		scenario.vegetation_dark_prefabs = Many(prop, 5);
		scenario.decoration_forest_prefabs = Many(prop, 2);
		scenario.decoration_desert_prefabs = Many(prop, 2);
		scenario.decoration_snow_prefabs = Many(prop, 2);
		scenario.decoration_dark_prefabs = Many(prop, 2);
		scenario.rocks_forest_prefabs = Many(prop, 3);
		scenario.rocks_desert_prefabs = Many(prop, 3);
		scenario.rocks_snow_prefabs = Many(prop, 3);
		scenario.rocks_dark_prefabs = Many(prop, 3);
		// what is picked up by walking onto it; mushrooms and herbs in defineMap's biome order (forest 1, 4, 3,
		// and 2 with snow): a biome's is what a quest of its cells asks for (42 SALVIA after the sickle, 64
		// VIOLET, 27 MUSHROOM_RED and HIBISCUS), the others share the keys left; herbs need the sickle
		scenario.mushroom_prefabs = new GameObject[] { Pickable("MUSHROOM_RED"), Pickable("MUSHROOM_YELLOW"),
			Pickable("MUSHROOM_BLUE"), Pickable("MUSHROOM_RED") };
		scenario.plant_prefabs = new GameObject[] { Pickable("HIBISCUS", true), Pickable("FERN", true),
			Pickable("VIOLET", true), Pickable("SALVIA", true) };
		scenario.flower_prefabs = new GameObject[] { Pickable("HIBISCUS") };
		scenario.frog = Pickable("FROG");
		scenario.volcanic_rock = scenario.no_volcanic_rock = scenario.pathMarkerFab = prop;
		scenario.output_GO = Prefab("Exit", typeof(ExitController), typeof(BoxCollider));
		scenario.output_GO.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 2f);	// set a unit off the tile's centre, it reaches back over it
		scenario.letter_W_GO = Prefab("letter_W", typeof(LetterController));
		scenario.letter_N_GO = Prefab("letter_N", typeof(LetterController));
		scenario.letter_E_GO = Prefab("letter_E", typeof(LetterController));
		scenario.letter_S_GO = Prefab("letter_S", typeof(LetterController));
		List<GameObject> animals = new List<GameObject>();
		foreach (Animal.Type a in Enum.GetValues(typeof(Animal.Type)))
			animals.Add(Prefab(a.ToString(), typeof(AnimalController), typeof(BoxCollider)));
		scenario.animals_prefabs = animals.ToArray();

		// the character's tools, found by name ("SHOVEL2"), and the arrow that the bow throws
		character.arrow_GO = Prefab("Arrow", typeof(ThrowSimulation));
		List<GameObject> tools = new List<GameObject>();
		foreach (Params.Tool tool in Enum.GetValues(typeof(Params.Tool)))
			if (tool != Params.Tool.EMPTY && tool != Params.Tool.NONE)
				for (int level = 1; level <= 3; level++)
					tools.Add(Prefab(tool.ToString() + level));
		character.tools_prefabs = tools.ToArray();

		// --- the panels' slot templates and the parts the code takes from their children ---
		// the bag clones its slot as it is, so the slot is the panel's own, which show activates
		GUI<InventoryGUI>().slot_item_ref = Obj("/Canvas/InventoryGUI/SlotItem", typeof(SlotItem));
		// a pantry slot hands its key to the method of the panel that moves it to the other list
		GUI<PantryGUI>().inventory_slot_ref = Prefab("PantryInventorySlot", typeof(Shared.ShopSlotItem));
		GUI<PantryGUI>().inventory_slot_ref.GetComponent<Shared.ShopSlotItem>().action = "AddItemtoPantry";
		GUI<PantryGUI>().pantry_slot_ref = Prefab("PantrySlot", typeof(Shared.ShopSlotItem));
		GUI<PantryGUI>().pantry_slot_ref.GetComponent<Shared.ShopSlotItem>().action = "AddItemtoInventory";
		GUI<CraftGUI>().slot_recipe_ref = Prefab("RecipeSlot", typeof(Shared.ShopSlotItem));
		GUI<CraftGUI>().slot_material_ref = Prefab("MaterialSlot", typeof(Shared.ShopSlotItem));
		GUI<ShopGUI>().slot_ref = Prefab("ShopSlot", typeof(Shared.ShopSlotItem));
		GUI<QuestGUI>().slot_quest_ref = Prefab("SlotQuest", typeof(SlotQuest));
		GUI<MainGUI>().alterateState_slot_ref = Prefab("StateSlot", typeof(StateSlot));
		GUI<MineGUI>().MineSlot_ref = Prefab("MineSlot", typeof(MineSlot));
		MapSlotController map_slot = Prefab("MapSlot", typeof(MapSlotController)).GetComponent<MapSlotController>();
		map_slot.location_background = Add<Image>("/Prefabs/MapSlot/location_background");
		GUI<MapGUI>().map_slot_ref = map_slot.gameObject;
		GUI<MainGUI>().element_counter = Add<ElementCounterAnim>("/Canvas/MainGUI/element_counter");
		Obj("/Canvas/MainGUI/element_counter", typeof(CanvasGroup)).tag = "notShow_notHide";	// fades by itself, HUD shown or not
		GUI<RunesGUI>().character_icon = Add<Image>("/Canvas/RunesGUI/character_icon");
		Obj("/Canvas/RunesGUI/character_icon/check");	// child 0, hidden when the claim is ready
		// the fish that each bait can catch: a sprite's name is the key of the fish item given
		GUI<FishingGUI>().fishes_bait1 = new Sprite[] { new Sprite { name = "FISH1" }, new Sprite { name = "FISH2" } };
		GUI<FishingGUI>().fishes_bait2 = new Sprite[] { new Sprite { name = "FISH3" }, new Sprite { name = "FISH4" } };
		// the fishing scene, tapped to reel in, and its fish: fish_aprox plays when the fish appears and
		// calls fishEnable at the bite and where the fish lets go (at any speed, 2 to 4.5 s in is the
		// bite); the alert is the bite's to show, not the panel's
		FishingGUI fishing = GUI<FishingGUI>();
		fishing.fish_scene = Btn("/Canvas/FishingGUI/fish_scene", fishing.CheckCaught).gameObject;	// reel in
		FishController fish = fishing.fish = Add<FishController>("/Canvas/FishingGUI/fish_scene/fish");
		fish.anim = Add<Animation>("/Canvas/FishingGUI/fish_scene/fish");
		fish.anim.clip = fish.anim["fish_aprox"].clip;
		fish.anim["fish_aprox"].length = 10f;
		foreach (float time in new float[] { 1f, 9f })
			fish.anim.clip.AddEvent(new AnimationEvent { time = time, functionName = "fishEnable" });
		fish.fish_alert = Obj("/Canvas/FishingGUI/fish_scene/fish/fish_alert");
		fish.fish_alert.tag = "notShow_notHide";
		// parts whose parent the code shows or hides: each sits in its own holder, not on the panel
		GUI<QuestDetailGUI>().character_name = Add<Text>("/Canvas/QuestDetailGUI/character/character_name");
		GUI<QuestDetailGUI>().item_quantities = new Text[3];
		for (int i = 0; i < 3; i++)
			GUI<QuestDetailGUI>().item_quantities[i] = Add<Text>("/Canvas/QuestDetailGUI/item" + i + "/quantity/count");
		GUI<ToolsGUI>().tool_icons = new Image[Enum.GetValues(typeof(Params.Tool)).Length - 1];	// but NONE
		for (int i = 0; i < GUI<ToolsGUI>().tool_icons.Length; i++)
			GUI<ToolsGUI>().tool_icons[i] = Add<Image>("/Canvas/ToolsGUI/tool" + i + "/icon");
		Prefab("MineSlot").GetComponent<MineSlot>().content_icon = Add<Image>("/Prefabs/MineSlot/content/content_icon");
		SlotQuest slot_quest = Prefab("SlotQuest").GetComponent<SlotQuest>();
		slot_quest.item_icon = Add<Image>("/Prefabs/SlotQuest/goal/frame/item_icon");
		slot_quest.map_btn_text = Add<Text>("/Prefabs/SlotQuest/map_btn/map_btn_text");	// each label on its button
		slot_quest.detal_btn_text = Add<Text>("/Prefabs/SlotQuest/detail_btn/detal_btn_text");
		Btn("/Prefabs/SlotQuest/map_btn", slot_quest.showMap);
		Btn("/Prefabs/SlotQuest/detail_btn", slot_quest.showDetails);
		RunesGUI runes_gui = GUI<RunesGUI>();	// its arrays come with 3 empty places
		for (int i = 0; i < 3; i++)
		{
			runes_gui.structures_slots[i] = Obj("/Canvas/RunesGUI/structure" + i);
			runes_gui.structures_icon[i] = Add<Image>("/Canvas/RunesGUI/structure" + i + "/icon");
			runes_gui.structures_descrip[i] = Add<Text>("/Canvas/RunesGUI/structure" + i + "/descrip");
			runes_gui.checks[i] = Obj("/Canvas/RunesGUI/structure" + i + "/check");
		}
		StructuresGUI structures_gui = GUI<StructuresGUI>();
		structures_gui.materials1 = new Text[8];
		structures_gui.materials2 = new Text[8];
		for (int i = 0; i < 8; i++)	// each cost's text sits on its icon
		{
			Obj("/Canvas/StructuresGUI/material1_" + i, typeof(Image));
			Obj("/Canvas/StructuresGUI/material2_" + i, typeof(Image));
			structures_gui.materials1[i] = Add<Text>("/Canvas/StructuresGUI/material1_" + i + "/count");
			structures_gui.materials2[i] = Add<Text>("/Canvas/StructuresGUI/material2_" + i + "/count");
		}
		// --- the buttons a player presses: each on the object that the code shows, hides or enables
		// for it (or in it), wired to its handler and the fixed argument it carries ---
		MainGUI hud = GUI<MainGUI>();
		ToolsGUI belt = GUI<ToolsGUI>();
		hud.bag_GO = Btn("/Canvas/MainGUI/bag_GO", GUI<InventoryGUI>().show).gameObject;
		hud.tools_group = Btn("/Canvas/MainGUI/tools_group", belt.show).gameObject;
		hud.map_GO = Btn("/Canvas/MainGUI/map_GO", hud.showMap).gameObject;
		hud.shop_GO = Btn("/Canvas/MainGUI/shop_GO", hud.showShop).gameObject;
		hud.quest_GO = Btn("/Canvas/MainGUI/quest_GO", GUI<QuestGUI>().show).gameObject;
		hud.hability1_GO = Btn("/Canvas/MainGUI/hability1_GO", hud.selectHability, 1).gameObject;
		hud.hability2_GO = Btn("/Canvas/MainGUI/hability2_GO", hud.selectHability, 2).gameObject;
		hud.Character_dialog = Btn("/Canvas/MainGUI/Character_dialog", hud.NextMessage).gameObject;
		hud.ad_slot = Btn("/Canvas/MainGUI/ad_slot", hud.showAd).gameObject;
		hud.confirmation_panel = Obj("/Canvas/MainGUI/confirmation_panel");
		hud.confirmation_yes = Add<Text>("/Canvas/MainGUI/confirmation_panel/yes/confirmation_yes");
		hud.confirmation_no = Add<Text>("/Canvas/MainGUI/confirmation_panel/no/confirmation_no");
		Btn("/Canvas/MainGUI/confirmation_panel/yes", hud.ConfirmTeleport);
		Btn("/Canvas/MainGUI/confirmation_panel/no", hud.HideConfirmation);
		for (int i = 0; i < belt.tool_icons.Length; i++)	// a slot's tool is Params.Tool i
		{
			Btn("/Canvas/ToolsGUI/tool" + i, belt.selectTool, i);
			if (i > 0) Btn("/Canvas/ToolsGUI/tool" + i + "/info", belt.ShowDescription, ((Params.Tool)i).ToString());
		}
		belt.tent_GO = Btn("/Canvas/ToolsGUI/tent_GO", belt.sleep).gameObject;
		belt.wait_GO = Btn("/Canvas/ToolsGUI/wait_GO", belt.wait).gameObject;
		belt.lantern_GO = Btn("/Canvas/ToolsGUI/lantern_GO", belt.toogleLantern).gameObject;
		belt.lantern_state_text = Add<Text>("/Canvas/ToolsGUI/lantern_GO/lantern_state_text");	// shown with it
		belt.transporter_GO = Btn("/Canvas/ToolsGUI/transporter_GO", belt.Teleport).gameObject;
		belt.teleporter_GO = Btn("/Canvas/ToolsGUI/teleporter_GO", belt.TeleportMap).gameObject;
		Btn("/Canvas/ToolsGUI/tent_GO/info", belt.ShowDescription, "TENT");
		Btn("/Canvas/ToolsGUI/lantern_GO/info", belt.ShowDescription, "LANTERN");
		Btn("/Canvas/ToolsGUI/transporter_GO/info", belt.ShowDescription, "TRANSPORTER");
		belt.water_text = Add<Text>("/Canvas/ToolsGUI/water/water_text");
		Btn("/Canvas/ToolsGUI/water/info", belt.ShowDescription, "WATER");
		Btn("/Canvas/ToolsGUI/quests", belt.showQuests);
		InventoryGUI bag = GUI<InventoryGUI>();
		bag.filter_btns = new GameObject[4];
		for (int i = 0; i < 4; i++)
			bag.filter_btns[i] = Btn("/Canvas/InventoryGUI/filter" + i, bag.changeFilter, i).gameObject;
		bag.delete_btn = Btn("/Canvas/InventoryGUI/delete_btn", bag.toogleDelete).gameObject;
		bag.shop_text = Add<Text>("/Canvas/InventoryGUI/shop/shop_text");
		Btn("/Canvas/InventoryGUI/shop", bag.showInappGUI);
		SlotItem slot_item = bag.slot_item_ref.GetComponent<SlotItem>();
		Btn("/Canvas/InventoryGUI/SlotItem", slot_item.Press);
		slot_item.delete_btn = Btn("/Canvas/InventoryGUI/SlotItem/delete_btn", slot_item.Delete).gameObject;
		GUI<DescriptionGUI>().eat_btn = Btn("/Canvas/DescriptionGUI/eat_btn", GUI<DescriptionGUI>().use).gameObject;
		InappGUI inapp = GUI<InappGUI>();
		inapp.inapp_slots = new GameObject[10];
		for (int i = 0; i < 10; i++)	// a slot's number names its product
			inapp.inapp_slots[i] = Btn("/Canvas/InappGUI/slot" + i, inapp.purchaseItem, i.ToString()).gameObject;
		structures_gui.struct_buttons = new Button[8];
		for (int i = 0; i < 8; i++)	// Params.Structure i
			structures_gui.struct_buttons[i] = Btn("/Canvas/StructuresGUI/struct_buttons_" + i, structures_gui.selectStructure, i);
		PlantGUI plant = GUI<PlantGUI>();
		plant.plant_slots = new GameObject[10];
		for (int i = 0; i < 10; i++)	// Params.Harvest i + 1, CARROT first
			plant.plant_slots[i] = Btn("/Canvas/PlantGUI/plant_slots_" + i, plant.selectVegetable, i + 1).gameObject;
		ActionsGUI offer = GUI<ActionsGUI>();
		offer.option1_text = Add<Text>("/Canvas/ActionsGUI/option1/option1_text");
		offer.option2_text = Add<Text>("/Canvas/ActionsGUI/option2/option2_text");
		Btn("/Canvas/ActionsGUI/option1", offer.selectAction, 1);
		Btn("/Canvas/ActionsGUI/option2", offer.selectAction, 2);
		LevelUpGUI level_up = GUI<LevelUpGUI>();
		level_up.feature1_text = Add<Text>("/Canvas/LevelUpGUI/feature1/feature1_text");
		level_up.feature2_text = Add<Text>("/Canvas/LevelUpGUI/feature2/feature2_text");
		level_up.feature1_icon = Btn("/Canvas/LevelUpGUI/feature1/feature1_icon", level_up.showDescrip, 0).gameObject.AddComponent<Image>();
		level_up.feature2_icon = Btn("/Canvas/LevelUpGUI/feature2/feature2_icon", level_up.showDescrip, 1).gameObject.AddComponent<Image>();
		Btn("/Canvas/LevelUpGUI/feature1", level_up.upgradeFeature, 0);
		Btn("/Canvas/LevelUpGUI/feature2", level_up.upgradeFeature, 1);
		MerchantGUI merchant = GUI<MerchantGUI>();
		merchant.buy_text = Add<Text>("/Canvas/MerchantGUI/buy/buy_text");
		merchant.sell_text = Add<Text>("/Canvas/MerchantGUI/sell/sell_text");
		Btn("/Canvas/MerchantGUI/buy", merchant.Buy);
		Btn("/Canvas/MerchantGUI/sell", merchant.Sell);
		merchant.sleep_btn = Btn("/Canvas/MerchantGUI/sleep_btn", merchant.Rest);
		SailGUI sail = GUI<SailGUI>();
		sail.harvor1 = Btn("/Canvas/SailGUI/harvor1", sail.SailTo, 5).gameObject;	// the harbours' cells
		sail.harvor2 = Btn("/Canvas/SailGUI/harvor2", sail.SailTo, 36).gameObject;
		sail.harvor3 = Btn("/Canvas/SailGUI/harvor3", sail.SailTo, 119).gameObject;
		sail.harvor4 = Btn("/Canvas/SailGUI/harvor4", sail.SailTo, 134).gameObject;
		runes_gui.claim_btn = Btn("/Canvas/RunesGUI/claim_btn", runes_gui.ClaimAction).gameObject;
		DailyRewardGUI daily = GUI<DailyRewardGUI>();
		daily.open_chest_btn = new GameObject[3];
		for (int i = 0; i < 3; i++)
			daily.open_chest_btn[i] = Btn("/Canvas/DailyRewardGUI/open_chest_btn" + i, daily.getReward).gameObject;
		QuestDetailGUI detail = GUI<QuestDetailGUI>();
		detail.map_text = Add<Text>("/Canvas/QuestDetailGUI/map/map_text");
		Btn("/Canvas/QuestDetailGUI/map", detail.showMap);
		RateGUI rate = GUI<RateGUI>();
		rate.yes = Btn("/Canvas/RateGUI/yes", rate.Rate).gameObject.AddComponent<Text>();
		rate.never = Btn("/Canvas/RateGUI/never", rate.NeverRate).gameObject.AddComponent<Text>();
		rate.later = Btn("/Canvas/RateGUI/later", rate.hide).gameObject.AddComponent<Text>();
		Btn("/Prefabs/MapSlot/location_background", map_slot.SelectLocation).enabled = false;	// MapGUI enables it by mode
		MineSlot mine_slot = Prefab("MineSlot").GetComponent<MineSlot>();
		mine_slot.ground = Btn("/Prefabs/MineSlot/ground", mine_slot.Click).gameObject.AddComponent<Image>();	// gone once dug
		foreach (Shared.ShopSlotItem shop_slot in new Shared.ShopSlotItem[] { GUI<PantryGUI>().inventory_slot_ref.GetComponent<Shared.ShopSlotItem>(),
			GUI<PantryGUI>().pantry_slot_ref.GetComponent<Shared.ShopSlotItem>(), GUI<CraftGUI>().slot_recipe_ref.GetComponent<Shared.ShopSlotItem>(),
			GUI<ShopGUI>().slot_ref.GetComponent<Shared.ShopSlotItem>() })
			Btn("/Prefabs/" + shop_slot.name, shop_slot.Press);
		// the close buttons of the panels that a player leaves
		foreach (Type gui in new Type[] { typeof(ToolsGUI), typeof(InventoryGUI), typeof(DescriptionGUI), typeof(InappGUI),
			typeof(StructuresGUI), typeof(PlantGUI), typeof(ActionsGUI), typeof(MerchantGUI), typeof(ShopGUI), typeof(CraftGUI),
			typeof(PantryGUI), typeof(MapGUI), typeof(MineGUI), typeof(RunesGUI), typeof(SailGUI), typeof(QuestGUI),
			typeof(QuestDetailGUI), typeof(DieGUI), typeof(ScreenshotHelpGUI) })
		{
			string panel = gui == typeof(ScreenshotHelpGUI) ? "Screenshot_helpGUI" : gui.Name;
			Gui owner = Obj("/Canvas/" + panel).GetComponent<Gui>();
			Btn("/Canvas/" + panel + "/close", (Action)Delegate.CreateDelegate(typeof(Action), owner, gui.GetMethod("hide", Type.EmptyTypes)));
		}

		// the HUD's icons: blank sprites named by the keys that MainGUI's lookups search
		List<string> tool_names = new List<string> { "EMPTY" };
		foreach (Params.Tool tool in Enum.GetValues(typeof(Params.Tool)))
			if (tool != Params.Tool.EMPTY && tool != Params.Tool.NONE)
				for (int level = 1; level <= 3; level++) tool_names.Add(tool + "-" + level);
		hud.tool_icons = Sprites(tool_names.ToArray());
		hud.hability_icons = Sprites("Shovel_up", "Shovel_down", "Build", "Destroy", "Plant", "Till");
		hud.structure_icons = Sprites(Enum.GetNames(typeof(Params.Structure)));
		hud.harvest_icons = Sprites(Enum.GetNames(typeof(Params.Harvest)));
		object[,] catalogue = (object[,])typeof(ItemsActivity).GetField("catalogue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		hud.product_icons = Sprites(Enumerable.Range(0, catalogue.GetLength(0)).Select(i => (string)catalogue[i, 0])
			.Concat(new string[] { "TEMPLE", "SPACESHIP", "ALTAR" }).ToArray());	// and the quests' pictures of places
		hud.states_icons = Sprites("CONFUSSION", "COURAGE", "INTIMIDATION", "LEARN", "LOVE", "LUCK", "POISON", "PROTECTION", "SHELL", "SPEED");
		Unset(GUI<InventoryGUI>(), "inventory_slots");
		Unset(GUI<PantryGUI>(), "items_inventory", "items_pantry");
		Unset(GUI<CraftGUI>(), "recipes_slots");
		Unset(GUI<ShopGUI>(), "items_slots");
		Unset(GUI<QuestGUI>(), "quests_slots");
		Unset(GUI<MapGUI>(), "map_slots");
		Unset(GUI<MineGUI>(), "mine_controller");

		// --- /Templates: one child per name that TemplatesActivity.getTemplateGObyName is given ---
		Obj("/Templates");
		// entered from the tile beside them in the cells that ship them (the code sets the others)
		Location("Spaceship", LocationController.Type.SPACESHIP).enter_block_id = 35;
		Location("Spaceship_fragment", LocationController.Type.SPACESHIP);
		Location("Mine", LocationController.Type.MINE, typeof(MineController));
		Location("ANK_camp", LocationController.Type.CAMP).enter_block_id = 35;
		Location("ANK_camp_hunter", LocationController.Type.CAMP).enter_block_id = 35;
		Location("ANK_camp_miner", LocationController.Type.CAMP).enter_block_id = 35;
		// cell 82's mine is part of the miner camp (ScenarioManager points MineGUI at 82 when it places it)
		LocationController mine82 = Add<LocationController>("/Templates/ANK_camp_miner/Mine");
		mine82.type = LocationController.Type.MINE;
		Obj("/Templates/ANK_camp_miner/Mine", typeof(MineController));
		Unset(mine82, "location_icon", "question_icon");
		Location("ANK_village", LocationController.Type.VILLAGE, typeof(KobaController));	// cell 71: Koba
		Location("ANK_village_farmer", LocationController.Type.VILLAGE);
		foreach (string temple in new string[] { "ANK_temple", "ANK_temple2", "ANK_temple3" })
			Location(temple, LocationController.Type.TEMPLE);
		foreach (string harbour in new string[] { "ANK_fishers", "ANK_fishers2", "ANK_fishers3", "ANK_fishers4" })
		{
			Location(harbour, LocationController.Type.HARBOR).enter_block_id = harbour == "ANK_fishers" ? 28 : 35;	// 35 is a tree in cell 5
			LocationController ship = Add<LocationController>("/Templates/" + harbour + "/Ship");
			ship.type = LocationController.Type.SHIP;
			ship.ship = Obj("/Templates/" + harbour + "/Ship", typeof(ShipController));
			// boarded from the tile where ScenarioManager.SailWait lands you (cells 5, 119, 36, 134)
			ship.enter_block_id = new Dictionary<string, int> { { "ANK_fishers", 61 }, { "ANK_fishers2", 44 }, { "ANK_fishers3", 19 }, { "ANK_fishers4", 26 } }[harbour];
			Unset(ship, "location_icon", "question_icon");
		}
		LocationController runes = Location("ANK_runes", LocationController.Type.RUNES);
		runes.step1_GO = Obj("/Templates/ANK_runes/step1_GO", typeof(Renderer));
		foreach (string windmill in new string[] { "Windmill1", "Windmill2", "Windmill3" })
			Location(windmill, LocationController.Type.WINDMILL);
		Location("Altar", LocationController.Type.ALTAR);
		// the ANK living at each place, whose portrait its icon shows (1-based): the quest giver of its cell
		foreach (KeyValuePair<string, int> who in new Dictionary<string, int> { { "ANK_camp", 1 }, { "ANK_camp_hunter", 10 },
			{ "ANK_camp_miner", 7 }, { "ANK_village", 8 }, { "ANK_village_farmer", 2 }, { "ANK_temple", 14 }, { "ANK_temple2", 15 },
			{ "ANK_temple3", 13 }, { "ANK_fishers", 16 }, { "ANK_fishers2", 17 }, { "ANK_fishers3", 19 }, { "ANK_fishers4", 18 } })
			Obj("/Templates/" + who.Key).GetComponent<LocationController>().id_character = who.Value;
		Template("Transporter", typeof(TransporterController));
		Template("Radar", typeof(RadarController));
		Template("location_icon", typeof(LocationIconController));
		Template("EnemyStatus", typeof(EnemyStatusController));
		Template("MunStatus", typeof(EnemyStatusController));
		Template("Enemy_drop", typeof(PickableData), typeof(BoxCollider));
		foreach (string name in new string[] { "Volcano", "ORB", "Feather", "Koba_tomb", "question_icon" })
			Template(name);
		foreach (string name in new string[] { "Death_explosion", "Boss_explosion", "GroundHit", "RocksHit", "LeavesHit",
			"Cure_effect", "Energy_effect" })
			Template(name, typeof(AutoDestruct));	// gone after its destroy_time
		Unset(Obj("/Templates/location_icon").GetComponent<LocationIconController>(), "location_controller");
		Unset(Obj("/Templates/EnemyStatus").GetComponent<EnemyStatusController>(), "enemy_controller");
		Unset(Obj("/Templates/MunStatus").GetComponent<EnemyStatusController>(), "enemy_controller");
		// the particles of skills and states (Character and MonsterController.skillParticles)
		foreach (string key in new string[] { "Confussion", "Intimidate", "Poison", "Steal_soul", "Suction", "Shell",
			"Courage", "Speed_up", "Love_particles", "Cure", "Immolate", "Fire", "Ice", "Water", "Thunder", "Wind", "Rock" })
			Template(key, typeof(ParticleSystem));
		// the monsters, by Monster.type name (CombatManager), each with its own damage display
		foreach (Monster.type type in Enum.GetValues(typeof(Monster.type)))
		{
			MonsterController monster = Template(type.ToString(), typeof(MonsterController)).GetComponent<MonsterController>();
			monster.critical_tool = Params.Tool.NONE;	// no tool strikes it harder
			monster.monster_data_controller = Add<EnemyDataController>("/Templates/" + type + "/EnemyData");
			monster.monster_data_controller.monster_controller = monster;
			// its body, around its middle: what a tap hits and the character walks into
			monster.collider = Add<BoxCollider>("/Templates/" + type + "/collider");
			Obj("/Templates/" + type + "/collider", typeof(MonsterCollision)).transform.localPosition = new Vector3(0f, 0.5f, 0f);
		}

		Player.Wire(Obj("/Prefabs"));
		Player.Wire(Obj("/Templates"));
	}

	// The map sample: its screen, the camera it refocuses, the map with its tile and path marker
	// prefabs and a 5 x 5 grid made as the map kit's editor makes it (nodes one unit apart, then
	// OnGridChanged(true), which makes the tiles), a door between two of its nodes. The debug
	// scripts, with Sphere1 and the three lizards they find by name; the fog set at the start
	// (AddFog) and a cross that turns (CrossRotation).
	static void Samples()
	{
		made.Clear();
		Obj("/Prefabs").SetActive(false);
		Obj("/SampleGUI", typeof(SampleGUI));
		Obj("/Main Camera", typeof(Camera), typeof(CameraController)).tag = "MainCamera";
		Obj("/Main Camera").transform.position = new Vector3(0f, 0f, -10f);	// the orbit's distance
		MySquareMap map = Add<MySquareMap>("/MySquareMap");
		map.tileFab = Prefab("Tile", typeof(Renderer));
		map.pathMarkerFab = Prefab("PathMarker");
		map.mapHorizontalSize = map.mapVerticalSize = 5;
		map.grid = new MapNavNode[25];
		for (int i = 0; i < map.grid.Length; i++)
			map.grid[i] = new Sample4Tile { idx = i, localPosition = new Vector3(i / 5, 0f, i % 5) };
		map.OnGridChanged(true);
		Obj("/SampleGUI").GetComponent<SampleGUI>().map = map;	// its radius and ring buttons redraw it
		Sample6Door door = Add<Sample6Door>("/Door");
		door.map = map;
		door.node1 = new Vector2(1f, 2f);
		door.node2 = new Vector2(2f, 2f);
		Obj("/Samples", typeof(TestingRigidbodyCS), typeof(GUITest), typeof(AddFog));
		Obj("/Cross", typeof(CrossRotation));
		Obj("/Sphere1");
		foreach (string lizard in new string[] { "lizard_a_PF", "lizard_b_PF", "lizard_c_PF" })
			Obj("/" + lizard, typeof(Animation));
	}

	// --- helpers ---

	// the object at path ("/root/child"), made with its missing parents, given these components
	static GameObject Obj(string path, params Type[] components)
	{
		GameObject go;
		if (!made.TryGetValue(path, out go))
		{
			int cut = path.LastIndexOf('/');
			go = new GameObject(path.Substring(cut + 1));
			if (cut > 0) go.transform.SetParent(Obj(path.Substring(0, cut)).transform, false);
			made[path] = go;
		}
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	static T Add<T>(string path) where T : Component
	{
		return (T)Obj(path).AddComponent(typeof(T));
	}

	// the Button at path (made if missing), its onClick wired to the handler with the fixed argument
	// it carries, as the scene wires it
	static Button Btn(string path, Action handler)
	{
		Button button = Obj(path).GetComponent<Button>() ?? Add<Button>(path);
		button.onClick.AddPersistentListener(handler);
		return button;
	}

	static Button Btn<T>(string path, Action<T> handler, T argument)
	{
		Button button = Obj(path).GetComponent<Button>() ?? Add<Button>(path);
		button.onClick.AddPersistentListener(handler, argument);
		return button;
	}

	static T GUI<T>() where T : Component
	{
		return Obj("/Canvas/" + typeof(T).Name).GetComponent<T>();
	}

	static GameObject Prefab(string name, params Type[] components)
	{
		return Obj("/Prefabs/" + name, components);
	}

	static GameObject[] Many(GameObject prefab, int count)
	{
		GameObject[] all = new GameObject[count];
		for (int i = 0; i < count; i++) all[i] = prefab;
		return all;
	}

	static Sprite[] Sprites(params string[] names)
	{
		return names.Select(n => new Sprite { name = n }).ToArray();
	}

	// a pickable prefab per key, met by the character's collider
	static GameObject Pickable(string key, bool herb = false)
	{
		string name = key + (herb ? "_herb" : "");
		if (made.ContainsKey("/Prefabs/" + name)) return made["/Prefabs/" + name];
		GameObject go = Prefab(name, typeof(PickableData), typeof(BoxCollider));
		PickableData data = go.GetComponent<PickableData>();
		data.key = key;
		data.quantity = 1;
		data.b_herb = herb;
		return go;
	}

	// a tile prefab: its structures in Params.Structure order, its crops in Params.Harvest order
	static GameObject Block(string name, GameObject[] structures, GameObject[] harvests)
	{
		GameObject go = Prefab(name, typeof(BlockController));
		go.layer = LayerMask.NameToLayer("Tiles");
		BlockController block = go.GetComponent<BlockController>();
		block.structures = structures;
		block.harvests = harvests;
		block.height_tile = Add<Renderer>("/Prefabs/" + name + "/height_tile");
		// the edit markers that a tap hits by name: "EditTile" on the tile, "EditSideN" one below
		block.edit_mode_GO = Obj("/Prefabs/" + name + "/EditTile");
		block.editBlock_GO = Obj("/Prefabs/" + name + "/EditBlock");
		block.edit_block1 = Obj("/Prefabs/" + name + "/EditBlock/EditSide1");
		block.edit_block2 = Obj("/Prefabs/" + name + "/EditBlock/EditSide2");
		block.edit_block3 = Obj("/Prefabs/" + name + "/EditBlock/EditSide3");
		block.edit_block4 = Obj("/Prefabs/" + name + "/EditBlock/EditSide4");
		Unset(block, "new_harvest", "new_structure");
		return go;
	}

	// a child of /Templates, inactive as TemplatesActivity keeps them
	static GameObject Template(string name, params Type[] components)
	{
		GameObject go = Obj("/Templates/" + name, components);
		go.SetActive(false);
		return go;
	}

	static LocationController Location(string name, LocationController.Type type, params Type[] components)
	{
		LocationController location = (LocationController)Template(name, components).AddComponent(typeof(LocationController));
		location.type = type;
		Unset(location, "location_icon", "question_icon");
		return location;
	}

	static void Unset(Component owner, params string[] fields)
	{
		foreach (string field in fields)
			unset.Add(new KeyValuePair<Component, string>(owner, field));
	}

	// Added first to the scene, so its Awake runs right after the wiring and before every other:
	// empties the Unset fields again (a list or array to no entries) and destroys their blanks.
	class Unsetter : MonoBehaviour
	{
		void Awake()
		{
			foreach (KeyValuePair<Component, string> u in unset)
			{
				FieldInfo f = u.Key.GetType().GetField(u.Value);
				object value = f.GetValue(u.Key);
				object empty = null;
				if (value is IList)
				{
					foreach (object e in (IList)value) Drop(u.Key, u.Value, e);
					empty = f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType);
				}
				else Drop(u.Key, u.Value, value);
				f.SetValue(u.Key, empty);
			}
			unset.Clear();
			Destroy(this);
		}

		// a blank that the wiring made for the field: a child of the owner named after it
		static void Drop(Component owner, string field, object value)
		{
			GameObject go = value is Component ? ((Component)value).gameObject : value as GameObject;
			if (go != null && go.transform.parent == owner.transform && go.name.StartsWith(field))
				DestroyImmediate(go);
		}
	}
}
