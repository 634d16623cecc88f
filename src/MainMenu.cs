/*
 * Runs the main menu's 3D scene and its screens. MasterManager.InitializeGame calls Init, which
 * finds the other managers by tag, resets the camera and animation flags, and loads saved
 * PlayerPrefs values into the static GameDirector settings. Each screen transition sets a bool on
 * an Animator, clears it 0.1 s later with TurnOffCameraBool, and after a delay calls SwitchMenuUI
 * to swap the UIManager screen. Back transitions also turn the main menu buttons back on through
 * MasterManager. Play starts the zoom, and Update polls the animators so that it can swap cameras
 * and call MasterManager.PlayGame once the zoom has finished.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour
{
    UIManager uiScript;
    MasterManager masterScript;
    ScaleBackground scaleBgScript;
    AudioManager audioManager;
    RatePopup rateScript;
    GameCenterDirector gcScript;

    int appRated;
    bool firstPlay;

    Animator cameraAnim;
    Animator planetAnim;
    Animator backgroundAnim;
    Animator starsAnim;

    public GameObject planetGlow;
    public GameObject planetMM;
    public GameObject planetNormal;

    public GameObject camera3D;
    public GameObject camera2D;

    public GameObject backgroundGO;
    public GameObject starsGO;

    float zClose = -17.35f;
    /// <summary>
    /// Init puts the 3D camera at z = zFar (-52), so each menu session starts from the far
    /// position.
    /// </summary>
    float zFar = -52f;

    bool zoomIn;
    /// <summary>
    /// Update uses these as pairs. The plain flag means a watched animation was requested. The
    /// Working flag means its state has been seen running. The follow-up action fires only when the
    /// state has been entered and then left.
    /// </summary>
    bool inAnim;
    bool inAnimWorking;
    bool inAnimPlanet;
    bool inAnimPlanetWorking;
    bool inAnimBG;
    bool inAnimBGWorking;

    public GameObject hemiStars;
    public GameObject[] textBoxes;



    /// <summary>
    /// Index 0 is red and index 1 is green. Callers index with System.Convert.ToInt32 of a bool, so
    /// false shows red and true shows green.
    /// </summary>
    Color[] buttonColors =
    {
        new Color(171/255f, 15/255f, 15/255f, 1),
        new Color(15/255f, 171/255f, 35/255f, 1)
    };

    //miscscreen ///////////////////////////////////////////
    public UIToggle tutorialCheckbox;

	//difficultyScreen//////////////////////////////////////
	public GameObject[] difficultySprites;

    //optionsScreen/////////////////////////////////////////////
    public UISprite musicSprite;
    public UISprite soundsSprite;
    public UISprite tutorialSprite;

//leaderboardScreen////////////////////////////////////////
    float switchUITimeShort;
    /// <summary>
    /// Delays before SwitchMenuUI swaps screens. Forward transitions wait one second for the camera
    /// move. switchUITimeShort is never assigned here and stays 0, so back transitions swap after a
    /// zero wait.
    /// </summary>
    float switchUITimeLong = 1f;

    public GameObject tutorialButton;

    //difficultyScreen//////////////////////////////////////
    public UILabel mediumText1;
    public UILabel mediumText2;
    public UIButton mediumButton;
    public UISprite mediumSprite;

    public UILabel insaneText1;
    public UILabel insaneText2;
    public UIButton insaneButton;
    public UISprite insaneSprite;

    public GameObject resetPopup;

    public UIButton optionsButtonMusic;
    public UIButton optionsButtonSounds;
    public UIButton optionsButtonTutorial;
    public UIButton optionsButtonBack;
    public UIButton optionsButtonReset;
    public GameObject leaderBoardTitle;

    /// <summary>
    /// Brings the menu back to its starting state and applies saved preferences. It also counts
    /// sessions and menu visits, and every sixth visit may show the rate popup.
    /// </summary>
    public void Init()
    {

        // FindGameObjectWithTag returns null when no object has the tag, so a missing tag fails
        // here with a NullReferenceException.
        audioManager = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>();
        uiScript = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
        masterScript = GameObject.FindGameObjectWithTag("MasterManager").GetComponent<MasterManager>();
        gcScript = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterDirector>();
        rateScript = GameObject.FindGameObjectWithTag("RatePopup").GetComponent<RatePopup>();

        camera2D.SetActive(false);
        camera3D.SetActive(true);

        cameraAnim = camera3D.GetComponent<Animator>();
        camera3D.transform.position = new Vector3(0,0, zFar);
        planetAnim = planetMM.GetComponent<Animator>();
        backgroundAnim = backgroundGO.GetComponent<Animator>();
        starsAnim = starsGO.GetComponent<Animator>();

        appRated = PlayerPrefs.GetInt("AppRated");

        resetPopup.SetActive(false);


        foreach(GameObject go in textBoxes)
        {
            go.SetActive(true);
        }

        // The timeScale is restored to 1 because WaitForSeconds in the coroutines below uses
        // scaled time. With a timeScale of 0 they would never resume.
        Time.timeScale = 1;
        // Clearing every polling flag keeps Update from acting on the animators until Play
        // requests a zoom.
        inAnim = false;
        inAnimWorking = false;
        inAnimPlanet = false;
        inAnimPlanetWorking = false;
        inAnimBG = false;
        inAnimBGWorking = false;

        // The menu planet is shown and the game planet is hidden. Update reverses this once the
        // planet's ScaleDown animation ends.
        planetNormal.SetActive(false);
        planetMM.SetActive(true);

        hemiStars.SetActive(true);

        // SetEmpty is set here and then cleared 0.18 s later by TurnOffStarsEmpty, so the stars
        // animator sees the bool only briefly.
        starsAnim.SetBool("SetEmpty", true);

        StartCoroutine("TurnOffStarsEmpty");
        
      
        int playedSessions = PlayerPrefs.GetInt("PlayedSessions");

        // PlayerPrefs.GetInt returns 0 for a missing key, so 0 means no session has been recorded
        // yet.
        if(playedSessions == 0)
        {
            firstPlay = true;
            PlayerPrefs.SetInt("PlayedSessions", 1);
            // These defaults must be written before the reads further down. Without them, a first
            // launch would read 0 and start with music and sounds off.
            PlayerPrefs.SetInt("MusicPref", 1);
            PlayerPrefs.SetInt("SoundsPref", 1);
        }
        else
        {
            int numberOfPlayedSessions = PlayerPrefs.GetInt("PlayedSessions");
            Debug.Log(numberOfPlayedSessions);
            numberOfPlayedSessions++;
            PlayerPrefs.SetInt("PlayedSessions", numberOfPlayedSessions);
        }
        Screen.orientation = ScreenOrientation.LandscapeLeft;
		Screen.orientation = ScreenOrientation.AutoRotation;
        


        // The checkbox is ticked while the tutorial has not been played, meaning the stored
        // PlayedTutorial value is 0.
        tutorialCheckbox.value = PlayerPrefs.GetInt("PlayedTutorial") == 0 ? true : false;
        GameDirector.musicOn = PlayerPrefs.GetInt("MusicPref") == 1 ? true : false;
        GameDirector.soundOn = PlayerPrefs.GetInt("SoundsPref") == 1 ? true : false;
        GameDirector.replayTutorial = PlayerPrefs.GetInt("ReplayTutorial") == 1 ? true : false;
		// A missing key gives difficulty 0. SetDifficulty later uses this value as an index into
		// difficultySprites.
		GameDirector.difficultySettings = PlayerPrefs.GetInt("Difficulty");

        int menuVisits = PlayerPrefs.GetInt("MenuVisits");
        menuVisits++;
        PlayerPrefs.SetInt("MenuVisits", menuVisits);

        // Example: a stored count of 5 becomes 6, and 6 % 6 == 0, so the popup appears unless
        // Rated is nonzero. A stored 6 becomes 7, so no popup is shown.
        if(menuVisits % 6 == 0 && menuVisits > 0)
        {
            if(PlayerPrefs.GetInt("Rated") == 0)
            {
                rateScript.ShowRatePopup();
            }
        }
    }

    /// <summary>
    /// Polls the animators each frame to find when a zoom started by Play has finished.
    /// </summary>
    void Update()
    {
        if(inAnim)
        {
            // Right after Play sets the bool, the animator may not have entered the zoom state
            // yet. Recording that the state was seen keeps the swap from firing before the zoom
            // even starts.
            if(cameraAnim.GetCurrentAnimatorStateInfo(0).IsName("3dCameraZoomIn"))
            {
                inAnimWorking = true;

            }
            else if(inAnimWorking)
            {
                inAnim = false;
                inAnimWorking = false;

                camera2D.SetActive(true);
                camera3D.SetActive(false);

                // StartGame waits 0.2 s before calling MasterManager.PlayGame.
                StartCoroutine("StartGame");
            }
        }

        if(inAnimPlanet)
        {
            // Same two-phase check as the camera above, applied to the planet's ScaleDown state.
            if(planetAnim.GetCurrentAnimatorStateInfo(0).IsName("ScaleDown"))
            {
                inAnimPlanetWorking = true;

            }
            else if(inAnimPlanetWorking)
            {

                inAnimPlanet = false;
                inAnimPlanetWorking = false;

                // The menu planet model is swapped for the normal planet model once the shrink
                // animation ends.
                planetNormal.SetActive(true);
                planetMM.SetActive(false);



            }

        }

    }

    /// <summary>
    /// Starts the zoom from the menu into the game. Update finishes the hand-off.
    /// </summary>
    public void Play()
    {
        cameraAnim.SetBool("ZoomIn", true);
        planetAnim.SetBool("ZoomIn", true);
        backgroundAnim.SetBool("ZoomIn", true);
        starsAnim.SetBool("ZoomIn", true);

        // The ZoomIn bools are cleared 0.1 s later, so each animator receives one short pulse and
        // not a flag that stays set.
        StartCoroutine("TurnOffZoom");

        uiScript.CameraAnim(true);

        // These arm the polling in Update. Without them the camera would never be swapped and
        // PlayGame would never be called.
        inAnim = true;
        inAnimPlanet = true;

        // Timed to the zoom: the stars are hidden after 2.16 s and the weapons are shown after 2
        // s.
        StartCoroutine("TurnOffHemiStars");
        StartCoroutine("ShowWeapons");
        GameDirector.PlaySound(Sounds.SoundClips.PlanetZoom, false);

        planetGlow.SetActive(false);


        foreach (GameObject go in textBoxes)
        {
          
        }
      



    }

    /// <summary>
    /// Clears the ZoomIn pulse that Play set on all four animators.
    /// </summary>
    IEnumerator TurnOffZoom()
    {
        yield return new WaitForSeconds(.1f);
        cameraAnim.SetBool("ZoomIn", false);
        planetAnim.SetBool("ZoomIn", false);
        backgroundAnim.SetBool("ZoomIn", false);
        starsAnim.SetBool("ZoomIn", false);
    }

    IEnumerator TurnOffHemiStars()
    {

        yield return new WaitForSeconds(2.16f);
        hemiStars.SetActive(false);
    }

    IEnumerator ShowWeapons()
    {

        // SetWeaponVisuals(true) in MasterManager also calls SwitchWeapons(true).
        yield return new WaitForSeconds(2f);
        masterScript.SetWeaponVisuals(true);
    }

    IEnumerator TurnOffStarsEmpty()
    {
        yield return new WaitForSeconds(.18f);
        starsAnim.SetBool("SetEmpty", false);
    }

    /// <summary>
    /// Called from Update after the cameras have been swapped.
    /// </summary>
    IEnumerator StartGame()
    {
        yield return new WaitForSeconds(.2f);
        masterScript.PlayGame();
    }

    public void TutorialPressed()
    {
       
    }

    public void LeaderboardsTo()
    {
    }

    /// <summary>
    /// Back transitions follow the same pattern. A camera bool is pulsed, the menu UI comes back
    /// after switchUITimeShort, and the main menu buttons are turned back on after 0.2 s.
    /// </summary>
    public void LeaderboardsBack()
    {
        cameraAnim.SetBool("LeaderboardsBack", true);
        StartCoroutine(TurnOffCameraBool("LeaderboardsBack"));
        StartCoroutine(SwitchMenuUI(0, switchUITimeShort));
        StartCoroutine("EnableMMButtons");
        GameDirector.PlaySound(Sounds.SoundClips.MenuZoom, false);
    }

    /// <summary>
    /// Forward transitions disable the main menu buttons right away and switch the UI after
    /// switchUITimeLong, once the camera has moved.
    /// </summary>
    public void OptionsTo()
    {
        cameraAnim.SetBool("OptionsTo", true);
        StartCoroutine(TurnOffCameraBool("OptionsTo"));
        uiScript.CameraAnim(true);
        StartCoroutine(SwitchMenuUI(2, switchUITimeLong));
        masterScript.SetMMButtons(false);
        GameDirector.PlaySound(Sounds.SoundClips.MenuZoom, false);

        // The reset popup is hidden so the options screen never opens with a leftover popup.
        // SetOptions recolours the toggles from the current settings.
        resetPopup.SetActive(false);
        SetOptions();
    }

    public void OptionsBack()
    {
        cameraAnim.SetBool("OptionsBack", true);
        StartCoroutine(TurnOffCameraBool("OptionsBack"));
        StartCoroutine(SwitchMenuUI(0, switchUITimeShort));
        StartCoroutine("EnableMMButtons");
        GameDirector.PlaySound(Sounds.SoundClips.MenuZoom, false);
    }

	public void DifficultyTo()
	{
		// Locked state and current selection are refreshed before the screen is shown, so they
		// match the saved prefs.
		SetDifficultyAvailables();
		SetDifficulty();
		cameraAnim.SetBool("DifficultyTo", true);
		StartCoroutine(TurnOffCameraBool("DifficultyTo"));
		uiScript.CameraAnim(true);
		StartCoroutine(SwitchMenuUI(3, switchUITimeLong));
		masterScript.SetMMButtons(false);
		GameDirector.PlaySound(Sounds.SoundClips.MenuZoom, false);
	}
	
	public void DifficultyBack()
	{
		cameraAnim.SetBool("DifficultyBack", true);
		StartCoroutine(TurnOffCameraBool("DifficultyBack"));
		StartCoroutine(SwitchMenuUI(0, switchUITimeShort));
		StartCoroutine("EnableMMButtons");
		GameDirector.PlaySound(Sounds.SoundClips.MenuZoom, false);
	}

    /// <summary>
    /// When the upgrade menu was opened from the score screen, the score UI and its buttons and
    /// coins come back without a camera move. Otherwise this behaves like UpgradeBack.
    /// </summary>
    public void UpgradeMenuBack()
    {
        if(masterScript.upgradeMenuFromScore)
        {
            uiScript.SetUI(UIManager.UIType.Score);
            masterScript.SetScoreSceneButtons();
            masterScript.UpdateScoreSceneCoins();
        }
        else
        {
            cameraAnim.SetBool("UpgradeBack", true);
            StartCoroutine(TurnOffCameraBool("UpgradeBack"));
            StartCoroutine(SwitchMenuUI(0, switchUITimeShort));
            StartCoroutine("EnableMMButtons");
            GameDirector.PlaySound(Sounds.SoundClips.MenuZoom, false);
        }
    }

    public void UpgradeTo()
    {
        // Clearing the flag makes a later UpgradeMenuBack return to the main menu, not to the
        // score screen.
        masterScript.upgradeMenuFromScore = false;

        cameraAnim.SetBool("UpgradeTo", true);
        StartCoroutine(TurnOffCameraBool("UpgradeTo"));
        uiScript.CameraAnim(true);
        StartCoroutine(SwitchMenuUI(4, switchUITimeLong));
        masterScript.SetMMButtons(false);
        GameDirector.PlaySound(Sounds.SoundClips.MenuZoom, false);
    }

    public void UpgradeBack()
    {
        cameraAnim.SetBool("UpgradeBack", true);
        StartCoroutine(TurnOffCameraBool("UpgradeBack"));
        StartCoroutine(SwitchMenuUI(0, switchUITimeShort));
        StartCoroutine("EnableMMButtons");
        GameDirector.PlaySound(Sounds.SoundClips.MenuZoom, false);
    }

    public void RateApp()
    {

        Application.OpenURL("https://itunes.apple.com/us/app/idAPP_ID?mt=8");
        
    }

    /// <summary>
    /// Opens the reset confirmation. Every options button is disabled so that only the popup can be
    /// used until ResetYes or ResetNo.
    /// </summary>
    public void Reset()
    {
        resetPopup.SetActive(true);
        optionsButtonMusic.isEnabled = false;
        optionsButtonSounds.isEnabled = false;
        optionsButtonTutorial.isEnabled = false;
        optionsButtonBack.isEnabled = false;
        optionsButtonReset.isEnabled = false;
    }

    public void ResetYes()
    {
        // After everything is deleted, the reloaded scene finds LaunchedGames and PlayedSessions
        // at 0. Because of that, MasterManager.InitializeGame and Init seed first-launch defaults
        // again.
        PlayerPrefs.DeleteAll();
        Application.LoadLevel("GameScene");
    }

    /// <summary>
    /// Closes the popup and turns back on the five buttons that Reset disabled.
    /// </summary>
    public void ResetNo()
    {
        resetPopup.SetActive(false);
        optionsButtonMusic.isEnabled = true;
        optionsButtonSounds.isEnabled = true;
        optionsButtonTutorial.isEnabled = true;
        optionsButtonBack.isEnabled = true;
        optionsButtonReset.isEnabled = true;
    }

    #region Reusable Coroutines

    /// <summary>
    /// Turns a camera bool into a short pulse by clearing it after 0.1 s.
    /// </summary>
    IEnumerator TurnOffCameraBool(string boolName)
    {
        yield return new WaitForSeconds(.1f);
        cameraAnim.SetBool(boolName, false);
    }

    /// <summary>
    /// Maps index to screen: 0 is Menu, 1 is Leaderboards, 2 is Options, 3 is Difficulty and 4 is
    /// Upgrade. Any other value waits and changes nothing.
    /// </summary>
    IEnumerator SwitchMenuUI(int index, float time)
    {
        yield return new WaitForSeconds(time);

        if(index == 1)
        {
            uiScript.SetUI(UIManager.UIType.Leaderboards);
        }
        if(index == 0)
        {
            uiScript.SetUI(UIManager.UIType.Menu);
        }
        if(index == 2)
        {
            uiScript.SetUI(UIManager.UIType.Options);
        }
		
		if(index == 3)
		{
			uiScript.SetUI(UIManager.UIType.Difficulty);
		}

        if(index == 4)
        {
            uiScript.SetUI(UIManager.UIType.Upgrade);
        }
    }

    IEnumerator EnableMMButtons()
    {
        yield return new WaitForSeconds(.2f);
        masterScript.SetMMButtons(true);
    }

    #endregion

    #region Difficulty Screens

    /// <summary>
    /// A stored value of exactly 1 unlocks a difficulty. Any other value, including a missing key,
    /// shows it locked.
    /// </summary>
    void SetDifficultyAvailables()
    {
        int mediumAval = PlayerPrefs.GetInt("DifficultyMedium");
        int insaneAval = PlayerPrefs.GetInt("DifficultyInsane");

        if(mediumAval == 1)
        {
            mediumText1.color = new Color(184/255f, 201/255f, 193/255f, 1);
            mediumText2.color = new Color(184/255f, 201/255f, 193/255f, .4f);

            mediumButton.defaultColor = new Color(1, 1, 1, 1);

            mediumSprite.color = new Color(15/255f, 171/255f, 35/255f, 1);

            mediumButton.isEnabled = true;
        }
        else
        {
            // Locked look: text faded to alpha 0.2 and 0.1, button at alpha 0.2 in both default
            // and disabled colour, marker sprite fully transparent, and button disabled.
            mediumText1.color = new Color(184/255f, 201/255f, 193/255f, .2f);
            mediumText2.color = new Color(184/255f, 201/255f, 193/255f, .1f);

            mediumButton.defaultColor = new Color(1, 1, 1, .2f);
            mediumButton.disabledColor = new Color(1, 1, 1, .2f);

            mediumSprite.color = new Color(1, 1, 1, 0);

            mediumButton.isEnabled = false;
        }

        if(insaneAval == 1)
        {
            insaneText1.color = new Color(184/255f, 201/255f, 193/255f, 1);
            insaneText2.color = new Color(184/255f, 201/255f, 193/255f, .4f);

            insaneButton.defaultColor = new Color(1, 1, 1, 1);

            insaneSprite.color = new Color(15/255f, 171/255f, 35/255f, 1);

            insaneButton.isEnabled = true;
        }
        else
        {
            insaneText1.color = new Color(184/255f, 201/255f, 193/255f, .2f);
            insaneText2.color = new Color(184/255f, 201/255f, 193/255f, .1f);

            insaneButton.defaultColor = new Color(1, 1, 1, .2f);
            insaneButton.disabledColor = new Color(1, 1, 1, .2f);

            insaneSprite.color = new Color(1, 1, 1, 0);

            insaneButton.isEnabled = false;
        }
    }

    /// <summary>
    /// Colours each toggle from its GameDirector flag: green when on, red when off.
    /// </summary>
    void SetOptions()
    {
        musicSprite.color = buttonColors[System.Convert.ToInt32(GameDirector.musicOn)];
        soundsSprite.color = buttonColors[System.Convert.ToInt32(GameDirector.soundOn)];
        tutorialSprite.color = buttonColors[System.Convert.ToInt32(GameDirector.replayTutorial)];
    }

    #endregion

    #region OnClick

    /// <summary>
    /// Each toggle flips its static flag, saves it as 1 or 0 (the form Init reads back), and
    /// recolours its sprite. The music and sounds toggles also tell AudioManager to apply the new
    /// volume.
    /// </summary>
    public void ChangeMusicToggle()
    {

        GameDirector.musicOn = !GameDirector.musicOn;

        PlayerPrefs.SetInt("MusicPref", System.Convert.ToInt32(GameDirector.musicOn));
        
		musicSprite.color = buttonColors[System.Convert.ToInt32(GameDirector.musicOn)];
        audioManager.SetMusicVolume();
        
    }
    
    public void ChangeSoundsToggle()
    {
   
        GameDirector.soundOn = !GameDirector.soundOn;
        PlayerPrefs.SetInt("SoundsPref", System.Convert.ToInt32(GameDirector.soundOn));
        
		soundsSprite.color = buttonColors[System.Convert.ToInt32(GameDirector.soundOn)];
        audioManager.SetSoundsVolume();
        
    }

    public void ChangeTutorialToggle()
    {
        GameDirector.replayTutorial = !GameDirector.replayTutorial;
        PlayerPrefs.SetInt("ReplayTutorial", System.Convert.ToInt32(GameDirector.replayTutorial));
        
		tutorialSprite.color = buttonColors[System.Convert.ToInt32(GameDirector.replayTutorial)];
    }
	
	/// <summary>
	/// Shows only the marker for the current difficulty. difficultySettings must be 0, 1 or 2, or
	/// the index throws.
	/// </summary>
	public void SetDifficulty()
	{
		difficultySprites[0].SetActive(false);
		difficultySprites[1].SetActive(false);
		difficultySprites[2].SetActive(false);
		
		difficultySprites[GameDirector.difficultySettings].SetActive(true);
	}
	
	/// <summary>
	/// Saves the chosen index and applies it at once. The same range rule applies: index must be 0,
	/// 1 or 2.
	/// </summary>
	public void SetDifficultyButton(int index)
	{
		PlayerPrefs.SetInt("Difficulty", index);
		GameDirector.difficultySettings = index;
		difficultySprites[0].SetActive(false);
		difficultySprites[1].SetActive(false);
		difficultySprites[2].SetActive(false);
		
		difficultySprites[index].SetActive(true);
	}

    #endregion
}
