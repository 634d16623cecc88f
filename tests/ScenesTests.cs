// Jobs 13-16 (store, powerups scene, buy-coins scene, options scene) and the rules they rest on.
using UnityEngine;
using Xunit;

public class ScenesTests : GameTest
{
	/// <summary>
	/// Gives the sprite name on the object Obj finds, which prefers an active object of that name.
	/// </summary>
	static string Sprite(string name) { return Obj(name).GetComponent<UISprite>().spriteName; }

	/// <summary>
	/// Presses the given handler once for each tutorial page, to get through the tutorial.
	/// </summary>
	void EndTutorial(string handler, int steps)
	{
		for (int i = 0; i < steps; i++) Press(handler);
	}

	[Fact]
	public void Store_TutorialThenBuyingAWeaponForASlotAndBuyCoinsWithTheStoreAsTheWayBack()
	{
		SetPrefs(("PlayerCoins", 1000));
		Start("Store");
		Wait(0.1f);
		Assert.Equal("WELCOME TO THE LAB", Label("TutorialText"));
		// Four presses close the store tutorial, and this first visit counts as session 1.
		EndTutorial("StoreManager2.TutorialNext", 4);
		Assert.False(Shown("StoreTutorial"));
		Assert.Equal(1, Pref("StoreSessions"));
		Assert.Equal("1000", Label("coinsText"));
		Assert.Equal("350", Label("price"));
		// Picks slot 1, then steps right to a weapon whose price shows as 150 instead of 350.
		Click("SlotButton1");
		Click("ArrowRight");
		Assert.Equal("150", Label("price"));
		Press("StoreManager2.Buy");
		// Slot1 saves the chosen weapon as 2, Slot1JC1 marks it owned, and the coins drop to 1000
		// - 150 = 850.
		Assert.Equal(2, Pref("Slot1"));
		Assert.Equal(1, Pref("Slot1JC1"));
		Assert.Equal(850, Pref("PlayerCoins"));
		Assert.Equal("850", Label("coinsText"));
		Assert.Equal("lab_bouncer_50_normal", Sprite("SlotTexture1"));
		Click("SlotButton1");
		// Clicking the slot again shows the weapon as owned, marked with no price.
		Assert.True(Shown("mark") && !Shown("price"));	// owned now: select, no price

		Press("StoreManager2.BuyCoins");
		Wait(1.2f);
		Assert.Equal("BuyCoinsScene", Engine.SceneName);
		// Back from buying coins returns to the store, with its tutorial still closed and slot 1
		// still showing the bought weapon.
		Press("BuyCoinsManager.Back");
		Wait(1.2f);
		Assert.Equal("Store", Engine.SceneName);
		Assert.False(Shown("StoreTutorial"));
		Assert.Equal("lab_bouncer_50_normal", Sprite("SlotTexture1"));
		Press("StoreManager2.Home");
		Wait(1.2f);
		Assert.Equal("MainMenu", Engine.SceneName);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	public void Store_AWeaponBoughtIsSavedUnderItsSlot(int slot)
	{
		// StoreSessions 1 makes this a later visit, so the tutorial stays closed.
		SetPrefs(("PlayerCoins", 1000), ("StoreSessions", 1));
		Start("Store");
		Wait(0.1f);
		Click("SlotButton" + slot);
		Press("StoreManager2.Buy");
		for (int i = 1; i <= 4; i++)
		{
			// Only the chosen slot gets weapon 1 and its Laser1 flag, and the others still show
			// unequipped.
			Assert.Equal(i == slot ? 1 : 0, Pref("Slot" + i));
			Assert.Equal(i == slot ? 1 : 0, Pref("Slot" + i + "Laser1"));
			Assert.Equal(i == slot ? "lab_deathray_50_normal" : "lab_unequipped", Sprite("SlotTexture" + i));
		}
		// The first weapon costs 350, and 1000 - 350 = 650.
		Assert.Equal(650, Pref("PlayerCoins"));
	}

	/// <summary>
	/// The first row is one coin short of 350, so nothing changes. In the second row the weapon is
	/// owned, so it is equipped and nothing is paid.
	/// </summary>
	[Theory]
	[InlineData(349, 0, 0, 349)]	// too few coins: nothing
	[InlineData(1000, 1, 1, 1000)]	// owned: selected without paying
	public void Store_BuyChargesOnlyForAnUnownedAffordableWeapon(int coins, int owned, int slotAfter, int coinsAfter)
	{
		SetPrefs(("PlayerCoins", coins), ("StoreSessions", 1), ("Slot2Laser1", owned));
		Start("Store");
		Wait(0.1f);
		Click("SlotButton2");
		Press("StoreManager2.Buy");
		Assert.Equal(slotAfter, Pref("Slot2"));
		Assert.Equal(coinsAfter, Pref("PlayerCoins"));
		Assert.Equal(coinsAfter.ToString(), Label("coinsText"));
	}

	[Fact]
	public void PowerupsScene_TutorialThenBuyAssignAndPlay()
	{
		SetPrefs(("PlayerCoins", 100));
		Start("PowerupsScene");
		Wait(0.1f);
		Assert.True(Shown("PowerupsTutorial"));
		EndTutorial("powerupsSceneManager2.TutorialNext", 5);
		Assert.False(Shown("PowerupsTutorial"));
		// The first visit's tutorial is stepped through with five presses before buying.
		Assert.Equal("25", Label("pricesLabels1"));
		Assert.Equal("0X", Label("amountLables1"));
		Click("BuyButton1");
		Assert.Equal(1, Pref("PowerupAmount1"));
		// The freeze powerup costs 25, and 100 - 25 = 75.
		Assert.Equal(75, Pref("PlayerCoins"));
		Assert.Equal("75", Label("coinsText"));
		Assert.Equal("1X", Label("amountLables1"));
		Click("Slot2Button");
		// Choosing slot 2 moves the highlight there.
		Assert.True(Shown("highlight2") && !Shown("highlight1"));
		Click("AssignButton1");
		// Assigning powerup 1 saves it as Powerup2 and shows its icon on the slot-2 button.
		Assert.Equal(1, Pref("Powerup2"));
		Assert.Equal("powerup_freeze", Sprite("slot2ButtonTexture"));
		Press("powerupsSceneManager2.Play");
		Wait(0.1f);
		// Play goes through LoadingScene, then GameScene.
		Assert.Equal("LoadingScene", Engine.SceneName);
		Wait(1);
		Assert.Equal("GameScene", Engine.SceneName);
	}

	/// <summary>
	/// The columns are: powerup, stock, coins, stock after, coins after. In the first row, 98 goes
	/// to 99 for 100 - 40 = 60 coins. At 99 nothing is bought, and 24 coins are one short of the 25
	/// price.
	/// </summary>
	[Theory]
	[InlineData(0, 98, 100, 99, 40)]	// the last one under the cap
	[InlineData(0, 99, 100, 99, 100)]	// at 99: no coins taken
	[InlineData(1, 0, 24, 0, 24)]		// too few coins
	public void PowerupsScene_BuyTakesCoinsOnlyWhileTheStockIsUnder99(int powerup, int stock, int coins, int stockAfter, int coinsAfter)
	{
		SetPrefs(("PlayerCoins", coins), ("powerupsSessions", 1), ("PowerupAmount" + powerup, stock));
		Start("PowerupsScene");
		Wait(0.1f);
		Click("BuyButton" + powerup);
		Assert.Equal(stockAfter, Pref("PowerupAmount" + powerup));
		Assert.Equal(coinsAfter, Pref("PlayerCoins"));
		Assert.Equal(stockAfter + "X", Label("amountLables" + powerup));
	}

	[Fact]
	public void PowerupsScene_AssignRefusesThePowerupTheOtherSlotHolds()
	{
		// Slot 1 holds powerup 2 and slot 2 holds powerup 0.
		SetPrefs(("powerupsSessions", 1), ("Powerup1", 2), ("Powerup2", 0));
		Start("PowerupsScene");
		Wait(0.1f);
		Assert.Equal("powerup_mines", Sprite("slot1ButtonTexture"));
		Click("Slot2Button");
		// Putting powerup 2 in slot 2 is refused because slot 1 holds it.
		Click("AssignButton2");
		Assert.Equal(0, Pref("Powerup2"));
		Assert.Equal("powerup_shield", Sprite("slot2ButtonTexture"));
		Click("AssignButton3");
		Assert.Equal(3, Pref("Powerup2"));
		Click("Slot1Button");
		// Powerup 3 now sits in slot 2, so slot 1 keeps powerup 2.
		Click("AssignButton3");
		Assert.Equal(2, Pref("Powerup1"));
	}

	/// <summary>
	/// The columns are: scene, its session key, a handler that leaves the scene, and the scene that
	/// must still be shown while its tutorial is open.
	/// </summary>
	[Theory]
	[InlineData("Store", "StoreSessions", "StoreManager2.Home", "Store")]
	[InlineData("Store", "StoreSessions", "StoreManager2.BuyCoins", "Store")]
	[InlineData("PowerupsScene", "powerupsSessions", "powerupsSceneManager2.Play", "PowerupsScene")]
	[InlineData("PowerupsScene", "powerupsSessions", "powerupsSceneManager2.BuyCoins", "PowerupsScene")]
	public void SceneTutorials_ShowOnTheFirstVisitOnlyAndHoldTheSceneUntilDone(string scene, string sessions, string handler, string stays)
	{
		Start(scene);
		Wait(0.1f);
		// On the first visit the tutorial is open, so the handler does not leave the scene.
		Press(handler);
		Wait(1.2f);
		Assert.Equal(stays, Engine.SceneName);
		Assert.Equal(1, Pref(sessions));
		// The relaunch reuses the saved prefs, so the second visit has no tutorial and the handler
		// leaves.
		Relaunch(scene);
		Wait(0.1f);
		Assert.False(Shown(scene == "Store" ? "StoreTutorial" : "PowerupsTutorial"));
		Assert.Equal(2, Pref(sessions));
		Press(handler);
		Wait(1.2f);
		Assert.NotEqual(scene, Engine.SceneName);
	}

	[Fact]
	public void BuyCoins_TheStoreAnswersUnpaidCoinsStayAndBackOrMenuLeave()
	{
		// powerupsSessions 1 skips that scene's tutorial before going on to buy coins.
		SetPrefs(("PlayerCoins", 500), ("powerupsSessions", 1));
		Start("PowerupsScene");
		Press("powerupsSceneManager2.BuyCoins");
		Wait(1.2f);
		Assert.Equal("BuyCoinsScene", Engine.SceneName);
		Assert.Equal("500", Label("coinsText"));
		Press("BuyCoinsManager.Buy 1");
		Wait(0.1f);
		// The purchase request is printed and answered as failed, so the coins stay at 500.
		Assert.Contains("[Store] purchase of product 1 asked", Printed);
		Assert.Contains("transction failed", Printed);
		Assert.Equal(500, Pref("PlayerCoins"));
		Assert.Equal("500", Label("coinsText"));
		Press("BuyCoinsManager.Back");
		Wait(1.2f);
		// Back returns to the scene that opened buying coins, here PowerupsScene.
		Assert.Equal("PowerupsScene", Engine.SceneName);
		Press("powerupsSceneManager2.BuyCoins");
		Wait(1.2f);
		Press("BuyCoinsManager.Menu");
		Wait(1.2f);
		Assert.Equal("MainMenu", Engine.SceneName);
	}

	[Fact]
	public void BuyCoins_OnePurchaseAtATimeAndOnlyAPaidOneAddsCoins()
	{
		SetPrefs(("PlayerCoins", 500));
		Start("BuyCoinsScene");
		Click("BuyButton2");
		Click("BuyButton3");	// ignored while the first is pending
		Wait(0.1f);
		// Exactly one purchase request is printed while the first is pending.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(Printed, @"\[Store\] purchase"));
		Assert.Equal(500, Pref("PlayerCoins"));
		BillingStore.PayForTests(1000);	// the test's own call: the store pays from now on
		// The first purchase has ended, so this click is taken.
		Click("BuyButton3");	// the unpaid answer ended the first purchase
		Wait(0.1f);
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(Printed, @"\[Store\] purchase").Count);
		// The paid purchase adds 1000 to the 500 coins.
		Assert.Equal(1500, Pref("PlayerCoins"));
		Assert.Equal("1500", Label("coinsText"));
	}

