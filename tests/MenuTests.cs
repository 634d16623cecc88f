// Jobs 1-5 (launch, rate prompt, options panel, difficulty, play) and the menu rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void Launch_GoesFromTheLoadingSceneToTheMenuAndWritesTheDefaultProfile()
	{
		// The launch starts in LoadingScene, which moves to GameScene within 3 s.
		Start("LoadingScene");
		Assert.Equal("LoadingScene", Engine.SceneName);
		Wait(3);
		Assert.Equal("GameScene", Engine.SceneName);
		Assert.True(Shown("PanelMenu") && Shown("PlayButton"));
		Assert.False(Shown("PanelGame"));
		// On a first launch the levels are written in this order: castle, gatling, saw, heater,
		// health.
		Assert.Equal(new[] { 1, 1, 0, 0, 0 }, new[] { Pref("castleLvl"), Pref("gatlingLvl"), Pref("sawLvl"), Pref("heaterLvl"), Pref("healthLvl") });
		// Checks that the keys exist, since a missing key would also read as 0.
		Assert.True(PlayerPrefs.All.ContainsKey("sawLvl") && PlayerPrefs.All.ContainsKey("healthLvl"));
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Pref("MusicPref"), Pref("SoundsPref"), Pref("PlayedSessions"), Pref("MenuVisits") });

		// A change made between launches must survive the relaunch, which reuses the same prefs
		// file.
		PlayerPrefs.SetInt("coins", 700);
		Relaunch("LoadingScene");
		Wait(3);
		// Each launch counts one more session and one more menu visit.
		Assert.Equal(2, Pref("PlayedSessions"));
		Assert.Equal(2, Pref("MenuVisits"));
		Assert.Equal(700, Pref("coins"));	// a later launch keeps the profile
	}

	[Fact]
	public void RatePrompt_OpensOnTheSixthVisitAndRatedIsSaved()
	{
		// With 5 saved visits, this launch is the sixth.
		SetPrefs(("MenuVisits", 5));
		Start("GameScene");
		Wait(1);
		Assert.Contains("[Rate dialog] Like this game?", Printed);
		// Answers the prompt with "rated", which saves Rated as 1 and closes the dialog.
		Run("rate rated");
		Assert.Equal(1, Pref("Rated"));
		Assert.Null(MobileNativeRateUs.Open);
		// Rating from the menu is checked through the OpenURL line the engine prints.
		Press("MainMenu.RateApp");
		Assert.Contains("OpenURL https://itunes.apple.com/", Printed);
	}

	/// <summary>
	/// The columns are: saved visits, saved Rated, the answer given, whether the prompt opens, and
	/// Rated afterwards. The prompt opens when visits + 1 is a multiple of 6, as 6 and 12 are and 5
	/// and 7 are not, but not once Rated is 1.
	/// </summary>
	[Theory]
	[InlineData(4, 0, null, false, 0)]			// 5th visit: no prompt
	[InlineData(6, 0, null, false, 0)]			// 7th visit: no prompt
	[InlineData(11, 0, "declined", true, 1)]	// 12th visit: prompt; declined counts as rated
	[InlineData(5, 0, "remind", true, 0)]		// remind leaves Rated at 0
	[InlineData(5, 1, null, false, 1)]			// never once Rated=1
	public void RatePrompt_OnlyOnEverySixthVisitWhileNotRated(int visits, int rated, string answer, bool opens, int ratedAfter)
	{
		SetPrefs(("MenuVisits", visits), ("Rated", rated));
		Start("GameScene");
		Wait(1);
		Assert.Equal(opens, MobileNativeRateUs.Open != null);
		if (answer != null) Run("rate " + answer);
		Assert.Equal(ratedAfter, Pref("Rated"));
		// The visit counter rises on every launch, whether or not the prompt opens.
		Assert.Equal(visits + 1, Pref("MenuVisits"));
	}

	[Fact]
	public void OptionsPanel_TogglesSaveAndResetYesStartsAfresh()
	{
		Start("GameScene");
		Wait(1);
		Press("MainMenu.OptionsTo");
		Wait(1.5f);
		Assert.True(Shown("PanelOptions"));
		Assert.False(Shown("PanelMenu"));
		Press("MainMenu.ChangeMusicToggle");
		Press("MainMenu.ChangeSoundsToggle");
		Press("MainMenu.ChangeTutorialToggle");
		// Each toggle flips its default: music and sounds from 1 to 0, and the tutorial replay
		// from 0 to 1.
		Assert.Equal(new[] { 0, 0, 1 }, new[] { Pref("MusicPref"), Pref("SoundsPref"), Pref("ReplayTutorial") });
		Press("MainMenu.OptionsBack");
		Wait(1.5f);
		Assert.True(Shown("PanelMenu") && Shown("MMButtons"));

		Press("MainMenu.OptionsTo");
		Wait(1.5f);
		// Reset first opens a popup; only ResetYes goes on to wipe the profile.
		Press("MainMenu.Reset");
		Assert.True(Shown("ResetPopup"));
		Press("MainMenu.ResetYes");
		Wait(1);
		Assert.Equal("GameScene", Engine.SceneName);
		Assert.True(Shown("PanelMenu"));
		// After the wipe, the defaults are back and this counts as the first session again.
		Assert.Equal(new[] { 1, 1, 0, 1 }, new[] { Pref("MusicPref"), Pref("SoundsPref"), Pref("ReplayTutorial"), Pref("PlayedSessions") });
		Assert.Equal(1, Pref("gatlingLvl"));
	}

	[Fact]
	public void ResetNo_ReenablesExactlyTheButtonsResetDisabled()
	{
		Start("GameScene");
		Wait(1);
		Press("MainMenu.OptionsTo");
		Wait(1.5f);
		// The expected order matches the order in which DisabledButtons reports them, since the
		// arrays are compared item by item.
		string[] options = { "MusicButton", "SoundsButton", "TutorialButton", "OptionsBackButton", "ResetButton" };
		Press("MainMenu.Reset");
		Assert.Equal(options, DisabledButtons());
		Press("MainMenu.ChangeMusicToggle");
		// A press on a disabled button changes nothing, and the command runner prints why.
		Assert.Contains("nothing happens: button 'MusicButton' is disabled", Printed);
		Assert.Equal(1, Pref("MusicPref"));
		Press("MainMenu.ResetNo");
		Assert.False(Shown("ResetPopup"));
		Assert.Empty(DisabledButtons());
		// ResetNo leaves the saved profile as it was.
		Assert.Equal(1, Pref("PlayedSessions"));	// nothing wiped
	}

	static string[] DisabledButtons()
	{
		// Only active buttons are looked at, so hidden panels' buttons do not count.
		return Engine.Components<UIButton>().Where(b => b.gameObject.activeInHierarchy && !b.isEnabled).Select(b => b.name).ToArray();
	}

	[Fact]
	public void Difficulty_AnUnlockedTierIsChosenAndSaved()
	{
		// Both tiers are unlocked, and tier 2 is saved as the current choice.
		SetPrefs(("DifficultyMedium", 1), ("DifficultyInsane", 1), ("Difficulty", 2));
		Start("GameScene");
		Wait(1);
		Press("MainMenu.DifficultyTo");
		Wait(1.5f);
		Assert.True(Shown("PanelDifficulty"));
		Assert.True(Shown("difficultySprites2") && !Shown("difficultySprites1") && !Shown("difficultySprites0"));	// the saved one marked
		// The number after the handler name is the tier passed to it.
		Press("MainMenu.SetDifficultyButton 1");
		Assert.Equal(1, Pref("Difficulty"));
		Assert.True(Shown("difficultySprites1"));
		Assert.False(Shown("difficultySprites2"));
		Press("MainMenu.DifficultyBack");
		Wait(1.5f);
		Assert.True(Shown("PanelMenu") && Shown("PlayButton"));
		// The choice also reaches GameDirector.difficultySettings once the panel is left.
		Assert.Equal(1, GameDirector.difficultySettings);
	}

	[Theory]
	[InlineData(0, 0, false, false)]
	[InlineData(1, 0, true, false)]
	[InlineData(0, 1, false, true)]
	[InlineData(2, 1, false, true)]		// only exactly 1 unlocks
	public void Difficulty_LockedTiersButtonsStayDisabledUntilUnlocked(int medium, int insane, bool mediumOn, bool insaneOn)
	{
		SetPrefs(("DifficultyMedium", medium), ("DifficultyInsane", insane));
		Start("GameScene");
		Wait(1);
		Press("MainMenu.DifficultyTo");
		Wait(1.5f);
		Assert.Equal(mediumOn, Enabled("MediumButton"));
		Assert.Equal(insaneOn, Enabled("InsaneButton"));
		Press("MainMenu.SetDifficultyButton 1");
		Press("MainMenu.SetDifficultyButton 2");
		// Tier 1 is pressed, then tier 2, so the last enabled tier wins. For example, row 1, 0
		// enables medium only and saves 1; row 0, 0 saves 0.
		Assert.Equal(insaneOn ? 2 : mediumOn ? 1 : 0, Pref("Difficulty"));
	}

	[Fact]
	public void Play_ZoomsInThenStartsTheGameWithSpawningOn()
	{
		SetPrefs(("PlayedTutorial", 1));
		Start("GameScene");
		Wait(1);
		Press("MainMenu.Play");
		Assert.False(Shown("PanelMenu"));
		Wait(1);
		Assert.False(Shown("PanelGame"));	// the zoom is still playing
		Wait(3);
		Assert.True(Shown("PanelGame") && Shown("PauseButton"));
		Assert.False(Shown("Menu3DObjects"));
		Assert.Equal("0", Label("nScore"));
		// Pressing Play counts one played game.
		Assert.Equal(1, Pref("PlayedGames"));
		Wait(3);
		// Three more seconds into the game, enemies tagged Ufo have spawned.
		Assert.True(Count("Ufo") > 0);
	}

	[Theory]
	[InlineData(0, 0, 0, 0)]	// first play
	[InlineData(1, 1, 0, 0)]	// replay ticked
	[InlineData(1, 0, 1, 0)]	// a saw tutorial is due
	[InlineData(1, 0, 0, 1)]	// a heater tutorial is due
	public void Play_TheTutorialRunsOnFirstPlayReplayOrADueWeaponTutorial(int played, int replay, int sawTutorial, int heaterTutorial)
	{
		// Each row reaches the tutorial by another rule: never played, replay ticked, a saw
		// tutorial due, or a heater tutorial due.
		SetPrefs(("PlayedTutorial", played), ("ReplayTutorial", replay), ("sawTutorial", sawTutorial), ("heaterTutorial", heaterTutorial));
		Start("GameScene");
		Wait(1);
		Press("MainMenu.Play");
		Wait(5);
		Assert.True(Shown("PanelTutorial"));
		Assert.False(Shown("PanelGame"));
		// While the tutorial runs, the game manager is not on.
		Assert.False(The<GameManager>().isOn);
	}
}
