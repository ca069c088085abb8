/*
 * Tests each menu feature on only the objects it needs, made with Build, StartGameManager or
 * MenuScenes. Each feature is driven by pressing gaze buttons, running engine time or loading
 * scenes. Scene loads are observed by replacing Engine.scenes entries with lambdas that count
 * loads or build the scene's objects. Saving is checked by Engine.Clear followed by a fresh
 * StartGameManager. The new GameManager must show the values the earlier one stored in the test's
 * own save folder.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 7 to 11: entitlement check, settings, statistics, menus and scene changes, credits screen.
public class MenuTests : EngineTest
{
	[Fact]
	public void RefusedEntitlementShowsTheDialog()
	{
		// The dialog starts hidden, so seeing it active after 0.1 s shows that the refused check
		// opened it.
		GameObject dialog = new GameObject("EntitlementDialog");
		dialog.SetActive(false);
		Build<EntitlementCheck>("EntitlementCheck", ("entitlementDialog", dialog));

		Engine.Run(0.1f);

		Assert.True(dialog.activeSelf);
	}

	[Fact]
	public void OpeningSettingsShowsSavedModeAndSlidersSetMixerAndSave()
	{
		StartGameManager().isCasual = false;
		SettingsCanvasController settings = MenuScenes.Settings();
		// One frame after it is built, the settings canvas must have hidden itself.
		Engine.Frame();
		Assert.False(settings.gameObject.activeSelf);

		settings.gameObject.SetActive(true);
		// Each press moves the music slider by -10, so two presses must leave the mixer's
		// MusicVolume at -20.
		ChangeSlider musicDown = MenuScenes.Pressable<ChangeSlider>("MusicDown", null, ("slider", settings.musicSlider), ("change", -10f));
		MenuScenes.Press(musicDown.gameObject);
		MenuScenes.Press(musicDown.gameObject);
		// Setting the value fires onValueChanged, which MenuScenes.Settings wired to SetSFXVolume.
		settings.sfxSlider.value = -35f;

		Assert.Equal(Color.red, settings.intenseTitle.color);
		Assert.Equal(Color.white, settings.casualTitle.color);
		Assert.True(settings.masterMixer.GetFloat("MusicVolume", out float music) && music == -20f);
		Assert.True(settings.masterMixer.GetFloat("SFXVolume", out float sfx) && sfx == -35f);
		// Both volumes must survive a restart of the engine.
		Engine.Clear();
		GameManager restarted = StartGameManager();
		Assert.Equal((-20f, -35f), (restarted.musicVolume, restarted.sfxVolume));
	}

	[Theory]
	[InlineData("SettingsCanvasCasual", true)]
	[InlineData("SettingsCanvasIntense", false)]
	public void ComfortPressChangesRestylesAndSavesTheMode(string button, bool casual)
	{
		// The mode starts opposite to the button's, so the press is a real change.
		StartGameManager().isCasual = !casual;
		SettingsCanvasController settings = MenuScenes.Settings();
		Engine.Frame();
		settings.gameObject.SetActive(true);

		MenuScenes.Press(GameObject.Find(button));

		Assert.Equal(casual ? Color.red : Color.white, settings.casualTitle.color);
		Assert.Equal(casual ? Color.white : Color.red, settings.intenseTitle.color);
		// The casual title uses the black font when casual is chosen and the bold font otherwise.
		Assert.Same(casual ? settings.black : settings.bold, settings.casualTitle.font);
		Engine.Clear();
		Assert.Equal(casual, StartGameManager().isCasual);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void StatsPanelShowsEveryCounterWithTotalsSummed(bool online)
	{
		GameManager gameManager = StartGameManager();
		GameManager.Stats shown = online ? gameManager.onlineStats : gameManager.playerStats;
		(online ? gameManager.playerStats : gameManager.onlineStats).trailKills = 50;
		(shown.matchWins, shown.matchLosses) = (2, 1);
		(shown.roundWins, shown.roundLosses, shown.roundDraws) = (6, 3, 1);
		(shown.powerupBoost, shown.powerupShield, shown.powerupDisc, shown.powerupBomb) = (1, 2, 3, 4);
		(shown.trailKills, shown.cutoffKills, shown.shieldKills, shown.discKills, shown.bombKills) = (1, 1, 1, 1, 1);
		(shown.trailDeaths, shown.wallDeaths, shown.headonDeaths, shown.cutoffDeaths, shown.shieldDeaths, shown.discDeaths, shown.bombDeaths) = (1, 1, 1, 1, 1, 1, 1);
		shown.playTime = 12.6f;

		StatsCanvasController panel = MenuScenes.Labelled<StatsCanvasController>("StatsPanel", ("isOnline", online));

		// The expected totals are sums of the values set above: matches 2+1=3, rounds 6+3+1=10,
		// power-ups 1+2+3+4=10, kills 5 and deaths 7. The play time of 12.6 must read "13m".
		Assert.Equal(new[] { "3", "10", "10", "5", "7", "13m" }, new[] { "matches", "rounds", "powerups", "kills", "deaths", "playTime" }
			.Select(name => MenuScenes.Label(panel, name + "Value")));
		// Every int counter of Stats must have its own label, named after the field plus "Value".
		foreach (FieldInfo field in typeof(GameManager.Stats).GetFields())
			if (field.FieldType == typeof(int))
				Assert.Equal(field.GetValue(shown).ToString(), MenuScenes.Label(panel, field.Name + "Value"));
	}

	[Fact]
	public void IntroLoadsMainMenuWhereADialogBlocksItsItemsUntilClosed()
	{
		GameObject dialog = null;
		BoxCollider item = null;
		// The MainMenu loader builds a play button and a hidden store dialog that lists the button
		// as an item to deactivate, with a Cancel button as its only child.
		Engine.scenes["MainMenu"] = () =>
		{
			item = MenuScenes.Pressable<FadeToScene>("PlayButton", null, ("toScene", MySceneManager.Scenes.Grid)).gameObject.AddComponent<BoxCollider>();
			dialog = new GameObject("StoreDialog");
			dialog.SetActive(false);
			dialog.AddComponent<DialogBox>();
			Engine.Set(dialog.GetComponent<DialogBox>(), "deactiveItems", new[] { item });
			MenuScenes.Pressable<CloseDialogBox>("Cancel", dialog.transform, ("dialogBox", dialog));
		};
		MainMenuAnimationSceneController intro = Build<MainMenuAnimationSceneController>("Intro");
		Engine.Run(1f);
		// After a second on its own, the intro must not have loaded any scene.
		Assert.False(SceneManager.GetActiveScene().IsValid());

		intro.LoadMainMenu();
		Engine.Frame();
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

		// Opening the dialog disables the listed item, and Cancel must hide the dialog and enable
		// the item again.
		dialog.SetActive(true);
		Assert.False(item.enabled);
		MenuScenes.Press(dialog.transform.GetChild(0).gameObject);
		Assert.False(dialog.activeSelf);
		Assert.True(item.enabled);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SceneButtonSwitchesScenesIgnoringPressesWhileInputIsBlocked(bool fade)
	{
		int loads = 0;
		Engine.scenes["GridWin"] = () => loads++;
		MySceneManager manager = Build<MySceneManager>("MySceneManager");
		Image fadeImage = manager.gameObject.AddComponent<Image>();
		fadeImage.color = Color.clear;
		Engine.Set(manager, "fadeImage", fadeImage);
		FadeToScene button = MenuScenes.Pressable<FadeToScene>("ToGridWin", null, ("toScene", MySceneManager.Scenes.GridWin), ("fade", fade));

		// A press made while input is blocked must not load anything, even after a full second.
		manager.acceptInput = false;
		MenuScenes.Press(button.gameObject);
		Engine.Run(1f);
		Assert.Equal(0, loads);

		manager.acceptInput = true;
		MenuScenes.Press(button.gameObject);
		// Within 0.25 s a plain button has loaded GridWin. A fading button has instead darkened
		// its image past 0.3 alpha, and its second press must not add a second load.
		Engine.Run(0.25f);
		Assert.Equal(fade ? 0 : 1, loads);
		Assert.Equal(fade, fadeImage.color.a > 0.3f);
		if (fade)
			MenuScenes.Press(button.gameObject);
		Engine.Run(1f);
		Assert.Equal(1, loads);
		Assert.True(manager.acceptInput);
		// After the switch, input is accepted again and the fade image is clear.
		Assert.Equal(Color.clear, fadeImage.color);
	}

	[Theory]
	[InlineData(true, "Disconnected from match")]
	[InlineData(false, "Play online")]
	public void MainMenuTellsOfADisconnectionAfterAnOnlineMatch(bool matchEnded, string shown)
	{
		Build<MyNetworkManager>("NetworkManager");
		Engine.Frame();
		if (matchEnded)
			MyNetworkManager.myNetworkManager.mainMenu = false;
		Text label = null;
		Engine.scenes["MainMenu"] = () =>
		{
			label = new GameObject("NetworkText").AddComponent<Text>();
			label.text = "Play online";
			label.gameObject.AddComponent<NetworkText>();
		};

		SceneManager.LoadScene("MainMenu");
		Engine.Run(0.1f);

		Assert.Equal(shown, label.text);
	}

	[Fact]
	public void CreditsScrollAndFadeInTheirBandsStopAtSpecialThanksAndCloseRestored()
	{
		GameObject canvas = new GameObject("LicenseCanvas");
		canvas.SetActive(false);
		Transform licenses = MenuScenes.Line<Text>("LicensesSubtitle", canvas.transform, 0.05f);
		Transform bar = MenuScenes.Line<Image>("Bar", licenses, -0.25f);
		Transform license = MenuScenes.Line<Text>("License", licenses, -0.45f);
		Transform thanks = MenuScenes.Line<Text>("SpecialThanksSubtitle", canvas.transform, -1.05f);
		Transform name = MenuScenes.Line<Text>("Name", thanks, -1.55f);
		LicenseCanvasController credits = canvas.AddComponent<LicenseCanvasController>();
		Engine.Set(credits, "subtitles", new[] { licenses, thanks });

		canvas.SetActive(true);
		Assert.False(license.gameObject.activeSelf || name.gameObject.activeSelf);
		// After 1.5 s the special-thanks subtitle must have scrolled to between 4.2 and 4.3. One
		// more second must leave it below 4.3, showing that the scroll has stopped.
		Engine.Run(1.5f);
		Assert.True(thanks.position.y > 4.2f && thanks.position.y < 4.3f);
		Engine.Run(1f);

		Assert.True(thanks.position.y < 4.3f);
		Assert.True(new[] { bar, license, name }.All(line => line.gameObject.activeInHierarchy));
		// At that point the Name line is fully faded in, while the License line and the Bar are
		// fully transparent.
		Assert.True(name.GetComponent<Text>().color.a >= 1f);
		Assert.True(license.GetComponent<Text>().color.a <= 0f && bar.GetComponent<Image>().color.a <= 0f);
		// Closing the canvas must put every line back at its starting height and leave it active.
		canvas.SetActive(false);
		Assert.Equal(new[] { -0.45f, -1.55f }, new[] { license.position.y, name.position.y });
		Assert.True(license.gameObject.activeSelf && name.gameObject.activeSelf);
	}

	[Fact]
	public void CreditsEntryPaysItsBonusOnce()
	{
		StartGameManager();
		MenuScenes.Labelled<CreditsCanvasController>("CreditsCanvas", ("expSlider", new GameObject("Experience").AddComponent<Slider>()));
		// The entry pays a bonus of 5. It is pressed twice, half a second apart, and the saved
		// credits must be 5, not 10.
		LicenseCanvasButton entry = MenuScenes.Pressable<LicenseCanvasButton>("Entry", null, ("bonus", 5));
		Engine.Frame();

		MenuScenes.Press(entry.gameObject);
		Engine.Run(0.5f);
		MenuScenes.Press(entry.gameObject);
		Engine.Run(0.5f);

		Assert.Equal(Color.red, entry.GetComponent<Text>().color);
		Engine.Clear();
		Assert.Equal(5, StartGameManager().credits);
	}
}
