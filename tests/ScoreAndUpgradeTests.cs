// Jobs 11, 12 and 17 (score screen, upgrades, ads) and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game through its score screen, upgrade panel and ad flow, checking saved prefs,
/// on-screen label text and printed log lines after each press or click. Most tests seed prefs,
/// start a game or scene, wait for a panel, then press handlers in the order a player would.
/// PlayToScoreScreen is the shared path into the score screen: it plays until a score threshold is
/// passed, then stops defending so the round ends. Theories reuse one body across several buttons
/// or saved ad types.
/// </summary>
public class ScoreAndUpgradeTests : GameTest
{
	/// <summary>Plays until the score passes `score`, then stops defending until the score screen is up.</summary>
	void PlayToScoreScreen(int score, params (string key, int value)[] prefs)
	{
		// The prefs given to the helper are passed straight on to PlayGame.
		PlayGame(prefs);
		// Defending continues only while the score is at or below the threshold, with 300 as the
		// limit.
		Defend(() => Score > score, 300);
		// With defending stopped the round is expected to end on its own, so the wait allows up to
		// 120.
		WaitUntil(() => Shown("PanelScore"), 120);
		Assert.True(Shown("PanelScore"));
	}

	[Fact]
	public void ScoreScreen_TalliesUnlocksTheSawOffersTheRewardAdAndReplays()
	{
		// HighScore 100 is below any score over 800, so this round becomes the new high score;
		// coins 200 makes every coin total read 200 plus the score.
		PlayToScoreScreen(800, ("firstTimeScoreScene", 1), ("UpgradeSceneVisits", 2), ("HighScore", 100), ("coins", 200),
			("Difficulty", 1), ("gatlingLvl", 3), ("castleLvl", 2));
		int score = Pref("GameScore");
		Assert.InRange(score, 801, 1999);
		Wait(3);
		Assert.Equal(score.ToString(), Label("scoreValue"));
		Assert.Equal(score.ToString(), Label("highscoreValue"));
		Assert.Equal(score.ToString(), Label("rankValue"));
		Assert.Equal(score, Pref("HighScore"));
		// For a score of 950, the label reads "1150" and the saved coins are 1150.
		Assert.Equal((200 + score).ToString(), Label("totalCoins"));
		Assert.Equal(200 + score, Pref("coins"));
		Assert.Contains("Reporting Score", Printed);	// posted to the leaderboard (not signed in here)

		WaitUntil(() => Shown("UnlockPopupSaw"), 3);
		Assert.True(Shown("UnlockPopupSaw"));	// more than 800: the saw
		Assert.Equal(1, Pref("sawLvl"));
		// While the unlock popup is up, neither restart nor home can be used.
		Assert.False(Enabled("RestartButton") || Enabled("HomeButton"));
		Press("ScoreManager.HidePopup");
		Assert.False(Shown("UnlockPopupSaw"));
		Wait(1);
		Assert.True(Shown("AdMenu"));
		Press("ScoreManager.AdMenuYes");
		Wait(0.1f);
		Assert.Contains("[Ad] shown: rewardedVideoZone", Printed);
		Assert.False(Shown("AdMenu"));
		// The reward adds 500, so a score of 950 gives 200 + 950 + 500 = 1650.
		Assert.Equal(200 + score + 500, Pref("coins"));
		Wait(3);
		Assert.Equal((200 + score + 500).ToString(), Label("totalCoins"));
		Assert.True(Shown("Buttons") && Enabled("RestartButton"));
		// Replay goes through LoadingScene before GameScene, so the scene is checked twice.
		Press("ScoreManager.Replay");
		Wait(0.1f);
		Assert.Equal("LoadingScene", Engine.SceneName);
		Wait(1);
		Assert.Equal("GameScene", Engine.SceneName);
	}

