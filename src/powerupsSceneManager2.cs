/*
 * Runs the powerup store: it shows the PlayerPrefs coin balance, each powerup's price and owned
 * count, buys powerups, and assigns them to two slots. Powerups are identified by an index from 0
 * to 4 that is shared by the prices, sprite names and the PowerupAmount keys. On the first session
 * a five-step tutorial blocks Buy, Assign, Play and BuyCoins until TutorialNext passes the last
 * step.
 */
using UnityEngine;
using System.Collections.Generic;

public class powerupsSceneManager2 : MonoBehaviour {

	public UILabel coinsText;
	public List<UILabel> pricesLabels;
	public List<UILabel> amountLables;
	public UISprite slot1ButtonTexture;
	public UISprite slot2ButtonTexture;
	public UISprite highlight1;
	public UISprite highlight2;
	int amountOfPowerups = 5;
	string[] buttonTextureNames = {"powerup_shield","powerup_freeze","powerup_mines","powerup_dynamite","powerup_satellite"};
	int[] prices = {60,25,20,30,30};
	int playerCoins;
	/// <summary>
	/// Slot that Assign writes into, set to 1 or 2 by Slots.
	/// </summary>
	int selectedSlot = 1;
	
	public GameObject tutorialParent;
	public UILabel tutorialText;
	bool tutorialOn;
	List<string> tutorialTexts = new List<string>();
	int tutorialIndex;
	public GameObject tutorialAssign;
	public GameObject tutorialBuy;
	
	// Use this for initialization
	void Start () {

		
		tutorialTexts.Add("WELCOME TO THE \n\nPOWERUPS STORE");
		tutorialTexts.Add("HERE YOU CAN SELECT \n\nYOUR POWERUPS");
		tutorialTexts.Add("YOU HAVE TWO SLOTS");
		tutorialTexts.Add("USE             \n\nTO SELECT POWERUP");
		tutorialTexts.Add("USE             \n\nTO BUY POWERUP");
		// A count of 0 means this is the first visit; the count is incremented either way.
		int sessions = PlayerPrefs.GetInt("powerupsSessions");
		if(sessions == 0)
		{
			tutorialOn = true;
			tutorialParent.SetActiveRecursively(true);
			tutorialBuy.SetActiveRecursively(false);
			tutorialAssign.SetActiveRecursively(false);
			SetTutorialText(0);
			sessions ++;
			PlayerPrefs.SetInt("powerupsSessions",sessions);	
		}
		else
		{
			sessions ++;
			PlayerPrefs.SetInt("powerupsSessions",sessions);
		}
		
		
		// playerCoins caches the stored balance; Buy updates the cache and PlayerPrefs together.
		playerCoins = PlayerPrefs.GetInt("PlayerCoins");
		coinsText.text = playerCoins.ToString();
		
		for(int i = 0 ; i < amountOfPowerups ; i++)
		{		
			pricesLabels[i].text = prices[i].ToString();
			int powerupsAmount = PlayerPrefs.GetInt("PowerupAmount" + i.ToString());
			amountLables[i].text = powerupsAmount.ToString() + "X";
		}
		
		// Missing keys read as 0, so both slots start on the shield sprite.
		int powerup1 = PlayerPrefs.GetInt("Powerup1");
		slot1ButtonTexture.spriteName = buttonTextureNames[powerup1];
		int powerup2 = PlayerPrefs.GetInt("Powerup2");
		slot2ButtonTexture.spriteName = buttonTextureNames[powerup2];
		
		Slots(1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void SetTutorialText(int index)
	{
		tutorialText.text = tutorialTexts[index];
	}
	/// <summary>
	/// tutorialIndex starts at 0 with text 0 showing. Step 3 shows the assign hint, step 4 swaps it
	/// for the buy hint, and step 5 closes the tutorial.
	/// </summary>
	public void TutorialNext()
	{
		tutorialIndex ++;
		if(tutorialIndex == 3)
		{
			tutorialAssign.SetActiveRecursively(true);
		}
		else if(tutorialIndex == 4)
		{
			tutorialBuy.SetActiveRecursively(true);
			tutorialAssign.SetActiveRecursively(false);
		}
		if(tutorialIndex < 5)
		{
			SetTutorialText(tutorialIndex);
		}
		else
		{
			tutorialOn = false;
			tutorialParent.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Each count is capped at 99, and at the cap no coins are spent. Example: with 100 coins,
	/// Buy(2) leaves 80 and raises the mines count by one.
	/// </summary>
	public void Buy(int index)
	{
		if((!tutorialOn) && (playerCoins >= prices[index]))
		{
			int powerupsAmount = PlayerPrefs.GetInt("PowerupAmount" + index.ToString());
			if(powerupsAmount < 99)
			{
				playerCoins -= prices[index];
				coinsText.text = playerCoins.ToString();
				PlayerPrefs.SetInt("PlayerCoins",playerCoins);
				powerupsAmount ++;
				PlayerPrefs.SetInt("PowerupAmount" + index.ToString(),powerupsAmount);
				amountLables[index].text = powerupsAmount.ToString() + "X";
			}
		}
	}
	
	/// <summary>
	/// A powerup cannot occupy both slots. Example: if slot 2 holds 1 and slot 1 is selected,
	/// Assign(1) changes nothing.
	/// </summary>
	public void Assign(int index)
	{
		if(tutorialOn)
			return;
		
		if(selectedSlot == 1 && index != PlayerPrefs.GetInt("Powerup2"))
		{
			slot1ButtonTexture.spriteName = buttonTextureNames[index];
			PlayerPrefs.SetInt("Powerup1",index);
		}
		
		if(selectedSlot == 2 && index != PlayerPrefs.GetInt("Powerup1"))
		{
			slot2ButtonTexture.spriteName = buttonTextureNames[index];
			PlayerPrefs.SetInt("Powerup2",index);
		}
	}
	
	/// <summary>
	/// Any selection other than 1 or 2 leaves the slot and highlights unchanged.
	/// </summary>
	void Slots(int selection)
	{
		if(selection == 1)
		{
			selectedSlot = 1;
			NGUITools.SetActive(highlight1.gameObject,true);
			NGUITools.SetActive(highlight2.gameObject,false);
		}
		else if(selection == 2)
		{
			selectedSlot = 2;
			NGUITools.SetActive(highlight2.gameObject,true);
			NGUITools.SetActive(highlight1.gameObject,false);
		}	
	}
	
	public void Play()
	{
		if(!tutorialOn)
		{
			Dictionary<string, string> infoFlurry = new Dictionary<string, string>();
			infoFlurry.Add("powerup Slot1", PlayerPrefs.GetInt("Powerup1").ToString());
			infoFlurry.Add("powerup Slot2", PlayerPrefs.GetInt("Powerup2").ToString());
			// The destination scene is stored in GameDirector.loadingScene before LoadingScene is
			// loaded.
			GameDirector.loadingScene = "GameScene";
			Application.LoadLevel("LoadingScene");
		}
	}
	
	public void BuyCoins()
	{
		if(!tutorialOn)
		{
			GameDirector.loadingScene = "BuyCoinsScene";
			// Also records which scene the coin store returns to.
			GameDirector.coinsBackScene = "PowerupsScene";
			Application.LoadLevel("LoadingScene");
		}
	}
}
