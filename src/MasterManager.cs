/*
 * Boots the game scene and moves it between menu, game, tutorial and score states. Start runs
 * once, finds the managers and weapons by tag, and calls InitializeGame. InitializeGame seeds
 * first-launch prefs, then resets data, enemies and weapons and shows the menu, or the upgrade
 * screen when debugUpgrade is set. PlayGame uses CheckTutorial and GameDirector.replayTutorial to
 * choose between a normal round and the tutorial. ShowScore and RestartGame clear enemies before
 * changing state. Weapon state is driven from DataManager levels, where a saw or heater level of 0
 * keeps that weapon off.
 */
using UnityEngine;

public class MasterManager : MonoBehaviour
{
    UIManager uiScript;
    PlayerScript playerScrpt;
    DatabaseManager dbScript;
    SpawnManager spawnScript;
    GameManager gameScript;
    MainMenu menuScript;
    ScoreManager scoreScript;
    TutorialManager tutorialScript;
    UpgradeManager upgradeScript;
    GameCenterDirector gcScript;
    AdManager adScript;
    AudioManager audioManager;
    GatlingGun gatlingScript;
    Heater heaterScript;
    Saw sawScript;
    CastleAnim castleScript;

    /// <summary>
    /// Makes Start's lookup and InitializeGame run only once for this instance.
    /// </summary>
    bool firstTimeInitialized;

    public bool playedTutorial;
    public bool debugTutorial;
    public bool upgradeMenuFromScore;

    public GameObject saw;
    public GameObject sawBase;
    public GameObject castle;
    public GameObject gatling;
    public GameObject gatlingBase;
    public GameObject heater;
    public GameObject planetGame;

    public GameObject menu3DObjects;
    public GameObject cameraTentacles;
    public GameObject bossParent;

