// The one filler: what a scene file would hold for every inspector field the builder left empty.
// Each public instance field of a game script (a class of the game's own assembly) that is still null
// gets a blank placeholder: GameObject -> a new plain child object named after the field; Transform ->
// that child's transform; a component type -> a child carrying that component (game scripts on it are
// filled in turn); arrays and lists of those -> as many children as Lengths gives ("Class.field"),
// else none; AudioClip / Texture2D / Material -> a blank asset. Strings and values keep the code's
// initializers. Fields the builder already set are left alone, and so are existing arrays' elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Filler
{
	const int MaxDepth = 4;

	/// <summary>Array / list lengths: the largest index the code uses, plus one.</summary>
	public static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
	{
		{ "AudioManager.gunBulletsSources", 4 },	// round robin, any length
		{ "AudioManager.parents", 8 },			// the pooled sound sources
		{ "GatlingGun.visualTiers", 5 },		// [gatlingLvl - 1], levels 1..5
		{ "Heater.visualTiers", 5 },			// [heaterLvl - 1]
		{ "Heater.heaterVisuals", 5 },			// [heaterLvl - 1]
		{ "Saw.visualTiers", 4 },				// [3] and [sawLvl - 1]
		{ "HeaterEnemy.aliens", 5 },			// five aliens per comet (aliensGreen)
		{ "HeaterEnemy.bloods", 5 },
		{ "MainMenu.difficultySprites", 3 },	// [0..2]
		{ "MainMenu.textBoxes", 3 },
		{ "OptionsManager.lights", 6 },			// pairs 0-1, 2-3, 4-5
		{ "ScoreManager.playerRankLabels", 5 },	// SetPlayers writes [0..4]
		{ "ScoreManager.playerNameLabels", 5 },
		{ "ScoreManager.playerScoreLabels", 5 },
		{ "StoreManager2.slotButtons", 4 },		// Slots(1..4)
		{ "TutorialManager.fills", 3 },			// three checkmarks
		{ "powerupsSceneManager2.pricesLabels", 5 },	// five powerups
		{ "powerupsSceneManager2.amountLables", 5 },
	};

	/// <summary>Components a placeholder GameObject needs because the code asks it for them ("Class.field").</summary>
	public static readonly Dictionary<string, Type[]> Needs = new Dictionary<string, Type[]>
	{
		{ "AudioManager.parents", new[] { typeof(AudioSource) } },
		{ "BloodParticle.particleVisual", new[] { typeof(tk2dSprite) } },
		{ "CastleAnim.castleObj", new[] { typeof(tk2dAnimatedSprite) } },
		{ "CastleAnim.castleObjSpecial", new[] { typeof(tk2dAnimatedSprite) } },
		{ "Crack.crackVisual", new[] { typeof(MeshRenderer) } },
		{ "GameManager.pauseBase", new[] { typeof(Animator) } },
		{ "GameManager.fwdButtonAnim", new[] { typeof(Animation) } },
		{ "GameManager.scoreBoxAnim", new[] { typeof(Animation) } },
		{ "GameManager.healthBoxAnim", new[] { typeof(Animation) } },
		{ "GameManager.pauseBoxAnim", new[] { typeof(Animation) } },
		{ "GameManager.popupObj", new[] { typeof(Animation) } },
		{ "GameManager.rampageText", new[] { typeof(Animation) } },
		{ "GameManager.tmButtonBackground", new[] { typeof(UISprite), typeof(TweenColor) } },
		{ "GameManager.tmArrow", new[] { typeof(UISprite), typeof(TweenColor) } },
		{ "GameManager.tmSmallTv", new[] { typeof(UISprite), typeof(TweenColor) } },
		{ "GameManager.tmNumber", new[] { typeof(UILabel), typeof(TweenColor) } },
		{ "GatlingGun.visual", new[] { typeof(tk2dAnimatedSprite) } },
		{ "GatlingGun.laserVisual2", new[] { typeof(tk2dAnimatedSprite) } },
		{ "GatlingGun.laserVisual3", new[] { typeof(tk2dAnimatedSprite) } },
		{ "Heater.heaterVisuals", new[] { typeof(tk2dSprite) } },
		{ "RayGun.raygunObj", new[] { typeof(tk2dAnimatedSprite) } },
		{ "RayGun.laserObj", new[] { typeof(tk2dAnimatedSprite) } },
		{ "Saw.sawNormal", new[] { typeof(tk2dAnimatedSprite) } },
		{ "SawEnemy.visual", new[] { typeof(Animation), typeof(Animator), typeof(tk2dAnimatedSprite) } },
		{ "SawEnemy.visualMouth", new[] { typeof(tk2dAnimatedSprite) } },
		{ "SawEnemy.visualGlow", new[] { typeof(tk2dAnimatedSprite) } },
		{ "ScoreManager.sparkles", new[] { typeof(ParticleSystem) } },
		{ "ScoreManager.sparklesReward", new[] { typeof(ParticleSystem) } },
		{ "Tentacle.animGO", new[] { typeof(Animator) } },
		{ "Tentacle.materialGO", new[] { typeof(SkinnedMeshRenderer) } },
		{ "TutorialManager.fills", new[] { typeof(UISprite) } },
		{ "Ufo.laserImpactVisual", new[] { typeof(tk2dAnimatedSprite) } },
		{ "UpgradeManager.coinsButtonGlow", new[] { typeof(Animation) } },
	};

	static readonly Assembly game = typeof(MasterManager).Assembly;

	/// <summary>Fills every game script on the object and below it (placeholders go under the script's own object).</summary>
	public static void FillTree(GameObject root)
	{
		foreach (GameObject go in Tree(root).ToArray())
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				Fill(mb, null, null, 0);
	}

	/// <summary>Fills every game script of the scene being built.</summary>
	public static void FillScene()
	{
		foreach (GameObject go in Engine.Objects.Where(o => o.transform.parent == null).ToArray())
			FillTree(go);
	}

	/// <summary>
	/// Fills one script's empty fields; placeholders go under `under` (default: the script's object), or
	/// under fieldParents[field] when given.
	/// </summary>
	public static void Fill(MonoBehaviour mb, Transform under, IDictionary<string, Transform> fieldParents)
	{
		Fill(mb, under, fieldParents, 0);
	}

	static void Fill(MonoBehaviour mb, Transform under, IDictionary<string, Transform> fieldParents, int depth)
	{
		if (mb == null || mb.GetType().Assembly != game || depth > MaxDepth) return;
		string cls = mb.GetType().Name;
		foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
			if (f.GetValue(mb) != null) continue;
			Transform parent;
			if (fieldParents == null || !fieldParents.TryGetValue(f.Name, out parent)) parent = under ?? mb.transform;
			string key = cls + "." + f.Name;
			Type t = f.FieldType;
			if (t.IsArray && Placeable(t.GetElementType()))
			{
				int n;
				Lengths.TryGetValue(key, out n);
				Array a = Array.CreateInstance(t.GetElementType(), n);
				for (int i = 0; i < n; i++) a.SetValue(Make(t.GetElementType(), f.Name + i, parent, key, depth), i);
				f.SetValue(mb, a);
			}
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Placeable(t.GetGenericArguments()[0]))
			{
				int n;
				Lengths.TryGetValue(key, out n);
				IList l = (IList)Activator.CreateInstance(t);
				for (int i = 0; i < n; i++) l.Add(Make(t.GetGenericArguments()[0], f.Name + i, parent, key, depth));
				f.SetValue(mb, l);
			}
			else if (Placeable(t)) f.SetValue(mb, Make(t, f.Name, parent, key, depth));
			else if (t == typeof(AudioClip) || t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(Material))
			{
				UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(t == typeof(Texture) ? typeof(Texture2D) : t);
				asset.name = f.Name;
				f.SetValue(mb, asset);
			}
		}
	}

	static bool Placeable(Type t)
	{
		return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
	}

	static object Make(Type t, string name, Transform parent, string key, int depth)
	{
		GameObject go = Child(name, parent);
		Type[] needs;
		if (Needs.TryGetValue(key, out needs))
			foreach (Type n in needs) go.AddComponent(n);
		if (t == typeof(GameObject)) return go;
		if (t == typeof(Transform)) return go.transform;
		Component c = go.GetComponent(t) ?? go.AddComponent(t);
		if (c is MonoBehaviour) Fill((MonoBehaviour)c, null, null, depth + 1);
		return c;
	}

	/// <summary>A plain child object (the scene builders' building block).</summary>
	public static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
		}
		return go;
	}

	static IEnumerable<GameObject> Tree(GameObject go)
	{
		yield return go;
		foreach (Transform child in go.transform)
			foreach (GameObject g in Tree(child.gameObject)) yield return g;
	}
}
