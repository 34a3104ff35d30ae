/*
 * Jobs 1-8: the title screen, its sub-panels, language, quality and music, Start, the reset that
 * keeps purchases, and the external links.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// new Game(title: true) starts on the title screen. Tests drive its CanvasTitle buttons by path
/// and read the MainLoadScene on MainTitle_GO.
/// </summary>
public class TitleTests
{
	static MainLoadScene Title()
	{
		return Game.Get<MainLoadScene>("/MainTitle_GO");
	}

	static bool Bloom()
	{
		// Bloom is the BloomOptimized component's enabled flag on the 3D camera, which the
		// low-quality setting turns off.
		return Visor3DActivity.getInstance().cam.GetComponent<BloomOptimized>().enabled;
	}

	[Fact]
	public void LoadingFillsTheBarAndFadesTheMenuIn()
	{
		using (var game = new Game(title: true))
		{
			// When loading is done the bar is 1.01 screen widths wide, the title has faded to 0
			// and the menu to 1, and b_ini_menu is still set.
			Assert.Equal(Screen.width * 1.01f, Title().loading_bar.sizeDelta.x, 1);
			Assert.Equal(0f, Title().title_canvas_group.alpha);
			Assert.Equal(1f, Title().menu_canvas_group.alpha);
			Assert.True(MainActivity.getInstance().b_ini_menu);
			Assert.Null(GameObject.Find("CanvasTitle/MainMenu/facebook"));
		}
	}

	[Fact]
	public void SubPanelsSwapWithTheMainMenu()
	{
		using (var game = new Game(title: true))
		{
			MainLoadScene title = Title();
			// Each pair is a sub-button under options, with empty meaning the options panel
			// itself, and the panel it should open. Each is closed with its own back button before
			// the next.
			foreach (var panel in new[] { ("", title.options_canvas_group), ("language", title.language_canvas_group),
				("credits", title.credits_canvas_group) })
			{
				game.Do("tap CanvasTitle/MainMenu/options");
				if (panel.Item1 != "") game.Do("tap CanvasTitle/options_canvas_group/" + panel.Item1);
				Assert.False(title.main_menu_canvas_group.activeSelf);
				Assert.True(panel.Item2.activeSelf);
				// Only the options case leaves the options panel open; language and credits
				// replace it.
				Assert.Equal(panel.Item1 == "", title.options_canvas_group.activeSelf);
				game.Do("tap CanvasTitle/" + panel.Item2.name + "/back");
				Assert.True(title.main_menu_canvas_group.activeSelf);
				Assert.False(panel.Item2.activeSelf);
			}
		}
	}

	[Fact]
	public void ChineseIsStoredMarkedAndShowsTheU77Button()
	{
		using (var game = new Game(title: true))
		{
			// flag10 is moved first, so the check below proves selected_flag follows the chosen
			// flag and not a fixed place.
			Title().flag10.anchoredPosition = new Vector2(100, 20);
			game.Do(Chinese);
			Assert.Equal("ZH", PlayerPrefs.GetString("lang"));
			Assert.Equal(new Vector2(100, 20), Title().selected_flag.anchoredPosition);
			Assert.True(Title().u77_btn.activeSelf);
			Assert.Equal("START", Title().start.text);
		}
	}

	/// <summary>
	/// Taps shared by several tests: options, language, then flag10, which selects ZH.
	/// </summary>
	static readonly string[] Chinese = { "tap CanvasTitle/MainMenu/options", "tap CanvasTitle/options_canvas_group/language",
		"tap CanvasTitle/language_canvas_group/flag10" };

	[Fact]
	public void TheLanguageChoiceOutlivesARestart()
	{
		using (var first = new Game(title: true))
		{
			first.Do(Chinese);
			Assert.Equal("ZH", PlayerPrefs.GetString("lang"));
			// The second launch reads the first one's saved files, so ZH and the u77 button carry
			// over.
			using (var second = new Game(title: true, data: first.data))
			{
				Assert.Equal("ZH", PlayerPrefs.GetString("lang"));
				Assert.True(Title().u77_btn.activeSelf);
			}
		}
	}

	[Fact]
	public void QualityToggleGoesLow()
	{
		// Quality_low 0 starts with bloom on. The hight_quality toggle saves 1, sets quality level
		// 0, turns bloom off and makes the screen 800 wide.
		using (var game = new Game(title: true, before: () => PlayerPrefs.SetInt("Quality_low", 0)))
		{
			Assert.True(Bloom());
			game.Do("tap CanvasTitle/MainMenu/options", "tap CanvasTitle/options_canvas_group/hight_quality");
			Assert.Equal(1, PlayerPrefs.GetInt("Quality_low"));
			Assert.Equal(0, QualitySettings.GetQualityLevel());
			Assert.False(Bloom());
			Assert.Equal(800, Screen.width);
		}
	}

	[Fact]
	public void StoredLowQualityIsAppliedAtStart()
	{
		// A saved Quality_low of 1 gives the same low settings at start, with no tap.
		using (var game = new Game(title: true, before: () => PlayerPrefs.SetInt("Quality_low", 1)))
		{
			Assert.Equal(0, QualitySettings.GetQualityLevel());
			Assert.False(Bloom());
			Assert.Equal(800, Screen.width);
		}
	}

	[Fact]
	public void MusicToggleMutesBothChannels()
	{
		using (var game = new Game(title: true))
		{
			// Muting saves Music_disabled as 1 and sets both music channels to volume 0.
			game.Do("tap CanvasTitle/MainMenu/options", "tap CanvasTitle/options_canvas_group/music");
			SoundManagerActivity sound = SoundManagerActivity.getInstance();
			Assert.Equal(1, PlayerPrefs.GetInt("Music_disabled"));
			Assert.Equal(0f, sound.channelMusic1.volume);
			Assert.Equal(0f, sound.channelMusic2.volume);
			Assert.True(sound.b_music_muted);
		}
	}

	[Fact]
	public void StoredMutedMusicIsMutedAfterStart()
	{
		// Started without the title screen, the saved muted flag is still applied.
		using (var game = new Game(before: () => PlayerPrefs.SetInt("Music_disabled", 1)))
		{
			Assert.True(SoundManagerActivity.getInstance().b_music_muted);
			Assert.Equal(0f, SoundManagerActivity.getInstance().channelMusic1.volume);
		}
	}

	[Fact]
	public void StartRemovesTheTitleAfterTwoSeconds()
	{
		using (var game = new Game(title: true))
		{
			// 1.5 s after Start the title is still there; by 2.1 s it is gone and b_ini_menu is
			// cleared.
			game.Do("tap CanvasTitle/MainMenu/start", "wait 1.5");
			Assert.NotNull(GameObject.Find("CanvasTitle"));
			Assert.True(MainActivity.getInstance().b_ini_menu);
			game.Do("wait 0.6");
			Assert.Null(GameObject.Find("CanvasTitle"));
			Assert.False(MainActivity.getInstance().b_ini_menu);
		}
	}

	[Fact]
	public void ResetKeepsThePeriaptAndQuits()
	{
		using (var game = new Game(title: true))
		{
			game.Do("wait 20");
			ItemsActivity.getInstance().addInventoryNumObject("PERIAPT", 1);
			ItemsActivity.getInstance().addInventoryNumObject("WOOD", 4);
			// Once reset is confirmed, after 2 s the saved prefs hold only the periapt keys,
			// PERIAPT is still 1, WOOD and every Cell*.xml file are gone, and the quit follows
			// about a second later.
			game.Do("tap CanvasTitle/MainMenu/options", "tap CanvasTitle/options_canvas_group/reset", "tap CanvasTitle/reset_GO/yes_text", "wait 2");
			Assert.False(Player.QuitRequested);
			Assert.Equal(new[] { "inventory_PERIAPT", "periapt_purchased" },
				File.ReadAllLines(Path.Combine(game.data, "PlayerPrefs.txt")).Select(l => l.Split('\t')[0]).OrderBy(k => k));
			Assert.Equal(1, ItemsActivity.getInstance().getInventoryNumObject("PERIAPT"));
			Assert.Empty(Directory.GetFiles(game.data, "Cell*.xml"));
			game.Do("wait 1.1");
			Assert.True(Player.QuitRequested);
		}
	}

	[Fact]
	public void LinksOpenTheirPages()
	{
		using (var game = new Game(title: true))
		{
			// The six pages expected from the six buttons below; both lists are sorted before
			// comparing, so tap order does not matter.
			string[] pages = { "http://facebook.com/examplestudio/", "http://m.u77.com", "http://shop.example/buy-game/",
				"https://www.youtube.com/watch?v=VIDEO_ID&list=PLAYLIST_ID", "https://play.google.com/store/apps/dev?id=DEVELOPER_ID",
				"https://play.google.com/store/apps/details?id=com.example.game" };
			var opened = new System.Collections.Generic.List<string>();
			game.Do(Chinese);	// the u77 button is the Chinese players'
			game.Do("tap CanvasTitle/language_canvas_group/back", "tap CanvasTitle/MainMenu/options", "tap CanvasTitle/options_canvas_group/credits");
			foreach (string button in new string[] { "credits_canvas_group/facebook", "credits_canvas_group/youtube",
				"credits_canvas_group/gallezo", "u77_btn", "Deiland_canvas_group/deiland_text", "ps4_Banner" })
			{
				game.Do("tap CanvasTitle/" + button);
				opened.Add(Player.LastURL);
			}
			Assert.Equal(pages.OrderBy(u => u), opened.OrderBy(u => u));
			// The last analytics event is the banner click, and the banner hides after being
			// tapped.
			Assert.StartsWith("event Banner click", Analytics.GetInstance().Sent.Last());
			Assert.False(Title().ps4_Banner.activeSelf);
		}
	}
}
