/*
 * Runs one play session: Init resets per-run state from saved upgrades, PlayerPrefs and
 * GameDirector settings, and Update then drives each frame while isOn is true. Each frame it
 * checks rampage, boss, stage and wave progress, advances game time, refreshes the health bar and
 * score, handles game over and spawns enemies on a timer. Most shared state is in static
 * GameDirector fields (kills, score, isBoss, isRampage, difficulty), which this class reads and
 * writes alongside the spawn, master, UI, tutorial and audio managers it finds in Init. Rampages
 * and boss fights start when kills pass randomly rolled thresholds, which are rolled again when
 * each phase ends, and neither phase starts while the other is running or starting. Pausing, time
 * acceleration ("rev"), powerups and tutorial steps arrive through public methods, and most timed
 * effects are coroutines started by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// Scene managers, found by tag or by object name only on the first Init call and kept across
	/// later runs.
	/// </summary>
	private PlayerScript playerScript;
	private SpawnManager spawnScript;
	private MasterManager masterScript;
	private UIManager uiScript;
	private TutorialManager tutorialScript;
	private AudioManager audioManager;
	
	/// <summary>
	/// Init adds these prefabs to enemies in this order, so 0 is meteorit1, 1 ufo1, 2 sawEnemy and
	/// 3 iceComet; that index is the enemy type used by unlockedEnemies, overlapSizes,
	/// overlapMasks, zPositions and GameDirector.spawnRadiuses.
	/// </summary>
	public GameObject meteorit1;
	public GameObject ufo1;
	public GameObject sawEnemy;
	public GameObject iceComet;
	private List<GameObject> enemies = new List<GameObject>();
	private List<GameObject> bonusItems = new List<GameObject>();
	/// <summary>
	/// Enemy type indices the player has unlocked through upgrades, rebuilt on every Init; regular
	/// spawning and rampage selection draw from this list.
	/// </summary>
	private List<int> unlockedEnemies = new List<int>();
	
	private Vector2 originPoint = new Vector2 (0, 0);
	private float radius = 20;
	private Vector2 spawnPoint;
	/// <summary>
	/// Spawning compares Time.time against lastSpawnTime plus this interval; Init and the end of
	/// each rampage set it to normalSpawnInterval.
	/// </summary>
	private float spawnInterval = 0.2f;
	private float spawnIntervaValue = 3f;
	private float lastSpawnTime = 0f;
	private float spawnIntervalSubtract = 0;
	/// <summary>
	/// Per-type sphere radius and physics layer number for the free-space test before spawning; the
	/// layer becomes a bit mask through a shift, so layer 21 tests only bit 21.
	/// </summary>
	private float[] overlapSizes = {2.5f, 3f, 0.9f, 2.5f};
	private int[] overlapMasks = { 21, 20, 13, 22};
	
	/// <summary>
	/// Base z depth per enemy type; the spawn z is rolled between this value and 0.15 above it.
	/// </summary>
	private float[] zPositions = {-0.5f, -0.6f, 0.5f, -0.7f};
	
	/// <summary>
	/// Holds the chosen type when the spawn manager refuses it, so the next attempt retries that
	/// same type instead of rolling a new one.
	/// </summary>
	private bool gotStoredEnemyIndex = false;
	private int storedEnemyIndex = 0;
	
	/// <summary>
	/// Enemy type pools used while GameDirector.isIntroPart is set, indexed by
	/// GameDirector.difficultyLevel, so only levels 0 to 4 have a pool.
	/// </summary>
	private int[][] introEnemies = new int[5][];
	
	private int score = 0;
	
	/// <summary>
	/// health falls through TakeDamage and rises with wave bonuses, capped at healthMax, which Init
	/// replaces according to the health upgrade level.
	/// </summary>
	private int health = 10;
	private int healthMax = 10;
	private float healthGuiHeight;
	
	/// <summary>
	/// Set by GameOver once health reaches zero; it blocks spawning, powerups and rev from then on.
	/// </summary>
	private bool gameOver = false;
	public bool gamePaused = false;
	
	public GameObject planet;
	private bool poped = false;
	private bool grown = false;
	private bool canPop = false;
	private float popTimer = 0.5f;
	private float growSpeed = 6f;
	private float shrinkSpeed = 2f;
	private Vector3 planetMaxScale = new Vector3(1.3f, 1.3f, 1.3f);
	
	private bool planetFinished = false;
	
	public GameObject sputnik;
	public GameObject sputnik2;
	
	public GameObject dynamiteObj;
	public GameObject shieldObj;
	private tk2dAnimatedSprite shieldSprite;
	
	private Vector3 planetScale;
	
	private bool setGameOver = false;
	
	public GameObject pauseBase;
	private Animator pauseBaseAnim;
	
	public UISprite nHealth;
	public UILabel nScore;
	
	public UISprite nGameOver;
	
	public UIButton powerupButton1;
	public UISprite powerupButton1Background;
	public UILabel nPowerup1Amount;
	public UIButton powerupButton2;
	public UISprite powerupButton2Background;
	public UILabel nPowerup2Amount;
	
	private bool setPressedButtonForward = false;
	/// <summary>
	/// True while Time.timeScale is 3; game time, combo popup speed and the rev methods check it.
	/// </summary>
	private bool revving = false;
	
	private Touch touch;
	
	
	
	private float ufo1SpeedValue = 2f;
	private float meteorit1SpeedValue = 10f;
	
	
	private bool canSpawnBonusItems = false;
	private int bonusItemsStartScore = 10;
	
	private int bonusSpawnScore = 0;
	private bool gotBonusSpawnScore = false;
	private int maxBonusRange = 25;
	private int minBonusRange = 6;
	
	public GameObject fwdButtonAnim;
	public GameObject scoreBoxAnim;
	public GameObject healthBoxAnim;
	public GameObject pauseBoxAnim;
	public GameObject flashes;
	public GameObject antenaFlash;
	
	
	public UILabel fwdLevelLabel;
	public UISprite fwdFill;
	private float fwdFillSpeed = .1f;
	private float fwdFillIndex = 0;
	
	
	private int fwdLevel = 0;
	private int fwdCoins = 0;
	public GameObject fwdPop;
    public UISprite fwdPowerup;
	public UILabel fwdPowerupValue;
	public UILabel fwdCoinsValue;
	public UILabel fwdLevelValue;
	
	private PowerupSlotFwd fwdSlot1 = new PowerupSlotFwd();
	private PowerupSlotFwd fwdSlot2 = new PowerupSlotFwd();
	
	private string[] fwdPowerupLabelNames = {"Shield", "Freeze", "Mines", "Dynamite", "Satellite"};
	
	private Texture2D slot1Normal;
	private Texture2D slot1Pressed;
	private Texture2D slot1Empty;
	
	private string slot1NormalName;
	private string slot1PressedName;
	private string slot1EmptyName;
	private string slot2NormalName;
	private string slot2PressedName;
	private string slot2EmptyName;
	
	private int powerup1Index;
	private int slot1Amount = 0;
	
	private Texture2D slot2Normal;
	private Texture2D slot2Pressed;
	private Texture2D slot2Empty;
	
	private int powerup2Index;
	private int slot2Amount = 0;
	
	public GameObject shieldGO;
	/// <summary>
	/// While true TakeDamage ignores all damage; Update clears it once liveShield seconds of real
	/// time have passed since Shield started.
	/// </summary>
	private bool shieldOn = false;
	private float shieldTime = 10f;
	
	
	public GameObject mine;
	
	private float minesTime = 10f;

	public GameObject sateliteGO;
	/// <summary>
	/// Static so other scripts can read it; it stops a second satellite launch while set, and Init
	/// clears it for the next run.
	/// </summary>
	public static bool sateliteOn = false;
	
	private float sateliteTimer = 20f;
	
	private bool freezeOn = false;
	private float freezeTime = 10f;
	private float lastFreezeCheck = 0;
	
	private float positionX;
	private float positionY;
	
	private float healthUnit;
	
	private float gameTime = 0;
	
	/// <summary>
	/// Static chain counter read by Combo to choose the score multiplier.
	/// </summary>
	public static int comboChain = 0;
	private float groupStart = 24.5f;
	private float groupEnd = 211f;
	
	/// <summary>
	/// One-shot guards so each combo multiplier popup plays only once until Combo re-arms it.
	/// </summary>
	private bool popped2 = false;
	private bool popped3 = false;
	private bool popped4 = false;
	private bool popped5 = false;
	
	public GameObject popupObj;
	public UISprite popupNumber;
	public UISprite comboIndicator;
	
	
	
	private float revIndex = 3f;
	
	private float startTimeShield;
	private float liveShield = 10f;
	
	public UILabel tutorialText;
	public GameObject tutorialBox;
	public UISprite tutorialBackground;
	public GameObject tutorialArrow;
	public GameObject tutorialParent;
	public UISprite screenAlien;
    public UISprite screenMeteor;
	private bool tutorialOn = false;
	private int tutorialIndex = 0;
	private List<string> tutorialTexts = new List<string>();
	public GameObject tutorialHealth;
	public GameObject tutorialPowerup1;
	public GameObject tutorialPowerup2;
	public GameObject tutorialFwd;
	public GameObject tutorialScore;
	public GameObject tutorialPause;
	public GameObject tutorialAntena;
	public GameObject hand;
	public GameObject planetHandle;
	public GameObject buttonOkSpin;
	private bool canRotatePlanetTutorial;
	
	
	public AudioClip fwdSound;
	public AudioClip shieldSound;
	public AudioClip freezeSound;
	public AudioClip dynamiteSound;
	public AudioClip minesSound;
	public AudioClip satelliteSound;
	public AudioClip popupSound;
	public AudioClip comboSound;
	public AudioClip alarmSound;
	public AudioClip steamSound;
	public AudioClip gameOverSound;
	
	public GameObject myAudioManager;
	
	
	private bool showingRev;
	
	
	private float RevShowTimer = 7f;
	
	private float timeMachineTime;
	private float timeMachineFillTime = 15f;
	private float timeMachineIndex = 0f;
	private float timeMachineNegativeTime;
	private bool overheated = false;


	public GameObject tmButtonBackground;
	public GameObject tmArrow;
	public GameObject tmSmallTv;
	public GameObject tmNumber;
	
	public GameObject smokeParent;

	public GameObject sawEnemyProbe;
	
	

	/*FASE*/
	public bool isRampage = false;
	/// <summary>
	/// Rampage state: the starting and ending flags pause regular spawning while the spawn manager
	/// is not ready, and almostRampage is set within the last five kills before the threshold.
	/// </summary>
	private bool isStartingRampage = false;
	private bool almostRampage = false;
	private bool isEndingRampage = false;
	private int rampageKills = 0;
	private float rampageDuration;
	private float rampageTimer;
	/// <summary>
	/// Enemy type used for every spawn during the current rampage, mirrored to
	/// GameDirector.rampageEnemy.
	/// </summary>
	private int rampageEnemy;
	private bool spawnOverride = false;
	private float[] rampageSpawnInterval = {.8f, .7f, 1.2f, .9f};
	private float normalSpawnInterval = 0.05f;
	private int lastRampageEnemy = 5;
	public GameObject rampageText;
	public bool isOn = false;
	
	private bool startedEndCoroutine = false;
	
	private bool firstTimeInitialized = false;
  
	/// <summary>
	/// Current stage: the number of waves, enemies per wave, the wave being played and the kill
	/// baseline, rolled by CheckStage.
	/// </summary>
	private StageObj stage = new StageObj();
	
	
	/// <summary>
	/// Kills in the current wave are measured from GameDirector.waveStartKills; waveTriggered marks
	/// that the wave's target has been set.
	/// </summary>
	private int waveKills = 0;
	private bool waveTriggered = false;
	private int waveIndex = 0;
	private int waveEnemiesAmount = 0;
	public GameObject waveTexts;
	public UILabel waveNumberLabel;
	public UILabel waveHeadlineLabel;
	
	private List<GameObject> waveMarkers = new List<GameObject>();
	
	
	private bool gotStage = false;
	public UIProgressBar stageProgressBar;
	public Transform progressBarParent;
	
	
	/// <summary>
	/// Pauses spawning between waves; set when a wave ends and cleared by ResumeSpawning or
	/// HideWaveInfo.
	/// </summary>
	private bool endWavePause = false;
	
	/*DEBUG*/
	private bool debugDifficulty = false;
	/// <summary>
	/// When set, Init skips the intro and forces a rampage, and Spawning uses testeEnemyIndex
	/// during rampages.
	/// </summary>
	private bool debugRampage = false;
	private bool testEnemy = false;
	private int testeEnemyIndex = 3;
	
	
	
	/*WAVE POERFORMANCE*/
	private int damagePerWave = 0;
	/// <summary>
	/// 0 when the wave ended without damage, 1 for under 30 damage, 2 otherwise; used as an index
	/// into the performance sprite and score arrays.
	/// </summary>
	private int WavePerformance ;
	/// <summary>
	/// Bonus score indexed by WavePerformance; ShowWaveInfo adds it only for a no-damage wave.
	/// </summary>
	private int[] performanceScores = {50, 50, 50};
	private string[] waveScoreTextures = {"wave_50", "wave_50", "wave_50", "wave_50"};
    private string[] waveTextPerformanceTextures = {"Unstoppable", "Awesome", "Great"};
	
	public UISprite waveScoreSprite;
	public UISprite waveTextPerformanceSprite;
	public UISprite waveHeadline;
	
	/*BOSS*/
	public bool isBoss = true;
	private bool debugBoss = false;
	/// <summary>
	/// Set by BossShake once the boss view is up, so repeated Boss(true) calls after that do not
	/// replay the intro effects.
	/// </summary>
	private bool bossSet = false;
	public GameObject bossParent;
	public GameObject bossGameOver;
	/// <summary>
	/// Kill count that triggers the next boss fight, rolled in Init and again when each fight ends.
	/// </summary>
	private int bossKills = 0;
	private float bossDuration;
	private float cameraSizeNormal = 10f;
	private float cameraSizeBoss = 25f;
	
	private bool isStartingBoss = false;
	private bool almostBoss = false;
	private float bossTimer;
	private bool isEndingBoss = false;
	
	public GameObject cameraTentacles;
	public Camera mainCamera;
	public Camera uiCamera;
	
	private Animator camTentaclesAnim;
	
	public GameObject panelBoss;
	private Animator panelBossAnim;
	
	public GameObject tentacle1;
	public GameObject tentacle2;
	public GameObject tentacle3;
	public GameObject tentacle4;
	
	public GameObject pauseButton;
	
	public GameObject bossParticleSytem;
	
	/// <summary>
	/// When canStun is set, each hit has a chance to trigger ShockWave: the roll must exceed
	/// stunChance, so 0.8 gives 20% and 0.85 gives 15%.
	/// </summary>
	private bool canStun = false;
	private bool debugStun = false;
	public GameObject shockwaveVisual;
	private float stunChance;

	
	public float height;
	
	/// <summary>
	/// Prepares a new run; it must be called before Update is allowed to run, because Update's
	/// checks and spawning rely on the references, lists and thresholds set here.
	/// </summary>
	public void Init() {
		
		// The guard means the scene lookups run once and the four prefabs are never appended to
		// enemies a second time on replays.
		if(!firstTimeInitialized) {
			spawnScript = GameObject.FindGameObjectWithTag("SpawnManager").GetComponent<SpawnManager>();
			masterScript = GameObject.FindGameObjectWithTag("MasterManager").GetComponent<MasterManager>();
			playerScript = GameObject.Find("PlanetHandle").GetComponent<PlayerScript>();
			uiScript = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
			tutorialScript = GameObject.FindGameObjectWithTag("TutorialManager").GetComponent<TutorialManager>();
	        audioManager = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>();
			
			camTentaclesAnim = cameraTentacles.GetComponent<Animator>();
			panelBossAnim = panelBoss.GetComponent<Animator>();
			enemies.Add(meteorit1);
			enemies.Add(ufo1);
			enemies.Add(sawEnemy);
			enemies.Add(iceComet);
			shieldSprite = shieldObj.GetComponent<tk2dAnimatedSprite>();
			firstTimeInitialized = true;
		}
		
		
		// Types are added in ascending order, so when iceComet (3) is unlocked it is always the
		// last entry; Spawning relies on that when it leaves type 3 out of retries.
		unlockedEnemies.Clear();
		
		if(DataManager.castleLvl > 0) {
			unlockedEnemies.Add(0);
		}
		
		if(DataManager.gatlingLvl > 0) {
			unlockedEnemies.Add(1);
		}
		
		if(DataManager.sawLvl > 0) {
			unlockedEnemies.Add(2);
		}
		
		if(DataManager.heaterLvl > 0) {
			unlockedEnemies.Add(3);
		}
		
		GameDirector.ufoDamage = 0;
		GameDirector.meteorDamage = 0;
		GameDirector.sawDamage = 0;
		GameDirector.heaterDamage = 0;
		
		// Pools by intro level: level 0 only ufo1, level 1 meteorit1 and ufo1, level 2 at most the
		// first three unlocked types in an array sized to the full count (entries past the third
		// stay 0), levels 3 and 4 every unlocked type.
		introEnemies[0] = new int[] { 1 };
		introEnemies[1] = new int[] { 0, 1 };
		int i = 0;
		int[] introEnemies2 = new int[unlockedEnemies.Count];
		for(i = 0; i < unlockedEnemies.Count; i++) {
			if(i < 3)
				introEnemies2[i] = unlockedEnemies[i];
		}
		
		introEnemies[2] = introEnemies2;
		
		int[] introEnemies3 = new int[unlockedEnemies.Count];
		
		for(i = 0; i < unlockedEnemies.Count; i++) {
			introEnemies3[i] = unlockedEnemies[i];
		}
		introEnemies[3] = introEnemies3;
		introEnemies[4] = introEnemies3;
		
		
		GameDirector.enemyCount = 0;
		
		
		// The first rampage threshold depends on difficultySettings: setting 0 uses
		// rampageTresholds[3] plus levelsToChangeDifficulty[3] extra kills, setting 1 uses index 4
		// and setting 2 uses index 9.
		int rampageBonus = GameDirector.rampageTresholds[3];
		int killsBonus = 0;
		if(GameDirector.difficultySettings == 0) {
			killsBonus = GameDirector.levelsToChangeDifficulty[3];
		}
		if(GameDirector.difficultySettings == 1) {
			rampageBonus = GameDirector.rampageTresholds[4];
		}
		if(GameDirector.difficultySettings == 2) {
			rampageBonus = GameDirector.rampageTresholds[9];
		}
		
		
		// The base is scattered by ±10% and truncated; a base of 50 gives a float between 45 and
		// 55, cast down to a whole kill count.
		rampageKills = killsBonus + (int)Random.Range((rampageBonus * 0.9f),(rampageBonus + (rampageBonus * 0.1f)));
		
		
		
		
		rampageDuration = GameDirector.rampageDuration[GameDirector.difficultyLevel];
		spawnInterval = normalSpawnInterval;
		
		pauseBaseAnim = pauseBase.GetComponent<Animator>();
		
		isRampage = false;
		isStartingRampage = false;
		almostRampage = false;
		isEndingRampage = false;
		
		gameOver = false;
		gamePaused = false;
		gotStoredEnemyIndex = false;
		sateliteOn = false;
		
		rampageTimer = 0;
		
		setGameOver = false;
		
		isBoss = false;
		bossSet = false;
		
		cameraTentacles.SetActive(false);
		
		bossParent.SetActive(false);
		
		waveTexts.SetActive(false);
		waveKills = 0;
		waveTriggered = false;
		
		waveIndex = 0;
		waveEnemiesAmount = 0;
		endWavePause = false;
		damagePerWave = 0;
		WavePerformance = 0;
		
		isStartingBoss = false;
		almostBoss = false;
		bossTimer = 0;
		isEndingBoss = false;
		
		// The boss tutorial runs until the PlayedBoss pref is nonzero; an unset pref reads as 0,
		// so a first boss fight gets the tutorial.
		GameDirector.isBossTutorial = PlayerPrefs.GetInt("PlayedBoss") == 0 ? true : false;
		
		rampageText.SetActive(false);
		
		int bossBonus = GameDirector.bossTresholds[3];
		killsBonus = 0;
		if(GameDirector.difficultySettings == 0) {
			killsBonus = GameDirector.levelsToChangeDifficulty[3];
		}
		if(GameDirector.difficultySettings == 1) {
			bossBonus = GameDirector.bossTresholds[4];
		}
		if(GameDirector.difficultySettings == 2) {
			bossBonus = GameDirector.bossTresholds[9];
		}
		
		// Same scheme as the rampage threshold but scattered by ±30%; a base of 100 yields roughly
		// 70 to 130 kills.
		bossKills = killsBonus + (int)Random.Range((bossBonus * 0.7f),(bossBonus + (bossBonus * 0.3f)));
		
		bossDuration = GameDirector.bossDuration[GameDirector.difficultyLevel];
		
		// Keeps the two thresholds apart: a boss threshold within 10 kills of the rampage
		// threshold moves 15 to 24 kills later, e.g. rampage 80 and boss 85 becomes 100 to 109.
		if(bossKills < (rampageKills + 10) && bossKills > (rampageKills - 10)) {
			bossKills += Random.Range(15, 25);
		}
		
		bossGameOver.SetActive(false);
		mainCamera.orthographicSize = cameraSizeNormal;
		
		waveNumberLabel.text = (waveIndex+1).ToString();
		
		gotStage = false;
		
		stage = new StageObj();
		
		pauseButton.SetActive(true);
		
		GameDirector.gameOver = false;
		GameDirector.kills = 0;
		
		// Health upgrade levels 0 to 5 map to 60 to 90 health; any other level keeps the previous
		// healthMax.
		switch (DataManager.healthLvl) {
		case 0:
			healthMax = 60;
			break;
		case 1:
			healthMax = 70;
			break;
		case 2:
			healthMax = 80;
			break;
		case 3:
			healthMax = 80;
			break;
		case 4:
			healthMax = 90;
			break;
		case 5:
			healthMax = 90;
			break;
		
		}
		
		health = healthMax;
		
		spawnIntervalSubtract = 0;
		
		gameOver = false;
		// Resets the time scale in case the previous run ended while revving or paused.
		Time.timeScale = 1;
		
		if(debugDifficulty) {
			GameDirector.isIntroPart = false;
			GameDirector.kills = 1000;
		}
		
		if(debugRampage) {
			GameDirector.isIntroPart = false;
			GameDirector.kills = 1000;
			isRampage = true;
		}
		
		if(debugBoss) {
			isBoss = true;
		}
		
		GameDirector.score = 0;
		GameDirector.RankUpScore();
		
		nGameOver.gameObject.SetActive(false);
		
		// Destroys the menu's music object found by its clone name, if one exists.
		GameObject oldMusic =  GameObject.Find("MusicObject(Clone)");
	    Object.Destroy(oldMusic); 
		
		NGUITools.SetActive(pauseBase, false);
		
		startedEndCoroutine = false;
		
		// A stored 1 means on; missing prefs read as 0, so music and sounds start off until the
		// player enables them.
		GameDirector.musicOn =  PlayerPrefs.GetInt("MusicPref") == 1 ? true : false;
        GameDirector.soundOn =  PlayerPrefs.GetInt("SoundsPref") == 1 ? true : false;
		
		audioManager.SetMusicVolume();
		audioManager.SetSoundsVolume();
		
		// Stun shockwaves unlock at health level 3, and level 5 raises the chance from 15% to 20%.
		canStun = DataManager.healthLvl >= 3 ? true : false;
		stunChance = DataManager.healthLvl == 5 ? .8f : .85f;
		shockwaveVisual.SetActive(false);
		
		// The slots hold the powerups assigned in the powerups scene, with their saved amounts.
		powerup1Index = PlayerPrefs.GetInt("Powerup1");
		powerup2Index = PlayerPrefs.GetInt("Powerup2");
		slot1Amount = PlayerPrefs.GetInt("PowerupAmount" + powerup1Index.ToString());
		slot2Amount = PlayerPrefs.GetInt("PowerupAmount" + powerup2Index.ToString());
		nPowerup1Amount.text = slot1Amount.ToString();
		nPowerup2Amount.text = slot2Amount.ToString();
		
		Resources.UnloadUnusedAssets();
	}
	
	
	
	
	/// <summary>
	/// The phase checks run before Spawning, so flags they set this frame (starting, ending, wave
	/// pause) already hold back this frame's spawn.
	/// </summary>
	private void Update()
	{
		if(!isOn) {return;}
		
		CheckRampage();
		CheckBoss();
		CheckStage();
		CheckWave();
		
		if(canRotatePlanetTutorial) {
			RotatePlanetTutorial();
		}
		
		// Real time is used so the shield lasts the same wall-clock time whether the game is
		// revving at 3x or paused at 0; the Close clip's completion hides the shield through
		// TurnOffShield.
		if(shieldOn && (Time.realtimeSinceStartup > startTimeShield + liveShield  )) {
			shieldSprite.Play("Close");
			shieldSprite.animationCompleteDelegate = TurnOffShield;
			shieldOn = false;
		
		}
		
		// Dividing by 3 while revving cancels the 3x time scale, so gameTime tracks normal-speed
		// play time for the GameTime pref.
		if(!gamePaused) {
			if(!revving) {
				gameTime += Time.deltaTime;
			}
			else {
				gameTime += Time.deltaTime / 3;
			}
		}
		
		
		
		
		// The float cast avoids integer division; 45 of 90 health gives a fill of 0.5.
		nHealth.fillAmount =  (float)health / healthMax;
		
		// The loop leaves touch holding the last active touch.
		int fingers = Input.touchCount;
		if (fingers > 0){
			for (int i = 0; i < fingers; i++) {
				touch = Input.GetTouch(i);
			}
		}
		
		
		// GameOver runs before Spawning, so nothing spawns on the frame health reaches zero.
		if(!gamePaused) {
			GameOver();
			
			if(!gameOver) {
				Spawning();
				score = GameDirector.score;
				nScore.text = score.ToString();
			}
		}
	}
	
	
	/// <summary>
	/// Called after each hit; no shockwave during boss fights, the tutorial or outside active play.
	/// </summary>
	private void CheckStun() {
		if(!GameDirector.inGame || !canStun || GameDirector.isBoss || GameDirector.isTutorial) {return;}
		float randomStunChance = Random.Range(0f, 1f);
		if(randomStunChance > stunChance) {
			ShockWave();
		}
		
	}
	
	
	/// <summary>
	/// Sends Stun to every object with one of the four enemy tags and shows the shockwave visual
	/// for 0.65 seconds; the freeze powerup uses the same method.
	/// </summary>
	private void ShockWave() {
		shockwaveVisual.SetActive(true);
		StartCoroutine("TurnOffShockwave");
		GameObject[] ufoEnemies = GameObject.FindGameObjectsWithTag("Ufo");
		foreach(GameObject ufo in ufoEnemies) {
			ufo.SendMessage("Stun");
		}
		
		GameObject[] meteorsEnemies = GameObject.FindGameObjectsWithTag("Meteorit");
		foreach(GameObject meteor in meteorsEnemies) {
			meteor.SendMessage("Stun");
		}
		
		GameObject[] heaterEnemies = GameObject.FindGameObjectsWithTag("HeaterEnemy");
		foreach(GameObject heater in heaterEnemies) {
			heater.SendMessage("Stun");
		}
		
		GameObject[] sawEnemies = GameObject.FindGameObjectsWithTag("SawEnemy");
		foreach(GameObject saw in sawEnemies) {
			saw.SendMessage("Stun");
		}
		
	}
	
	private IEnumerator TurnOffShockwave() {
		yield return new WaitForSeconds(.65f);
		shockwaveVisual.SetActive(false);
	}
	
	
	/// <summary>
	/// On the first call of a wave, records the kill baseline and the target for
	/// stage.currentStageWave; Update runs CheckStage first, so the stage arrays exist by now.
	/// </summary>
	private void CheckWave() {
		if(!waveTriggered) {
			waveTriggered = true;
			GameDirector.waveStartKills = GameDirector.kills;
			waveEnemiesAmount = stage.waveEnemies[stage.currentStageWave];
			waveIndex ++;
			damagePerWave = 0;
		}
		
		// Example: a baseline of 40 kills and a target of 12 end the wave when GameDirector.kills
		// reaches 52; a target of 0 ends the wave on the frame it starts.
		waveKills = GameDirector.kills - GameDirector.waveStartKills;
		
		// A finished wave pauses spawning, scores the player's damage, starts the info and resume
		// coroutines and moves to the next stage wave.
		if(waveKills >= waveEnemiesAmount) {
			endWavePause = true;
			SetWavePerformance();
			StartCoroutine("ShowWaveInfo");
			StartCoroutine("ResumeSpawning");
			stage.currentStageWave ++;
			
			// Running CheckStage now marks a finished stage for re-rolling, so the next frame
			// rolls a new stage before CheckWave reads waveEnemies again.
			CheckStage();
			
			waveTriggered = false;
			waveNumberLabel.text = (waveIndex + 1).ToString();
			
			
		}
	}
	
	
	/// <summary>
	/// Damage is only ever added in positive amounts, so the three branches cover every value: 0, 1
	/// to 29, and 30 or more.
	/// </summary>
	public void SetWavePerformance() {
		if(damagePerWave == 0) {WavePerformance = 0;}
		else if(damagePerWave > 0 && damagePerWave < 30) {WavePerformance = 1;}
		else {WavePerformance = 2;}
	}
	
	/// <summary>
	/// Shows the wave result one second after the wave ends, plays the matching voice line, grants
	/// health and the no-damage bonus, then schedules the panel to hide 2.5 seconds later.
	/// </summary>
	private IEnumerator ShowWaveInfo() {
		yield return new WaitForSeconds(1f);
		
		waveTexts.SetActive(true);
		
		if(WavePerformance == 0) {
			waveScoreSprite.gameObject.SetActive(true);
			waveScoreSprite.spriteName = waveScoreTextures[WavePerformance];
		}
		else {
			waveScoreSprite.gameObject.SetActive(false);
		}
		waveTextPerformanceSprite.spriteName = waveTextPerformanceTextures[WavePerformance];
		
		waveHeadline.spriteName = "wave_complete_01";
		
		waveTextPerformanceSprite.MakePixelPerfect();
		waveScoreSprite.MakePixelPerfect();
		waveHeadline.MakePixelPerfect();
		
		
		if(WavePerformance == 0)
		{GameDirector.PlayVO(Sounds.SoundClips.Unstoppable);}
		else if(WavePerformance == 1)
		{GameDirector.PlayVO(Sounds.SoundClips.Awesome);}
		else if(WavePerformance == 2)
		{GameDirector.PlayVO(Sounds.SoundClips.Great);}
		
		// Low scorers heal more: under 800 score the bonus is 20, otherwise 10, and health is
		// capped at healthMax, e.g. 85 of 90 plus 10 ends at 90.
		int healthBonus = 10;
		if(score < 800)
		{healthBonus = 20; print("health 20");}
		health += healthBonus;
		if(health > healthMax)
		{
			health = healthMax;
		}
		if(WavePerformance == 0) {
			GameDirector.score += performanceScores[WavePerformance];
		}
		
		StartCoroutine("HideWaveInfo");
	}
	
	private IEnumerator HideWaveInfo() {
		yield return new WaitForSeconds(2.5f);
		waveTexts.SetActive(false);
		endWavePause = false;
	}
	
	
	/// <summary>
	/// Spawning resumes 1.7 seconds after the wave ends, before the info panel hides at about 3.5
	/// seconds.
	/// </summary>
	private IEnumerator ResumeSpawning() {
		yield return new WaitForSeconds(1.7f);
		endWavePause = false;
	}
	
	/// <summary>
	/// Rolls a stage once, then each later call updates the stage kill count and sets gotStage back
	/// to false after the last wave, so the next call rolls a fresh stage.
	/// </summary>
	private void CheckStage() {
		if(!gotStage) {
			gotStage = true;
			
			print("Difficulty " + GameDirector.difficultyLevel);
			
			// The +1 makes maxWaves reachable, because Unity's integer Random.Range excludes its
			// upper bound.
			int waves = Random.Range(GameDirector.minWaves, GameDirector.maxWaves+1);
			stage.waves = waves;
			int enemyAmounts = 0;
			
			stage.waveEnemies = new int[waves];
			for(int i = 0; i < waves; i ++) {
				
				int baseEnemyAmount = GameDirector.waveEnemyAmounts[GameDirector.difficultyLevel];
				// Integer halves set the range; a base of 10 gives a wave of 5 to 14 enemies.
				int randomWaveAmount = Random.Range(baseEnemyAmount/2, baseEnemyAmount + baseEnemyAmount/2);
				
				stage.waveEnemies[i] = randomWaveAmount;
				
				enemyAmounts += randomWaveAmount;
			}
			
			stage.totalEnemies = enemyAmounts;
			
			stage.rampages = new int[waves];
			for(int j = 0; j < waves; j ++) {
				stage.rampages[j] = Random.Range(GameDirector.minRampages, GameDirector.maxRampages+1);
			}
			
			
			/*Stage Progress Bar*/
			
			
			stage.currentStageWave = 0;
			
			
			stage.stageKills = 0;
			// Stage kills are measured from this baseline of GameDirector.kills.
			stage.startStageKills = GameDirector.kills;
			
			
		}
		else {
			
			stage.stageKills = GameDirector.kills - stage.startStageKills;
			
			if(stage.currentStageWave >= stage.waves) {
				gotStage = false;
			}
			
		}
		
		
		
	}
	
	
	/// <summary>
	/// With ON, shakes both cameras and starts the timed boss intro: second sound at 1.5 s, boss
	/// view at 2 s, boss music at 2.5 s. With ON false, notifies every TentacleParent and plays the
	/// zoom back before HideBossCoroutine restores normal play.
	/// </summary>
	private void Boss(bool ON) {
		masterScript.ResetWeaponVisions();
		bossParticleSytem.GetComponent<BossBloodParticleSystem>().Init();
		
		if(ON) {
			// bossSet only becomes true inside BossShake, so this guard stops the intro from
			// replaying once the boss view is up.
			if(!bossSet) {
				mainCamera.animation.Play("CameraMainShake");
				uiCamera.animation.Play("UICameraShake");
				GameDirector.PlaySound(Sounds.SoundClips.bossStart1, false);
				StartCoroutine("PlaySecondBossSound");
				StartCoroutine("BossShake");
				StartCoroutine("PlayBossMusic");
				
				if(GameDirector.isBossTutorial) {
					GameDirector.bossTutorialIndex = 0;
					uiScript.SetUI(UIManager.UIType.Tutorial);
					tutorialScript.BossTutorial();
				}
			}
		}
		else {
			// Cleared so a later Boss(true) plays the intro effects again.
			bossSet = false;
			GameObject[] tentacleParents = GameObject.FindGameObjectsWithTag("TentacleParent");
			foreach(GameObject go in tentacleParents) {
				go.SendMessage("BossOver");
			}
			
			GameDirector.isBossTutorial = false;
			GameDirector.PlaySound(Sounds.SoundClips.bossEnd, false);
			masterScript.ResetWeaponVisions();
			panelBossAnim.Play("ScaleUp");
			camTentaclesAnim.Play("ZoomIn");
			StartCoroutine("HideBossCoroutine");
			
		}
	}
	
	
	private IEnumerator PlaySecondBossSound() {
		yield return new WaitForSeconds(1.5f);
		GameDirector.PlaySound(Sounds.SoundClips.bossStart2, false);
	}
	
	private IEnumerator PlayBossMusic() {
		yield return new WaitForSeconds(2.5f);
		GameDirector.SetMusic(Sounds.SoundClips.musicBoss);
	}
	
	/// <summary>
	/// Turns on the boss state after the 2-second shake, clears existing enemies and swaps the main
	/// camera for the tentacle camera; the panel and boss objects appear 0.2 seconds later.
	/// </summary>
	private IEnumerator BossShake() {
		yield return new WaitForSeconds(2f);
		
		bossSet = true;
		GameDirector.isBoss = true;
		masterScript.DestroyAllEnemies();
		mainCamera.enabled = false;
		cameraTentacles.SetActive(true);
		camTentaclesAnim.Play("ZoomOut");
		StartCoroutine("ShowBossCoroutine");
		
	}
	
	private IEnumerator ShowBossCoroutine() {
		yield return new WaitForSeconds(0.2f);
		bossParent.SetActive(true);
		uiScript.SetUI(UIManager.UIType.BossON);
		panelBossAnim.Play("ScaleDown");
	}
	
	/// <summary>
	/// Runs 1.25 seconds after the boss ends, after the zoom animation, then restores the normal
	/// camera, UI and music before showing the boss result.
	/// </summary>
	private IEnumerator HideBossCoroutine() {
		yield return new WaitForSeconds(1.25f);
		
		masterScript.ResetWeaponVisions();
		isBoss = false;
		masterScript.SetLaserColliderSize(false);
		GameDirector.isBoss = false;
		uiScript.SetUI(UIManager.UIType.BossOFF);
		GameDirector.SetMusic(Sounds.SoundClips.musicMain);
		
		bossParent.SetActive(false);
		mainCamera.enabled = true;
		cameraTentacles.SetActive(false);
		
		StartCoroutine("BossWaveInfo");
	}
	
	/// <summary>
	/// Shows the boss result with the top performance text and no score sprite, and heals 10 up to
	/// healthMax.
	/// </summary>
	private IEnumerator BossWaveInfo() {
		yield return new WaitForSeconds(1f);
		
		waveTexts.SetActive(true);
		
		waveScoreSprite.gameObject.SetActive(false);
		waveTextPerformanceSprite.spriteName = waveTextPerformanceTextures[0];
		
		waveHeadline.spriteName = "boss_complete_01";
		
		waveTextPerformanceSprite.MakePixelPerfect();
		waveScoreSprite.MakePixelPerfect();
		waveHeadline.MakePixelPerfect();
		
		
		GameDirector.PlayVO(Sounds.SoundClips.Unstoppable);
		
		int healthBonus = 10;
		health += healthBonus;
		if(health > healthMax)
		{
			health = healthMax;
		}
		
		StartCoroutine("HideWaveInfo");
	}
	
	/// <summary>
	/// Restores the normal camera and clears the boss flags at once, without the end animations or
	/// coroutines.
	/// </summary>
	public void ResetBossCamera() {
		masterScript.ResetWeaponVisions();
		isBoss = false;
		GameDirector.isBoss = false;
		bossParent.SetActive(false);
		mainCamera.enabled = true;
		cameraTentacles.SetActive(false);
	}
	
	
	public void ShakePlanet() {
		planetHandle.animation.Play("PlanetShake");
	}
	
	/// <summary>
	/// Outside a fight, starts one once kills pass bossKills, except during the intro or while a
	/// rampage runs or is starting; during a fight, ends it after bossDuration seconds.
	/// </summary>
	private void CheckBoss() {
		if(!isBoss) {
			if(GameDirector.isIntroPart) {
				return;
			}
			
			if(debugRampage || isRampage || isStartingRampage) {
				return;
			}
			
			
			// If the spawn manager is not ready, isStartingBoss holds spawning and rampages back
			// and the check repeats next frame until the fight can start.
			if(GameDirector.kills > bossKills) {
				//Wait untill available
				if(!spawnScript.CheckRampageEnemies()) {
					isStartingBoss = true;
					almostBoss = false;
					return;
				}
				else {
					isStartingBoss = false;
					isBoss = true;
					
					masterScript.SetLaserColliderSize(true);
					
					Boss(true);
					bossDuration = GameDirector.bossDuration[GameDirector.difficultyLevel];
				}
			}
			
			else if(GameDirector.kills > bossKills-5 && GameDirector.kills <= bossKills) {
				// Flags the last five kills before the threshold, e.g. bossKills 100 covers kills
				// 96 to 100, so Spawning avoids iceComet.
				almostBoss = true;
			}
		}
		else {
			// The fight clock stops during the boss tutorial; it uses scaled time, so revving
			// shortens the fight in real time.
			if(!GameDirector.isBossTutorial) {
				bossTimer += Time.deltaTime;
			}
			
			if(bossTimer > bossDuration) {
				//Wait untill available
				if(!spawnScript.CheckRampageEnemies()) {
					isEndingBoss = true;
					return;
				}
				else {
					isEndingBoss = false;
					Boss(false);
					
					int bossBonus = GameDirector.bossTresholds[GameDirector.difficultyLevel];
					
					// The next threshold counts from current kills using bossTresholds at the
					// current difficulty level, e.g. 150 kills and a base of 40 give about 178 to
					// 202.
					bossKills = GameDirector.kills + (int)Random.Range(bossBonus * 0.7f, ( bossBonus + (bossBonus * 0.3f)));
					
					if(bossKills < (rampageKills + 10) && bossKills > (rampageKills - 10)) {
						bossKills += Random.Range(15, 25);
					}
					
					bossTimer = 0;
				}
				
				
			}
			
		}
	}
	
	
	/// <summary>
	/// Same cycle as CheckBoss: starts a rampage once kills pass rampageKills and ends it after
	/// rampageDuration seconds of scaled time, waiting for the spawn manager at both ends.
	/// </summary>
	private void CheckRampage() {
		
		if(!isRampage) {
			if(GameDirector.isIntroPart) {
				return;
			}
			
			if(debugRampage || isBoss || isStartingBoss) {
				return;
			}
			
			
			// A rampage is blocked while a boss fight runs or is starting.
			if(GameDirector.kills > rampageKills) {
				//Wait untill available
				if(!spawnScript.CheckRampageEnemies()) {
					isStartingRampage = true;
					almostRampage = false;
					return;
				}
				else {
					isStartingRampage = false;
					isRampage = true;
					rampageDuration = GameDirector.rampageDuration[GameDirector.difficultyLevel];
					rampageText.SetActive(true);
					rampageText.animation.Play("RampTextOn");
					
					StartCoroutine("TurnOffRampageText");
					
					GameDirector.PlayVO(Sounds.SoundClips.Rampage);
					
					rampageEnemy = unlockedEnemies[Random.Range(0, unlockedEnemies.Count)];
					// Rerolls until the type differs from the last rampage, unless only one type is
					// unlocked. The initial 5 matches no type, so the first rampage may pick any.
					while(rampageEnemy == lastRampageEnemy && unlockedEnemies.Count > 1) {
						rampageEnemy = unlockedEnemies[Random.Range(0, unlockedEnemies.Count)];
					}
					
					lastRampageEnemy = rampageEnemy;
					
					if(testEnemy) {
						rampageEnemy = testeEnemyIndex;
					}
					
					GameDirector.isRampage = true;
					GameDirector.rampageEnemy = rampageEnemy;
				}
			}
			
			else if(GameDirector.kills > rampageKills-5 && GameDirector.kills <= rampageKills) {
				almostRampage = true;
			}
		}
		else {
			if(debugRampage) { return; }
			// debugRampage keeps a forced rampage running without a timer.
			rampageTimer += Time.deltaTime;
			
			if(rampageTimer > rampageDuration) {
				//Wait untill available
				if(!spawnScript.CheckRampageEnemies()) {
					isEndingRampage = true;
					return;
				}
				else {
					
					isEndingRampage = false;
					isRampage = false;
					GameDirector.isRampage = false;
					int rampageBonus = GameDirector.rampageTresholds[GameDirector.difficultyLevel];
					
					// The next threshold is current kills plus the base ±10%, e.g. 200 kills and a
					// base of 30 give about 227 to 233.
					rampageKills = GameDirector.kills + (int)Random.Range(rampageBonus * 0.9f, ( rampageBonus + (rampageBonus * 0.1f)));
					
					// A rampage threshold within 10 kills of the boss threshold moves 5 to 9 kills
					// later to keep them apart.
					if(rampageKills < (bossKills + 10) && rampageKills > (bossKills - 10)) {
						rampageKills += Random.Range(5, 10);
					}
					
					
					rampageTimer = 0;
					spawnInterval = normalSpawnInterval;
				}
				
				
			}
			
		}
		
	}
	
	
	private IEnumerator TurnOffRampageText() {
		yield return new WaitForSeconds(2f);
		rampageText.SetActive(false);
	}
	
	
	/// <summary>
	/// Time scale 0 freezes scaled timers and WaitForSeconds coroutines; the UI camera is raised so
	/// the pause menu draws on top.
	/// </summary>
	public void PauseGame() {
		if(gamePaused == false) {
			gamePaused = true;
			playerScript.gamePaused = gamePaused;
			pauseBase.SetActive(true);
			Time.timeScale = 0;
			uiCamera.depth = 2;
			
			// Muting works by clearing the GameDirector flags and reapplying volumes; UnPauseGame
			// restores them from the saved prefs rather than from earlier values.
			GameDirector.musicOn = false;
    		GameDirector.soundOn = false;
			
			audioManager.SetMusicVolume();
    		audioManager.SetSoundsVolume();
		}
	}
	
	public void UnPauseGame() {
		 if(gamePaused == true) {
			gamePaused = false;
			playerScript.gamePaused = gamePaused;
			Time.timeScale = 1;
			pauseBase.SetActive(false);
			uiCamera.depth = 0;
			
			GameDirector.musicOn =  PlayerPrefs.GetInt("MusicPref") == 1 ? true : false;
    		GameDirector.soundOn =  PlayerPrefs.GetInt("SoundsPref") == 1 ? true : false;
			
			audioManager.SetMusicVolume();
    		audioManager.SetSoundsVolume();
		}
	}
	
	public void HidePauseMenu() {
		NGUITools.SetActive(pauseBase, false);
	}
	
	
	/// <summary>
	/// Restarts through the loading scene, which reads GameDirector.loadingScene to know which
	/// scene to load next.
	/// </summary>
	public void ReplayGame() {
		pauseBase.SendMessage("OnClick", true, SendMessageOptions.DontRequireReceiver);
		
		GameDirector.loadingScene = "GameScene";
    	Application.LoadLevel("LoadingScene");
	}
	
	public void QuitGame() {
		GameDirector.loadingScene = "MainMenu";
    	Application.LoadLevel("LoadingScene");
	}
	
	
	
	/// <summary>
	/// Turns the planet and the tutorial hand together at 40 degrees per second of scaled time.
	/// </summary>
	private void RotatePlanetTutorial() {
		
		planetHandle.transform.Rotate(Vector3.forward * Time.deltaTime * -40);
		hand.transform.Rotate(Vector3.forward * Time.deltaTime * -40);
		
	}
	
	private void SetTutorialText(int index) {
		tutorialText.text = tutorialTexts[index];
	}
	
	
	/// <summary>
	/// Ends the spin step: resets the planet's rotation, hides the hand and moves from step 2 to 3,
	/// showing the alien screen.
	/// </summary>
	public void TutorialNextSpin() {
		
		tutorialParent.SetActiveRecursively(true);
		TurnTutorialObjects(false);
		hand.SetActiveRecursively(false);
		canRotatePlanetTutorial = false;
		planetHandle.transform.localRotation = Quaternion.identity;
		
		tutorialIndex ++;
		SetTutorialText(tutorialIndex);
		
		NGUITools.SetActive(screenAlien.gameObject, true);
	}
	
	/// <summary>
	/// Advances the tutorial by one step and highlights the UI part for the new index;
	/// SetTutorialText needs a text entry for each index up to 9.
	/// </summary>
	public void TutorialNext() {
		TurnTutorialObjects(false);
		// Step 2 does not advance here; it hides the text box and starts the spin demo, and
		// TutorialNextSpin advances later.
		if(tutorialIndex == 2) {
			TurnTutorialObjects(false);
			tutorialBox.SetActive(false);
			hand.SetActiveRecursively(true);
			canRotatePlanetTutorial = true;
			buttonOkSpin.SetActiveRecursively(true);
		}
		else {
			tutorialIndex ++;
		}
		
		if(tutorialIndex == 5) {
			tutorialHealth.SetActiveRecursively(true);
		}
		
		else if(tutorialIndex == 6) {
			tutorialPowerup1.SetActiveRecursively(true);
			tutorialPowerup2.SetActiveRecursively(true);
		}
		
		else if(tutorialIndex == 7) {
			tutorialFwd.SetActiveRecursively(true);
			smokeParent.SetActive(false);
		}
		else if(tutorialIndex == 8) {
			// Step 8 shows the time machine full and starts its warning color tweens.
			tutorialFwd.SetActiveRecursively(true);
			timeMachineIndex = 1f;
            fwdFill.fillAmount = timeMachineIndex;
			
			tmButtonBackground.GetComponent<TweenColor>().enabled = true;
			tmArrow.GetComponent<TweenColor>().enabled = true;
			tmSmallTv.GetComponent<TweenColor>().enabled = true;
			tmNumber.GetComponent<TweenColor>().enabled = true;
		}
		else if(tutorialIndex == 3) {
			NGUITools.SetActive(screenAlien.gameObject, true);
		}
		else if(tutorialIndex == 4) {
            NGUITools.SetActive(screenMeteor.gameObject, true);
		}
		
		
		
		// At index 10 the tutorial ends and normal play resumes.
		if(tutorialIndex < 10) {
			SetTutorialText(tutorialIndex);
		}
		else {
			tutorialOn = false;
			// gamePaused is cleared before TurnRevOffOverheat, whose guard would otherwise skip
			// resetting the time machine tweens and smoke.
			gamePaused = false;
			timeMachineIndex = 0;
			TurnRevOffOverheat();
			playerScript.gamePaused = gamePaused;
			tutorialParent.SetActiveRecursively(false);
			TurnTutorialObjects(true);
			tutorialAntena.SetActiveRecursively(false);
			smokeParent.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// Toggles the HUD highlights; the alien and meteor screens, spin button and hand are hidden in
	/// both cases.
	/// </summary>
	private void TurnTutorialObjects(bool active) {
			tutorialHealth.SetActiveRecursively(active);
			tutorialPowerup1.SetActiveRecursively(active);
			tutorialPowerup2.SetActiveRecursively(active);
			tutorialFwd.SetActiveRecursively(active);
			tutorialScore.SetActiveRecursively(active);
			tutorialPause.SetActiveRecursively(active);
            NGUITools.SetActive(screenAlien.gameObject, false);
            NGUITools.SetActive(screenMeteor.gameObject, false);
			buttonOkSpin.SetActiveRecursively(false);
			hand.SetActiveRecursively(false);
	}
	
	
	/// <summary>
	/// Detects death and, on the first game-over frame, shows the right game-over screen, saves
	/// results and cuts music; on later frames it starts the end coroutine once.
	/// </summary>
	void GameOver() {
		if(health <= 0) {
			health = 0;
			gameOver = true;
			// Resets time to normal speed so the end coroutine's 3-second wait is not shortened by
			// revving.
			Time.timeScale = 1;
		}
		
		if(gameOver) {
			// setGameOver makes this block run only once per run.
			if(!setGameOver) {
				AudioManager audio = myAudioManager.GetComponent<AudioManager>();
				playerScript.gameOver = true;
				
				if(GameDirector.isBoss) {
					bossGameOver.SetActive(true);	
				}
				else {
					NGUITools.SetActive(nGameOver.gameObject, true);
				}
				
				PlayerPrefs.SetInt("GameScore", score);
				// Play time is rounded up, so 61.2 seconds saves as 62.
				PlayerPrefs.SetInt("GameTime", Mathf.CeilToInt(gameTime));
				
				pauseButton.SetActive(false);
				
				GameDirector.LB_Score = true;
				setGameOver = true;
				GameDirector.PlaySound(Sounds.SoundClips.GameOver, false);
				masterScript.SetMusicVolume(0);
				
				// isRampage is checked last, so if both flags are set the cause is Rampage.
				string cause = "Normal";
				if(isBoss) {cause = "Boss";}
				if(isRampage) {cause = "Rampage";}
				
				Dictionary<string,string> flurryParams = new Dictionary<string,string>();
                flurryParams.Add ("Cause", cause);
				
				if(isRampage) {
					flurryParams.Add("Rampage enemy", rampageEnemy.ToString());
                	
				}
				else {
					flurryParams.Add("Rampage enemy", "Not Rampage");
                	
				}
			}
			else {

				// Runs on the frame after the game-over setup, and startedEndCoroutine starts
				// myCoroutine only once.
				if(!startedEndCoroutine) {
					startedEndCoroutine = true;
					StartCoroutine("myCoroutine");
				}
			}
		}
		 
	}
	
	
	/// <summary>
	/// The slot's amount is passed by reference so LaunchPowerup's decrement updates the slot field
	/// itself.
	/// </summary>
	public void Powerup1Pressed() {
		if(!gamePaused && !gameOver) {
			LaunchPowerup( powerup1Index, ref slot1Amount, nPowerup1Amount);
		}
	}
	
	public void Powerup2Pressed() {
		if(!gamePaused && !gameOver) {
			LaunchPowerup( powerup2Index, ref slot2Amount, nPowerup2Amount);
		}	
	}
	
	
	/// <summary>
	/// Availability is checked against the saved PlayerPrefs count, but the saved value is then
	/// overwritten with the decremented slot amount; an index outside 0 to 4 does nothing. Both
	/// slots share one key when they hold the same powerup.
	/// </summary>
	private void LaunchPowerup( int index, ref int slotAmount, UILabel slotAmountLabel) {
		//shield
		if( index == 0 && !shieldOn && PlayerPrefs.GetInt("PowerupAmount" + index.ToString()) > 0) {
			// The shield cannot be launched again while one is active.
			shieldOn = true;
			slotAmount --;
			PlayerPrefs.SetInt("PowerupAmount" + index.ToString(), slotAmount);
			slotAmountLabel.text = slotAmount.ToString();
			StartCoroutine ("Shield", shieldTime);
		}
		
		else if(index == 3 && PlayerPrefs.GetInt("PowerupAmount" + index.ToString()) > 0) {
			// Dynamite goes off 0.5 seconds of scaled time after launch.
			slotAmount --;
			PlayerPrefs.SetInt("PowerupAmount" + index.ToString(), slotAmount);
			slotAmountLabel.text = slotAmount.ToString();
			StartCoroutine ("Dynamite", 0.5f);
		}
		
		else if((index == 1 || index == 2 || (index == 4 && !sateliteOn)) && PlayerPrefs.GetInt("PowerupAmount" + index.ToString()) > 0) {
			// Index 1 stuns every enemy, 2 drops mines and 4 starts the satellite, which cannot be
			// launched again while it is on.
			slotAmount --;
			PlayerPrefs.SetInt("PowerupAmount" + index.ToString(), slotAmount);
			slotAmountLabel.text = slotAmount.ToString();
			//freeze stuns every enemy, mines, satellite
			if(index == 1) {
				ShockWave();
			}
			else if(index == 2) {
				// Places three mines at random points on a radius-5 ring with z between 0 and
				// 0.15.
				for(int i = 0; i < 3; i++) {
					Instantiate(mine, GetSpawnPosition(5, 0), mine.transform.rotation);
				}
			}
			else if(index == 4) {
				sateliteOn = true;
				sateliteGO.SetActiveRecursively(true);
			}
		}
		
	}
	
	
	/// <summary>
	/// The index is a slot number, 0 or 1, not a powerup index; it adds one to that slot's saved
	/// count and its in-game amount and updates the fwd label.
	/// </summary>
	private void FwdAddPowerup(int index) {
	
		//slot1
		if(index == 0) {
			int fwdSlot1Amount =  PlayerPrefs.GetInt("PowerupAmount" + fwdSlot1.powerupIndex.ToString());
			fwdSlot1Amount++;
			slot1Amount ++;
			
			PlayerPrefs.SetInt("PowerupAmount" + fwdSlot1.powerupIndex.ToString(), fwdSlot1Amount);
			
			fwdSlot1.puSlot.text = fwdSlot1Amount.ToString();
		}
		//slot2
		if(index == 1) {
			int fwdSlot2Amount =  PlayerPrefs.GetInt("PowerupAmount" + fwdSlot2.powerupIndex.ToString());
			fwdSlot2Amount++;
			slot2Amount++;
			
			PlayerPrefs.SetInt("PowerupAmount" + fwdSlot2.powerupIndex.ToString(), fwdSlot2Amount);
			
			fwdSlot2.puSlot.text = fwdSlot2Amount.ToString();
		}
	}
	
	/// <summary>
	/// Starts 3x time scale; the HUD shake animations and flashes start only on the first call, and
	/// nothing happens while overheated.
	/// </summary>
	public void TurnRevOn() {
		if(!gamePaused && !gameOver && !overheated) {
			
			if(!revving) {
				
				fwdButtonAnim.animation.Play();
				scoreBoxAnim.animation.Play();
				healthBoxAnim.animation.Play();
				pauseBoxAnim.animation.Play();
				
				// Speed 0.3333 offsets the 3x time scale, so the shake animations play at about
				// normal real-time speed.
				fwdButtonAnim.animation["revAnim3"].speed = 0.3333f;
				scoreBoxAnim.animation["ScoreShake"].speed = 0.3333f;
				healthBoxAnim.animation["HealthShake"].speed = 0.3333f;
				pauseBoxAnim.animation["pauseButtonAnim"].speed = 0.3333f;				
				
				flashes.SetActiveRecursively(true);
				
				antenaFlash.gameObject.active = true;
				
			}
			
			Time.timeScale = 3.0f;
			revving = true;
			
			revIndex = 3f;
		}
	}
	
	
	/// <summary>
	/// Same as TurnRevOn but ignores the overheat state and also starts the time machine warning
	/// tweens and smoke.
	/// </summary>
	public void TurnRevOnOverheat() {
		if(!gamePaused && !gameOver) {
			
			if(!revving) {
				fwdButtonAnim.animation.Play();
				scoreBoxAnim.animation.Play();
				healthBoxAnim.animation.Play();
				pauseBoxAnim.animation.Play();
				
				fwdButtonAnim.animation["revAnim3"].speed = 0.3333f;
				scoreBoxAnim.animation["ScoreShake"].speed = 0.3333f;
				healthBoxAnim.animation["HealthShake"].speed = 0.3333f;
				pauseBoxAnim.animation["pauseButtonAnim"].speed = 0.3333f;				
				
				flashes.SetActiveRecursively(true);
				
				antenaFlash.gameObject.active = true;
				
				tmButtonBackground.GetComponent<TweenColor>().enabled = true;
				tmArrow.GetComponent<TweenColor>().enabled = true;
				tmSmallTv.GetComponent<TweenColor>().enabled = true;
				tmNumber.GetComponent<TweenColor>().enabled = true;
				smokeParent.SetActive(true);
				tmButtonBackground.GetComponent<TweenColor>().enabled = true;
				
			}
			
			Time.timeScale = 3.0f;
			revving = true;
			
			revIndex = 3f;
		}
	}
	
	
	
	/// <summary>
	/// Returns to normal time scale and stops the rev effects; while overheated it does nothing,
	/// and only TurnRevOffOverheat can stop the rev.
	/// </summary>
	public void TurnRevOff() {
		if(!gamePaused && !gameOver && !overheated) {
			
			Time.timeScale = 1;
			revving = false;
			revIndex = 1f;
			
			fwdButtonAnim.animation.Stop();
			scoreBoxAnim.animation.Stop();
			healthBoxAnim.animation.Stop();
			pauseBoxAnim.animation.Stop();
			
			flashes.SetActiveRecursively(false);
			
			antenaFlash.gameObject.active = false;
		}
	}
	
	
	/// <summary>
	/// Ends revving regardless of overheat, and also stops the warning tweens and smoke.
	/// </summary>
	public void TurnRevOffOverheat() {
		if(!gamePaused && !gameOver) {
			
			Time.timeScale = 1;
			revving = false;
			revIndex = 1f;
			
			fwdButtonAnim.animation.Stop();
			scoreBoxAnim.animation.Stop();
			healthBoxAnim.animation.Stop();
			pauseBoxAnim.animation.Stop();
			
			flashes.SetActiveRecursively(false);
			
			antenaFlash.gameObject.active = false;
			
			// Tweens are stopped before the tints are set so they do not overwrite the colors
			// assigned below.
			tmButtonBackground.GetComponent<TweenColor>().enabled = false;
			tmArrow.GetComponent<TweenColor>().enabled = false;
			tmSmallTv.GetComponent<TweenColor>().enabled = false;
			tmNumber.GetComponent<TweenColor>().enabled = false;
			
			tmButtonBackground.GetComponent<UISprite>().color = new Color(255, 255, 255, 255);
			tmArrow.GetComponent<UISprite>().color = new Color(255, 255, 255, 255);
			tmSmallTv.GetComponent<UISprite>().color = new Color(255, 255, 255, 255);
			tmNumber.GetComponent<UILabel>().color = new Color(255, 255, 255, 255);
			
			smokeParent.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Animation-complete callback for the Close clip; hides the shield once closing finishes.
	/// </summary>
	private void TurnOffShield(tk2dAnimatedSprite sprite, int clipId) {
		shieldObj.active = false;
	}
	
	private void ShieldIdle(tk2dAnimatedSprite sprite, int clipId) {
		shieldSprite.Play("Idle");
	}

	/// <summary>
	/// Starts the shield opening clip, after which ShieldIdle loops the idle clip; the real-time
	/// start stamp lets Update end the shield after liveShield seconds.
	/// </summary>
	private IEnumerator Shield(float time) {
		
		shieldObj.active = true;
		shieldSprite.Play("Anim");
		shieldSprite.animationCompleteDelegate = ShieldIdle;
		startTimeShield = Time.realtimeSinceStartup;

		yield return new WaitForSeconds(time);
	}
	
	/// <summary>
	/// After the delay, destroys every object tagged Ufo or Meteorit, scoring each and counting it
	/// as a kill, so dynamite kills advance waves, rampages and bosses.
	/// </summary>
	private IEnumerator Dynamite(float time) {
		dynamiteObj.active = true;
		
		yield return new WaitForSeconds(time);
		
		GameObject[] allAliens = GameObject.FindGameObjectsWithTag("Ufo");
		GameObject[] allMeteors = GameObject.FindGameObjectsWithTag("Meteorit");
		
		foreach(GameObject tempAlien in allAliens) {
			GameDirector.AddScore(GameDirector.ufoScore);
			GameDirector.kills ++;
			tempAlien.SendMessage("Explode");
		}
		
		foreach(GameObject tempMeteor in allMeteors) {
			GameDirector.AddScore(GameDirector.meteorScore);
			GameDirector.kills ++;
			tempMeteor.SendMessage("Explode");
		}
	}

    /// <summary>
    /// Centers the text horizontally on the texture's x inset: an inset of 100 and a text width of
    /// 40 give an x offset of 80.
    /// </summary>
    private void SetUpCenters(GUIText myText, GUITexture textCenter)
    {
        Rect textRect = myText.GetScreenRect();

        float posX = textCenter.pixelInset.x - textRect.width / 2;
        myText.pixelOffset = new Vector2(posX, myText.pixelOffset.y);
    }
	
	/// <summary>
	/// Three seconds after game over, undoes the boss view if one was active, resets sounds and
	/// shows the score screen.
	/// </summary>
	private IEnumerator myCoroutine() {
        
        yield return new WaitForSeconds(3f);
		
		if(GameDirector.isBoss) {
			GameDirector.isBoss = false;
			uiScript.SetUI(UIManager.UIType.BossOFF);
			bossParent.SetActive(false);
			mainCamera.enabled = true;
			cameraTentacles.SetActive(false);
		}
		
		masterScript.ResetSounds();
		
		masterScript.ShowScore();
	}
	
	/// <summary>
	/// After RevShowTimer seconds, starts revving as a demonstration; StopShowRev ends it after 2
	/// seconds and schedules the next demo.
	/// </summary>
	private IEnumerator ShowRev() {
		yield return new WaitForSeconds(RevShowTimer);
		showingRev = true;
		TurnRevOn();
	}
	
	private IEnumerator StopShowRev() {
		yield return new WaitForSeconds(2f);
		showingRev = false;
		TurnRevOff();
		StartCoroutine("ShowRev");
	}
	
	/// <summary>
	/// Damage is ignored while shielded or when not positive; otherwise it lowers health, counts
	/// toward the wave's performance and may trigger a stun shockwave.
	/// </summary>
	public void TakeDamage(int damage) {
		if(!shieldOn && damage > 0) {
			health -= damage;
			damagePerWave += damage;
			CheckStun();
		}
		
	}
	
	
	/// <summary>
	/// Shows the combo popup with the given sprite and hides it after 1 second of scaled time.
	/// </summary>
	private void PopCombo(string spriteName) {
		popupObj.SetActiveRecursively(true);
		// Slows the clip by a third while revving so it plays at normal real-time speed under the
		// 3x time scale.
		if(revving) {
			popupObj.animation["Combo"].speed = 0.333f;
		}
		else {
			popupObj.animation["Combo"].speed = 1;
		}
		popupNumber.spriteName = spriteName;
		StartCoroutine("HidePopup", 1.0f);
	}
	
	private IEnumerator HidePopup(float time) {
		yield return new WaitForSeconds(time);
		popupObj.SetActiveRecursively(false);
	}

	
	/// <summary>
	/// Chain lengths at which the multiplier steps up.
	/// </summary>
	private int[] combos = { 8, 16, 24, 32 };
	
	/// <summary>
	/// The multiplier is one plus the number of thresholds reached: chains 0 to 7 give x1, 8 to 15
	/// x2, 16 to 23 x3, 24 to 31 x4, 32 or more x5; a chain of 20 passes 8 and 16, so x3.
	/// </summary>
	private void Combo() {
		int multiplierIndex = 0;
		
		for(int i = 0; i < combos.Length; i++) {
			if(comboChain >= combos[i]) {
				multiplierIndex = i +1;
			}
		}
		
		multiplierIndex ++;
		
		GameDirector.scoreIndex = multiplierIndex;
		
		
		// Returning to x1 hides the indicator and re-arms the x2 and x3 popups.
		if(multiplierIndex == 1) {
			popped2 = false;
			popped3 = false;
			NGUITools.SetActive(comboIndicator.gameObject, false);
		}
		if(multiplierIndex == 2) {
			if(!popped2) {
				PopCombo("text_combo_x2");
				popped2 = true;
				NGUITools.SetActive(comboIndicator.gameObject, true);
				comboIndicator.spriteName = "text_combo_x2";
			}
		}
		if(multiplierIndex == 3) {
			if(!popped3) {
				PopCombo("text_combo_x3");
				popped3 = true;
				comboIndicator.spriteName = "text_combo_x3";
			}
		}
		if(multiplierIndex == 4) {
			if(!popped4) {
				PopCombo("text_combo_x4");
				popped4 = true;
				comboIndicator.spriteName = "text_combo_x4";
			}
		}
		if(multiplierIndex == 5) {
			if(!popped5) {
				PopCombo("text_combo_x5");
				popped5 = true;
				comboIndicator.spriteName = "text_combo_x5";
			}
		}
		
		
	}

	/// <summary>
	/// Places a point at a random angle on a ring of radius 20 around the origin, at fixed depth
	/// -0.6; it also overwrites the shared spawnPoint field.
	/// </summary>
	private Vector3 GetSpawnPosition() {
		float spawnAngle = Random.Range(0f, 360f);
		
		spawnPoint.x = originPoint.x + radius * Mathf.Cos (spawnAngle);
		spawnPoint.y = originPoint.y + radius * Mathf.Sin (spawnAngle);
		
		Vector3 finalSpawnPosition = new Vector3(spawnPoint.x, spawnPoint.y, -0.6f);
		
		return finalSpawnPosition;
	}	
	
	
	/// <summary>
	/// Same ring placement with a given radius, and z rolled between zPos and zPos + 0.15.
	/// </summary>
	private Vector3 GetSpawnPosition(float myRadius, float zPos) {
		float spawnAngle = Random.Range(0f, 360f);
		
		spawnPoint.x = originPoint.x + myRadius * Mathf.Cos (spawnAngle);
		spawnPoint.y = originPoint.y + myRadius * Mathf.Sin (spawnAngle);
		
		Vector3 finalSpawnPosition = new Vector3(spawnPoint.x, spawnPoint.y, Random.Range(zPos, zPos + 0.15f));
		
		return finalSpawnPosition;
	}	
	
	/// <summary>
	/// Spawns at most one enemy per interval, never during a boss fight and not while a rampage or
	/// boss is starting or ending or between waves.
	/// </summary>
	private void Spawning() {
		
		if(isBoss) { return; }
		
		// lastSpawnTime is only updated on a successful spawn, so a refused spawn is retried on
		// the very next frame.
		if(Time.time > (lastSpawnTime + spawnInterval) && !isStartingRampage && !isEndingRampage && !endWavePause && !isStartingBoss && !isEndingBoss) {
			
			
			Vector3 randomPosition;
			
			
			
			int enemyType = 0;
			
			
			
			if(!isRampage) {
				
				// A fresh type comes from the unlocked list, or from the intro pool during the
				// intro; a type stored after a refused attempt is reused as is.
				if(!gotStoredEnemyIndex) {
					enemyType = unlockedEnemies[Random.Range(0, unlockedEnemies.Count)];
					if(GameDirector.isIntroPart) {
						enemyType = introEnemies[GameDirector.difficultyLevel][Random.Range(0, introEnemies[GameDirector.difficultyLevel].Length)];
					}
					
					// iceComet is rerolled while a rampage or boss is about to start.
					if(almostRampage && enemyType == 3) {
						while(enemyType == 3) {
							enemyType = unlockedEnemies[Random.Range(0, unlockedEnemies.Count)];
						}
					}
					
					if(almostBoss && enemyType == 3) {
						while(enemyType == 3) {
							enemyType = unlockedEnemies[Random.Range(0, unlockedEnemies.Count)];
						}
					}
					
					if(testEnemy) {
						enemyType = testeEnemyIndex;
					}
					
				}
				else {
					enemyType = storedEnemyIndex;
				}
				
				
			}
			else {
				enemyType = rampageEnemy;
				
				if(debugRampage) {
					enemyType = testeEnemyIndex;
				}
				
				
				
				
			}
			
			
			bool canSpawn = false;
			
			List<int> triedEnemies = new List<int>();
			
			// During a rampage the first refusal ends the loop, so the rampage type is never
			// swapped; outside the intro and test mode, refused types are marked and an untried
			// one is picked.
			canSpawn = spawnScript.SpawnCheck(enemyType, isRampage, unlockedEnemies.Count);
			if(!gotStoredEnemyIndex) {
				if(!testEnemy && !GameDirector.isIntroPart) {
					while(!canSpawn) {
						canSpawn = spawnScript.SpawnCheck(enemyType, isRampage, unlockedEnemies.Count);
						
						if(canSpawn || isRampage) break;
						
						
						triedEnemies.Add(enemyType);
						
						
						if(GameDirector.isIntroPart) {
							if(triedEnemies.Count >= introEnemies[GameDirector.difficultyLevel].Length) {
								break;
							}
							do
							{
								enemyType = introEnemies[GameDirector.difficultyLevel][Random.Range(0, introEnemies[GameDirector.difficultyLevel].Length)];
							} while ( triedEnemies.Contains(enemyType) );
						}
						else {
							int randomRange = unlockedEnemies.Count;
							
							// Because type 3 is always last in unlockedEnemies, shrinking the
							// range by one leaves iceComet out of the retries.
							if(unlockedEnemies.Contains(3)) {
								randomRange --;
							}
							
							// Stops when every candidate has been refused, e.g. three unlocked
							// types with iceComet among them leave two candidates.
							if(triedEnemies.Count >= randomRange) {
								break;
							}
							
							do { 
								enemyType = unlockedEnemies[Random.Range(0, randomRange)];
							} while ( triedEnemies.Contains(enemyType) );
						}
					}
				}
				
				// The final choice is stored so a refused type is retried next frame instead of
				// rolling again.
				storedEnemyIndex = enemyType;
				gotStoredEnemyIndex = true;
			}
			
			
			
			// A refused spawn keeps the stored type; gotStoredEnemyIndex is only cleared after a
			// successful spawn below.
			if(!canSpawn) {return;}
			
			
			
			GameObject enemyToSpawn = enemies[enemyType];
			
			randomPosition = GetSpawnPosition(GameDirector.spawnRadiuses[enemyType], zPositions[enemyType]);
			
			// Only colliders on this type's layer count as blocking.
			int mask = 1 << overlapMasks[enemyType] ;
			
			int attempts = 0;
			
			Vector3 testPosition = randomPosition;
			Vector3 sawDirection = Vector3.zero;
			
			// sawEnemy is tested at radius 5 along its spawn direction, at z 0.57, rather than at
			// its spawn point.
			if(enemyType == 2) {
				sawDirection = randomPosition.normalized;
				testPosition = sawDirection * 5;
				testPosition = new Vector3(testPosition.x, testPosition.y, 0.57f);
			}
			
			float overlapSize = overlapSizes[enemyType];
			
			// Rerolls the position while the test sphere overlaps a blocker, giving up after 31
			// rerolls and spawning at the last position anyway.
			while(Physics.OverlapSphere(testPosition, overlapSize, mask).Length > 0) {
				randomPosition = GetSpawnPosition(GameDirector.spawnRadiuses[enemyType], zPositions[enemyType]);
				testPosition = randomPosition;
			
				if(enemyType == 2) {
					sawDirection = randomPosition.normalized;
					testPosition = sawDirection * 5;
					testPosition = new Vector3(testPosition.x, testPosition.y, 0.57f);
				}
				
				attempts++;
				if(attempts > 30) {break;}
			}
			
			gotStoredEnemyIndex = false;
			GameDirector.enemyCount++;
			
			
			// The new enemy is told whether it belongs to a rampage.
			GameObject myEnemy = (GameObject)Instantiate(enemyToSpawn, randomPosition, enemyToSpawn.transform.rotation);
			myEnemy.SendMessage("MarkIsRampage", isRampage);
			
			
			lastSpawnTime = Time.time;
		}
	}
	
	
	
	/// <summary>
	/// Once bonus items are enabled, rolls a target score and spawns one random bonus item when the
	/// score reaches it, then rolls a new target.
	/// </summary>
	private void SpawnBonus() {
		//SPAWN BONUS STUFF
		if(canSpawnBonusItems) {
			
			if(!gotBonusSpawnScore) {
				// The target is 6 to 24 points above the current score, because the integer
				// Random.Range excludes its upper bound.
				bonusSpawnScore = Random.Range(score + minBonusRange, score + maxBonusRange);
				gotBonusSpawnScore = true;
			}
			
			if(gotBonusSpawnScore && score >= bonusSpawnScore) {
				Vector3 bonusPosition = GetSpawnPosition();
				
				int bonusType = Random.Range(0, bonusItems.Count);
				
				GameObject bonusToSpawn = bonusItems[bonusType];
				
				Instantiate(bonusToSpawn, bonusPosition, bonusToSpawn.transform.rotation);
				
				// Resetting lastSpawnTime also delays the next enemy spawn by one interval.
				lastSpawnTime = Time.time;
				
				gotBonusSpawnScore = false;
			}
		}
	}

	
	/// <summary>
	/// Enables bonus items once the score reaches bonusItemsStartScore (10).
	/// </summary>
	private void CheckStartLimits() {
		if(!canSpawnBonusItems && score >= bonusItemsStartScore) {
			canSpawnBonusItems =  true;
		}
	}
	

	/// <summary>
	/// Pulses the planet: grows at 6 per second until its x scale reaches 1.3, then shrinks at 2
	/// per second back to 1, taking about 0.05 and 0.15 seconds, then sets poped.
	/// </summary>
	private void Pop() {
		Vector3 scale = planet.transform.localScale;
		
		if(!grown) {
			if(scale.x < planetMaxScale.x) {
				// The compound assignments inside the constructor update scale's own components as
				// they build the new vector.
				scale = new Vector3(scale.x += growSpeed * Time.deltaTime, scale.y += growSpeed * Time.deltaTime, scale.z += growSpeed * Time.deltaTime);
				
				planet.transform.localScale = scale;
			}
			else {
				grown = true;
			}
			
		}
		
		if(grown) {
			if(scale.x > 1) {
				scale = new Vector3(scale.x -= shrinkSpeed * Time.deltaTime, scale.y -= shrinkSpeed * Time.deltaTime, scale.z -= shrinkSpeed * Time.deltaTime);
				
				planet.transform.localScale = scale;
			}
			else {
				poped = true;
			}
		}
	}
	
	/// <summary>
	/// Shows the pressed texture, and ButtonCoroutine puts the normal one back after the given
	/// time.
	/// </summary>
	private void ButtonPress(GUITexture texture, Texture2D normal, Texture2D pressed, float time) {
		texture.texture = pressed;
		StartCoroutine(ButtonCoroutine(texture, normal,time));
	}
	
	private IEnumerator ButtonCoroutine(GUITexture texture, Texture2D normal, float time) {
		yield return new WaitForSeconds(time);
		texture.texture = normal;
	}
	
	
	/// <summary>
	/// Places a tutorial enemy at a chosen angle in degrees, with no overlap test: radius 14 for
	/// types 0, 1 and 3 and radius 1 for sawEnemy.
	/// </summary>
	public void SpawnEnemyTutorial(int enemyIndex, float myAngle) {
		GameObject enemyToSpawn = enemies[enemyIndex];
		
		float[] tutorialSpawnRadiuses = { 14f, 14f, 1f, 14f };
		
		// The degree angle is converted to radians; 90 degrees puts a radius-14 enemy at (0, 14).
		spawnPoint.x = originPoint.x + tutorialSpawnRadiuses[enemyIndex] * Mathf.Cos (myAngle * Mathf.PI/180);
		spawnPoint.y = originPoint.y + tutorialSpawnRadiuses[enemyIndex] * Mathf.Sin (myAngle * Mathf.PI/180);
		
		Vector3 finalSpawnPosition = new Vector3(spawnPoint.x, spawnPoint.y, Random.Range(zPositions[enemyIndex], zPositions[enemyIndex] + 0.15f));
		
		
		
		GameDirector.enemyCount++;
		
		Instantiate(enemyToSpawn, finalSpawnPosition, enemyToSpawn.transform.rotation);
	}
}
