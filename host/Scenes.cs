// The scene builders: what the game's scene files held, built in code. Each scene name the code loads
// (or that holds a manager) has one builder, registered with the engine's scene loader so that
// Application.LoadLevel reaches it. A builder makes the objects, tags, layers, colliders and components
// the scripts find and ask for, sets the inspector numbers a job needs, wires the buttons (Buttons),
// builds the prefabs the code instantiates (outside the scene), and lets Filler give every inspector
// field still empty a blank placeholder. No game rule lives here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each builder starts with Buttons.Clear, so only the wires of the scene being built remain.
/// </summary>
public static class Scenes
{
	/// <summary>Every scene has its NGUI panels under an object of this name; `show` lists its active children.</summary>
	public const string UIRootName = "UI Root";

	/// <summary>
	/// Program refuses any scene name missing from this list, and every entry has a builder in
	/// Register.
	/// </summary>
	public static readonly string[] Names = { "GameScene", "MainMenu", "LoadingScene", "Store", "PowerupsScene", "BuyCoinsScene", "Options" };

	// scene-file numbers (world units, seconds)
	public const float PlanetRadius = 2.5f;
	const float CameraSize = 10f;			// GameManager.cameraSizeNormal sets it too
	/// <summary>
	/// The orthographic size given to CameraTentacles, the camera that starts inactive for the boss
	/// fight.
	/// </summary>
	const float BossCameraSize = 25f;
	const float ZoomInLength = 2.5f;		// the menu camera's "3dCameraZoomIn" (weapons show at 2 s, stars go at 2.16 s, during the zoom)
	const float ScaleDownLength = 2.3f;		// the menu planet's "ScaleDown"
	const float TentacleAttackLength = 2f;	// a tentacle's "Attack" swing (it hits 1.35 s in), then "AttackIdle"
	const float TentacleReach = 50f;		// tip distance from the tentacle's root, along its up (it creeps until the root is 54 out)

	/// <summary>
	/// A fresh player launch: engine reset, the game's static fields back to their initial values, the
	/// prefs file (created on first write), the random seed, and the scene builders registered.
	/// </summary>
	public static void Setup(string prefsPath, int seed)
	{
		// The engine reset comes first, so the statics, the prefs path, the seed and the scene
		// registrations all apply to a fresh engine.
		Engine.Reset();
		// Lets a second Setup in the same process, as tests do, start from the statics of a new
		// launch.
		ResetStatics();
		Engine.PrefsPath = prefsPath;
		Engine.Seed(seed);
		Register();
	}

	public static void Register()
	{
		Engine.RegisterScene("GameScene", BuildGame);
		// MainMenu has no builder of its own: the menu objects and the game objects are built
		// together, so loading either name gives the same scene.
		Engine.RegisterScene("MainMenu", BuildGame);
		Engine.RegisterScene("LoadingScene", BuildLoading);
		Engine.RegisterScene("Store", BuildStore);
		Engine.RegisterScene("PowerupsScene", BuildPowerups);
		Engine.RegisterScene("BuyCoinsScene", BuildBuyCoins);
		Engine.RegisterScene("Options", BuildOptions);
	}

	/// <summary>
	/// Opens the first scene as the player would. Started in LoadingScene with no scene to go to yet
	/// (nothing set GameDirector.loadingScene), the loading screen goes on to the game scene.
	/// </summary>
	public static void Start(string scene)
	{
		// Only an empty target is replaced; a loading target that is already set is kept.
		if (scene == "LoadingScene" && string.IsNullOrEmpty(GameDirector.loadingScene)) GameDirector.loadingScene = "GameScene";
		Engine.LoadScene(scene);
	}

	/// <summary>
	/// The launch value of each static field, filled on the first ResetStatics call and null until
	/// then.
	/// </summary>
	static Dictionary<FieldInfo, object> initialStatics;

