/*
 * Holds game-wide state as static fields shared across scenes: score and kill counters, wave,
 * rampage, boss and difficulty tables, enemy tuning values and debug flags. Init resets the
 * per-game counters and flags, then looks up the AudioManager by tag. The sound methods all go
 * through that reference, so Init or InitAudio must have run in a scene with an object tagged
 * AudioManager before any of them is called. AddScore scales by scoreIndex and AddPowerupScore
 * does not. The Get…Timer methods return, per enemy type, the time before that enemy does damage.
 */
using UnityEngine;

public static class GameDirector
{
    //PUBLIC VARIABLES
    public static string loadingScene; //The next scene to load from the loading scene.
    public static string coinsBackScene;
	public static AudioManager audioManager;
	public static bool debugOn = false;
	public static bool debugReset = false;
	public static bool debugUpKills = false;
	public static bool debugCoins = false;	
	public static bool debugUnlockSaw = false;
	public static bool debugUnlockHeater = false;
	public static bool debugBoss = false;
	public static bool debugSkipTutorial = false;
	public static bool debugStun = false;
	public static bool debugStats = false;

	public static int scoreIndex = 1;
	
	public static float planetSpeed = 0;
	public static bool fastSpinning = false;

	public static int score = 0;
	public static int kills = 0;
	public static int health = 0;

	public static bool gcAuthenticated = false;
	public static bool hasAllUpgrades = false;
	public static bool debug = false;

	public static bool inGame = false;
	public static bool gameOver = false;
	public static bool flurryStarted = false;

	public static bool musicOn = true;
	public static bool soundOn = true;
	
	public static bool replayTutorial = false;

	/// <summary>
	/// RankUpScore acts only on the values 1 and 2. Init does not reset this field.
	/// </summary>
	public static int difficultySettings = 0;


	// Tutorial
	public static bool isTutorial = false;
	public static int tutorialKills = 0;
	public static int tutorialFailKills = 0;
	public static int tutorialMeteorIndex = 0;

	//Waves
	public static int enemyCount = 0;
	public static int[] waveEnemyAmounts = new int[]{20, 20, 30, 30, 40, 45, 50, 60, 60, 70};
	public static int minWaves = 3;
	public static int maxWaves = 6;
	public static int waveKills = 0;
	public static int waveStartKills = 0;
	public static int wave = 0;

	public static int minRampages = 0;
	public static int maxRampages = 3;
	
	//Rampage
	public static bool isRampage = false;
	public static int rampageEnemy = 0;	
	/// <summary>
	/// This table, rampageDuration, bossDuration, bossTresholds, waveEnemyAmounts,
	/// levelsToChangeDifficulty and playerTitles each hold ten entries.
	/// </summary>
	public static int[] rampageTresholds = new int[]{0, 0, 0, 15, 25, 30, 35, 40, 60, 90};
	public static int[] rampageDuration = new int[]{15, 16, 16, 17, 18, 19, 20, 21, 22, 22};
	public static int[] bossDuration = new int[]{25, 25, 25, 25, 30, 30, 35, 35, 35, 40};
	public static int[] bossTresholds =  new int[]{0, 0, 60, 80, 90, 100, 100, 110, 120, 130};

	
	//Difficulty
	public static int difficultyLevel = 0;
	public static int[] levelsToChangeDifficulty = new int[]{0, 20, 40, 70, 90, 110, 140, 180, 220, 280};
	public static int difficultyLevelStored = 0;
	
	public static int scoreUnlockSaw = 800;
	public static int scoreUnlockHeater = 2000;
	
	public static int mediumRankUpScore = 0;
	public static int insaneRankUpScore = 0;
	
	public static bool unlockedMedium = false;
	public static bool unlockedInsane = false;

	public static bool isBoss = false;
	public static bool isBossTutorial = false;
	public static int bossTutorialIndex = 1;

	public static float stunLength1 = 2.0f;
	public static float stunLength2 = 4.0f;

	public static bool isIntroPart = false;

	public static bool LB_Score = false;

	public static int ufoDamage = 0;
	public static int meteorDamage = 0;
	public static int sawDamage = 0;
	public static int heaterDamage = 0;


	public static string[] playerTitles = new string[]{
		"Defended of Earth", 
		"Defended of Earth", 
		"Defended of Earth",
		"Defended of Earth",
		"Defended of Earth",
		"Defended of Earth",
		"Defended of Earth",
		"Defended of Earth",
		"Defended of Earth",
		"Defended of Earth"
	};

	/// <summary>
	/// GetUfoTimer reads index 1 as the distance a UFO starts from.
	/// </summary>
	public static float[] spawnRadiuses = new float[]{20, 20, 1, 20};

