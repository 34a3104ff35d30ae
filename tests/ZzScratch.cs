using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class ZzScratch
{
	ITestOutputHelper o;
	public ZzScratch(ITestOutputHelper o) { this.o = o; }
	static Game Played(Action more = null)
	{
		return new Game(before: () =>
		{
			foreach (string key in new string[] { "intro_end", "pantry_tuto", "map_tuto", "direction_tuto", "chest_tuto", "stairs_tuto", "quest_tuto" })
				PlayerPrefs.SetInt(key, 1);
			if (more != null) more();
		});
	}
	[Fact]
	public void Mine()
	{
		using (var game = Played(() => { PlayerPrefs.SetInt("first_init_scenario", 1); PlayerPrefs.SetInt("current_cell", 82); PlayerPrefs.SetInt("current_node", 35); PlayerPrefs.SetInt("current_quest_82", 1); }))
		{
			game.Do("wait 20");
			var s = Game.Get<ScenarioManager>("/Scenario");
			o.WriteLine("cell " + s.current_cell);
			foreach (Transform t in s.transform) if (!t.name.StartsWith("Tile")) o.WriteLine(t.name);
			game.Do("wait 100", "tap /Scenario/ANK_camp_miner(Clone)/Mine", "wait 10");
			var gui = MainActivity.getInstance().Mine_GUI;
			o.WriteLine("mine gui alpha " + gui.GetComponent<CanvasGroup>().alpha + " text " + MainActivity.getInstance().Main_GUI.Dialog_text.text);
			game.Do("wait 1");
			gui.mineSlot_parent.GetChild(2).GetComponent<MineSlot>().Click();
			game.Do("wait 121", "tap /Scenario/ANK_camp_miner(Clone)/Mine", "wait 10");
			o.WriteLine("silver " + ItemsActivity.getInstance().getInventoryNumObject("SILVER_STONE") + " " + PlayerPrefs.GetString("mine82_extraction"));
		}
	}

	[Fact]
	public void Camera()
	{
		using (var game = Played())
		{
			game.Do("wait 20");
			o.WriteLine("visor " + (GameObject.Find("/Activities/Visor3DActivity") != null));
			Transform pivot = Game.Find("/CameraPivot").transform;
			o.WriteLine("before " + pivot.localEulerAngles);
			Touch t = new Touch(); t.position = new Vector2(100, 100); t.phase = TouchPhase.Began;
			Player.Touches(t);
			t.phase = TouchPhase.Moved; t.deltaPosition = new Vector2(10, 0);
			for (int i = 0; i < 20; i++) Player.Touches(t);
			t.phase = TouchPhase.Ended; Player.Touches(t);
			game.Do("wait 2");
			o.WriteLine("after " + pivot.localEulerAngles + " cell " + PlayerPrefs.GetInt("current_cell") + " node " + PlayerPrefs.GetInt("current_node"));
		}
	}
	[Fact]
	public void Radar()
	{
		using (var game = Played(() => PlayerPrefs.SetInt("radar_fase", 2)))
		{
			game.Do("wait 20");
			var r = Game.Get<RadarController>("/Scenario/Radar(Clone)");
			o.WriteLine(r.fase1.activeSelf + " " + r.fase2.activeSelf + " " + r.fase3.activeSelf);
		}
	}
	[Fact]
	public void Daily()
	{
		DateTime y = DateTime.Today.AddDays(-1);
		using (var game = Played(() => { PlayerPrefs.SetInt("year_", y.Year); PlayerPrefs.SetInt("month_", y.Month); PlayerPrefs.SetInt("day_", y.Day); PlayerPrefs.SetInt("count_day", 1); }))
		{
			var d = Game.Get<DailyRewardGUI>("/Canvas/DailyRewardGUI");
			o.WriteLine("visible " + d.is_visible + " " + d.radio_btn[1].activeSelf + " " + d.open_chest_btn[1].activeSelf + " count " + PlayerPrefs.GetInt("count_day"));
			foreach (string k in new[]{"TENT", "BANDAGE", "PAINT", "COAT", "CAULDRON","SILVER", "SILVER_KEY", "GOLD", "GEM"}) o.WriteLine(k + " " + ItemsActivity.getInstance().getInventoryNumObject(k));
			game.Do("call /Canvas/DailyRewardGUI getReward");
			foreach (string k in new[]{"TENT", "BANDAGE", "PAINT", "COAT", "CAULDRON","SILVER", "SILVER_KEY", "GOLD", "GEM"}) o.WriteLine(k + " " + ItemsActivity.getInstance().getInventoryNumObject(k));
			o.WriteLine("visible " + d.is_visible);
		}
	}
	[Fact]
	public void Runes()
	{
		using (var game = Played(() => { PlayerPrefs.SetInt("first_init_scenario", 1); PlayerPrefs.SetInt("current_cell", 1); PlayerPrefs.SetInt("current_node", 35); }))
		{
			game.Do("wait 20");
			var s = Game.Get<ScenarioManager>("/Scenario");
			s.cell.structure[10] = 17; s.cell.structure[12] = 18;
			var g = Game.Get<RunesGUI>("/Canvas/RunesGUI");
			game.Do("tap /Scenario/ANK_runes(Clone)", "wait 10");
			o.WriteLine("visible " + g.is_visible + " claim " + g.claim_btn.activeSelf + " node " + s.selectedNode.idx);
			game.Do("call /Canvas/RunesGUI ClaimAction", "wait 3", "call /Canvas/MainGUI NextMessage", "wait 3");
			o.WriteLine("runes " + PlayerPrefs.GetInt("runes_1_type") + " typing " + MainActivity.getInstance().Main_GUI.b_typing_text);
			foreach (Transform t in s.transform) { var l = t.GetComponent<LocationController>(); if (l != null) o.WriteLine(t.name + " " + l.step + " " + l.id_character + " s1 " + (l.step1_GO == null) + " s0 " + (l.step0_GO == null)); }
			game.Do("wait 3");
		}
	}
	[Fact]
	public void Inapp()
	{
		using (var game = Played())
		{
			UnityEngine.Purchasing.StoreController.AnswerPaid = true;
			try {
				game.Do("call /Canvas/InappGUI show", "call /Canvas/InappGUI purchaseItem 1");
				o.WriteLine("bag " + Params.MAX_INVENTORY_ITEMS + " " + PlayerPrefs.GetInt("explorer_bag_purchased"));
			} finally { UnityEngine.Purchasing.StoreController.AnswerPaid = false; }
		}
	}

	[Fact]
	public void Ship()
	{
		using (var game = Played(() => { PlayerPrefs.SetInt("first_init_scenario", 1); PlayerPrefs.SetInt("current_cell", 36); PlayerPrefs.SetInt("current_node", 35); PlayerPrefs.SetInt("inventory_COIN", 60); }))
		{
			game.Do("wait 20");
			var s = Game.Get<ScenarioManager>("/Scenario");
			foreach (Transform t in s.transform) if (!t.name.StartsWith("Tile")) o.WriteLine(t.name);
			var g = Game.Get<SailGUI>("/Canvas/SailGUI");
			game.Do("tap /Scenario/ANK_fishers3(Clone)/Ship", "wait 10");
			o.WriteLine("visible " + g.is_visible + " h2 " + g.harvor2.activeSelf + " h3 " + g.harvor3.activeSelf + " node " + s.selectedNode.idx + " text " + MainActivity.getInstance().Main_GUI.Dialog_text.text);
			game.Do("call /Canvas/SailGUI SailTo 119", "wait 8");
			o.WriteLine("cell " + s.current_cell + " node " + s.current_node + " " + PlayerPrefs.GetInt("current_cell") + " " + PlayerPrefs.GetInt("current_node") + " coin " + ItemsActivity.getInstance().getInventoryNumObject("COIN"));
		}
	}
	[Fact]
	public void End()
	{
		using (var game = Played())
		{
			game.Do("wait 20");
			MainActivity.getInstance().EndScene();
			game.Do("wait 3");
			o.WriteLine("q56 " + PlayerPrefs.GetInt("current_quest_56") + " phase " + PlayerPrefs.GetInt("current_quest_56_phase") + " quit " + Player.QuitRequested + " typing " + MainActivity.getInstance().Main_GUI.b_typing_text + " q " + MainActivity.getInstance().Main_GUI.queue_cnt);
			for (int i = 0; i < 10; i++) game.Do("call /Canvas/MainGUI NextMessage", "wait 2");
			game.Do("wait 10");
			o.WriteLine("quit " + Player.QuitRequested);
		}
	}
}
public class ZzScratch2
{
	ITestOutputHelper o;
	public ZzScratch2(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void R()
	{
		using (var game = PlacesTests.Played(() => { PlayerPrefs.SetInt("first_init_scenario", 1); PlayerPrefs.SetInt("current_cell", 1); PlayerPrefs.SetInt("current_node", 35); }))
		{
			game.Do("wait 20");
			Cell cell = Game.Get<ScenarioManager>("/Scenario").cell;
			cell.structure[10] = 17;
			cell.structure[12] = 18;
			game.Do("tap /Scenario/ANK_runes(Clone)", "wait 10");
			int exp = ItemsActivity.getInstance().getStatusParam("EXP_POINTS");
			o.WriteLine("exp " + exp + " lvl " + ItemsActivity.getInstance().getStatusParam("LEVEL"));
			game.Do("call /Canvas/RunesGUI ClaimAction", "wait 3", "call /Canvas/MainGUI NextMessage", "wait 3");
			o.WriteLine("exp " + ItemsActivity.getInstance().getStatusParam("EXP_POINTS") + " lvl " + ItemsActivity.getInstance().getStatusParam("LEVEL"));
			LocationController village = Game.Get<LocationController>("/Scenario/ANK_runes(Clone)");
			o.WriteLine(village.step + " " + village.step1_GO.activeSelf + " " + village.step1_GO.name + " " + village.step1_GO.transform.parent.name);
		}
	}
}