	[Fact]
	public void ScoreScreen_TheFirstOneLeadsToTheUpgradeTutorialThenHome()
	{
		// With no prefs seeded this is the first score screen, which leads into the tutorial.
		PlayGame();
		WaitUntil(() => Shown("PanelScore"), 60);
		Wait(4);
		// Of the four score-screen buttons, only the upgrades button is shown.
		Assert.Equal(new[] { "UpgradesButton" }, new[] { "UpgradesButton", "RestartButton", "HomeButton", "LeaderboardButton" }.Where(Shown));
		Press("UIManager.GoUpgradeScene");
		Assert.True(Shown("PanelUpgrade") && Shown("UpgradeTutorial"));
		// Each tutorial step is dismissed only after waiting just over 2.
		Wait(2.1f);
		Press("UpgradeManager.HideUpgradeTutorial");
		Assert.True(Shown("UpgradeTutorial"));	// the coin-store step
		Wait(2.1f);
		Press("UpgradeManager.HideUpgradeTutorial");
		Assert.False(Shown("UpgradeTutorial"));
		Assert.True(Shown("InAppsMenu"));
		Press("UpgradeManager.HideInApps");
		// The visit is counted, so UpgradeSceneVisits reaches 2.
		Assert.Equal(2, Pref("UpgradeSceneVisits"));
		Press("MainMenu.UpgradeMenuBack");
		// On returning, home and restart now show as well.
		Assert.True(Shown("PanelScore"));
		Assert.True(Shown("HomeButton") && Shown("RestartButton"));
		Press("ScoreManager.Home");
		Wait(1);
		Assert.Equal("MainMenu", Engine.SceneName);
		Assert.True(Shown("PanelMenu"));
	}

	[Fact]
	public void ScoreScreen_AnUnlockedDifficultyShowsItsPopupThenTheAdStepOnce()
	{
		// The saw and heater are already unlocked, so the only popup is the difficulty one.
		PlayGame(("firstTimeScoreScene", 1), ("sawLvl", 1), ("heaterLvl", 1));
		GameDirector.unlockedMedium = true;	// as SpawnManager.CheckDifUnlocks does at difficulty level 5
		WaitUntil(() => Shown("PanelScore"), 60);
		WaitUntil(() => Shown("UnlockPopup"), 6);
		Assert.True(Shown("UnlockPopup"));
		Assert.Equal("MEDIUM", Label("popDifficultyLabel"));
		Assert.DoesNotContain("IN WAIT SHOW AD", Printed);	// the ad step waits for the popup
		Click("UnlockOkButton");
		Assert.False(Shown("UnlockPopup"));
		Wait(4);
		// After the popup closes, the ad step runs exactly once.
		Assert.Single(Printed.Split('\n'), l => l.Contains("IN WAIT SHOW AD"));
		Assert.True(Shown("Buttons") && Enabled("RestartButton"));
	}

	[Fact]
	public void Upgrades_BuyingTheNextLevelTakesItsPriceAndRaisesTheLevel()
	{
		SetPrefs(("coins", 5000));
		Start("GameScene");
		Wait(1);
		Press("MainMenu.UpgradeTo");
		Wait(1.5f);
		Assert.True(Shown("PanelUpgrade"));
		Assert.Equal("5000", Label("coinsLabel"));
		// Button0_2 is gatling level 2 at 1000, so buying it leaves 5000 - 1000 = 4000.
		Click("Button0_2");
		Assert.Equal("Titanium Bullets", Label("nameLabel"));
		Assert.Equal("1000", Label("costLabel"));
		Press("UpgradeManager.BuyUpgrade");
		Assert.Equal(2, Pref("gatlingLvl"));
		Assert.Equal(4000, Pref("coins"));
		Assert.Equal("4000", Label("coinsLabel"));
		// Once bought, the buy button hides, and selecting the level again shows UNLOCKED.
		Assert.False(Shown("BuyUpgradeButton"));
		Click("Button0_2");
		Assert.Equal("UNLOCKED", Label("costLabel"));
		Press("UpgradeManager.ShowInApps");
		Assert.True(Shown("InAppsMenu"));
		Press("UpgradeManager.HideInApps");
		Assert.False(Shown("InAppsMenu"));
		Press("MainMenu.UpgradeMenuBack");
		Wait(1.5f);
		Assert.True(Shown("PanelMenu") && Shown("PlayButton"));
	}

	[Fact]
	public void Upgrades_BuyUpgradeWithTooFewCoinsChangesNothing()
	{
		SetPrefs(("coins", 1500));
		Start("GameScene");
		Wait(1);
		Press("MainMenu.UpgradeTo");
		Wait(1.5f);
		Click("Button0_2");	// 1000: affordable, the buy button shows
		Click("Button2_2");	// 2000: the button is left up, but the price is checked
		Assert.Equal("2000", Label("costLabel"));
		Press("UpgradeManager.BuyUpgrade");
		// 1500 is below 2000, so castleLvl stays at 1 and the coins are untouched.
		Assert.Equal(1, Pref("castleLvl"));
		Assert.Equal(1500, Pref("coins"));
		Assert.Equal("1500", Label("coinsLabel"));
	}

