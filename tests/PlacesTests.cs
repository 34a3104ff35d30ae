/*
 * Jobs 59-63: the merchant, sailing, the mines, the rune villages and the daily login reward.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test seeds a save through Game.Played's callback, drives the game with host commands such
/// as tap and wait, and reads the result from the live bag, PlayerPrefs and scene objects.
/// </summary>
public class PlacesTests
{
	// The same, saved in cell (on its node 35), with coins in the bag; waits for the cell to load.
	internal static Game InCell(int cell, int coins = 0, Action more = null)
	{
		// The callback runs before the game loads, so these keys form its save. more runs after
		// the defaults so it can override them, as the harbour tests override current_node with
		// 20.
		Game game = Game.Played(() =>
		{
			PlayerPrefs.SetInt("first_init_scenario", 1);
			PlayerPrefs.SetInt("current_cell", cell);
			PlayerPrefs.SetInt("current_node", 35);
			PlayerPrefs.SetInt("inventory_COIN", coins);
			if (more != null) more();
		});
		game.Do("wait 20");
		// The caller owns the returned game and disposes it, which is why every test wraps it in
		// using.
		return game;
	}

	/// <summary>
	/// Reads the live inventory count rather than PlayerPrefs, so it reflects adds made straight
	/// through ItemsActivity inside a test.
	/// </summary>
	static int Bag(string key)
	{
		return ItemsActivity.getInstance().getInventoryNumObject(key);
	}

	/// <summary>
	/// The text now shown in the main dialogue box; tests compare it with Language.Get strings, not
	/// literal text.
	/// </summary>
	static string Dialog()
	{
		return MainActivity.getInstance().Main_GUI.Dialog_text.text;
	}

	// each host command is refused, as a mistyped one is
	static void Refused(params string[] lines)
	{
		foreach (string line in lines)
		{
			// Program.errors is a shared counter. Each refused line must raise it to exactly 1,
			// and resetting it to 0 keeps the next line's check separate and leaves no error
			// behind for later code.
			Program.Do(line);
			Assert.Equal(1, Program.errors);
			Program.errors = 0;
		}
	}

	// --- 59: merchant ---

	// The host presses only what a player can: not a closed panel's button, and not the rest
	// button that the merchant disables below 50 COIN.
	[Fact]
	public void RestIsRefusedBelowFiftyCoinsAndOnAClosedPanel()
	{
		// Cell 82 with 49 COIN, one below the rest button's threshold.
		using (var game = InCell(82, 49))
		{
			// First refusal: the merchant panel has not been opened yet.
			Refused("tap /Canvas/MerchantGUI/sleep_btn");
			game.Do("tap /Scenario/ANK_camp_miner(Clone)", "wait 10");
			// Second refusal: the panel is now open, but 49 COIN keeps the rest button disabled.
			Refused("tap /Canvas/MerchantGUI/sleep_btn");
			Assert.Equal(49, Bag("COIN"));
			// 49 + 71 = 120 COIN, and resting then takes 50, leaving the 70 checked below.
			ItemsActivity.getInstance().addInventoryNumObject("COIN", 71);
			game.Do("tap /Canvas/MerchantGUI/close", "tap /Scenario/ANK_camp_miner(Clone)", "wait 1", "tap /Canvas/MerchantGUI/sleep_btn");
			Assert.Equal(70, Bag("COIN"));
		}
	}

	[Fact]
	public void BuyingTakesThePriceAndSellingGivesCoins()
	{
		using (var game = Game.Played())
		{
			ShopGUI shop = Game.Get<ShopGUI>("/Canvas/ShopGUI");
			// Opening the panel directly skips walking to a camp.
			MainActivity.getInstance().Merchant_GUI.show();	// as a merchant's camp does
			game.Do("tap /Canvas/MerchantGUI/buy");
			// The price is read from the SNACK slot's shown number, so the test does not depend on
			// a fixed price. Buying with price + 1 must leave exactly 1 COIN.
			int price = int.Parse(shop.items_slots.Find(s => s.key == "SNACK").item_count.text);
			ItemsActivity.getInstance().addInventoryNumObject("COIN", price + 1);
			game.Do("tap /Canvas/ShopGUI/content/ShopSlot(Clone)[1]");	// SNACK, the first of the goods
			Assert.Equal(1, Bag("COIN"));
			Assert.Equal(1, Bag("SNACK"));
			game.Do("tap /Canvas/ShopGUI/content/ShopSlot(Clone)[1]");	// 1 COIN is too few
			Assert.Equal(1, Bag("COIN"));
			Assert.Equal(1, Bag("SNACK"));

			game.Do("tap /Canvas/ShopGUI/close");
			MainActivity.getInstance().Merchant_GUI.show();
			game.Do("tap /Canvas/MerchantGUI/sell");
			// In sell mode the same slot shows the offer. After the single SNACK is sold, the bag
			// holds the leftover 1 COIN plus that offer.
			int offer = int.Parse(shop.items_slots.Find(s => s.key == "SNACK").item_count.text);
			game.Do("tap /Canvas/ShopGUI/content/ShopSlot(Clone)[1]");	// SNACK, the bag's only item with a price
			Assert.Equal(0, Bag("SNACK"));
			Assert.Equal(1 + offer, Bag("COIN"));
		}
	}

	// --- 60: sailing ---

	[Fact]
	public void TheWestHarbourIsEnteredFromTheLandAndItsMerchantOpens()
	{
		// current_node 20 replaces InCell's 35. Tapping the fishers' camp must walk the player to
		// node 35 and open the merchant there.
		using (var game = InCell(36, 0, () => PlayerPrefs.SetInt("current_node", 20)))
		{
			game.Do("tap /Scenario/ANK_fishers3(Clone)", "wait 10");
			Assert.Equal(35, Game.Get<ScenarioManager>("/Scenario").current_node);
			Assert.True(MainActivity.getInstance().Merchant_GUI.is_visible);
		}
	}

	[Fact]
	public void HealingAtTheSpaceshipLeavesNoEffectBehind()
	{
		// Cell 56 starting at node 20. With health lowered to 10, the spaceship must take the
		// player to node 35 and raise current_PV to MAX_PV.
		using (var game = InCell(56, 0, () => PlayerPrefs.SetInt("current_node", 20)))
		{
			MainActivity.getInstance().character.current_PV = 10;
			game.Do("tap /Scenario/Spaceship(Clone)", "wait 8");
			Assert.Equal(35, Game.Get<ScenarioManager>("/Scenario").current_node);
			Assert.Equal(MainActivity.getInstance().character.MAX_PV, MainActivity.getInstance().character.current_PV);
			// The cure effect must be gone from Character once the 8-second wait ends.
			Assert.Null(GameObject.Find("/Character/Cure_effect(Clone)"));
		}
	}

	[Fact]
	public void SailingFromTheWestHarbourToTheEast()
	{
		// 60 COIN in the west harbour. The 10 left after sailing shows that the crossing to
		// harbour 3 takes 50.
		using (var game = InCell(36, 60))
		{
			SailGUI sail = Game.Get<SailGUI>("/Canvas/SailGUI");
			game.Do("tap /Scenario/ANK_fishers3(Clone)/Ship", "wait 10");
			Assert.True(sail.is_visible);
			Assert.False(sail.harvor2.activeSelf);	// the harbour you are in
			game.Do("tap /Canvas/SailGUI/harvor3", "wait 8");
			Assert.Equal(10, Bag("COIN"));
			// Arriving saves cell 119 and puts the player on node 44.
			Assert.Equal(119, PlayerPrefs.GetInt("current_cell"));
			Assert.Equal(44, Game.Get<ScenarioManager>("/Scenario").current_node);
		}
	}

	// --- 61: mines ---

	const string Mine = "/Scenario/ANK_camp_miner(Clone)/Mine";

	[Fact]
	public void DiggingASlotGivesItsMaterial()
	{
		// current_quest_82 set to 1 gives the miner's quest the mine needs; the next test leaves
		// it unset to see the mine stay shut.
		using (var game = InCell(82, 0, () => PlayerPrefs.SetInt("current_quest_82", 1)))
		{
			MineGUI gui = MainActivity.getInstance().Mine_GUI;
			game.Do("wait " + Params.MINE_TIME, "tap " + Mine, "wait 10");	// the idle mine is ready: the board opens
			Assert.True(gui.is_visible);
			game.Do("tap /Canvas/MineGUI/mineSlot_parent/MineSlot(Clone)[3]/ground",	// slot 2: ground 0, SILVER_STONE
				"wait " + Params.MINE_TIME, "tap " + Mine, "wait 5");
			Assert.Equal(1, Bag("SILVER_STONE"));
			// mine82_extraction is a dash-separated string. Its field at index 2 reads 1 after
			// slot 2 has been dug once.
			Assert.Equal("1", PlayerPrefs.GetString("mine82_extraction").Split('-')[2]);
		}
	}

	[Fact]
	public void TheMineStaysShutBeforeTheMinersQuest()
	{
		// Without current_quest_82 the same taps keep the board shut and show Mun_dialog's no_mine
		// line instead.
		using (var game = InCell(82))
		{
			game.Do("wait " + Params.MINE_TIME, "tap " + Mine, "wait 10");
			Assert.False(MainActivity.getInstance().Mine_GUI.is_visible);
			Assert.Equal(Language.Get("no_mine", "Mun_dialog"), Dialog());
		}
	}

	// --- 62: rune villages ---

	[Fact]
	public void TheClaimNeedsACampfireAndAWell()
	{
		// Cell 1 holds the runes location. The claim button stays hidden until structure slots 10
		// and 12 hold a campfire and a well.
		using (var game = InCell(1))
		{
			RunesGUI runes = Game.Get<RunesGUI>("/Canvas/RunesGUI");
			game.Do("tap /Scenario/ANK_runes(Clone)", "wait 10");
			Assert.True(runes.is_visible);
			Assert.False(runes.claim_btn.activeSelf);
			Cell cell = Game.Get<ScenarioManager>("/Scenario").cell;
			cell.structure[10] = 17;	// campfire
			cell.structure[12] = 18;	// well
			// Changing cell.structure in memory is enough: the reopened panel sees the new values
			// and shows the button.
			game.Do("tap /Canvas/RunesGUI/close", "tap /Scenario/ANK_runes(Clone)", "wait 10");
			Assert.True(runes.claim_btn.activeSelf);
		}
	}

	[Fact]
	public void ClaimingBuildsTheVillage()
	{
		using (var game = InCell(1))
		{
			Cell cell = Game.Get<ScenarioManager>("/Scenario").cell;
			cell.structure[10] = 17;
			cell.structure[12] = 18;
			game.Do("tap /Scenario/ANK_runes(Clone)", "wait 10");
			// EXP_POINTS is read before the claim, so the check below needs only an increase, not
			// a fixed reward.
			int exp = ItemsActivity.getInstance().getStatusParam("EXP_POINTS");
			game.Do("tap /Canvas/RunesGUI/claim_btn", "wait 3", "tap /Canvas/MainGUI/Character_dialog", "wait 3");
			// Claiming in cell 1 saves runes_1_type as 1 and moves the village location to step 1
			// with its step-1 object shown.
			Assert.Equal(1, PlayerPrefs.GetInt("runes_1_type"));
			Assert.True(ItemsActivity.getInstance().getStatusParam("EXP_POINTS") > exp);
			LocationController village = Game.Get<LocationController>("/Scenario/ANK_runes(Clone)");
			Assert.Equal(1, village.step);
			Assert.True(village.step1_GO.activeSelf);
		}
	}

	// --- 63: daily login reward ---

	static Action LastSeen(int days_ago, int count_day)
	{
		// The date is fixed once, when the action is built, and written with the streak count when
		// the game seeds its save.
		DateTime d = DateTime.Today.AddDays(-days_ago);
		return () =>
		{
			PlayerPrefs.SetInt("year_", d.Year);
			PlayerPrefs.SetInt("month_", d.Month);
			PlayerPrefs.SetInt("day_", d.Day);
			PlayerPrefs.SetInt("count_day", count_day);
		};
	}

	/// <summary>
	/// Total count over several bag keys, for rewards that are one item picked from a set.
	/// </summary>
	static int Sum(params string[] keys)
	{
		int n = 0;
		foreach (string key in keys) n += Bag(key);
		return n;
	}

	[Fact]
	public void TheSecondDayOpensTheSecondChest()
	{
		// Last seen yesterday with a streak of 1: count_day becomes 2, and only the second chest
		// (index 1) can be opened.
		using (var game = Game.Played(LastSeen(1, 1)))
		{
			DailyRewardGUI daily = Game.Get<DailyRewardGUI>("/Canvas/DailyRewardGUI");
			Assert.True(daily.is_visible);
			Assert.True(daily.open_chest_btn[1].activeSelf);
			Assert.False(daily.open_chest_btn[2].activeSelf);
			Assert.Equal(2, PlayerPrefs.GetInt("count_day"));
			game.Do("tap /Canvas/DailyRewardGUI/open_chest_btn1");
			// The second chest gives 2 items from the first set and 1 from the second, whichever
			// were picked.
			Assert.Equal(2, Sum("TENT", "BANDAGE", "PAINT", "COAT", "CAULDRON"));
			Assert.Equal(1, Sum("SILVER", "SILVER_KEY", "GOLD", "GEM"));
			Assert.False(daily.is_visible);
		}
	}

	[Fact]
	public void AMissedDayStartsTheStreakAgain()
	{
		// Last seen 3 days ago with a streak of 2: the gap resets count_day to 1, so only the
		// first chest is open.
		using (var game = Game.Played(LastSeen(3, 2)))
		{
			DailyRewardGUI daily = Game.Get<DailyRewardGUI>("/Canvas/DailyRewardGUI");
			Assert.True(daily.open_chest_btn[0].activeSelf);
			Assert.False(daily.open_chest_btn[2].activeSelf);
			Assert.Equal(1, PlayerPrefs.GetInt("count_day"));
		}
	}
}
