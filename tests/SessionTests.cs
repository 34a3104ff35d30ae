/*
 * Jobs 9-11: the session start, the intro and the first tutorial.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// new Game() starts a fresh session. Passing an earlier game's data folder starts another launch
/// on the same saved files, which is how later launches are tested.
/// </summary>
public class SessionTests
{
	[Fact]
	public void FirstSessionSeedsPantryTentsAndBattery()
	{
		using (var game = new Game())
		{
			// A first session seeds 5 SNACK and 2 WATER_BOTTLE in the pantry, 3 tents and a
			// battery level of 100.
			Assert.Equal(5, ItemsActivity.getInstance().getPantryNumObject("SNACK"));
			Assert.Equal(2, ItemsActivity.getInstance().getPantryNumObject("WATER_BOTTLE"));
			Assert.Equal(3, PlayerPrefs.GetInt("TENT_count"));
			Assert.Equal(100, PlayerPrefs.GetInt("battery_level"));
		}
	}

	// presses Next until the dialogue box has typed its last message
	static void ReadDialogue(Game game)
	{
		// At most 30 taps, one second apart, so a dialogue that never ends fails the assertion
		// instead of looping.
		for (int i = 0; i < 30 && MainActivity.getInstance().Main_GUI.b_typing_text; i++)
			game.Do("tap /Canvas/MainGUI/Character_dialog", "wait 1");
		Assert.False(MainActivity.getInstance().Main_GUI.b_typing_text);
	}

	[Fact]
	public void SecondStartKeepsTheSeedsAndSwapsTheOldStaff()
	{
		using (var first = new Game())
		{
			// 5 SNACK minus 1 leaves 4. The second launch must keep that count rather than seed 5
			// again, raise Num_inits to 2 and turn the one STAFF into one ICE_STAFF.
			ItemsActivity.getInstance().removePantryNumObject("SNACK", 1);
			ItemsActivity.getInstance().addInventoryNumObject("STAFF", 1);
			using (var second = new Game(data: first.data))
			{
				Assert.Equal(4, ItemsActivity.getInstance().getPantryNumObject("SNACK"));
				Assert.Equal(1, PlayerPrefs.GetInt("first_init"));
				Assert.Equal(3, PlayerPrefs.GetInt("TENT_count"));
				Assert.Equal(2, PlayerPrefs.GetInt("Num_inits"));
				Assert.Equal(0, ItemsActivity.getInstance().getInventoryNumObject("STAFF"));
				Assert.Equal(1, ItemsActivity.getInstance().getInventoryNumObject("ICE_STAFF"));
			}
		}
	}

	[Fact]
	public void TheFifthLaunchAsksForARating()
	{
		// Num_inits seeded as 3 makes this the fourth launch; the next launch on the same data
		// counts 5 and shows the rating panel.
		using (var fourth = new Game(before: () => PlayerPrefs.SetInt("Num_inits", 3)))
		{
			Assert.False(Game.Get<RateGUI>("/Canvas/RateGUI").is_visible);
			using (var fifth = new Game(data: fourth.data))
			{
				Assert.Equal(5, PlayerPrefs.GetInt("Num_inits"));
				Assert.True(Game.Get<RateGUI>("/Canvas/RateGUI").is_visible);
				fifth.Do("tap /Canvas/RateGUI/yes");	// rated: the store's page, and never asked again
				Assert.StartsWith("market://details?id=", Player.LastURL);
				Assert.Equal(-1, PlayerPrefs.GetInt("Num_inits"));
			}
		}
	}

	[Fact]
	public void IntroDialogueEndsTheIntroAndShowsTheHud()
	{
		using (var game = new Game())
		{
			MainGUI hud = MainActivity.getInstance().Main_GUI;
			// Two seconds in, the intro is typing its dialogue and the tools are still hidden.
			game.Do("wait 2");
			Assert.True(hud.b_typing_text);
			Assert.False(hud.tools_group.activeSelf);
			ReadDialogue(game);
			// After the last message, 4.5 s more end the intro: intro_end is saved as 1, the HUD
			// groups show and the intro scene hides.
			game.Do("wait 4.5");
			Assert.Equal(1, PlayerPrefs.GetInt("intro_end"));
			Assert.True(hud.tools_group.activeSelf);
			Assert.True(hud.status_group.gameObject.activeSelf);
			Assert.False(hud.intro_scene_GO.activeSelf);
		}
	}

	[Fact]
	public void TutorialStepsOnWithThePantryAndTheMap()
	{
		using (var first = new Game(title: true))	// a later launch: the cells are in place
		{
			first.Do("wait 20");
			// Setting intro_end before the second launch makes it skip the intro and start at
			// tutorial step 1.
			PlayerPrefs.SetInt("intro_end", 1);
			using (var game = new Game(data: first.data))
			{
				MainActivity main = MainActivity.getInstance();
				ReadDialogue(game);
				Assert.Equal(1, main.tuto_step);
				Assert.False(main.Main_GUI.map_GO.activeSelf);
				// Visiting the spaceship moves the tutorial to step 2 and shows the bag and map
				// buttons. Closing the pantry and opening the map then saves map_tuto and reaches
				// step 3.
				game.Do("tap /Scenario/Spaceship(Clone)", "wait 8");
				Assert.Equal(2, main.tuto_step);
				Assert.True(main.Main_GUI.bag_GO.activeSelf);
				Assert.True(main.Main_GUI.map_GO.activeSelf);
				game.Do("tap /Canvas/PantryGUI/close", "tap /Canvas/MainGUI/map_GO", "wait 0.1");
				Assert.Equal(1, PlayerPrefs.GetInt("map_tuto"));
				Assert.Equal(3, main.tuto_step);
			}
		}
	}
}
