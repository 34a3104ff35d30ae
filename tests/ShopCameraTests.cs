/*
 * Jobs 64-67: the in-app shop, the radar and the end of the game, the camera, and the small scene
 * helpers (the campfire's light).
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopCameraTests
{
	/// <summary>
	/// Looked up anew on each access, so it reads the InappGUI of whichever game is running.
	/// </summary>
	static InappGUI Shop { get { return Game.Get<InappGUI>("/Canvas/InappGUI"); } }

	// --- 64: in-app shop ---

	[Fact]
	public void TheShopHidesTheBagAlreadyBought()
	{
		// The limit is saved before the game starts because a start with the bag bought raises
		// this static. The finally restores it for later tests.
		int limit = Params.MAX_INVENTORY_ITEMS;
		try
		{
			using (var game = Game.Played(() => PlayerPrefs.SetInt("explorer_bag_purchased", 1)))
			{
				game.Do("tap /Canvas/MainGUI/shop_GO");
				// Slot 1, the bag, is hidden once bought while slot 0 stays, and the panel width
				// is then 1915.
				Assert.False(Shop.inapp_slots[1].activeSelf);
				Assert.True(Shop.inapp_slots[0].activeSelf);
				Assert.Equal(1915f, Shop.Inapps_panel.sizeDelta.x);
			}
		}
		finally
		{
			Params.MAX_INVENTORY_ITEMS = limit;	// the start gave the bought bag (a static)
		}
	}

	[Fact]
	public void AnUnpaidPurchaseGivesNothingAndCloses()
	{
		using (var game = Game.Played())
		{
			int limit = Params.MAX_INVENTORY_ITEMS;
			// Tapping slot 1 with no completed payment leaves explorer_bag_purchased at 0 and the
			// limit unchanged, and closes the shop.
			game.Do("tap /Canvas/MainGUI/shop_GO", "tap /Canvas/InappGUI/slot1");
			Assert.Equal(0, PlayerPrefs.GetInt("explorer_bag_purchased"));
			Assert.Equal(limit, Params.MAX_INVENTORY_ITEMS);
			Assert.False(Shop.is_visible);
		}
	}

	[Fact]
	public void APaidBagHoldsFiveHundred()
	{
		int limit = Params.MAX_INVENTORY_ITEMS;
		using (var game = Game.Played())
		{
			try
			{
				// the store's answer that the stand-in never gives: paid
				((IStoreListener)Shop.purchaser).OnPurchaseCompleted("explorer_bag");
				Assert.Equal(1, PlayerPrefs.GetInt("explorer_bag_purchased"));
				Assert.Equal(500, Params.MAX_INVENTORY_ITEMS);
			}
			finally
			{
				Params.MAX_INVENTORY_ITEMS = limit;	// a static: the next test's game starts anew
			}
		}
	}

	// --- 65: radar and end of game ---

	[Fact]
	public void TheRadarShowsItsPhasesUpToTheSavedOne()
	{
		// A saved radar phase of 2 shows fase1 and fase2 but not fase3.
		using (var game = Game.Played(() => PlayerPrefs.SetInt("radar_fase", 2)))
		{
			game.Do("wait 20");
			RadarController radar = Game.Get<RadarController>("/Scenario/Radar(Clone)");
			Assert.True(radar.fase1.activeSelf);
			Assert.True(radar.fase2.activeSelf);
			Assert.False(radar.fase3.activeSelf);
		}
	}

	// --- 66: camera ---

	static float Alpha { get { return Game.Get<Image>("/Canvas/Fade").color.a; } }

	[Fact]
	public void FadeGoesToBlackAndBack()
	{
		using (var game = Game.Played())
		{
			// Worked timeline: partly dark at 0.25 s, fully black (alpha 1) at 0.75 s, and clear
			// again (alpha 0) at 1.75 s.
			Visor3DActivity.getInstance().Fade();
			game.Do("wait 0.25");
			Assert.InRange(Alpha, 0.1f, 0.9f);
			game.Do("wait 0.5");
			Assert.Equal(1f, Alpha);
			game.Do("wait 1");
			Assert.Equal(0f, Alpha);
		}
	}

	[Fact]
	public void AOneFingerDragTurnsTheCameraPivot()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			Transform pivot = Game.Find("/CameraPivot").transform;
			float before = pivot.localEulerAngles.y;
			// One finger begins at (100, 100), moves 10 pixels right for 20 frames and lifts. The
			// pivot's yaw must change while the saved cell and node stay at 56 and 35.
			Touch finger = new Touch();
			finger.position = new Vector2(100, 100);
			finger.phase = TouchPhase.Began;
			Player.Touches(finger);
			finger.phase = TouchPhase.Moved;
			finger.deltaPosition = new Vector2(10, 0);
			for (int i = 0; i < 20; i++) Player.Touches(finger);
			finger.phase = TouchPhase.Ended;
			Player.Touches(finger);
			game.Do("wait 2");
			Assert.NotEqual(before, pivot.localEulerAngles.y, 1);
			Assert.Equal(56, PlayerPrefs.GetInt("current_cell"));	// a drag, not a walk
			Assert.Equal(35, PlayerPrefs.GetInt("current_node"));
		}
	}

	// --- 67: small scene helpers ---

	[Fact]
	public void TheCampfireLightFollowsTheNightAndHeavyRainPutsItOut()
	{
		using (var game = Game.Played(() => PlayerPrefs.SetInt("climate_current_time", 250)))	// late in the day
		{
			game.Do("wait 20");
			// A campfire, structure 17, is placed straight on tile 20. Its FireController's light
			// is off at time 250 and on after 40 seconds of play.
			Game.Get<BlockController>("/Scenario/Tile 20").enableStructure(17);
			game.Do("wait 1");
			GameObject light = Game.Find("/Scenario/Tile 20/Structure").GetComponent<FireController>().Fire_light;
			Assert.False(light.activeSelf);
			game.Do("wait 40");	// night falls at 300
			Assert.True(light.activeSelf);
			// With heavy rain active, a campfire placed afterwards on tile 30 has its light's
			// parent object inactive.
			MainActivity.getInstance().climate.rain_heavy.SetActive(true);
			Game.Get<BlockController>("/Scenario/Tile 30").enableStructure(17);
			game.Do("wait 1");
			Assert.False(Game.Find("/Scenario/Tile 30/Structure").GetComponent<FireController>().Fire_light.transform.parent.gameObject.activeSelf);
		}
	}
}
