/*
 * Runs the post-game score screen: Init saves kills, high score, coins and unlocks, then starts
 * RankUp coroutines that count the labels up from zero. SetRankCoroutine waits for the first
 * count-up to end before showing the name and high score and starting any unlock popup; HidePopup
 * steps through the remaining popups and then calls WaitShowAd. WaitShowAd picks between the
 * first-visit upgrade prompt, a rewarded-ad offer, a normal ad or none, and AdMenuNo or
 * FinishedRewardAd bring back the buttons and upgrade badge. Init must run first, since it fills
 * the manager references the ad and upgrade methods use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreManager : MonoBehaviour 
{
	private DatabaseManager dbScript;
	private GameCenterDirector gcScript;
	private AdManager adScript;
	private UpgradeManager upgradeScript;
	private MasterManager masterScript;
	private GooglePlay googleScript;

	public UILabel scoreValue;
	public UILabel highscoreValue;
	public UILabel streakValue;
	public UILabel totalKillsValue;
	public UILabel nameValue;
	public UILabel rankValue;
	public UILabel titleValue;
	public UILabel smallRankValue;
	public UILabel smallNameValue;
	public UILabel smallHighscoreValue;
	public UILabel smallLevelValue;
	public UILabel totalPlayersLabel;
	public UILabel upgradesAmountLabel;

	public GameObject sparkles;
	public GameObject sparklesReward;
	public GameObject coinsAd1;
	public GameObject coinsAd2;
	public GameObject coinsAd3;
	public GameObject coinsAd4;
	public GameObject unlockPopup;
	public GameObject unlockPopupSaw;
	public GameObject unlockPopupHeater;
	public UILabel popDifficultyLabel;
	public UILabel popDescriptionLabel;
	public UIButton restartButton;
	public UIButton homeButton;
	public GameObject spinner;
	public GameObject buttons;
	public UILabel currentCoins;
	public UILabel totalCoins;

	private int scorePoints;
	private int totalScore;
	private bool gotHighScore;
	private bool firstTimeInitialized;
	private float scoreBaseValue;
	private float highScoreBaseValue;
	private float currentCoinsBaseValue;
	private float totalCoinsBaseValue;
	/// <summary>
	/// Raised by whichever RankUp coroutine finishes first; SetRankCoroutine polls it every frame,
	/// and Init clears it before starting new count-ups.
	/// </summary>
	private bool rankUpComplete;
	/// <summary>
	/// unlockedSaw and unlockedHeater record this game's unlocks; shownSaw, shownHeater and
	/// heaterPopOn keep the same popup from starting twice in one showing.
	/// </summary>
	private bool unlockedSaw;
	private bool unlockedHeater;
	private bool heaterPopOn;
	private bool shownSaw;
	private bool shownHeater;
	
	/// <summary>
	/// Leaderboard page used by SetPlayers; ArrowLeftLB clamps it at zero while ArrowRightLB raises
	/// it with no upper limit.
	/// </summary>
	private int playersIndex;
	public UILabel[] playerRankLabels;
	public UILabel[] playerNameLabels;
	public UILabel[] playerScoreLabels;
	public UILabel playerRankLabel;
	public UILabel playerNameLabel;
	public UILabel playerScoreLabel;
	private int currentCoinsTarget;
	private int totalCoinsTarget;
	public GameObject adMenu;
	public GameObject buttonUpgrade;
	public GameObject buttonMenu;
	public GameObject buttonLB;
	public GameObject buttonRestart;
	public GameObject buttonUpgradeAnim;

	/// <summary>
	/// The three reward arrays are read in parallel by rewardIndex, so the amount and ad sprite at
	/// one position belong to the threshold at that position.
	/// </summary>
	private int[] rewardAmounts = new int[] { 500, 1000, 1500, 2000 };
	private int[] rewardTresholds = new int[] { 800, 2000, 4000, 6000 };
	private string[] rewardTextures = new string[] { "500_01", "1000_01", "1500_01", "2000_01" };
	private int rewardIndex;
	public UISprite adTexture;

	public void Init()
	{
		// The tagged lookups happen only on the first call; later Init calls reuse the cached
		// references.
		if(!firstTimeInitialized)
		{
			gcScript = GameObject.FindGameObjectWithTag("GCManager").GetComponent<GameCenterDirector>();
			adScript = GameObject.FindGameObjectWithTag("AdManager").GetComponent<AdManager>();
			upgradeScript = GameObject.FindGameObjectWithTag("UpgradeManager").GetComponent<UpgradeManager>();
			masterScript = GameObject.FindGameObjectWithTag("MasterManager").GetComponent<MasterManager>();
			googleScript = GameObject.FindGameObjectWithTag("GooglePlay").GetComponent<GooglePlay>();
			if(gcScript == null)
				print("NO GC Script");
			
			firstTimeInitialized = true;
		}

		buttonMenu.SetActive(true);
		buttonLB.SetActive(true);
		buttonRestart.SetActive(true);
		buttonUpgrade.SetActive(true);
		buttonUpgradeAnim.SetActive(false);
		buttons.SetActive(false);
		adMenu.SetActive(false);
		coinsAd1.SetActive(false);
		coinsAd2.SetActive(false);
		upgradesAmountLabel.gameObject.SetActive(false);
		shownSaw = false;
		shownHeater = false;
			
		// Kills
		int deathCount = PlayerPrefs.GetInt("TotalKills");
		// The finished game's kills are added to the stored lifetime total before it is shown in
		// totalKillsValue.
		deathCount += GameDirector.kills;
		PlayerPrefs.SetInt("TotalKills", deathCount);
		
		// Score depending on level and streak
		int streak = PlayerPrefs.GetInt("Streak");
		scorePoints = PlayerPrefs.GetInt("GameScore");
			
		// Prepare variables	
		int highScore = 0;
		unlockedSaw = false;
		unlockedHeater = false;
		heaterPopOn = false;
		rankUpComplete = false;
		scoreBaseValue = 0;
		highScoreBaseValue = 0;
		currentCoinsBaseValue = 0;
		totalCoinsBaseValue = 0;
			
		// Critical Stats
		totalScore = scorePoints;
		// Strictly greater, so equalling the old high score neither counts as a new one nor posts
		// the score through googleScript.
		if(totalScore > PlayerPrefs.GetInt("HighScore"))	// New high score
		{
			PlayerPrefs.SetInt("HighScore", totalScore);
			gotHighScore = true;
			highScore = totalScore;
			googleScript.PostScore(totalScore);
			Debug.Log("Reporting Score");
		} else						// No high score
		{
			highScore = PlayerPrefs.GetInt("HighScore");
			gotHighScore = false;
		}
		
		
		playerRankLabel.text = "#0";
		playerNameLabel.text = "Name";
		playerScoreLabel.text = "0";

		// SetRank gets rank and player count of zero; it shows the stored high score and the user
		// name once a count-up has finished.
		string user = googleScript.GetUserName();
		int hs = PlayerPrefs.GetInt("HighScore");
		SetRank(user, 0, 0, hs);
		
		scoreValue.text = "0";
		highscoreValue.text = "0";
		totalKillsValue.text = deathCount.ToString();
		streakValue.text = streak.ToString();
		currentCoins.text = "0";
		totalCoins.text = "0";
		unlockPopup.SetActive(false);
		unlockPopupSaw.SetActive(false);
		unlockPopupHeater.SetActive(false);
		
		
		GameDirector.PlaySound(Sounds.SoundClips.PointsTally);
		// With a score of 0, RankUp skips its loop, sets the label at once and raises
		// rankUpComplete on its first step.
		StartCoroutine(RankUp(scoreBaseValue, totalScore, scoreValue));
		StartCoroutine(RankUp(highScoreBaseValue, highScore, highscoreValue));
			
		// Coins
		currentCoinsTarget = totalScore;
		// Each score point becomes one coin, and the new total is saved before the count-up
		// displays it. Example: 1200 saved coins and a score of 300 give a target of 1500.
		totalCoinsTarget = DataManager.GetData(DataManager.DataType.coins) + currentCoinsTarget;
		DataManager.SaveData(DataManager.DataType.coins, totalCoinsTarget);
		StartCoroutine(RankUp(currentCoinsBaseValue, currentCoinsTarget, currentCoins));
		StartCoroutine(RankUp(totalCoinsBaseValue, totalCoinsTarget, totalCoins));
			
		// Check if unlocked new stuff
		if(DataManager.sawLvl == 0 && totalScore > GameDirector.scoreUnlockSaw)
		{
			// The saw unlocks when its level is still 0 and the score strictly exceeds
			// GameDirector.scoreUnlockSaw; its tutorial flag is set together with it.
			DataManager.SaveData(DataManager.DataType.sawLvl, 1);
			unlockedSaw = true;
			DataManager.SaveData(DataManager.DataType.sawTutorial, 1);

			Dictionary<string, string> dictionary = new Dictionary<string, string>(); 
			dictionary.Add("Playthroughs", PlayerPrefs.GetInt("PlayedGames").ToString()); 
		}			
		if(DataManager.heaterLvl == 0 && totalScore > GameDirector.scoreUnlockHeater)
		{
			// Checked apart from the saw, so one game can unlock both; the saw popup then shows
			// first and HidePopup brings up the heater one after it.
			DataManager.SaveData(DataManager.DataType.heaterLvl, 1);
			unlockedHeater = true;
			DataManager.SaveData(DataManager.DataType.heaterTutorial, 1);
			Dictionary<string, string> dictionary = new Dictionary<string, string>(); 
			dictionary.Add("Playthroughs", PlayerPrefs.GetInt("PlayedGames").ToString()); 
		}			
		
		// Post Game screen stuff
		if(!unlockedHeater && !unlockedSaw && !GameDirector.unlockedMedium && !GameDirector.unlockedInsane)
		{
			// The ad flow starts here only when nothing was unlocked; otherwise HidePopup calls
			// WaitShowAd once the last popup closes.
			StartCoroutine(WaitShowAd(3f));
		}
		
		// Show in game upgrade tutorial
		int visits = PlayerPrefs.GetInt("UpgradeSceneVisits");
		if(visits == 0)
		{
			visits = 1;
			PlayerPrefs.SetInt("UpgradeSceneVisits", visits);
		}
	}
	
	/// <summary>
	/// Each frame adds half the initial gap times the frame time, so any count takes about two
	/// seconds whatever its size; 0 to 1000 climbs 500 per second. The last frame can overshoot, so
	/// the value is snapped to the goal afterwards.
	/// </summary>
	private IEnumerator RankUp(float baseValue, float goalValue, UILabel label)
	{
		float gap = goalValue - baseValue;
		while(baseValue < goalValue)
		{
			baseValue += gap * Time.deltaTime * 0.5f;	
			label.text = ((int)baseValue).ToString();
			yield return null;
		}
		baseValue = goalValue;
		label.text = baseValue.ToString();
		rankUpComplete = true;
	}

	/// <summary>
	/// While firstTimeScoreScene is still 0 it shows only the animated upgrade button and no ad;
	/// later visits choose an ad from totalScore. The flag is saved as 1 after every branch.
	/// </summary>
	private IEnumerator WaitShowAd(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		Debug.Log("IN WAIT SHOW AD");
		if(DataManager.GetData(DataManager.DataType.firstTimeScoreScene) == 0)
		{
			Debug.Log("TUTORIAL AD");
			buttons.SetActive(true);
			buttonMenu.SetActive(false);
			buttonLB.SetActive(false);
			buttonRestart.SetActive(false);
			buttonUpgrade.SetActive(true);
			buttonUpgradeAnim.SetActive(true);
			upgradesAmountLabel.gameObject.SetActive(false);
		}
		else
		{
			Debug.Log("IN SHOW ADS");
			Debug.Log("TOTAL SCOORE " + totalScore);

			// REWARD AD
			if(totalScore > rewardTresholds[0])
			{
				// Set amounts
				if(totalScore > rewardTresholds[0] && totalScore < rewardTresholds[1])
				{
					// Example: 2500 passes the second threshold but not the third, giving index 1,
					// 1000 coins and sprite 1000_01; 801 to 1999 gives index 0, 6000 or more index
					// 3.
					rewardIndex = 0; 
				} else if(totalScore >= rewardTresholds[1] && totalScore < rewardTresholds[2])
				{
					rewardIndex = 1;
				} else if(totalScore >= rewardTresholds[2] && totalScore < rewardTresholds[3])
				{
					rewardIndex = 2;
				} else if(totalScore >= rewardTresholds[3])
				{
					rewardIndex = 3;
				}

				// Order of preference: the rewarded-ad offer, then an immediate normal ad, then no
				// ad, where AdMenuNo shows the buttons directly.
				if(adScript.IsReady(AdManager.AdType.reward))
				{
					Debug.Log("REWARD AD");
					GameDirector.PlaySound(Sounds.SoundClips.horse);
					adMenu.SetActive(true);
					coinsAd1.SetActive(true);
					coinsAd2.SetActive(true);
					adTexture.spriteName = rewardTextures[rewardIndex];
					adTexture.MakePixelPerfect();
				}	
				else if(adScript.IsReady(AdManager.AdType.normal))
				{
					Debug.Log("NORMAL AD");
					adScript.ShowAd(AdManager.AdType.normal);
				} else
				{
					Debug.Log("NO AD - NOTHING READY");
					AdMenuNo();
				}
			} else if(adScript.IsReady(AdManager.AdType.normal))
			{
				// Scores of 800 or less, including exactly 800, never get the reward offer, only a
				// normal ad when one is ready.
				Debug.Log("NORMAL AD");
				adScript.ShowAd(AdManager.AdType.normal);
			} else
			{
				Debug.Log("NO AD - LOW SCORE");
				AdMenuNo();
			}
		}
		DataManager.SaveData(DataManager.DataType.firstTimeScoreScene, 1);
	}

	/// <summary>
	/// Only starts the rewarded ad; coins are granted solely through FinishedRewardAd with isReward
	/// true.
	/// </summary>
	public void AdMenuYes()
	{
		adScript.ShowAd(AdManager.AdType.reward);
	}

	/// <summary>
	/// Closes the reward offer, shows the end-of-game buttons and adds a badge with the count of
	/// new upgrades when that count is above zero.
	/// </summary>
	public void AdMenuNo()
	{
		adMenu.SetActive(false);
		coinsAd1.SetActive(false);
		coinsAd2.SetActive(false);
		buttons.SetActive(true);
		
		int newUpgradeCount = upgradeScript.CheckNewUpgradeAvailable();
		if(newUpgradeCount > 0)
		{
			buttonUpgradeAnim.SetActive(true);
			upgradesAmountLabel.gameObject.SetActive(true);
			upgradesAmountLabel.text = newUpgradeCount.ToString();
		}
		else 
		{
			buttonUpgradeAnim.SetActive(false);
			upgradesAmountLabel.gameObject.SetActive(false);
		}
	}

	public void FinishedRewardAd(bool isReward)
	{
		adMenu.SetActive(false);
		coinsAd1.SetActive(false);
		coinsAd2.SetActive(false);	

		if(isReward)
		{
			// rewardIndex is whatever the last WaitShowAd set. Example: a total target of 1500
			// with index 1 saves 2500, and both labels count up from their previous targets.
			int rewardAmount = rewardAmounts[rewardIndex];
			DataManager.SaveData(DataManager.DataType.coins, totalCoinsTarget + rewardAmount);
			GameDirector.PlaySound(Sounds.SoundClips.PointsTally);
			StartCoroutine(RankUp(currentCoinsTarget, currentCoinsTarget + rewardAmount, currentCoins));
			StartCoroutine(RankUp(totalCoinsTarget, totalCoinsTarget + rewardAmount, totalCoins));
		}
		
		buttons.SetActive(true);
		int newUpgradeCount = upgradeScript.CheckNewUpgradeAvailable();
		if(newUpgradeCount > 0)
		{
			buttonUpgradeAnim.SetActive(true);
			upgradesAmountLabel.gameObject.SetActive(true);
			upgradesAmountLabel.text = newUpgradeCount.ToString();
		}
		else 
		{
			buttonUpgradeAnim.SetActive(false);
			upgradesAmountLabel.gameObject.SetActive(false);
		}
		
		if(isReward)
		{
			// The sparkles and sound come two seconds after the coin count-up starts, about when
			// it ends.
			StartCoroutine(RewardSparkles());
		}
	}

	private IEnumerator RewardSparkles()
	{
		yield return new WaitForSeconds(2f);
		sparklesReward.GetComponent<ParticleSystem>().Play();
		GameDirector.PlaySound(Sounds.SoundClips.Trophy);
	}

	public void UpdateCoins()
	{
		totalCoins.text = DataManager.GetData(DataManager.DataType.coins).ToString();
	}
	public void SetRank(string alias, int rank, int totalPlayers, int myHighScore)
	{
		Debug.Log("In Set Rank 1");
		StartCoroutine(SetRankCoroutine(alias, rank, totalPlayers, myHighScore));
	}
	/// <summary>
	/// At most one popup starts here: saw first, heater only without a saw unlock, and the
	/// difficulty popup only when neither was unlocked.
	/// </summary>
	IEnumerator SetRankCoroutine(string alias, int rank, int totalPlayers, int myHighScore)
	{
		while(!rankUpComplete)
		{
			yield return null;
		}
		spinner.SetActive(false);
		rankValue.gameObject.SetActive(true);
		Debug.Log("In Set Rank 2");
		rankValue.text = myHighScore.ToString();
		nameValue.text = alias;
	
		sparkles.GetComponent<ParticleSystem>().Play();
		GameDirector.PlaySound(Sounds.SoundClips.Trophy);
		
		if(unlockedSaw && !shownSaw)
		{
			// Started by method name, so renaming the coroutine breaks this call without a compile
			// error.
			StartCoroutine("UnlockPopupSawCoroutine");
			shownSaw = true;
			Debug.Log("In Set Rank 3");
		}
		if(unlockedHeater && !unlockedSaw && !shownHeater)
		{
			StartCoroutine("UnlockPopupHeaterCoroutine");
			shownHeater = true;
		}
		if((GameDirector.unlockedMedium || GameDirector.unlockedInsane) && !unlockedSaw && !unlockedHeater)
		{
			StartCoroutine("UnlockPopup");
		}
		Debug.Log("Finished Set Rank");
	}
	/// <summary>
	/// Fills the five rows of the current page; names and scores each need at least five entries.
	/// Example: playersIndex 2 numbers the rows #11 to #15.
	/// </summary>
	public void SetPlayers(string[] names, int[] scores)
	{
		// playersIndex starting at 0;
		int baseNumber = (playersIndex * 5);
		baseNumber += 1;
		for(int i=0; i<5; i++)
		{
			playerRankLabels[i].text = "#" + (baseNumber + i).ToString();
			playerNameLabels[i].text = names[i];
			playerScoreLabels[i].text = scores[i].ToString();
		}
	}
	/// <summary>
	/// Each unlock popup waits 1.2 seconds, then disables restart and home until HidePopup turns
	/// them back on.
	/// </summary>
	private IEnumerator UnlockPopupSawCoroutine()
	{
		yield return new WaitForSeconds(1.2f);
		Debug.Log("In Set Rank 4");
		restartButton.isEnabled = false;
		homeButton.isEnabled = false;
		GameDirector.PlaySound(Sounds.SoundClips.Unlock);
		unlockPopupSaw.SetActive(true);
	}

	private IEnumerator UnlockPopupHeaterCoroutine()
	{
		yield return new WaitForSeconds(1.2f);
		restartButton.isEnabled = false;
		homeButton.isEnabled = false;
		GameDirector.PlaySound(Sounds.SoundClips.Unlock);
		unlockPopupHeater.SetActive(true);
	}

	/// <summary>
	/// If both difficulty flags are set, the insane text overwrites the medium text; both flags are
	/// cleared so the popup does not return in later games.
	/// </summary>
	private IEnumerator UnlockPopup()
	{
		yield return new WaitForSeconds(1.2f);
		restartButton.isEnabled = false;
		homeButton.isEnabled = false;
		GameDirector.PlaySound(Sounds.SoundClips.Unlock);
		unlockPopup.SetActive(true);
		
		if(GameDirector.unlockedMedium)
		{
			popDifficultyLabel.text = "MEDIUM";
			popDescriptionLabel.text = "You are now seasoned alien killer, skip the boring part.\nStart with 2000 score. Change the difficulty in Main Menu.";
			GameDirector.unlockedMedium = false;
		}
		if(GameDirector.unlockedInsane)
		{
			popDifficultyLabel.text = "INSANE";
			popDescriptionLabel.text = "You are Saviour of the Universe, nothing can stand in your way.\nStart at highest difficulty with 7000 score. Change the difficulty in Main Menu.";
			GameDirector.unlockedInsane = false;
		}
	
	}
	/// <summary>
	/// With both saw and heater unlocked, the first close opens the heater popup and heaterPopOn
	/// stops a second round; any other close restores the buttons and starts the ad flow after half
	/// a second.
	/// </summary>
	public void HidePopup()
	{
		unlockPopup.SetActive(false);
		unlockPopupHeater.SetActive(false);
		unlockPopupSaw.SetActive(false);
	
		if(unlockedSaw && unlockedHeater && !heaterPopOn)
		{
			heaterPopOn = true;
			StartCoroutine("UnlockPopupHeaterCoroutine");
		} else
		{
			restartButton.isEnabled = true;
			homeButton.isEnabled = true;
			Debug.Log("In Hide POPUP");
			StartCoroutine(WaitShowAd(0.5f));
		}
	}
	public void ArrowRightLB()
	{
		playersIndex++;
	}
	public void ArrowLeftLB()
	{
		playersIndex--;
		if(playersIndex<0)
		{
			playersIndex = 0;
		}
	}

	public void SetButtons(bool on)
	{
		buttonMenu.SetActive(true);
		buttonUpgrade.SetActive(true);
		buttonLB.SetActive(true);
		buttonRestart.SetActive(true);

		int newUpgradeCount = upgradeScript.CheckNewUpgradeAvailable();
		if(newUpgradeCount > 0)
		{
			buttonUpgradeAnim.SetActive(true);
			upgradesAmountLabel.gameObject.SetActive(true);
			upgradesAmountLabel.text = newUpgradeCount.ToString();
		}
		else 
		{
			buttonUpgradeAnim.SetActive(false);
			upgradesAmountLabel.gameObject.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Both navigation methods store the destination in GameDirector.loadingScene before loading
	/// LoadingScene.
	/// </summary>
	public void Replay()
	{
		GameDirector.loadingScene = "GameScene";
		Application.LoadLevel("LoadingScene");
	}
	
	public void Home()
	{
		GameDirector.loadingScene = "MainMenu";
		Application.LoadLevel("LoadingScene");
	}

	public void ShowLeaderboards()
	{
	}
}