	/// <summary>
	/// Static fields of the game's classes as a new process has them (Unity keeps them across scenes, not
	/// across launches): recorded on the first call, put back (arrays copied afresh) on later ones.
	/// </summary>
	public static void ResetStatics()
	{
		// The first call only records values, so for the record to hold launch values it must run
		// before the game changes any static.
		if (initialStatics == null)
		{
			initialStatics = new Dictionary<FieldInfo, object>();
			// DeclaredOnly lists each field once, on the type that declares it. Constants,
			// readonly fields and fields of open generic types, which have no value to read, are
			// left out.
			foreach (Type t in typeof(MasterManager).Assembly.GetTypes())
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly && !t.ContainsGenericParameters) initialStatics[f] = Copy(f.GetValue(null));
		}
		else
			foreach (KeyValuePair<FieldInfo, object> p in initialStatics) p.Key.SetValue(null, Copy(p.Value));
	}

	static object Copy(object value)
	{
		// Arrays are cloned both when recorded and when restored, so the game writing into an
		// array never changes the recorded values. The clone is shallow, so element objects stay
		// shared.
		Array a = value as Array;
		return a != null ? a.Clone() : value;
	}

	// ---------------------------------------------------------------- helpers

	static GameObject Obj(string name, Transform parent = null, string tag = null, bool active = true)
	{
		// Child puts the object at its parent's local origin with no rotation.
		GameObject go = Filler.Child(name, parent);
		if (tag != null) go.tag = tag;
		// The object is deactivated after parenting, so it starts with activeInHierarchy false
		// under any parent.
		if (!active) go.SetActive(false);
		return go;
	}

	static GameObject Obj(string name, GameObject parent, string tag = null, bool active = true)
	{
		// A bare null parent would match both overloads, which is why callers write
		// (Transform)null for a top-level object.
		return Obj(name, parent == null ? null : parent.transform, tag, active);
	}

	/// <summary>An object on the planet's rim at `angle` degrees (0 = right, counter-clockwise), its up pointing outward.</summary>
	static GameObject OnPlanet(string name, GameObject handle, float angle, float radius, string tag)
	{
		GameObject go = Obj(name, handle, tag);
		// At 90 degrees the position is (0, radius) and the z rotation 0, so local up points
		// straight out. At 0 degrees it is (radius, 0) with -90, turning up to +x. At 270 it is
		// (0, -radius) with 180, so up points down.
		float rad = angle * Mathf.PI / 180f;
		go.transform.localPosition = new Vector3(radius * Mathf.Cos(rad), radius * Mathf.Sin(rad), 0);
		go.transform.localRotation = Quaternion.Euler(0, 0, angle - 90f);
		return go;
	}

	static SphereCollider Sphere(GameObject go, float radius, bool trigger)
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = trigger;
		return c;
	}

	static void Layer(GameObject go, int layer)
	{
		go.layer = layer;
		// Applies to the whole subtree, so it has to run after all children exist, as the prefab
		// builders do.
		foreach (Transform t in go.transform) Layer(t.gameObject, layer);
	}

	/// <summary>A tappable NGUI button (collider for the tap) wired to a handler.</summary>
	static GameObject Button(string name, GameObject parent, MonoBehaviour target, string method, object arg = null, bool active = true)
	{
		GameObject go = Obj(name, parent, null, active);
		go.AddComponent<UIButton>();
		go.AddComponent<UISprite>();
		// The trigger box, 100 by 40, is what a tap hits.
		Box(go, new Vector3(100, 40, 1), true);
		// Recording the wire lets press find the handler and respect this button's shown and
		// enabled state.
		Buttons.Wire(go, target, method, arg);
		return go;
	}

	/// <summary>A button that sends its int to a handler itself (the game's ButtonParameterMessage).</summary>
	static GameObject ParamButton(string name, GameObject parent, GameObject target, string function, int parameter)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<UIButton>();
		go.AddComponent<UISprite>();
		Box(go, new Vector3(100, 40, 1), true);
		// This kind of button is not added to Buttons.Wires, so a press of its handler is not
		// gated by the button, and show lists it from the component.
		ButtonParameterMessage m = go.AddComponent<ButtonParameterMessage>();
		m.target = target;
		m.functionName = function;
		m.parameter = parameter;
		return go;
	}

	static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel l = Obj(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	static T With<T>(GameObject go) where T : Component { return go.GetComponent<T>() ?? go.AddComponent<T>(); }

	static Dictionary<string, Transform> Under(GameObject parent, params string[] fields)
	{
		// Maps each named field to the parent's transform, the per-field form that Filler.Fill
		// takes.
		return fields.ToDictionary(f => f, f => parent.transform);
	}

	static Dictionary<string, Transform> Merge(params Dictionary<string, Transform>[] maps)
	{
		Dictionary<string, Transform> all = new Dictionary<string, Transform>();
		foreach (Dictionary<string, Transform> m in maps)
			foreach (KeyValuePair<string, Transform> p in m) all[p.Key] = p.Value;
		return all;
	}

	/// <summary>Fills the prefab's empty fields and takes it out of the scene.</summary>
	static GameObject Prefab(GameObject root)
	{
		// Filling comes first, so the placeholders are part of the tree handed to MakePrefab.
		Filler.FillTree(root);
		Engine.MakePrefab(root);
		return root;
	}

	static GameObject VisibilityCheck(GameObject enemy)
	{
		GameObject go = Obj("VisibilityCheck", enemy);
		go.AddComponent<MeshRenderer>();
		// The check object carries a MeshRenderer and points back at the enemy it belongs to.
		go.AddComponent<VisibilityCheck>().target = enemy;
		return go;
	}

	// ---------------------------------------------------------------- prefabs

	static GameObject ProjectilePrefab()
	{
		GameObject go = Obj("Projectile");
		go.AddComponent<Projectile>();
		go.AddComponent<MeshRenderer>();
		Sphere(go, 0.3f, true);
		return Prefab(go);
	}

	static GameObject BloodParticlePrefab()
	{
		GameObject go = Obj("BloodParticle");
		BloodParticle p = go.AddComponent<BloodParticle>();
		p.particleVisual = Obj("ParticleVisual", go);
		p.particleVisual.AddComponent<tk2dSprite>();
		return Prefab(go);
	}

	static GameObject CrackPrefab()
	{
		GameObject go = Obj("Crack");
		Crack c = go.AddComponent<Crack>();
		c.crackVisual = Obj("CrackVisual", go);
		c.crackVisual.AddComponent<MeshRenderer>();
		return Prefab(go);
	}

	/// <summary>The sprite-sheet explosion (Mine.explosion, RayGun.ufoExplosionObject).</summary>
	static GameObject ExplosionPrefab()
	{
		GameObject go = Obj("UfoExplosion");
		go.AddComponent<MeshRenderer>();
		go.AddComponent<UfoExplosion>();
		return Prefab(go);
	}

	static GameObject MeteorPrefab(GameObject crack)
	{
		GameObject go = Obj("Meteorit", (Transform)null, "Meteorit");
		Meteorit m = go.AddComponent<Meteorit>();
		go.AddComponent<RampageEnemy>();
		go.AddComponent<MeshRenderer>();
		// The body is a solid sphere of radius 1; the projectile collider below is a wider trigger
		// of radius 1.2.
		Sphere(go, 1f, false);
		m.crack = crack;
		m.visual = Obj("Visual", go);
		m.visual.AddComponent<tk2dSprite>();
		m.projectileCollider = Obj("ProjectileCollider", go);
		Sphere(m.projectileCollider, 1.2f, true);
		VisibilityCheck(go);
		// Layer runs last, so the visual, the projectile collider and the visibility check also
		// get layer 21.
		Layer(go, 21);
		return Prefab(go);
	}

	static GameObject UfoPrefab()
	{
		GameObject go = Obj("Ufo", (Transform)null, "Ufo");
		Ufo u = go.AddComponent<Ufo>();
		go.AddComponent<RampageEnemy>();
		Sphere(go, 1f, false);
		u.alienObj = Obj("Alien", go, "UfoCollision");
		u.alienObj.AddComponent<tk2dAnimatedSprite>();
		Sphere(u.alienObj, 1f, false);
		// The visibility check object also serves as the ufo's visibilityPlane.
		u.visibilityPlane = VisibilityCheck(go);
		Layer(go, 20);
		return Prefab(go);
	}

	static GameObject SawEnemyPrefab()
	{
		GameObject go = Obj("SawEnemy", (Transform)null, "SawEnemy");
		go.AddComponent<SawEnemy>();
		go.AddComponent<RampageEnemy>();
		Sphere(go, 1.1f, false);
		Layer(go, 13);
		return Prefab(go);
	}

	static GameObject CometPrefab(GameObject crack)
	{
		GameObject go = Obj("IceComet", (Transform)null, "HeaterEnemy");
		HeaterEnemy h = go.AddComponent<HeaterEnemy>();
		go.AddComponent<RampageEnemy>();
		Sphere(go, 1.2f, false);
		h.crack = crack;
		h.cometVisual = Obj("CometVisual", go);
		// thisComet points at the comet's own root object.
		h.thisComet = go;
		VisibilityCheck(go);
		Layer(go, 22);
		return Prefab(go);
	}

	static GameObject SawVisualPrefab()
	{
		GameObject go = Obj("SawVisual");
		go.AddComponent<tk2dAnimatedSprite>();
		go.AddComponent<SawMove>();
		return Prefab(go);
	}

	static GameObject SateliteLaserPrefab()
	{
		GameObject go = Obj("SateliteLaser");
		go.AddComponent<MeshRenderer>();
		// Only speed is set here; the laser's other empty fields are left to Filler.
		go.AddComponent<SateliteLaser>().speed = 20f;
		return Prefab(go);
	}

	static GameObject UpgradeButtonPrefab()
	{
		GameObject go = Obj("UpgradeButton");
		UpgradeButton b = go.AddComponent<UpgradeButton>();
		go.AddComponent<UIButton>();
		go.AddComponent<UISprite>();
		Box(go, new Vector3(100, 100, 1), true);
		// The highlight starts hidden, while the unlocked visual, glow, icon and text start shown.
		b.highlight = Obj("Highlight", go, null, false);
		b.unlockedVisual = Obj("UnlockedVisual", go);
		b.glow = Obj("Glow", go);
		b.icon = Obj("Icon", go).AddComponent<UISprite>();
		b.buttonText = Label("ButtonText", go);
		return Prefab(go);
	}

	static GameObject RayGunPrefab(string name, bool v2, GameObject explosion)
	{
		GameObject go = Obj(name);
		RayGun r = go.AddComponent<RayGun>();
		r.laserV2 = v2;
		// Both lasers share the one explosion prefab, passed as its transform.
		r.ufoExplosionObject = explosion.transform;
		return Prefab(go);
	}

	static GameObject JumpingCastlePrefab(string name, string tag)
	{
		GameObject go = Obj(name, (Transform)null, tag);
		CastleAnim c = go.AddComponent<CastleAnim>();
		// The same shape as the castle on the planet: a solid box body plus a pull sphere of
		// radius 10 tagged Puller.
		Box(go, new Vector3(2.7f, 1f, 10f), false);
		c.pullCollider = Obj("PullCollider", go, "Puller");
		Sphere(c.pullCollider, 10f, true);
		return Prefab(go);
	}

	static GameObject MinePrefab(GameObject explosion)
	{
		GameObject go = Obj("Mine");
		go.AddComponent<MeshRenderer>();
		// The mine shares the explosion prefab with the two lasers.
		go.AddComponent<Mine>().explosion = explosion.transform;
		Sphere(go, 0.8f, false);
		return Prefab(go);
	}

	// ---------------------------------------------------------------- GameScene / MainMenu

	static void BuildGame()
	{
		// Clears the previous scene's wires before any Button call below records new ones.
		Buttons.Clear();

		// prefabs (outside the scene)
		GameObject projectile = ProjectilePrefab();
		// Prefabs are built before the scene because scene objects below hold references to them.
		// The crack prefab goes into both the meteor and the comet, and the explosion prefab into
		// both lasers and the mine.
		GameObject bloodParticle = BloodParticlePrefab();
		GameObject crack = CrackPrefab();
		GameObject explosion = ExplosionPrefab();
		GameObject meteorPrefab = MeteorPrefab(crack);
		GameObject ufoPrefab = UfoPrefab();
		GameObject sawEnemyPrefab = SawEnemyPrefab();
		GameObject cometPrefab = CometPrefab(crack);
		GameObject sawVisualPrefab = SawVisualPrefab();
		GameObject sateliteLaser = SateliteLaserPrefab();
		GameObject upgradeButton = UpgradeButtonPrefab();
		GameObject laser1 = RayGunPrefab("Laser1", false, explosion);
		GameObject laser2 = RayGunPrefab("Laser2", true, explosion);
		GameObject castle1 = JumpingCastlePrefab("JumpingCastle1", "JumpingCastle");
		GameObject castle2 = JumpingCastlePrefab("JumpingCastle2", "JumpingCastle2");
		GameObject minePrefab = MinePrefab(explosion);

		// NGUI: the UI root and its panels
		GameObject ui = Obj(UIRootName);
		// Each panel is a direct child of the UI root, which is what show lists under panels.
		GameObject panelMenu = Obj("PanelMenu", ui);
		GameObject panelGame = Obj("PanelGame", ui);
		GameObject panelScore = Obj("PanelScore", ui);
		GameObject panelTutorial = Obj("PanelTutorial", ui);
		GameObject panelBoss = Obj("PanelBoss", ui);
		panelBoss.AddComponent<Animator>();
		GameObject panelUpgrade = Obj("PanelUpgrade", ui);
		GameObject panelLeaderboards = Obj("PanelLeaderboards", ui);
		GameObject panelOptions = Obj("PanelOptions", ui);
		GameObject panelDifficulty = Obj("PanelDifficulty", ui);
		GameObject mmButtons = Obj("MMButtons", panelMenu);

		// cameras
		GameObject uiCameraGO = Obj("UICamera");
		Camera uiCamera = uiCameraGO.AddComponent<Camera>();
		uiCameraGO.AddComponent<Animation>();
		GameObject camera3D = Obj("Camera3D");
		// The 3D menu camera is perspective, and its zoom state lasts ZoomInLength.
		camera3D.AddComponent<Camera>().orthographic = false;
		camera3D.AddComponent<Animator>().AddState("3dCameraZoomIn", ZoomInLength, "ZoomIn", true);
		GameObject camera2D = Obj("Camera2D", (Transform)null, "MainCamera");
		// The 2D camera sits 10 units back from the z = 0 plane and is tagged MainCamera.
		camera2D.transform.position = new Vector3(0, 0, -10);
		Camera mainCamera = camera2D.AddComponent<Camera>();
		mainCamera.orthographicSize = CameraSize;
		camera2D.AddComponent<Animation>();
		// The boss camera starts inactive at the main camera's position, with the larger
		// BossCameraSize.
		GameObject cameraTentacles = Obj("CameraTentacles", (Transform)null, null, false);
		cameraTentacles.transform.position = new Vector3(0, 0, -10);
		cameraTentacles.AddComponent<Camera>().orthographicSize = BossCameraSize;
		cameraTentacles.AddComponent<Animator>();

		// the planet and its weapons (they turn with the handle)
		GameObject handle = Obj("PlanetHandle", (Transform)null, "PlanetHandle");
		// PlayerScript on the handle gets the laser and castle prefabs. Everything parented to the
		// handle, planet and weapons included, turns with it.
		PlayerScript player = handle.AddComponent<PlayerScript>();
		handle.AddComponent<Animation>();
		player.laser1 = laser1;
		player.laser2 = laser2;
		player.jumpingCastle1 = castle1;
		player.jumpingCastle2 = castle2;
		player.pullCenter = Obj("PullCenter", handle).transform;
		GameObject planet = Obj("Planet", handle, "Planet");
		// The sphere's radius equals PlanetRadius, so weapons placed with OnPlanet sit on its
		// surface.
		Sphere(planet, PlanetRadius, false);
		planet.AddComponent<MeshRenderer>();

		// gatling gun at 0 degrees: its vision and laser reach 60 units outward
		GameObject gatlingGO = OnPlanet("GatlingGun", handle, 0f, PlanetRadius, "GatlingGun");
		GatlingGun gatling = gatlingGO.AddComponent<GatlingGun>();
		gatling.projectile = projectile;
		gatling.visualParentNormal = Obj("VisualParentNormal", gatlingGO);
		gatling.visualParentUpgrade = Obj("VisualParentUpgrade", gatlingGO);
		gatling.visual = Obj("GunVisual", gatling.visualParentNormal);
		gatling.visual.AddComponent<tk2dAnimatedSprite>();
		gatling.laserVisual = Obj("LaserVisual", gatling.visualParentUpgrade, "LaserBeam");
		gatling.laserVisual.AddComponent<tk2dAnimatedSprite>();
		// A 60-unit box centred 30 up spans the gun's local up from 0 to 60, that is from the rim
		// outward; both vision boxes below use the same span.
		Box(gatling.laserVisual, new Vector3(0.6f, 60f, 5f), true).center = new Vector3(0, 30f, 0);
		gatling.laserVisual2 = Obj("LaserVisual2", gatling.visualParentUpgrade);
		gatling.laserVisual2.AddComponent<tk2dAnimatedSprite>();
		gatling.laserVisual3 = Obj("LaserVisual3", gatling.visualParentUpgrade);
		gatling.laserVisual3.AddComponent<tk2dAnimatedSprite>();
		gatling.visionNormal = Obj("VisionNormal", gatlingGO);
		gatling.visionNormal.AddComponent<GatlingVision>();
		Box(gatling.visionNormal, new Vector3(0.6f, 60f, 5f), true).center = new Vector3(0, 30f, 0);
		gatling.visionUpgrade = Obj("VisionUpgrade", gatlingGO);
		gatling.visionUpgrade.AddComponent<GatlingVision>();
		Box(gatling.visionUpgrade, new Vector3(0.6f, 60f, 5f), true).center = new Vector3(0, 30f, 0);
		// Gatling fields that are still empty go under VisualParentNormal, except the listed spawn
		// points, helper and shot visuals, which go straight under the gun object.
		Filler.Fill(gatling, gatling.visualParentNormal.transform, Under(gatlingGO, "bulletSpawn1", "bulletSpawn2", "directionHelper", "gunShot1", "gunShot2", "overchargeVisual", "instaKillVisual"));

		// heater at 90 degrees: its heat ray (the HeatVision box) reaches from the rim to 16 units out
		GameObject heaterGO = OnPlanet("Heater", handle, 90f, PlanetRadius, "Heater");
		Heater heater = heaterGO.AddComponent<Heater>();
		heater.vision = Obj("HeatVision", heaterGO, "HeatVision");
		// Centred 6.75 up with height 13.5, the box spans 0 to 13.5 above the heater. With the
		// heater at radius 2.5, that is 2.5 to 16 from the planet centre.
		heater.vision.transform.localPosition = new Vector3(0, 6.75f, 0);
		Box(heater.vision, new Vector3(1.4f, 13.5f, 5f), true);
		GameObject heaterVisual = Obj("HeaterVisual", heaterGO);
		// The heater's placeholders, such as its visual tiers, go under HeaterVisual, which
		// MasterManager.heater is given below.
		Filler.Fill(heater, heaterVisual.transform, null);

		// bounce castle at 180 degrees (its pull reaches 10 units)
		GameObject castleGO = OnPlanet("JumpingCastle", handle, 180f, PlanetRadius + 0.5f, "JumpingCastle");
		CastleAnim castle = castleGO.AddComponent<CastleAnim>();
		Box(castleGO, new Vector3(2.7f, 1f, 10f), false);
		castle.pullCollider = Obj("PullCollider", castleGO, "Puller");
		Sphere(castle.pullCollider, 10f, true);

		// saw at 270 degrees; the biters sit 1 unit from the centre, so the saw touches them within about 40 degrees
		GameObject sawGO = OnPlanet("Saw", handle, 270f, PlanetRadius, "Saw");
		Saw saw = sawGO.AddComponent<Saw>();
		// The saw itself is a trigger of radius 0.8; its vision child below is a wider trigger of
		// radius 1.6.
		Sphere(sawGO, 0.8f, true);
		GameObject sawVision = Obj("SawVision", sawGO);
		sawVision.AddComponent<SawVision>();
		Sphere(sawVision, 1.6f, true);
		GameObject sawBlood = Obj("SawBlood", sawGO);
		sawBlood.AddComponent<BloodParticleSystem>().bloodParticle = bloodParticle;
		saw.bloodParticleSystem = sawBlood;
		GameObject sawVisuals = Obj("SawVisuals", handle);	// MasterManager.saw: what shows with the saw level
		// All parents here sit at local zero, so this transform is at the planet centre. The saw
		// visuals below hang 2.5 units beneath it, on the rim at 270 degrees.
		saw.visualParent = Obj("SawVisualParent", sawVisuals).transform;	// at the planet centre, as ShootSaw expects
		saw.sawNormal = Obj("SawNormal", saw.visualParent);
		saw.sawNormal.transform.localPosition = new Vector3(0, -PlanetRadius, 0);
		saw.sawNormal.AddComponent<tk2dAnimatedSprite>();
		saw.sawUpgrade = Obj("SawUpgrade", saw.visualParent);
		saw.sawUpgrade.transform.localPosition = new Vector3(0, -PlanetRadius, 0);
		saw.sawUpgrade.AddComponent<tk2dAnimatedSprite>();
		saw.sawVisual = Obj("SawVisual", saw.visualParent);	// the visual it shoots from level 4, built like sawVisualPrefab
		saw.sawVisual.transform.localPosition = new Vector3(0, -PlanetRadius, 0);
		saw.sawVisual.AddComponent<tk2dAnimatedSprite>();
		// SawMove is given the same visual parent the saw uses.
		saw.sawVisual.AddComponent<SawMove>().parent = saw.visualParent;
		saw.sawVisualPrefab = sawVisualPrefab;
		// The saw's remaining placeholders go under SawVisuals, the object MasterManager.saw is
		// given.
		Filler.Fill(saw, sawVisuals.transform, null);

		// blood and explosion particle systems (pools of the blood particle prefab)
		GameObject explosions = Obj("Explosions", (Transform)null, "Explosions");
		// Each particle system has its own tagged root object and draws from the same blood
		// particle prefab.
		explosions.AddComponent<BloodParticleSystemExplosion>().bloodParticle = bloodParticle;
		GameObject castleParticles = Obj("CastleParticles", (Transform)null, "CastleParticles");
		castleParticles.AddComponent<BloodParticleSystemCastle>().bloodParticle = bloodParticle;
		GameObject explosionsComet = Obj("ExplosionsComet", (Transform)null, "ExplosionsComet");
		explosionsComet.AddComponent<BloodParticleSystemExplosionComet>().bloodParticle = bloodParticle;
		GameObject bossBlood = Obj("BossBlood");
		// The boss blood system is given the saw's blood object as its particle source.
		bossBlood.AddComponent<BossBloodParticleSystem>().bloodParticleScriptGO = sawBlood;

		// the boss: four tentacles, one from each diagonal
		GameObject bossParent = Obj("BossParent", (Transform)null, null, false);
		GameObject[] tentacles = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject t = Obj("Tentacle" + (i + 1), bossParent, "TentacleParent");
			// Gives rotations of 45, 135, 225 and 315 degrees, one per diagonal.
			t.transform.localRotation = Quaternion.Euler(0, 0, 45f + 90f * i);
			Tentacle tc = t.AddComponent<Tentacle>();
			tc.tentacleIndex = i + 1;
			tc.animGO = Obj("TentacleAnim", t);
			Animator a = tc.animGO.AddComponent<Animator>();
			// The animator rests in AttackIdle, and its Attack state lasts TentacleAttackLength.
			a.restState = "AttackIdle";
			a.AddState("Attack", TentacleAttackLength);
			tc.materialGO = Obj("TentacleMesh", t);
			tc.materialGO.AddComponent<SkinnedMeshRenderer>();
			tc.particleSystemGO = bossBlood;
			tc.colliderParent = Obj("TentacleTip", t, "Tentacles");
			// The tip collider sits 50 units along the tentacle's rotated up. The second tip hangs
			// 2.5 units back toward the root, at 47.5.
			tc.colliderParent.transform.localPosition = new Vector3(0, TentacleReach, 0);
			Sphere(tc.colliderParent, 1.5f, false);
			GameObject tip2 = Obj("TentacleTip2", tc.colliderParent, "Tentacles");
			tip2.transform.localPosition = new Vector3(0, -2.5f, 0);
			Sphere(tip2, 1.5f, false);
			tentacles[i] = t;
		}

		// satellite powerup: the game switches its orbit on; it orbits by turning that parent and switches it off
		GameObject sateliteOrbit = Obj("SateliteOrbit", (Transform)null, null, false);
		GameObject sateliteGO = Obj("Satelite", sateliteOrbit);
		// The satellite sits 5 units from the orbit centre and 1 unit nearer the camera than the z
		// = 0 plane.
		sateliteGO.transform.localPosition = new Vector3(0, 5f, -1f);
		Satelite satelite = sateliteGO.AddComponent<Satelite>();
		// The satellite gets the laser prefab to fire.
		satelite.laserObj = sateliteLaser;

		// the managers, each found by its tag
		GameObject audioGO = Obj("AudioManager", (Transform)null, "AudioManager");
		audioGO.AddComponent<AudioManager>();

		GameObject uiGO = Obj("UIManager", (Transform)null, "UIManager");
		// UIManager holds every panel under the UI root, the UI camera and the main-menu button
		// group.
		UIManager uiManager = uiGO.AddComponent<UIManager>();
		uiManager.panelGame = panelGame;
		uiManager.panelMenu = panelMenu;
		uiManager.panelScore = panelScore;
		uiManager.panelTutorial = panelTutorial;
		uiManager.panelBoss = panelBoss;
		uiManager.panelUpgrade = panelUpgrade;
		uiManager.panelLeadboards = panelLeaderboards;
		uiManager.panelOptions = panelOptions;
		uiManager.panelDifficulty = panelDifficulty;
		uiManager.uiCamera = uiCamera;
		uiManager.mmButtons = mmButtons;

		Obj("SpawnManager", (Transform)null, "SpawnManager").AddComponent<SpawnManager>();

		GameObject gmGO = Obj("GameManager", (Transform)null, "GameManager");
		GameManager gm = gmGO.AddComponent<GameManager>();
		gm.meteorit1 = meteorPrefab;
		gm.ufo1 = ufoPrefab;
		gm.sawEnemy = sawEnemyPrefab;
		gm.iceComet = cometPrefab;
		gm.mine = minePrefab;
		gm.planet = planet;
		gm.planetHandle = handle;
		gm.mainCamera = mainCamera;
		gm.uiCamera = uiCamera;
		gm.cameraTentacles = cameraTentacles;
		gm.panelBoss = panelBoss;
		gm.bossParent = bossParent;
		gm.bossParticleSytem = bossBlood;
		gm.myAudioManager = audioGO;
		gm.sateliteGO = sateliteOrbit;
		gm.tentacle1 = tentacles[0];
		gm.tentacle2 = tentacles[1];
		gm.tentacle3 = tentacles[2];
		gm.tentacle4 = tentacles[3];
		// The pause button is both stored on GameManager and wired to PauseGame.
		gm.pauseButton = Button("PauseButton", panelGame, gm, "PauseGame");
		gm.pauseBase = Obj("PauseMenu", panelGame);
		gm.pauseBase.AddComponent<Animator>();
		Button("ResumeButton", gm.pauseBase, gm, "UnPauseGame");
		Button("ReplayButton", gm.pauseBase, gm, "ReplayGame");
		Button("QuitButton", gm.pauseBase, gm, "QuitGame");
		// The power-up buttons are stored as their UIButton components, whose isEnabled is what
		// Blocked and show read.
		gm.powerupButton1 = Button("Powerup1Button", panelGame, gm, "Powerup1Pressed").GetComponent<UIButton>();
		gm.powerupButton2 = Button("Powerup2Button", panelGame, gm, "Powerup2Pressed").GetComponent<UIButton>();
		// the shield and the dynamite show only once launched
		gm.shieldObj = Obj("shieldObj", panelGame, null, false);
		gm.shieldObj.AddComponent<tk2dAnimatedSprite>();
		gm.dynamiteObj = Obj("dynamiteObj", panelGame, null, false);
		// the in-game tutorial overlay of GameManager's own (older) tutorial steps: hidden until they run
		gm.tutorialParent = Obj("GameTutorial", panelGame, null, false);
		// GameManager's remaining placeholders go under PanelGame. The listed tutorial fields go
		// under the hidden GameTutorial instead, so they show and hide with it.
		Filler.Fill(gm, panelGame.transform, Under(gm.tutorialParent, "buttonOkSpin", "tutorialText", "tutorialBox", "tutorialBackground", "tutorialArrow",
			"screenAlien", "screenMeteor", "tutorialHealth", "tutorialPowerup1", "tutorialPowerup2", "tutorialFwd", "tutorialScore",
			"tutorialPause", "tutorialAntena", "hand"));

		GameObject scoreGO = Obj("ScoreManager", (Transform)null, "ScoreManager");
		ScoreManager score = scoreGO.AddComponent<ScoreManager>();
		score.buttons = Obj("Buttons", panelScore);
		score.buttonRestart = Button("RestartButton", score.buttons, score, "Replay");
		// restartButton and homeButton are the UIButton components of the same objects held in
		// buttonRestart and buttonMenu.
		score.restartButton = score.buttonRestart.GetComponent<UIButton>();
		score.buttonMenu = Button("HomeButton", score.buttons, score, "Home");
		score.homeButton = score.buttonMenu.GetComponent<UIButton>();
		// This score-screen button calls UIManager.GoUpgradeScene, not a ScoreManager method.
		score.buttonUpgrade = Button("UpgradesButton", score.buttons, uiManager, "GoUpgradeScene");
		score.buttonLB = Button("LeaderboardButton", score.buttons, score, "ShowLeaderboards");
		score.adMenu = Obj("AdMenu", panelScore);
		Button("AdYesButton", score.adMenu, score, "AdMenuYes");
		Button("AdNoButton", score.adMenu, score, "AdMenuNo");
		score.unlockPopup = Obj("UnlockPopup", panelScore);
		// Three popups wire the same HidePopup. A press of ScoreManager.HidePopup goes through the
		// first of these buttons that is shown and enabled.
		Button("UnlockOkButton", score.unlockPopup, score, "HidePopup");
		score.unlockPopupSaw = Obj("UnlockPopupSaw", panelScore);
		Button("UnlockSawOkButton", score.unlockPopupSaw, score, "HidePopup");
		score.unlockPopupHeater = Obj("UnlockPopupHeater", panelScore);
		Button("UnlockHeaterOkButton", score.unlockPopupHeater, score, "HidePopup");
		Filler.Fill(score, panelScore.transform, null);

		GameObject tutorialGO = Obj("TutorialManager", (Transform)null, "TutorialManager");
		TutorialManager tutorial = tutorialGO.AddComponent<TutorialManager>();
		tutorial.planet = handle;
		// TutorialManager gets the same four tentacle objects that GameManager receives as
		// tentacle1 to tentacle4.
		tutorial.tentacles = tentacles;
		Filler.Fill(tutorial, panelTutorial.transform, null);

		GameObject upgradeGO = Obj("UpgradeManager", (Transform)null, "UpgradeManager");
		UpgradeManager upgrade = upgradeGO.AddComponent<UpgradeManager>();
		// The upgrade button prefab goes in button, and UpgradeButtons under the upgrade panel
		// goes in buttonParent.
		upgrade.button = upgradeButton;
		upgrade.buttonParent = Obj("UpgradeButtons", panelUpgrade).transform;
		upgrade.buyButton = Button("BuyUpgradeButton", panelUpgrade, upgrade, "BuyUpgrade");
		upgrade.tutorialPanel = Obj("UpgradeTutorial", panelUpgrade);
		upgrade.tutorialOkButton = Button("UpgradeTutorialOkButton", upgrade.tutorialPanel, upgrade, "HideUpgradeTutorial");
		upgrade.inappsMenu = Obj("InAppsMenu", panelUpgrade);
		Button("InAppsCloseButton", upgrade.inappsMenu, upgrade, "HideInApps");
		Button("CoinsButton", panelUpgrade, upgrade, "ShowInApps");
		Filler.Fill(upgrade, panelUpgrade.transform, null);

		Obj("GCManager", (Transform)null, "GCManager").AddComponent<GameCenterDirector>();
		Obj("AdManager", (Transform)null, "AdManager").AddComponent<AdManager>();
		Obj("GooglePlay", (Transform)null, "GooglePlay").AddComponent<GooglePlay>();
		Obj("RatePopup", (Transform)null, "RatePopup").AddComponent<RatePopup>();

		// the 3D menu: camera zoom, the menu planet and its backdrop
		GameObject menu3D = Obj("Menu3DObjects");
		GameObject menuGO = Obj("MainMenu", (Transform)null, "MainMenu");
		MainMenu menu = menuGO.AddComponent<MainMenu>();
		menu.camera3D = camera3D;
		menu.camera2D = camera2D;
		menu.planetMM = Obj("PlanetMM", menu3D);
		menu.planetMM.AddComponent<Animator>().AddState("ScaleDown", ScaleDownLength, "ZoomIn", true);
		menu.planetNormal = Obj("PlanetNormal", menu3D);
		menu.planetGlow = Obj("PlanetGlow", menu3D);
		menu.hemiStars = Obj("HemiStars", menu3D);
		menu.backgroundGO = Obj("Background", menu3D);
		menu.backgroundGO.AddComponent<Animator>();
		menu.starsGO = Obj("Stars", menu3D);
		menu.starsGO.AddComponent<Animator>();
		// The main-menu buttons hang under MMButtons, the object UIManager.mmButtons refers to.
		Button("PlayButton", mmButtons, menu, "Play");
		Button("OptionsButton", mmButtons, menu, "OptionsTo");
		Button("DifficultyButton", mmButtons, menu, "DifficultyTo");
		Button("UpgradeButton", mmButtons, menu, "UpgradeTo");
		Button("LeaderboardsButton", mmButtons, menu, "LeaderboardsTo");
		Button("RateButton", mmButtons, menu, "RateApp");
		menu.optionsButtonMusic = Button("MusicButton", panelOptions, menu, "ChangeMusicToggle").GetComponent<UIButton>();
		menu.optionsButtonSounds = Button("SoundsButton", panelOptions, menu, "ChangeSoundsToggle").GetComponent<UIButton>();
		menu.optionsButtonTutorial = Button("TutorialButton", panelOptions, menu, "ChangeTutorialToggle").GetComponent<UIButton>();
		menu.optionsButtonBack = Button("OptionsBackButton", panelOptions, menu, "OptionsBack").GetComponent<UIButton>();
		menu.optionsButtonReset = Button("ResetButton", panelOptions, menu, "Reset").GetComponent<UIButton>();
		menu.resetPopup = Obj("ResetPopup", panelOptions);
		Button("ResetYesButton", menu.resetPopup, menu, "ResetYes");
		Button("ResetNoButton", menu.resetPopup, menu, "ResetNo");
		// The three difficulty buttons wire one handler with 0, 1 and 2. When the parsed argument
		// of a press equals one of these stored values, only that button's wire is used, so its
		// state decides.
		Button("EasyButton", panelDifficulty, menu, "SetDifficultyButton", 0);
		menu.mediumButton = Button("MediumButton", panelDifficulty, menu, "SetDifficultyButton", 1).GetComponent<UIButton>();
		menu.insaneButton = Button("InsaneButton", panelDifficulty, menu, "SetDifficultyButton", 2).GetComponent<UIButton>();
		Button("DifficultyBackButton", panelDifficulty, menu, "DifficultyBack");
		Button("LeaderboardsBackButton", panelLeaderboards, menu, "LeaderboardsBack");
		// MainMenu's placeholders go under PanelMenu, except the listed options, difficulty and
		// leaderboard fields, which go under their own panels.
		Filler.Fill(menu, panelMenu.transform, Merge(
			Under(panelOptions, "musicSprite", "soundsSprite", "tutorialSprite", "tutorialCheckbox"),
			Under(panelDifficulty, "difficultySprites", "mediumText1", "mediumText2", "mediumSprite", "insaneText1", "insaneText2", "insaneSprite"),
			Under(panelLeaderboards, "leaderBoardTitle")));
		// Wired only here because its target, the MainMenu script, exists only from the lines
		// above.
		upgrade.backButton = Button("UpgradeBackButton", panelUpgrade, menu, "UpgradeMenuBack");

		// the top manager last: its Start runs after every other script's Start, as its setup needs them
		GameObject masterGO = Obj("MasterManager", (Transform)null, "MasterManager");
		MasterManager master = masterGO.AddComponent<MasterManager>();
		// MasterManager gets the visual groups it shows and hides: the saw visuals, the castle,
		// the gatling gun, the heater visual, the planet and the 3D menu.
		master.saw = sawVisuals;
		master.castle = castleGO;
		master.gatling = gatlingGO;
		master.heater = heaterVisual;
		master.planetGame = planet;
		master.menu3DObjects = menu3D;
		master.cameraTentacles = cameraTentacles;
		master.bossParent = bossParent;

		// A last pass fills every top-level tree, including the managers that had no Fill call.
		// Fields already set, by hand or by the Fill calls above, are left alone.
		Filler.FillScene();
	}

	// ---------------------------------------------------------------- the small scenes

	static void BuildLoading()
	{
		Buttons.Clear();
		GameObject ui = Obj(UIRootName);
		GameObject panel = Obj("PanelLoading", ui);
		Label("LoadingLabel", panel, "LOADING");
		// LoadingScreen is on its own top-level object, outside the UI root.
		Obj("LoadingScreen").AddComponent<LoadingScreen>();
		Filler.FillScene();
	}

	static void BuildStore()
	{
		Buttons.Clear();
		GameObject ui = Obj(UIRootName);
		GameObject panel = Obj("PanelStore", ui);
		GameObject go = Obj("StoreManager", panel);
		StoreManager2 store = go.AddComponent<StoreManager2>();
		store.tutorialParent = Obj("StoreTutorial", panel, null, false);
		store.tutorialText = Label("TutorialText", store.tutorialParent);
		store.tutorialSlot = Obj("TutorialSlot", store.tutorialParent);
		store.tutorialArrow = Obj("TutorialArrow", store.tutorialParent);
		Button("TutorialNextButton", store.tutorialParent, store, "TutorialNext");
		// Setting the array here means Filler leaves it alone, since Filler fills only fields that
		// are still null.
		store.slotButtons = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Slots gets 1 to 4, and the buttons sit at x = -300, -100, 100 and 300 on one row at
			// y = -200.
			store.slotButtons[i] = ParamButton("SlotButton" + (i + 1), panel, go, "Slots", i + 1);
			store.slotButtons[i].transform.localPosition = new Vector3(-300 + 200 * i, -200, 0);
			// Each slot's sprite is a child of its slot button.
			store.slotTextures.Add(Obj("SlotTexture" + (i + 1), store.slotButtons[i]).AddComponent<UISprite>());
		}
		// Arrows gets 0 for left and 1 for right.
		ParamButton("ArrowLeft", panel, go, "Arrows", 0);
		ParamButton("ArrowRight", panel, go, "Arrows", 1);
		Button("BuyButton", panel, store, "Buy");
		Button("HomeButton", panel, store, "Home");
		Button("BuyCoinsButton", panel, store, "BuyCoins");
		Filler.Fill(store, panel.transform, null);
		Filler.FillScene();
	}

	static void BuildPowerups()
	{
		Buttons.Clear();
		GameObject ui = Obj(UIRootName);
		GameObject panel = Obj("PanelPowerups", ui);
		GameObject go = Obj("PowerupsManager", panel);
		powerupsSceneManager2 pm = go.AddComponent<powerupsSceneManager2>();
		pm.tutorialParent = Obj("PowerupsTutorial", panel, null, false);
		pm.tutorialText = Label("TutorialText", pm.tutorialParent);
		pm.tutorialAssign = Obj("TutorialAssign", pm.tutorialParent);
		pm.tutorialBuy = Obj("TutorialBuy", pm.tutorialParent);
		Button("TutorialNextButton", pm.tutorialParent, pm, "TutorialNext");
		for (int i = 0; i < 5; i++)
		{
			// Buy and Assign each get 0 to 4, one pair per power-up.
			ParamButton("BuyButton" + i, panel, go, "Buy", i);
			ParamButton("AssignButton" + i, panel, go, "Assign", i);
		}
		// Only slots 1 and 2 exist on this screen.
		ParamButton("Slot1Button", panel, go, "Slots", 1);
		ParamButton("Slot2Button", panel, go, "Slots", 2);
		Button("PlayButton", panel, pm, "Play");
		Button("BuyCoinsButton", panel, pm, "BuyCoins");
		Filler.Fill(pm, panel.transform, null);
		Filler.FillScene();
	}

	static void BuildBuyCoins()
	{
		Buttons.Clear();
		GameObject ui = Obj(UIRootName);
		GameObject panel = Obj("PanelBuyCoins", ui);
		GameObject go = Obj("BuyCoinsManager", panel);
		BuyCoinsManager bc = go.AddComponent<BuyCoinsManager>();
		// Four buy buttons send 0 to 3.
		for (int i = 0; i < 4; i++) ParamButton("BuyButton" + i, panel, go, "Buy", i);
		Button("BackButton", panel, bc, "Back");
		Button("MenuButton", panel, bc, "Menu");
		Filler.Fill(bc, panel.transform, null);
		Filler.FillScene();
	}

	static void BuildOptions()
	{
		Buttons.Clear();
		// the music object a menu scene spawned from its prefab and kept (it lives on across scenes in the game)
		GameObject music = Obj("MusicObject(Clone)");
		// The kept music object carries an AudioSource.
		music.AddComponent<AudioSource>();
		GameObject ui = Obj(UIRootName);
		GameObject panel = Obj("PanelOptions", ui);
		GameObject go = Obj("OptionsManager", panel);
		OptionsManager om = go.AddComponent<OptionsManager>();
		Button("MusicButton", panel, om, "MusicPressed");
		Button("SoundButton", panel, om, "SoundPressed");
		Button("VisitUsButton", panel, om, "VisitUs");
		Button("HomeButton", panel, om, "HomePressed");
		Filler.Fill(om, panel.transform, null);
		Filler.FillScene();
	}
}