    bool debugUpgrade;

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        if (!firstTimeInitialized)
        {
            useGUILayout = true;
            SetFps();
            uiScript = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
            playerScrpt = GameObject.FindGameObjectWithTag("PlanetHandle").GetComponent<PlayerScript>();
            spawnScript = GameObject.FindGameObjectWithTag("SpawnManager").GetComponent<SpawnManager>();
            gameScript = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            menuScript = GameObject.FindGameObjectWithTag("MainMenu").GetComponent<MainMenu>();
            scoreScript = GameObject.FindGameObjectWithTag("ScoreManager").GetComponent<ScoreManager>();
            tutorialScript = GameObject.FindGameObjectWithTag("TutorialManager").GetComponent<TutorialManager>();
            audioManager = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>();
            upgradeScript = GameObject.FindGameObjectWithTag("UpgradeManager").GetComponent<UpgradeManager>();
            gcScript = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterDirector>();
            adScript = GameObject.FindGameObjectWithTag("AdManager").GetComponent<AdManager>();
            GameDirector.Init();
            gatlingScript = GameObject.FindGameObjectWithTag("GatlingGun").GetComponent<GatlingGun>();
            heaterScript = GameObject.FindGameObjectWithTag("Heater").GetComponent<Heater>();
            sawScript = GameObject.FindGameObjectWithTag("Saw").GetComponent<Saw>();
            castleScript = GameObject.FindGameObjectWithTag("JumpingCastle").GetComponent<CastleAnim>();

            InitializeGame();
            firstTimeInitialized = true;
        }
    }

    /// <summary>
    /// Seeds the first-launch profile. Castle and gatling start at level 1. Saw, heater and health
    /// start at 0, which the level checks below treat as not active.
    /// </summary>
    public void SetUserPrefs(string name)
    {
        PlayerPrefs.SetString("Username", name);
        PlayerPrefs.SetInt("HighScore", 0);
        PlayerPrefs.SetInt("Level", 1);
        PlayerPrefs.SetInt("TotalKills", 0);
        PlayerPrefs.SetInt("Streak", 0);
        PlayerPrefs.SetInt("PlayedGames", 0);
        PlayerPrefs.SetInt("LaunchedGames", 0);

        //Database Data
        DataManager.SaveData(DataManager.DataType.castleLvl, 1);
        DataManager.SaveData(DataManager.DataType.gatlingLvl, 1);
        DataManager.SaveData(DataManager.DataType.sawLvl, 0);
        DataManager.SaveData(DataManager.DataType.heaterLvl, 0);
        DataManager.SaveData(DataManager.DataType.healthLvl, 0);
    }

    /// <summary>
    /// Puts the scene into its menu state. DataManager.Init runs before SwitchWeapons and
    /// SetWeaponVisuals, which read DataManager levels.
    /// </summary>
    public void InitializeGame()
    {
        // A missing key reads as 0, so this runs on the first launch and again after ResetYes in
        // MainMenu deletes all prefs.
        if(PlayerPrefs.GetInt("LaunchedGames") == 0)
        {
            SetUserPrefs("Alien Slayer");
            PlayerPrefs.SetInt("LaunchedGames", 1);
        }
        // debugUpgrade opens straight on the upgrade screen with the 3D menu objects hidden, and
        // skips the tutorial check.
        if(debugUpgrade)
        {
            Time.timeScale = 1;
            DataManager.Init();
            GameDirector.Init();
            DestroyAllEnemies();
            menuScript.Init();
            uiScript.Init();
            gameScript.isOn = false;
            SwitchWeapons(false);
            audioManager.Init();
            adScript.Init();
            upgradeScript.Init();
            uiScript.SetUI(UIManager.UIType.Upgrade);
            menu3DObjects.SetActive(false);
            GameDirector.inGame = false;
            SetWeaponVisuals(false);
        }
        else
        {
            Time.timeScale = 1;
            DataManager.Init();
            GameDirector.Init();
            DestroyAllEnemies();
            menuScript.Init();
            uiScript.Init();
            gameScript.isOn = false;
            SwitchWeapons(false);
            audioManager.Init();
            adScript.Init();
            menu3DObjects.SetActive(true);
            SetWeaponVisuals(false);
            CheckTutorial();
            bossParent.SetActive(false);
            cameraTentacles.SetActive(false);
            ResetSounds();

            // The menu UI is set last, after MainMenu.Init has reset the camera and planets.
            uiScript.SetUI(UIManager.UIType.Menu);
            GameDirector.inGame = false;
        }
    }

    void SetFps()
    {
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Gatling, castle and saw are always re-initialised. The saw is turned on or off only when its
    /// level is above 0. The heater is only initialised when owned, and is never turned on or off
    /// here.
    /// </summary>
    public void SwitchWeapons(bool on)
    {


        gatlingScript.Init();

        castleScript.Init();

        gatlingScript.TurnOn(on);

        sawScript.Init();
        if(DataManager.sawLvl > 0)
        {
            sawScript.TurnOn(on);
        }

        if(DataManager.heaterLvl > 0)
        {
            heaterScript.Init();
        }

    }

    /// <summary>
    /// Starts a round. playedTutorial decides between the normal game, with weapons on and the Game
    /// UI, and the tutorial, with the game loop and weapons off, the kill count reset and the
    /// Tutorial UI.
    /// </summary>
    public void PlayGame()
    {
        GameDirector.inGame = true;
        GameDirector.enemyCount = 0;
        CheckTutorial();

        // Example: a stored count of 4 is saved as 5. A missing key becomes 1.
        int gamesPlayed = PlayerPrefs.GetInt("PlayedGames");
        gamesPlayed++;
        PlayerPrefs.SetInt("PlayedGames", gamesPlayed);

        if(GameDirector.musicOn)
            {
                audioManager.musicAudioSource.volume = 1;
            }

            GameDirector.SetMusic(Sounds.SoundClips.musicMain);

            // The replay setting overrides CheckTutorial, so the tutorial runs even after it has
            // been played.
            if(GameDirector.replayTutorial)
            {
                playedTutorial = false;
            }

            if(playedTutorial)
            {
				// Difficulty 0 also marks the round as starting in the intro part.
				if(GameDirector.difficultySettings == 0)
				{
					GameDirector.isIntroPart = true;
				}
				
                GameDirector.Init();
                playerScrpt.Init();
                gameScript.Init();
                spawnScript.Init();
                adScript.Init();
                gameScript.isOn = true;
                SwitchWeapons(true);
                GameDirector.isTutorial = false;
                menu3DObjects.SetActive(false);
                uiScript.SetUI(UIManager.UIType.Game);
            }


            else
            {
                gameScript.Init();
                playerScrpt.Init();
                tutorialScript.Init();
                spawnScript.Init();
                adScript.Init();
                gameScript.isOn = false;
                SwitchWeapons(false);
                GameDirector.isTutorial = true;
                GameDirector.tutorialKills = 0;
                menu3DObjects.SetActive(false);

                uiScript.SetUI(UIManager.UIType.Tutorial);
            }
        adScript.CacheChartboost();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Enemies are destroyed before PlayGame, so a restarted round does not inherit the last
    /// round's ships.
    /// </summary>
    public void RestartGame()
    {
        Time.timeScale = 1;
        gameScript.ResetBossCamera();
        GameDirector.SetMusic(Sounds.SoundClips.musicMain);
        
        DestroyAllEnemies();
        PlayGame();
        
        Resources.UnloadUnusedAssets();
    }

    public void SetMusicVolume(float value)
    {
        audioManager.musicAudioSource.volume = value;
    }

    /// <summary>
    /// Clears enemies, shows the score screen, and stops the game loop and the weapons.
    /// </summary>
    public void ShowScore()
    {

        DestroyAllEnemies();

        scoreScript.Init();
        uiScript.SetUI(UIManager.UIType.Score);

        gameScript.isOn = false;
        SwitchWeapons(false);

        Resources.UnloadUnusedAssets();
        
    }

    /// <summary>
    /// playedTutorial becomes true only when PlayedTutorial is nonzero and no override applies.
    /// Example: a pref of 1 with a sawTutorial flag of 1 gives false, so PlayGame runs the
    /// tutorial.
    /// </summary>
    public void CheckTutorial()
    {
        playedTutorial = PlayerPrefs.GetInt("PlayedTutorial") == 0 ? false : true;

        if(debugTutorial)
        {
            playedTutorial = false;
        }

        if(DataManager.GetData(DataManager.DataType.sawTutorial) == 1)
        {
            playedTutorial = false;
        }

        if(DataManager.GetData(DataManager.DataType.heaterTutorial) == 1)
        {
            playedTutorial = false;
        }
    }

    /// <summary>
    /// Removes every object tagged Ufo, Meteorit, HeaterEnemy or SawEnemy. Destroy takes effect at
    /// the end of the frame, so the objects can still be found until then.
    /// </summary>
    public void DestroyAllEnemies()
    {
        GameObject[] alienShips = GameObject.FindGameObjectsWithTag("Ufo");
        foreach(GameObject go in alienShips)
        {
            Destroy(go.gameObject);
        }

        GameObject[] meteors = GameObject.FindGameObjectsWithTag("Meteorit");
        foreach(GameObject go in meteors)
        {
            Destroy(go.gameObject);
        }

        GameObject[] heaterEnemies = GameObject.FindGameObjectsWithTag("HeaterEnemy");
        foreach(GameObject go in heaterEnemies)
        {
            Destroy(go.gameObject);
        }

        GameObject[] sawEnemies = GameObject.FindGameObjectsWithTag("SawEnemy");
        foreach(GameObject go in sawEnemies)
        {
            Destroy(go.gameObject);
        }
    }

    /// <summary>
    /// The saw and heater follow turnOn only when their level is above 0, and are hidden otherwise.
    /// Turning on also re-runs SwitchWeapons(true). The castle and gatling visuals always follow
    /// turnOn.
    /// </summary>
    public void SetWeaponVisuals(bool turnOn)
    {
        if(DataManager.sawLvl > 0)
        {
            saw.SetActive(turnOn);
        }
        else
        {
            saw.SetActive(false);
        }

        if(DataManager.heaterLvl > 0)
        {
            heater.SetActive(turnOn);
        }
        else
        {
            heater.SetActive(false);
        }

        if(turnOn)
        {
            SwitchWeapons(true);

        }

        castle.SetActive(turnOn);

        gatlingScript.SetWeaponVisuals(turnOn);
    }

    public void SetGamePlanetVisual(bool turnOn)
    {
        planetGame.SetActive(turnOn);
    }

    public void SetMMButtons(bool ON)
    { 
        uiScript.SetMMButtons(ON);
    }

    public void SetLB_MM()
    {
    }

    public void ResetSounds()
    {
        audioManager.ResetSounds();
    }

    /// <summary>
    /// Sets the vision counters of the gatling, saw and heater to 0 and stops the saw sound.
    /// </summary>
    public void ResetWeaponVisions()
    {
        gatlingScript.enemiesInVision = 0;
        sawScript.enemiesInVision = 0;
        sawScript.TurnOffSound();
        heaterScript.enemyInVision = 0;
    }

    public void ResetBossCamera()
    {
        gameScript.ResetBossCamera();
        GameDirector.SetMusic(Sounds.SoundClips.musicMain);
    }

    public void InitUpgrade()
    {
        upgradeScript.Init();
    }

    public void SetScoreSceneBool(bool fromScoreSceneBool)
    {
        upgradeScript.fromScoreScene = fromScoreSceneBool;
    }

    public void SetScoreSceneButtons()
    {
        scoreScript.SetButtons(true);
    }

    public void UpdateScoreSceneCoins()
    {
        scoreScript.UpdateCoins();
    }

    public void GCLogin()
    {
    }

    /// <summary>
    /// During a boss the gatling's vision collider is widened on x from 0.6 to 1.3. Height 60 and
    /// depth 5 stay the same.
    /// </summary>
    public void SetLaserColliderSize(bool bossOn)
    {
        if(bossOn)
        {
            gatlingScript.visionUpgrade.GetComponent<BoxCollider>().size = new Vector3(1.3f, 60, 5);
        }
        else
        {
            gatlingScript.visionUpgrade.GetComponent<BoxCollider>().size = new Vector3(.6f, 60, 5);
        }
    }
}