	[Theory]
	[InlineData("Button0_1", 0, "UNLOCKED", false)]	// bought
	[InlineData("Button0_3", 9999, "4000", false)]		// not the next level
	[InlineData("Button4_1", 1000, "1000", true)]		// next level, affordable
	[InlineData("Button1_1", 99999, null, false)]		// the saw is unlocked by score, not bought
	[InlineData("Button3_1", 99999, null, false)]		// so is the heater
	public void Upgrades_OnlyTheNextLevelCanBeBought(string button, int coins, string cost, bool buyShown)
	{
		SetPrefs(("coins", coins));
		Start("GameScene");
		Wait(1);
		Press("MainMenu.UpgradeTo");
		Wait(1.5f);
		// Every case selects Button4_1 and closes the coin shop first, so each checked button is
		// clicked from the same state.
		Click("Button4_1");
		Press("UpgradeManager.HideInApps");
		Click(button);
		// A null cost means the saw and heater levels show no price at all.
		Assert.Equal(cost, Label("costLabel"));
		Assert.Equal(buyShown, Shown("BuyUpgradeButton"));
	}

	[Fact]
	public void Upgrades_NothingIsSelectedOrBoughtWhileTheTutorialOrCoinShopIsOpen()
	{
		// UpgradeSceneVisits 1 makes the panel open with the tutorial.
		SetPrefs(("coins", 5000), ("UpgradeSceneVisits", 1));
		Start("GameScene");
		Wait(1);
		Press("MainMenu.UpgradeTo");
		Wait(1.5f);
		Assert.True(Shown("UpgradeTutorial"));
		// The back button stays hidden until the tutorial ends.
		Assert.False(Shown("UpgradeBackButton"));
		// During the tutorial, a click leaves the selection on the first item, and ShowInApps does
		// nothing.
		Click("Button0_2");
		Assert.Equal("Gattington", Label("nameLabel"));
		Press("UpgradeManager.ShowInApps");
		Assert.False(Shown("InAppsMenu"));
		Wait(2);
		Press("UpgradeManager.HideUpgradeTutorial");
		Wait(2.1f);
		Press("UpgradeManager.HideUpgradeTutorial");	// the coin-store step opens the coin shop
		// With the coin shop open, selecting and buying are both ignored.
		Click("Button0_2");
		Press("UpgradeManager.BuyUpgrade");
		Assert.Equal("Gattington", Label("nameLabel"));
		Assert.Equal(1, Pref("gatlingLvl"));
		Assert.Equal(5000, Pref("coins"));
		Press("UpgradeManager.HideInApps");
		// After the shop closes, selection works again.
		Click("Button0_2");
		Assert.Equal("Titanium Bullets", Label("nameLabel"));
	}

	[Fact]
	public void Ads_ServerChecksFailAndALaterScoreScreenShowsAnInterstitialThatAddsNoCoins()
	{
		PlayGame(("firstTimeScoreScene", 1), ("coins", 300));
		// Both server checks fail here, so the ad type falls back to alternating, and with no
		// saved LastAdType the value becomes 2.
		Assert.Contains("Didnt Connect", Printed);
		Assert.Contains("Couldnt get Ad Setting", Printed);
		Assert.Equal(2, Pref("LastAdType"));
		WaitUntil(() => Shown("PanelScore"), 60);
		Wait(4);
		// Type 2 shows the interstitial zone, and the coins gain only the score.
		Assert.Contains("[Ad] shown: defaultZone", Printed);
		Assert.DoesNotContain("rewardedVideoZone", Printed);
		int coins = 300 + Pref("GameScore");
		Assert.Equal(coins, Pref("coins"));
		Assert.True(Shown("Buttons") && Shown("RestartButton"));
		// A failed reward answer adds nothing.
		Press("ScoreManager.FinishedRewardAd false");	// what the ad's Failed answer calls
		Assert.Equal(coins, Pref("coins"));
	}

	[Theory]
	[InlineData(0, 2)]
	[InlineData(1, 2)]
	[InlineData(2, 1)]
	public void Ads_EachLaunchAlternatesTheAdType(int last, int next)
	{
		// A saved 0 or 1 becomes 2, and a saved 2 becomes 1.
		SetPrefs(("LastAdType", last));
		Start("GameScene");
		Wait(1);
		Assert.Equal(next, Pref("LastAdType"));
	}
}
