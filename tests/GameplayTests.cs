// Jobs 6-10 (tutorial, gameplay, powerups, pause, rampage/boss/stun) and the in-game rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
	/// <summary>
	/// The planet's turn in degrees, read from the z Euler angle of PlanetHandle, the object that
	/// Drag and Aim rotate.
	/// </summary>
	static float PlanetAngle { get { return Obj("PlanetHandle").transform.eulerAngles.z; } }

	[Fact]
	public void Tutorial_StepsTestTheWeaponsCountKillsAndHandOverToTheGame()
	{
		// This launch does not seed PlayedTutorial, so pressing Play leads into the tutorial and
		// not into a game.
		Start("GameScene");
		Wait(1);
		Press("MainMenu.Play");
		Wait(6);
		Assert.StartsWith("Hussle up", Label("textBubbleLabel"));
		int greenFills = 0;
		Func<bool> testOver = () =>
		{
			// Counts how many of fills0, fills1 and fills2 are shown and green, and keeps the
			// highest count seen across all checks. A weapon test that ends with all three green
			// leaves 3 here even after its fills are hidden.
			greenFills = Math.Max(greenFills, Enumerable.Range(0, 3).Count(i => Shown("fills" + i) && Obj("fills" + i).GetComponent<UISprite>().color.Equals(Color.green)));
			// The weapon test is over once its checkmarks are hidden, which ends Defend early.
			return !Shown("checkmarks");
		};
		// Each pass reacts to the tutorial screen now shown, for at most 300 passes or until the
		// game panel opens. The branches are: a tap for an OK button, five full upward swipes for
		// the spin step, Defend for a weapon test, or a short wait between steps.
		for (int i = 0; i < 300 && !Shown("PanelGame"); i++)
		{
			if (Shown("okButton")) Tap();
			else if (Shown("checkmarks") && Shown("regions"))	// "slide your thumb": spin the planet
				for (int k = 0; k < 5; k++) Run("touch 640 100", "wait 0.05", "touch 640 400", "wait 0.2", "release", "wait 0.2");
			else if (Shown("checkmarks")) Defend(testOver, 1);	// a weapon test: kill its three enemies
			else Wait(0.5f);
		}
		// Three green fills means each enemy of at least one weapon test was counted as killed.
		Assert.Equal(3, greenFills);
		Assert.True(Shown("PanelGame"));
		Assert.False(Shown("PanelTutorial"));
		Assert.Equal(1, Pref("PlayedTutorial"));
		Assert.True(The<GameManager>().isOn);
	}

	[Fact]
	public void Gameplay_TouchAimsTheWeaponsKillsScoreAndHealthZeroEndsOnTheScoreScreen()
	{
		// Plays with default prefs only, so just the castle and the gatling are at level 1.
		PlayGame();
		Assert.True(Shown("GatlingGun") && Shown("JumpingCastle"));
		Assert.False(Shown("SawVisuals") || Shown("HeaterVisual"));	// level 0: not in play
		Assert.Equal("1", Label("waveNumberLabel"));
		float angle = PlanetAngle;
		Drag(100);
		// A 100 px upward drag at about 0.49 degrees per pixel turns the planet near 49 degrees,
		// so 40 to 60 allows for the drag's steps and timing.
		Assert.InRange(PlanetAngle - angle, 40f, 60f);	// upward drag turns it counter-clockwise

		// Defends for up to 120 s until the wave label reads 2, the sign that wave 1 is finished.
		Defend(() => Label("waveNumberLabel") == "2", 120);
		Assert.Equal("2", Label("waveNumberLabel"));	// the first wave's kills are done
		Assert.True(Score >= 100);
		Assert.True(Count("Ufo") + Count("Meteorit") > 0);

		float health = Health;
		// From here on nothing aims, so the first enemy to land lowers the health fill.
		WaitUntil(() => Health < health, 30);	// no defence: enemies reach the planet
		Assert.True(Health < health);
		int score = Score;
		// The game panel closing marks the end of the game; up to 90 s are allowed for health to
		// run out.
		WaitUntil(() => !Shown("PanelGame"), 90);
		Assert.True(Health <= 0);
		Wait(4);
		Assert.True(Shown("PanelScore"));
		// Every UFO and meteor is cleared by the time the score screen shows.
		Assert.Equal(0, Count("Ufo") + Count("Meteorit"));
		// The saved score is at least the score last read during play, and the score screen shows
		// exactly that saved value.
		Assert.True(Pref("GameScore") >= score);
		Assert.Equal(Pref("GameScore").ToString(), Label("scoreValue"));
	}

	[Theory]
	[InlineData(0)]	// shield
	[InlineData(1)]	// freeze
	[InlineData(2)]	// mines
	[InlineData(3)]	// dynamite
	[InlineData(4)]	// satellite
	public void Powerups_APressUsesOneSavedPowerupAndShowsItsEffect(int powerup)
	{
		// Slot 1 gets the tested powerup with 2 in stock, and slot 2 gets the next one modulo 5
		// with 5 in stock. For powerup 4, slot 2 holds powerup 0, since (4 + 1) % 5 = 0.
		PlayGame(("Powerup1", powerup), ("PowerupAmount" + powerup, 2), ("Powerup2", (powerup + 1) % 5), ("PowerupAmount" + (powerup + 1) % 5, 5));
		Assert.Equal("2", Label("nPowerup1Amount"));
		Assert.Equal("5", Label("nPowerup2Amount"));
		// Waits for at least two UFOs so that the dynamite case has targets, then keeps those
		// objects to check later.
		WaitUntil(() => Count("Ufo") >= 2, 20);
		GameObject[] ufos = GameObject.FindGameObjectsWithTag("Ufo");
		Press("GameManager.Powerup1Pressed");
		// One press uses one from the stock, both on the label and in the saved prefs.
		Assert.Equal("1", Label("nPowerup1Amount"));
		Assert.Equal(1, Pref("PowerupAmount" + powerup));
		switch (powerup)
		{
			case 0: Assert.True(Shown("shieldObj")); break;
			case 1: Assert.True(Shown("shockwaveVisual") && Shown("freezeVisual")); break;
			// Mines need one frame to spawn, and three clones are expected.
			case 2: Wait(0.1f); Assert.Equal(3, Engine.Objects.Count(o => o.name == "Mine(Clone)")); break;
			case 3:
				Assert.True(Shown("dynamiteObj"));
				Wait(1);
				// Each UFO captured before the press must compare equal to null, meaning it was
				// destroyed.
				Assert.All(ufos, u => Assert.True(u == null));	// every enemy on screen blew up
				// Each destroyed UFO is worth at least 10 points, so three UFOs mean a score of at
				// least 30.
				Assert.True(Score >= 10 * ufos.Length);
				break;
			case 4:
				for (int i = 0; i < 2; i++)	// after its 20 s a second one shows and fires too
				{
					// On the second pass it waits up to 25 s for the first satellite and its laser
					// to go, then uses the second one in stock.
					if (i > 0) { WaitUntil(() => !Shown("Satelite") && !Shown("SateliteLaser(Clone)"), 25); Press("GameManager.Powerup1Pressed"); }
					Assert.True(Shown("Satelite"));
					bool fired = false;
					// The or-assignment keeps fired true once a laser has been seen.
					WaitUntil(() => fired |= Shown("SateliteLaser(Clone)"), 15);
					Assert.True(fired);
				}
				WaitUntil(() => Score > 0, 5);
				Assert.True(Score > 0);	// its laser blew an enemy up
				break;
		}
	}

	[Theory]
	[InlineData(2)]	// mines: a meteor runs into one
	[InlineData(3)]	// dynamite
	public void Powerups_EnemiesTheyBlowUpLeaveTheSpawnListSoTheRampageCanCome(int powerup)
	{
		// Medium difficulty is selected and unlocked, and the one powerup in slot 1 gets a stock
		// of 1.
		PlayGame(("Difficulty", 1), ("DifficultyMedium", 1), ("Powerup1", powerup), ("PowerupAmount" + powerup, 1));
		WaitUntil(() => Count("Meteorit") > 0, 30);
		Press("GameManager.Powerup1Pressed");
		// For mines, fewer than three mine clones means one went off. For dynamite, any kill
		// counts.
		WaitUntil(() => powerup == 2 ? Engine.Objects.Count(o => o.name == "Mine(Clone)") < 3 : GameDirector.kills > 0, 10);
		Wait(0.1f);
		Assert.True(GameDirector.kills > 0);
		// After the blasts, every value left in the spawn manager's spawnedEnemies must still be a
		// live object.
		Assert.All(The<SpawnManager>().spawnedEnemies.Values, e => Assert.True(e != null));	// no entry of a gone enemy
	}

	[Fact]
	public void Pause_FreezesTheGameUntilResumedAndReplayOrQuitGoThroughTheLoadingScene()
	{
		PlayGame();
		Press("GameManager.PauseGame");
		Assert.True(Shown("PauseMenu"));
		// While paused the time scale is 0, so frames run but timed movement stands still.
		Assert.Equal(0f, Time.timeScale);
		float angle = PlanetAngle;
		Vector3[] ufos = Engine.Components<Ufo>().Select(u => u.transform.position).ToArray();
		Drag(100);
		Wait(2);
		// With the time scale at 0, the drag during the pause does not turn the planet.
		Assert.Equal(angle, PlanetAngle);
		// Compares each UFO position in order, so none has moved during the 2 s pause.
		Assert.Equal(ufos, Engine.Components<Ufo>().Select(u => u.transform.position).ToArray());
		Press("GameManager.UnPauseGame");
		Assert.False(Shown("PauseMenu"));
		// Unpausing brings the time scale back to 1, and a drag turns the planet again.
		Assert.Equal(1f, Time.timeScale);
		Drag(100);
		Assert.NotEqual(angle, PlanetAngle);

		Press("GameManager.PauseGame");
		// Replay goes through LoadingScene first, then comes back to GameScene after about a
		// second.
		Press("GameManager.ReplayGame");
		Wait(0.1f);
		Assert.Equal("LoadingScene", Engine.SceneName);
		Wait(1);
		Assert.Equal("GameScene", Engine.SceneName);
		Wait(1);
		Press("MainMenu.Play");
		Wait(5);
		Press("GameManager.PauseGame");
		// Quit leaves for MainMenu within 1.5 s.
		Press("GameManager.QuitGame");
		Wait(1.5f);
		Assert.Equal("MainMenu", Engine.SceneName);
		Assert.True(Shown("PanelMenu"));
	}

	[Fact]
	public void RampageBossAndStun_ComeWithKillsAndTheBossEnds()
	{
		// PlayedBoss is seeded, and the gatling is at level 3 and the castle at level 2. Health
		// level 5 lets the planet last through the rampage and the boss.
		PlayGame(("Difficulty", 1), ("gatlingLvl", 3), ("castleLvl", 2), ("healthLvl", 5), ("PlayedBoss", 1));
		bool stunned = false, rampage = false;
		// The or-assignment keeps the stun seen even if freezeVisual is hidden again by the next
		// check.
		WaitUntil(() => stunned |= Shown("freezeVisual"), 20);	// hits on the planet set off the shockwave
		Assert.True(stunned);
		Defend(() => rampage |= Shown("rampageText"), 120);
		Assert.True(rampage);
		bool hit = false, over = false;
		// Defends for up to 200 s until the boss appears.
		Defend(() => Shown("BossParent"), 200);
		Assert.True(Shown("PanelBoss") && Shown("Tentacle1"));
		Defend(() =>
		{
			Tentacle[] t = Engine.Components<Tentacle>().ToArray();
			// Exactly one tentacle in the React state means a single tentacle was driven back
			// while the others went on.
			hit |= t.Count(x => x.state == Tentacle.States.React) == 1;	// bullets drove one back
			// The boss end is seen as every tentacle in React while BossParent is still shown.
			over |= Shown("BossParent") && t.All(x => x.state == Tentacle.States.React);	// BossOver: all retreat
			return !Shown("BossParent");
		}, 60);
		Assert.True(hit);
		Assert.True(over);
		Assert.False(Shown("BossParent") || Shown("PanelBoss"));
		Assert.True(Shown("PanelGame"));
		// The planet must have survived the boss.
		Assert.True(Health > 0);
	}

	/// <summary>
	/// The columns are: powerup in slot 1, its stock, whether the game is paused, how many presses,
	/// and the stock label expected afterwards. For example, in row 0, 2, false, 2, "1" the second
	/// press comes while the shield is up, so only one is used.
	/// </summary>
	[Theory]
	[InlineData(4, 0, false, 1, "0")]	// none left
	[InlineData(0, 2, true, 1, "2")]	// paused
	[InlineData(0, 2, false, 2, "1")]	// the shield is still up
	[InlineData(4, 2, false, 2, "1")]	// the satellite is still out
	public void Powerups_APressChangesNothingWithNoneLeftWhilePausedOrWhileItsEffectIsOn(int powerup, int amount, bool paused, int presses, string left)
	{
		PlayGame(("Powerup1", powerup), ("PowerupAmount" + powerup, amount), ("Powerup2", 2), ("PowerupAmount2", 7));
		Assert.Equal(amount.ToString(), Label("nPowerup1Amount"));
		if (paused) Press("GameManager.PauseGame");
		for (int i = 0; i < presses; i++) Press("GameManager.Powerup1Pressed");
		Assert.Equal(left, Label("nPowerup1Amount"));
		Assert.Equal(int.Parse(left), Pref("PowerupAmount" + powerup));
		// Only the rows with two presses have the shield or the satellite in play. In the rows
		// with one press, nothing was used, so nothing shows.
		Assert.Equal(presses > 1, Shown(powerup == 0 ? "shieldObj" : "Satelite"));
		// Slot 2 is seeded with 7 in stock, so any change there would show here.
		Assert.Equal(7, Pref("PowerupAmount2"));	// the other slot's stock is untouched
	}

	[Fact]
	public void Powerups_ASatelliteStillOutWhenAGameIsQuitDoesNotBlockTheNextGames()
	{
		// A satellite is launched, then the game is quit while it may still be out.
		PlayGame(("Powerup1", 4), ("PowerupAmount4", 2));
		Press("GameManager.Powerup1Pressed");
		Press("GameManager.PauseGame");
		Press("GameManager.QuitGame");
		Wait(1.5f);
		Press("MainMenu.Play");
		Wait(5);
		// In the next game a press must still use the last satellite, taking the stock from 1 to 0
		// and showing it.
		Press("GameManager.Powerup1Pressed");
		Assert.Equal(0, Pref("PowerupAmount4"));
		Assert.True(Shown("Satelite"));
	}

	[Fact]
	public void FastForward_TriplesGameSpeedUntilTurnedOffButNotWhilePaused()
	{
		PlayGame();
		Press("GameManager.TurnRevOn");
		// Fast-forward sets the time scale to 3 and shows the flashes.
		Assert.Equal(3f, Time.timeScale);
		Assert.True(Shown("flashes"));
		Press("GameManager.TurnRevOff");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shown("flashes"));
		Press("GameManager.PauseGame");
		Press("GameManager.TurnRevOn");
		// While paused, turning fast-forward on leaves the time scale at 0. After unpausing it is
		// 1, not 3.
		Assert.Equal(0f, Time.timeScale);
		Press("GameManager.UnPauseGame");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Weapons_TheSawFromLevel4ShootsItsVisualAndStillDoesInTheNextGame()
	{
		// firstTimeScoreScene is seeded, so the score screen shows its buttons; saw level 5 is
		// past the level 4 at which the saw shoots.
		PlayGame(("firstTimeScoreScene", 1), ("sawLvl", 5));
		int shots = 0;
		GameObject visual = The<Saw>().sawVisual;
		// Counts one shot each time the Saw component's sawVisual field points to a different
		// object, and returns true once n shots are counted.
		Func<int, bool> shot = n => { if (The<Saw>().sawVisual != visual) { shots++; visual = The<Saw>().sawVisual; } return shots >= n; };
		WaitUntil(() => shot(2), 25);
		Assert.Equal(2, shots);
		WaitUntil(() => Shown("PanelScore"), 90);
		Wait(4);
		Assert.True(Shown("Buttons") && Shown("RestartButton"));
		Press("ScoreManager.Replay");
		Wait(2);
		Press("MainMenu.Play");
		Wait(5);
		Assert.True(Shown("SawVisuals"));
		// Counting restarts from the saw in the new game, so reaching 3 needs one more shot within
		// 12 s.
		visual = The<Saw>().sawVisual;
		WaitUntil(() => shot(3), 12);
		Assert.Equal(3, shots);
	}

	[Theory]
	[InlineData(0, 0, 1)]
	[InlineData(1, 0, 3)]
	[InlineData(0, 2, 4)]	// from level 4 the gatling fires its laser
	public void Weapons_OnlyTheSavedLevelsWeaponsTakePart(int saw, int heater, int gatling)
	{
		PlayGame(("sawLvl", saw), ("heaterLvl", heater), ("gatlingLvl", gatling));
		Assert.Equal(saw > 0, Shown("SawVisuals"));
		Assert.Equal(heater > 0, Shown("HeaterVisual"));
		// A gatling at level 4 or above shows VisionUpgrade instead of VisionNormal. For example,
		// row 0, 2, 4 also shows the heater but not the saw.
		Assert.Equal(gatling >= 4, Shown("VisionUpgrade"));
		Assert.Equal(gatling < 4, Shown("VisionNormal"));
	}

	[Fact]
	public void Weapons_TheGatlingSpinsUpAt12ASecond()
	{
		PlayGame();
		GatlingGun gun = The<GatlingGun>();
		// Setting the count directly stands in for an enemy seen, with no enemy placed.
		gun.enemiesInVision = 1;	// as its vision does for an enemy in sight
		Wait(0.5f);
		Assert.InRange(gun.gatlingGunSpeed, 50f, 70f);	// 0.5 s at 12 a second, of a top speed of 10 -> 60
	}

	[Fact]
	public void Weapons_TheLaserBeamComesBackAfterAnOvercharge()
	{
		PlayGame(("gatlingLvl", 5), ("healthLvl", 5));
		GatlingGun gun = The<GatlingGun>();
		tk2dAnimatedSprite beam = gun.laserVisual.GetComponent<tk2dAnimatedSprite>();
		// Sets the count to at least 1 on each check and always returns true, so each stop
		// condition depends only on overChargeOn.
		Func<bool> inSight = () => { gun.enemiesInVision = Math.Max(gun.enemiesInVision, 1); return true; };	// as its vision does for an enemy in sight
		Defend(() => inSight() && gun.overChargeOn, 40);
		// During overcharge the beam plays LaserOvercharge, and after it ends the beam goes back
		// to LaserNormal.
		Assert.Equal("LaserOvercharge", beam.CurrentClip.name);
		Defend(() => inSight() && !gun.overChargeOn, 10);
		Wait(0.1f);
		Assert.Equal("LaserNormal", beam.CurrentClip.name);
	}

	[Fact]
	public void Enemies_ASaucerKilledTwiceInOneFrameCountsOnceAndAStunDoesNotSlowItsAttacks()
	{
		PlayGame(("Powerup1", 1), ("PowerupAmount1", 1));
		WaitUntil(() => Count("Ufo") >= 2, 30);
		Ufo dying = The<Ufo>();
		int kills = GameDirector.kills, score = GameDirector.score;
		// Both hits land before any frame runs.
		dying.GetBulletDamage(1000);	// two bullets in the same frame
		dying.GetBulletDamage(1000);
		Wait(0.1f);
		Assert.Equal(kills + 1, GameDirector.kills);
		// The score rises by exactly one ufoScore, so the second hit adds nothing.
		Assert.Equal(score + GameDirector.ufoScore, GameDirector.score);

		Ufo ufo = null;
		// The lambda stores the first UFO found that is inside ufoAttackDistance with its laser
		// active.
		WaitUntil(() => (ufo = Engine.Components<Ufo>().FirstOrDefault(u => u.laser.activeSelf && u.transform.position.magnitude < GameDirector.ufoAttackDistance)) != null, 40);	// in range, attacking
		// Turning off isOn stops new spawns.
		The<GameManager>().isOn = false;	// no more spawns: this saucer is the only attacker
		// Every other UFO and meteor is exploded, so that only this saucer changes ufoDamage.
		foreach (GameObject other in GameObject.FindGameObjectsWithTag("Ufo").Concat(GameObject.FindGameObjectsWithTag("Meteorit")))
			if (other != ufo.gameObject) other.SendMessage("ExplodeEndWave");
		Wait(0.1f);
		// Reads ufoDamage, waits up to 10 s for it to change, and returns the time of that change,
		// which is taken as one attack.
		Func<float> nextAttack = () => { int d = GameDirector.ufoDamage; WaitUntil(() => GameDirector.ufoDamage != d, 10); return Time.time; };
		Press("GameManager.Powerup1Pressed");	// freeze: every enemy stunned for 2 s
		Wait(2.1f);
		// The first attack is timed after the 2 s stun has ended, and the gap to the next must be
		// about 1.5 s.
		float first = nextAttack();
		Assert.InRange(nextAttack() - first, 1.4f, 1.7f);	// every 1.5 s, as before the stun
	}

	[Fact]
	public void Enemies_AnIceCometMainChargedThatReachesThePlanetFreesTheCharge()
	{
		PlayGame(("Difficulty", 1), ("DifficultyMedium", 1), ("heaterLvl", 1), ("healthLvl", 5));
		HeaterEnemy comet = null;
		WaitUntil(() => (comet = Engine.Components<HeaterEnemy>().FirstOrDefault()) != null, 60);
		Heater heater = The<Heater>();
		// Both flags are set by hand on the comet and on the heater.
		comet.mainCharged = heater.gotMainCharged = true;	// as entering the beam during an overcharge does
		GameObject go = comet.gameObject;
		// Aims the heater, at 90 degrees on the rim, at the point opposite the comet, within 30
		// degrees, so its beam does not reach the comet.
		Aim(-comet.transform.position, 90, 30);	// the heater looks away
		// Moves the comet to a distance of 4 in the same direction, close enough to land.
		comet.transform.position = comet.transform.position.normalized * 4;	// near the planet: it lands
		// go compares equal to null once the comet object is destroyed.
		WaitUntil(() => go == null, 10);
		// heaterDamage holding 10 is taken as the sign that the comet landed.
		Assert.Equal(10, GameDirector.heaterDamage);	// it landed
		// After the landing, the heater's main charge is free again, and the comet is no longer in
		// allComets.
		Assert.False(heater.gotMainCharged);
		Assert.DoesNotContain(heater.allComets, c => ReferenceEquals(c, go));
	}
}