	public static float cometDamageTime = 24.4f;
	public static float cometHealth = 70;
	public static float cometDmgPerSec = 36;
	public static float cometSpeed = 0.6f;
	public static int cometScore = 30;

	public static float waitForBite = 2.5f;
	public static float waitExplode = 1;
	public static float sawHealth = 20;

	public static float sawDamageTime = 4.6f;
	public static int sawScore = 20;
	
	public static float meteorSpeed = 10;
	public static float meteorDamageTime = 6.2f;
	public static int meteorScore = 10;
				
	public static float ufoHealth = 50;
	public static float ufoSpeed = 2;
	public static float ufoAttackDistance = 6;
	public static float ufoAttackInterval = 1.5f;
	public static int ufoAttackDamage = 5;
	public static int ufoScore = 10;

	public static int meteors = 0;
	public static int ufos = 0;
	public static int saws = 0;
	public static int heaters = 0;
	
	public static float projectileDamage = 10;

	public delegate void SendDistance(float distance);	
	public static event SendDistance AddTimeToDoDamage_Ufo;
	public static event SendDistance AddTimeToDoDamage_Meteor;	

	/// <summary>
	/// Each award is multiplied by scoreIndex. For example, with scoreIndex 2 a meteorScore of 10
	/// adds 20. Init resets the multiplier to 1.
	/// </summary>
	public static void AddScore(int scoreValue)
	{
		score += scoreValue * scoreIndex;
	}

	/// <summary>
	/// Adds the value as given, without the scoreIndex multiplier.
	/// </summary>
	public static void AddPowerupScore(int scoreValue)
	{
		score += scoreValue;
	}

	/// <summary>
	/// Clears per-game state only. difficultySettings, health, the wave counters, the per-enemy
	/// counts and the rank-up scores keep their values. The unlockedMedium and unlockedInsane flags
	/// are cleared.
	/// </summary>
	public static void Init()
	{
		difficultyLevel = 0;

		score = 0;
		kills = 0;
		scoreIndex = 1;
		fastSpinning = false;
		gameOver = false;
		isTutorial = false;
		tutorialKills = 0;
		tutorialFailKills = 0;
		tutorialMeteorIndex = 0;
		enemyCount = 0;
		isBoss = false;
		unlockedMedium = false;
		unlockedInsane = false;
		isBossTutorial = false;
		bossTutorialIndex = 1;
		isRampage = false;

		// When debug is set, both difficulty PlayerPrefs keys are written as 1 on every Init.
		if(debug)
		{
			PlayerPrefs.SetInt("DifficultyMedium", 1);
			PlayerPrefs.SetInt("DifficultyInsane", 1);
		}

		// The AudioManager is looked up again on each Init, so later audio calls use the one in
		// the current scene.
		InitAudio();
	}
	
	/// <summary>
	/// Travel time from spawn distance to attack distance, plus one attack interval. With the
	/// defaults this is (20 - 6) / 2 + 1.5 = 8.5 seconds.
	/// </summary>
	public static float GetUfoTimer()
	{
		return ((spawnRadiuses[1] - ufoAttackDistance) / ufoSpeed) + ufoAttackInterval;
	}

	public static float GetMeteorTimer()
	{
		return meteorDamageTime;
	}

	public static float GetSawTimer()
	{
		return sawDamageTime;
	}

	public static float GetCometTimer()
	{
		return cometDamageTime;
	}

	/// <summary>
	/// Replaces the score rather than adding to it. For any difficultySettings other than 1 or 2,
	/// the score is left unchanged.
	/// </summary>
	public static void RankUpScore()
	{
		if(difficultySettings == 1)
		{
			score = mediumRankUpScore;
		}
		else if(difficultySettings == 2)
		{
			score = insaneRankUpScore;
		}
	}

	public static void InitAudio()
	{
		// FindGameObjectWithTag returns null when no object has the tag, and the GetComponent call
		// on that null then throws.
		audioManager = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>();
	}

	/// <summary>
	/// Passes straight through to audioManager, so this throws if InitAudio has not set it. Sounds
	/// play unlooped unless isLoop is given.
	/// </summary>
	public static void PlaySound(Sounds.SoundClips soundClip, bool isLoop = false)
	{
		audioManager.PlaySound(soundClip, isLoop);
	}

	public static void PlayVO(Sounds.SoundClips soundClip)
	{
		audioManager.PlayVO(soundClip);
	}

	public static void SetMusic(Sounds.SoundClips soundClip)
	{
		audioManager.SetMusic(soundClip);
	}
}
