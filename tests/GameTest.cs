// The shared test helper: each test is a fresh launch (its own temporary prefs file, a fixed seed),
// may seed prefs before Start(scene), drives the game with the typed commands, and reads what the
// player would see. A script exception logged by the engine fails the test (checked in Dispose).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly StringWriter Output = new StringWriter();
	readonly string prefsPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N") + ".prefs");
	Commands commands;

	protected GameTest()
	{
		Scenes.Setup(prefsPath, 12345);
		Engine.Out = Output;
		commands = new Commands(Output);
	}

	/// <summary>Quits and starts the game again on the same saved prefs.</summary>
	protected void Relaunch(string scene)
	{
		Assert.True(Engine.Errors.Count == 0, "script errors:\n" + string.Join("\n", Engine.Errors));
		Scenes.Setup(prefsPath, 12345);
		commands = new Commands(Output);
		Start(scene);
	}

	/// <summary>Builds and opens the scene, as the start does.</summary>
	protected void Start(string scene)
	{
		Scenes.Start(scene);
		commands.ReportErrors();
	}

	/// <summary>Runs typed command lines ("press X.Y", "wait 2", "click Name", "touch x y", "rate rated" ...).</summary>
	protected void Run(params string[] lines)
	{
		foreach (string l in lines) commands.Run(l);
	}

	protected void Press(string handler) { Run("press " + handler); }
	protected void Click(string name) { Run("click " + name); }
	protected void Wait(float seconds) { Run("wait " + seconds.ToString(CultureInfo.InvariantCulture)); }

	/// <summary>Drags the finger vertically (pixels, upward positive) in small steps; the planet turns with it.</summary>
	protected void Drag(float dy)
	{
		Run("touch 640 100");
		Wait(0.05f);
		for (int i = 1; i <= 10; i++) { Run("touch 640 " + (100 + dy * i / 10).ToString(CultureInfo.InvariantCulture)); Wait(0.02f); }
		Run("release");
		Wait(0.2f);
	}

	/// <summary>A returning player (default profile, tutorial played, plus `prefs`) presses Play.</summary>
	protected void PlayGame(params (string key, int value)[] prefs)
	{
		SetPrefs(("PlayedTutorial", 1), ("LaunchedGames", 1), ("castleLvl", 1), ("gatlingLvl", 1));	// a returning player
		SetPrefs(prefs);
		Start("GameScene");
		Wait(1);
		Press("MainMenu.Play");
		Wait(5);
		Assert.True(Shown("PanelGame"));
	}

	protected static float Health { get { return Obj("nHealth").GetComponent<UISprite>().fillAmount; } }
	protected static int Score { get { return int.Parse(Label("nScore")); } }

	/// <summary>A short tap in the middle of the screen.</summary>
	protected void Tap()
	{
		Run("touch 640 360");
		Wait(0.1f);
		Run("release");
		Wait(0.5f);
	}

	/// <summary>Turns the planet (a vertical drag of N px turns it about 0.49*N degrees) so that the weapon at
	/// `weapon` degrees on the rim faces the point, unless it is within `tolerance` degrees already.</summary>
	protected void Aim(Vector3 at, float weapon, float tolerance)
	{
		float angle = (float)(Math.Atan2(at.y, at.x) * 180 / Math.PI);
		float d = ((angle - Obj("PlanetHandle").transform.eulerAngles.z - weapon) % 360 + 540) % 360 - 180;
		if (Math.Abs(d) > tolerance) Drag(d / 0.49f);
	}

	/// <summary>Plays as a player would, until `done` or the time is up: every 0.3 s it turns the gatling
	/// (0 deg) to the nearest tentacle or UFO, or the castle (180 deg) to a meteor about to land.</summary>
	protected void Defend(Func<bool> done, float seconds)
	{
		float end = Time.time + seconds;
		while (!done() && Time.time < end)
		{
			GameObject tip = Engine.Objects.Where(o => o.name == "TentacleTip" && o.activeInHierarchy && o.collider.enabled)
				.OrderBy(o => o.transform.position.magnitude).FirstOrDefault();
			Meteorit meteor = Engine.Components<Meteorit>().Where(m => m.gameObject.activeInHierarchy && !m.deflected && m.transform.position.magnitude < 9)
				.OrderBy(m => m.transform.position.magnitude).FirstOrDefault();
			Ufo ufo = Engine.Components<Ufo>().Where(u => u.gameObject.activeInHierarchy).OrderBy(u => u.transform.position.magnitude).FirstOrDefault();
			if (tip != null) Aim(tip.transform.position, 0, 2);
			else if (meteor != null) Aim(meteor.transform.position, 180, 10);
			else if (ufo != null) Aim(ufo.transform.position, 0, 2);
			Wait(0.3f);
		}
	}

	/// <summary>Runs frames until `done` (checked every 0.1 s) or the time is up.</summary>
	protected void WaitUntil(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.1f) Wait(0.1f);
	}

	protected static GameObject Obj(string name)
	{
		return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? Engine.Objects.FirstOrDefault(o => o.name == name);
	}

	protected static bool Shown(string name)
	{
		return Engine.Objects.Any(o => o.name == name && o.activeInHierarchy);
	}

	/// <summary>The text of the shown label of that name (null when none is shown).</summary>
	protected static string Label(string name)
	{
		UILabel l = Engine.Components<UILabel>().FirstOrDefault(x => x.name == name && x.gameObject.activeInHierarchy);
		return l == null ? null : l.text;
	}

	protected static bool Enabled(string button) { return Obj(button).GetComponent<UIButton>().isEnabled; }

	protected static int Count(string tag) { return GameObject.FindGameObjectsWithTag(tag).Length; }

	protected static T The<T>() where T : class { return Engine.Components<T>().First(); }

	protected static int Pref(string key) { return PlayerPrefs.GetInt(key); }

	protected static void SetPrefs(params (string key, int value)[] prefs)
	{
		foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
	}

	protected string Printed { get { return Output.ToString(); } }

	public void Dispose()
	{
		Engine.Out = Console.Out;
		File.Delete(prefsPath);
		Assert.True(Engine.Errors.Count == 0, "script errors:\n" + string.Join("\n", Engine.Errors));
	}
}
