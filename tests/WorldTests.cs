/*
 * Jobs 12-22: building a map cell, saving and loading cells, moving to a neighbouring cell,
 * tap-to-walk, night fear, the day/night cycle, weather and dark zones, temperature, the needs
 * drain, the sound engine and the background music.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class WorldTests
{
	static ScenarioManager Scenario { get { return MainActivity.getInstance().scenario_manager; } }
	static DayNightCycleManager Climate { get { return MainActivity.getInstance().climate; } }
	static SoundManagerActivity Sound { get { return SoundManagerActivity.getInstance(); } }

	// a start in another shipped cell, past the intro and the pantry step, so no quest locks the game
	static Action StartIn(int cell, int node, Action more = null)
	{
		return () =>
		{
			PlayerPrefs.SetInt("first_init_scenario", 1);
			PlayerPrefs.SetInt("current_cell", cell);
			PlayerPrefs.SetInt("current_node", node);
			PlayerPrefs.SetInt("intro_end", 1);
			PlayerPrefs.SetInt("pantry_tuto", 1);
			if (more != null) more();
		};
	}

	// job 12
	[Fact]
	public void FirstRunCopiesTheCellsAndBuildsCell56()
	{
		using (var game = new Game())
		{
			game.Do("wait 20");
			Assert.Equal(144, Directory.GetFiles(game.data, "Cell*.xml").Length);
			Game.Find("/Scenario/Spaceship(Clone)");
			Game.Find("/Scenario/Transporter(Clone)");
			Game.Find("/Scenario/Radar(Clone)");
			Game.Find("/Scenario/Tile 63");
			Assert.Equal(1, PlayerPrefs.GetInt("cell_56_discovered"));
		}
	}

	// job 12: a cell file of 8800 bytes or less is not trusted and is copied again
	[Fact]
	public void ShortCellFileIsCopiedAgain()
	{
		string streaming = Path.Combine(AppContext.BaseDirectory, "../../../../StreamingAssets");
		using (var game = new Game(before: () =>
		{
			File.Copy(Path.Combine(streaming, "Cell55.xml"), Path.Combine(Application.persistentDataPath, "Cell55.xml"));
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "Cell56.xml"), "<Cell />");
		}))
		{
			game.Do("wait 2");
			Assert.True(new FileInfo(Path.Combine(game.data, "Cell56.xml")).Length > 8800);
			Game.Find("/Scenario/Spaceship(Clone)");
			Assert.Equal(2, Directory.GetFiles(game.data, "Cell*.xml").Length);
		}
	}

	// job 13
	[Fact]
	public void LoadingAMissingCellGivesANewOneAndSavesIt()
	{
		using (var game = new Game())
		{
			Cell cell = DataActivity.getInstance().LoadCell(200);
			Assert.Equal(200, cell.id);
			game.Do("wait 1");
			Assert.True(File.Exists(Path.Combine(game.data, "Cell200.xml")));
			DataActivity.getInstance().copyOneCell(200);	// no shipped file: the saved one stays
			game.Do("wait 1");
			Assert.Equal(200, DataActivity.getInstance().LoadCell(200).id);
		}
	}

	// job 13: quitting saves the cell, and a new start loads it back
	[Fact]
	public void QuitSavesTheCellAndANewStartLoadsIt()
	{
		using (var first = new Game())
		{
			first.Do("wait 20");
			Scenario.cell.rocks[20] = 6;
			Application.Quit();
			Assert.Contains("<int>6</int>", File.ReadAllText(Path.Combine(first.data, "Cell56.xml")));
			using (var game = new Game(data: first.data))
			{
				game.Do("wait 2");
				Assert.Equal(56, Scenario.cell.id);
				Assert.Equal(6, Scenario.cell.rocks[20]);
			}
		}
	}

	// job 14: walking onto the east exit of cell 56 loads cell 57 on its west exit
	[Fact]
	public void WalkingOntoTheEastExitLoadsCell57()
	{
		using (var game = new Game(before: () => PlayerPrefs.SetInt("map_tuto", 1)))
		{
			game.Do("wait 20", "tap /Scenario/Tile 58", "wait 6");
			Assert.Equal(57, Scenario.cell.id);
			Assert.Equal(57, PlayerPrefs.GetInt("current_cell"));
			Assert.Equal(2, Scenario.current_node);
			Assert.Equal(Game.Find("/Scenario/Tile 2").transform.position, Scenario.character.transform.position);
		}
	}

	// job 12: every cell of the world loads by the map's teleport, with its id and no exception
	[Fact]
	public void TeleportLoadsEveryCell()
	{
		// every cell discovered and level 9 from no experience, so no level-up pauses the trip
		using (var game = Game.Played(() =>
		{
			for (int id = 0; id < Params.WORLD_SIZE * Params.WORLD_SIZE; id++) PlayerPrefs.SetInt("cell_" + id + "_discovered", 1);
			PlayerPrefs.SetInt("status_LEVEL", 9);
		}))
		{
			game.Do("wait 20");
			for (int id = 0; id < Params.WORLD_SIZE * Params.WORLD_SIZE; id++)
			{
				Scenario.Teleport(id, false);
				for (int i = 0; i < 100 && PlayerPrefs.GetInt("current_cell") != id; i++) game.Do("wait 0.1");
				Assert.Equal(id, Scenario.cell.id);
			}
		}
	}

	// job 14: the east exit is closed until the map has been opened once (map_tuto)
	[Fact]
	public void EastExitIsRefusedBeforeTheMapTutorial()
	{
		using (var game = new Game())
		{
			game.Do("wait 20");
			Scenario.cellRight();
			game.Do("wait 3");
			Assert.Equal(56, Scenario.current_cell);
			Assert.Equal(56, PlayerPrefs.GetInt("current_cell"));
			Game.Find("/Scenario/Spaceship(Clone)");
		}
	}

	// job 15
	[Fact]
	public void TapOnATileThreeStepsAwayWalksThreeMarkers()
	{
		using (var game = new Game())
		{
			game.Do("wait 20", "tap /Scenario/Tile 38");
			Transform markers = Game.Find("/PathMarkers").transform;
			Assert.Equal(3, markers.childCount);
			Assert.Equal(new[] { "Marker 36", "Marker 37", "Marker 38" }, Scenario.markers.ConvertAll(m => m.name).ToArray());
			game.Do("wait 5");
			Assert.Equal(38, Scenario.current_node);
			Assert.Equal(38, PlayerPrefs.GetInt("current_node"));
			Assert.Equal(Game.Find("/Scenario/Tile 38").transform.position, Scenario.character.transform.position);
		}
	}

	// job 15: a bag over its limit stops the walk
	[Fact]
	public void OverloadedBagRefusesToWalk()
	{
		using (var game = new Game())
		{
			game.Do("wait 20");
			ItemsActivity.getInstance().addInventoryNumObject("STONE", Params.MAX_INVENTORY_ITEMS + 1);
			game.Do("tap /Scenario/Tile 38", "wait 3");
			Assert.Empty(Scenario.markers);
			Assert.Equal(35, Scenario.current_node);
		}
	}

	// job 16: at night in a wild cell a long walk stops after one step; a campfire lifts the fear
	[Fact]
	public void NightFearStopsALongWalk()
	{
		using (var game = new Game(before: StartIn(57, 35, () => PlayerPrefs.SetInt("climate_current_time", 320))))
		{
			game.Do("wait 20");
			Assert.False(Climate.b_day);
			Assert.True(MainActivity.getInstance().b_night_afraid);
			game.Do("tap /Scenario/Tile 3", "wait 5");
			Assert.Equal(27, Scenario.current_node);
			Assert.Empty(Scenario.markers);
			game.Do("tap /Canvas/MainGUI/Character_dialog", "wait 3");
			Assert.Equal(Language.Get("night_afraid", "Mun_dialog"), Game.Get<MainGUI>("/Canvas/MainGUI").Dialog_text.text);

			Scenario.cell.structure[10] = 17;
			MainActivity.getInstance().UpdateNightAfraid();
			Assert.Equal(Climate.rain_heavy.activeSelf, MainActivity.getInstance().b_night_afraid);
		}
	}

	// job 17
	[Fact]
	public void DayTurnsToNightAt300Seconds()
	{
		using (var game = new Game(before: () => PlayerPrefs.SetInt("climate_current_time", 290)))
		{
			Assert.True(Climate.b_day);
			game.Do("wait 10");
			Assert.False(Climate.b_day);
			Assert.Equal(0.7f, Climate.moon_light.intensity);
			Assert.Equal(0f, Climate.sun_light.intensity);
		}
	}

	// job 17: the clock is saved on quit and a new start goes on from it
	[Fact]
	public void QuitSavesTheClock()
	{
		using (var first = new Game(before: () => PlayerPrefs.SetInt("climate_current_time", 100)))
		{
			first.Do("wait 10");
			Application.Quit();
			int saved = PlayerPrefs.GetInt("climate_current_time");
			Assert.InRange(saved, 115, 120);
			using (var game = new Game(data: first.data))
				Assert.InRange(Climate.current_time, saved, saved + 7);
		}
	}

	// job 17: a clock saved in the night half goes on from there, still at night
	[Fact]
	public void ANightClockGoesOnFromWhereItWasSaved()
	{
		using (var game = new Game(before: () => PlayerPrefs.SetInt("climate_current_time", 315)))
		{
			Assert.False(Climate.b_day);
			Assert.InRange(Climate.current_time, 315, 325);
		}
	}

	// job 18: the dark cells get the dark sky, the fog and the fight theme; others lose them
	[Fact]
	public void DarkCellsGetTheDarkSkyAndFog()
	{
		using (var game = new Game())
		{
			game.Do("wait 20");
			Scenario.current_cell = 52;
			Climate.UpdateClimate();
			game.Do("wait 0.1");
			Assert.Same(Climate.skybox_dark, RenderSettings.skybox);
			Assert.True(Climate.fog.activeSelf);
			Assert.True(Sound.IsPlayingMusic(SoundManagerActivity.Fight_theme));

			Scenario.current_cell = 56;
			Climate.UpdateClimate();
			Assert.Same(Climate.skybox, RenderSettings.skybox);
			Assert.False(Climate.fog.activeSelf);
			Assert.False(Sound.IsPlayingMusic(SoundManagerActivity.Fight_theme));
		}
	}

	// job 19: row 0 is -10 by day, 10 less at night, with -3..+2 at random
	[Fact]
	public void TemperatureInCell5()
	{
		using (var game = new Game(before: StartIn(5, 36)))
		{
			game.Do("wait 20");
			Assert.Equal(5, Scenario.cell.id);
			Assert.False(Climate.b_rain);
			Assert.False(Climate.ember.activeSelf);	// embers are the desert's alone
			Assert.InRange(MainActivity.getInstance().temperature, -13, -8);
			Climate.b_day = false;
			MainActivity.getInstance().getTemperature();
			Assert.InRange(MainActivity.getInstance().temperature, -23, -18);
		}
	}

	// job 19: a game saved at night has a night temperature at its first load
	[Fact]
	public void ANightSaveInCell5LoadsANightTemperature()
	{
		string streaming = Path.Combine(AppContext.BaseDirectory, "../../../../StreamingAssets");
		using (var game = new Game(before: StartIn(5, 36, () =>
		{
			PlayerPrefs.SetInt("climate_current_time", 400);
			foreach (string cell in new string[] { "Cell55.xml", "Cell5.xml" })	// a later launch: the cells are in place
				File.Copy(Path.Combine(streaming, cell), Path.Combine(Application.persistentDataPath, cell));
		})))
		{
			Assert.Equal(5, Scenario.cell.id);
			int rain = Climate.b_rain ? 5 : 0;
			Assert.InRange(MainActivity.getInstance().temperature, -23 - rain, -18 - rain);
		}
	}

	// job 20: with STAMINA 0 in the cold row, COLD falls by 5 every 25 s
	[Fact]
	public void ColdFallsByFiveEvery25SecondsInTheColdRow()
	{
		using (var game = new Game(before: StartIn(5, 36)))
		{
			game.Do("wait 20", "tap /Canvas/MainGUI/Character_dialog", "wait 1");
			ItemsActivity.getInstance().setStatusParam("STAMINA", 0);
			int cold = ItemsActivity.getInstance().getStatusParam("COLD");
			for (int i = 0; i < 30 && ItemsActivity.getInstance().getStatusParam("COLD") == cold; i++) game.Do("wait 1");
			Assert.Equal(cold - 5, ItemsActivity.getInstance().getStatusParam("COLD"));
			game.Do("wait 23");
			Assert.Equal(cold - 5, ItemsActivity.getInstance().getStatusParam("COLD"));
			game.Do("wait 3");
			Assert.Equal(cold - 10, ItemsActivity.getInstance().getStatusParam("COLD"));
		}
	}

	// job 20: the needs do not drain in the start cell 56
	[Fact]
	public void NeedsDoNotDrainInCell56()
	{
		using (var game = new Game(before: StartIn(56, 35)))
		{
			game.Do("wait 20", "tap /Canvas/MainGUI/Character_dialog", "wait 1");
			Assert.False(QuestActivity.getInstance().quest_lock);
			game.Do("wait 60");
			Assert.Equal(100, ItemsActivity.getInstance().getStatusParam("HUNGRY"));
			Assert.Equal(100, ItemsActivity.getInstance().getStatusParam("COLD"));
		}
	}

	// job 21: a theme fades in on the first music channel; the next one cross-fades on the second
	[Fact]
	public void PlayMusicFadesInAndCrossFades()
	{
		using (var game = new Game(title: true))
		{
			Sound.PlayMusic(SoundManagerActivity.Main_theme, 0f, true);
			game.Do("wait 0.6");
			Assert.Same(SoundManagerActivity.Main_theme, Sound.channelMusic1.clip);
			Assert.True(Sound.channelMusic1.isPlaying);
			Assert.Equal(0.5f, Sound.channelMusic1.volume);

			Sound.PlayMusic(SoundManagerActivity.Fight_theme, 0f, true);
			game.Do("wait 0.6");
			Assert.Same(SoundManagerActivity.Fight_theme, Sound.channelMusic2.clip);
			Assert.Equal(0.5f, Sound.channelMusic2.volume);
			Assert.False(Sound.channelMusic1.isPlaying);
			Assert.False(Sound.IsPlayingMusic(SoundManagerActivity.Main_theme));
		}
	}

	// job 21: a muted sound fades out from silence
	[Fact]
	public void AMutedSoundFadesOutSilently()
	{
		using (var game = new Game(title: true))
		{
			Sound.MuteSounds(true);
			Sound.PlaySound(SoundManagerActivity.eat, 0f, true);
			game.Do("wait 0.1");
			Sound.StartSoundFadeOut(SoundManagerActivity.eat);
			game.Do("wait 0.1");
			Assert.Equal(0f, Array.Find(Sound.channels, c => c.clip == SoundManagerActivity.eat).volume);
		}
	}

	// job 22: after the intro the day theme plays by day, the night theme by night
	[Fact]
	public void DayAndNightThemesPlayAfterTheIntro()
	{
		using (var game = new Game(before: StartIn(56, 35)))
		{
			game.Do("wait 20");
			Climate.b_rain = false;
			for (int i = 0; i < 10 && !Sound.IsPlayingMusic(SoundManagerActivity.Ankora_day_theme); i++) game.Do("wait 0.5");
			Assert.True(Sound.IsPlayingMusic(SoundManagerActivity.Ankora_day_theme));

			Climate.b_day = false;
			for (int i = 0; i < 10 && !Sound.IsPlayingMusic(SoundManagerActivity.Ankora_night_theme); i++) game.Do("wait 0.5");
			Assert.True(Sound.IsPlayingMusic(SoundManagerActivity.Ankora_night_theme));
			Assert.False(Sound.IsPlayingMusic(SoundManagerActivity.Ankora_day_theme));
		}
	}
}