	[Theory]
	[InlineData("Store")]
	[InlineData("PowerupsScene")]
	[InlineData("Options")]
	[InlineData("MainMenu")]
	public void LoadingScene_GoesWhereGameDirectorLoadingSceneSays(string scene)
	{
		GameDirector.loadingScene = scene;	// as the scene that sent the player here set it
		Start("LoadingScene");
		// At 0.4 s the loading scene is still shown, and by 0.6 s it has moved on.
		Wait(0.4f);
		Assert.Equal("LoadingScene", Engine.SceneName);	// it waits half a second
		Wait(0.2f);
		Assert.Equal(scene, Engine.SceneName);
	}

	[Fact]
	public void Options_SoundAndMusicSwitchesSaveCreditsAndLightsCycleVisitUsAndHome()
	{
		SetPrefs(("MusicOn", 1), ("SoundOn", 1));
		Start("Options");
		Wait(0.1f);
		// The spawned music object's volume follows the MusicOn setting.
		AudioSource music = Obj("MusicObject(Clone)").GetComponent<AudioSource>();
		Assert.True(Shown("credits1") && Shown("lights0") && Shown("lights1") && !Shown("lights2"));
		Press("OptionsManager.MusicPressed");
		Assert.Equal(0, Pref("MusicOn"));
		Assert.Equal(0f, music.volume);
		Press("OptionsManager.MusicPressed");
		Assert.Equal(1, Pref("MusicOn"));
		Assert.Equal(1f, music.volume);
		Assert.True(Shown("musicOn") && !Shown("musicOff"));
		Press("OptionsManager.SoundPressed");
		Assert.Equal(0, Pref("SoundOn"));
		Assert.True(Shown("soundOff") && !Shown("soundOn"));
		Assert.False(GameDirector.soundOn);
		Wait(0.5f);
		// After 0.5 s the lights have moved from 0 and 1 to 2 and 3.
		Assert.True(Shown("lights2") && Shown("lights3") && !Shown("lights0"));
		Wait(1.5f);
		// After 2 s in all, the credits show their second page.
		Assert.True(Shown("credits2") && !Shown("credits1"));
		Press("OptionsManager.VisitUs");
		Assert.Contains("OpenURL http://www.gamestudio.example", Printed);
		Press("OptionsManager.HomePressed");
		Wait(0.1f);
		Assert.Equal("MainMenu", Engine.SceneName);
	}

	[Theory]
	[InlineData(0, 0)]
	[InlineData(1, 0)]
	[InlineData(0, 1)]
	public void Options_TheSwitchesShowTheSavedSettings(int musicOn, int soundOn)
	{
		SetPrefs(("MusicOn", musicOn), ("SoundOn", soundOn));
		Start("Options");
		Wait(0.1f);
		Assert.Equal(musicOn == 1, Shown("musicOn"));
		Assert.Equal(musicOn == 0, Shown("musicOff"));
		Assert.Equal(soundOn == 1, Shown("soundOn"));
		// The handle sprite also follows the saved music setting.
		Assert.Equal(musicOn == 1 ? "switch_on" : "switch_off", Sprite("musicOnHandle"));
		Press("OptionsManager.MusicPressed");	// one press turns the saved setting over
		Press("OptionsManager.SoundPressed");
		// Each press flips its saved setting between 0 and 1.
		Assert.Equal(1 - musicOn, Pref("MusicOn"));
		Assert.Equal(1 - soundOn, Pref("SoundOn"));
	}
}
