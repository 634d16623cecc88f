/*
 * Runs the upgrade screen: a 5 by 5 grid of upgrade buttons, one column per upgrade line and one
 * row per level, plus a detail panel and a first-visit tutorial. Purchased levels and coins live
 * in DataManager; a level j in column i is owned when the stored level is at least j, and buyable
 * when it equals stored + 1 and the coins cover its price. Init must run before anything else,
 * because every other method looks buttons up in buttonsDict, which CreateButtons fills. The
 * tutorialOn flag is shared by the tutorial and the in-app coin menu, and while it is set,
 * selecting, buying and opening the menu all do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpgradeManager : MonoBehaviour
{
	/// <summary>
	/// Prefab cloned 25 times by CreateButtons; it must carry an UpgradeButton component.
	/// </summary>
	public GameObject button;
	public Transform buttonParent;
	public GameObject tutorialOkButton;
	public GameObject tutorialPanel;
	public GameObject tutorialBackground;
	/// <summary>
	/// While true, ButtonPressed, BuyUpgrade and ShowInApps return at once, so the grid is frozen
	/// behind the tutorial or the in-app menu.
	/// </summary>
	private bool tutorialOn;
	public GameObject backButton;
	
	public UILabel tutorialLabel;
	public GameObject textBubble;
	private string tutorialText1 = "HUSSLE UP, ROOKIE! COLLECT COINS TO UPGRADE YOUR WEAPONS." +
		" UNLOCK NEW WEAPONS BY PLAYING THE GAME.";
	private string tutorialText2 = "YOU CAN ALSO BUY COINS IF YOU WANT. PRESS THIS BUTTON TO VISIT THE COINS STORE.";
	public GameObject inappsMenu;
	public GameObject coinsButtonGlow;
	/// <summary>
	/// Tutorial step, 1 or 2; HideUpgradeTutorial moves from 1 to 2, and from 2 it opens the in-app
	/// menu.
	/// </summary>
	private int tutorialIndex;
	
	
	
	public UILabel coinsLabel;
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel costLabel;
	public UISprite upgradeIcon;
	public GameObject buyButton;
	
	public bool fromScoreScene;
	
	//Buttons Positions & visual parameters
	Vector3 startPosButtons = new Vector3(-390, -250, 0);
	float xStep = 110;
	float yStep = 110;
	float buttonSize= 1.02f;
	
	List<UpgradeButton> buttonsList = new List<UpgradeButton>();
	/// <summary>
	/// Keyed by (column i from 0 to 4, level j from 1 to 5), matching the parameter each button
	/// sends back to ButtonPressed.
	/// </summary>
	Dictionary<Vector2, UpgradeButton> buttonsDict = new Dictionary<Vector2, UpgradeButton>();
	string[] buttonTexts = {"Gun", "Saw", "Castle", "Heater", "Health"};
	/// <summary>
	/// Aligned with the columns; each entry's stored value is the highest level bought in that
	/// column, 0 if none.
	/// </summary>
	DataManager.DataType[] prefNames = {DataManager.DataType.gatlingLvl,
	                      DataManager.DataType.sawLvl,
	                      DataManager.DataType.castleLvl,
	                      DataManager.DataType.heaterLvl,
	                      DataManager.DataType.healthLvl};
	
	/// <summary>
	/// This and the next three arrays are flat and indexed by i*5 + j-1; for example column 2,
	/// level 3 gives index 12, with cost 4000 and the name "Volley".
	/// </summary>
	int[] upgradeCosts = {99900, 1000,  4000,   8000,  10000,    99900,2000,4000,8000,10000,   99900,2000,4000,8000,10000,   99900,2000,4000,8000,10000,   1000,2000,4000,8000,10000};
	string[] upgradeNames = {"Gattington","Titanium Bullets","Sharpshooter","Photon Cannon","Deathdealer","Gutspiller","Slice 'n Dice","Greedy","Plasma Saw","Massacist","Bounce-a-lot","Extra Boing","Volley","Bounce Gate","Worm Hole","Sizzletron 500","Firestarter","Peripheral Heatvision","The Incinerator","Icarus","Reinforce 1","Reinforce 2","Ice Blast","Reinforce 3","Ice Age"};
	string[] upgradeDescriptions = {"Military standard alien buster.","Increase bullet damage by 100%.","Bullets have a chance to instantly kill alien ships.","Transform the Gattingto into the Photon Cannon. Chance to release a death ray which instantly kills alien ships.","Increase the chance to release the Death ray by 100%.","Unlock the Gut spiller by reaching 800 score.","Increase saw damage by 100%.","Chance that biters will drop 50 coins upon their death.","Transform the Gutspiller into the Plasma Saw. Chance to turn the saw into a projectile. Destroy everything.","Increase the chance to fire the plasma saw by 100%.","Extraordinarily bouncy. Extraordinarily fun.","Increase castle size by 70%. Covers a bigger area.","Bounced meteors become aggressive projectiles, instantly killing anything they hit.","Transform into the Bounce Gate. Chance to create a vortex, sucking in all meteors.","Increase the chance for a vortex to occur by 100%.","Unlock the Sizzletron by reaching 2000 score.","Increase heater damage by 100%.","Double the width of the heat ray.","Transform into The Incinerator. Chance to overcharge, damaging all ice comets at once.","Increase the chance for Overheat to occur by 100%.","Upgrade base health by 20%.","Upgrade base health by an additional 20%.","Chance when taking damage to release an icy shockwave, freezing all enemies for 2 seconds.","Upgrade base health by an additional 20%.","Increase the time enemies are frozen by 2 seconds."};
	/// <summary>
	/// Prefixes only; "on" or "off" is appended to form the actual sprite name.
	/// </summary>
	string[] buttonIcons =  {"gat1_","gat2_","gat3_","gat4_","gat5_",
								"saw1_","saw2_","saw3_","saw4_","saw5_",
				"cas1_","cas2_","cas3_","cas4_","cas5_",
								 "heat1_","heat2_","heat3_","heat4_","heat5_",
								"hp1_","hp2_","hp4_","hp3_","hp5_"};
	/// <summary>
	/// Last button selected; BuyUpgrade acts on it.
	/// </summary>
	UpgradeButton activeButton;
	
	/// <summary>
	/// CreateButtons must come first, because SetAvailability needs buttonsDict filled.
	/// SetPlayerCoins(0) subtracts nothing: it saves the unchanged balance and refreshes the label.
	/// </summary>
	public void Init()
	{
		coinsButtonGlow.GetComponent<Animation>().enabled = false;
		CreateButtons();
		SetAvailability();
		SetPlayerCoins(0);
		tutorialPanel.SetActive(false);
		tutorialOkButton.SetActive(false);
		tutorialBackground.SetActive(false);
		tutorialOn = false;
		inappsMenu.SetActive(false);
		// The tutorial shows only when the stored count is exactly 1; writing 2 stops it from
		// repeating, and any other value skips it.
		int visits = PlayerPrefs.GetInt("UpgradeSceneVisits");
		if(visits == 1)
		{
			tutorialIndex = 1;
			ShowUpgradeTutorial(tutorialIndex);
			tutorialOn = true;
			visits = 2;
			PlayerPrefs.SetInt("UpgradeSceneVisits",visits);
		}
	}
	void ShowUpgradeTutorial(int index)
	{
		backButton.SetActive(false);
		tutorialPanel.SetActive(true);
		tutorialBackground.SetActive(true);
		// The OK button appears 2 seconds after each step opens, so a step cannot be dismissed
		// sooner.
		StartCoroutine(ShowTutorialOkButton());
		if(index == 1)
		{
			textBubble.transform.localPosition = new Vector3(0,0,0);
			tutorialLabel.text = tutorialText1;
		}
		if(index == 2)
		{
			textBubble.transform.localPosition = new Vector3(0,120,0);
			// The coins button glows only during step 2; Init and the dismissal of step 2 switch
			// the glow off.
			coinsButtonGlow.GetComponent<Animation>().enabled = true;
			tutorialLabel.text = tutorialText2;
		}
	}
	IEnumerator ShowTutorialOkButton()
	{
		
		yield return new WaitForSeconds(2f);
		tutorialOkButton.SetActive(true);
	}
	/// <summary>
	/// tutorialOn is cleared before ShowInApps is called, because ShowInApps returns early while
	/// the flag is set and the menu would not open otherwise.
	/// </summary>
	public void HideUpgradeTutorial()
	{
		tutorialPanel.SetActive(false);
		tutorialOkButton.SetActive(false);
		tutorialBackground.SetActive(false);
		backButton.SetActive(true);
		tutorialOn = false;
		if(tutorialIndex == 2)
		{
			ShowInApps();
			coinsButtonGlow.GetComponent<Animation>().enabled = false;
		}
		else if(tutorialIndex == 1)
		{
			tutorialIndex = 2;
			ShowUpgradeTutorial(tutorialIndex);
			tutorialOn = true;
		}
	}
	
	void CreateButtons()
	{
		//Clear all buttons
		foreach(Transform t in buttonParent)
		{
			Destroy(t.gameObject);
		}
		buttonsDict.Clear();
		
		//Instantiate New buttons
		for( int i = 0 ; i < 5 ; i ++)
		{
			for( int j = 1 ; j < 6 ; j ++)
			{
				GameObject go = (GameObject)GameObject.Instantiate(button.gameObject, Vector3.zero, Quaternion.identity);
				UpgradeButton upB = go.GetComponent<UpgradeButton>();
				buttonsDict.Add(new Vector2(i,j),upB);
				go.transform.parent = buttonParent;
				go.name = "Button" + i.ToString() + "_" + j.ToString();
				// The level-1 row sits 20 units lower than the regular spacing; for example (2,1)
				// lands at (-170, -270) and (2,3) at (-170, -30).
				float bottomLineGap = -1 * (j==1 ? 20 : 0);
				go.transform.localPosition =  startPosButtons + new Vector3(i * xStep, (j-1) * yStep + bottomLineGap,0);
				upB.buttonText.text = buttonTexts[i] + "." + j.ToString();
				upB.target = this.gameObject;
				upB.parameter = new Vector2(i,j);
				upB.functionName = "ButtonPressed";
				upB.price = 200;
				
				//set button icon
				int ind = i*5 + j-1;
				upB.iconName = buttonIcons[ind];
				//set name and description
				upB.name = upgradeNames[ind];
				upB.description = upgradeDescriptions[ind];
				upB.price = upgradeCosts[ind];
				
				SetButton(new Vector2(i,j));
				go.transform.localScale = new Vector3(buttonSize,buttonSize,buttonSize);
			}
		}
		// Fills the detail panel with the first button; this is skipped if tutorialOn is already
		// set.
		ButtonPressed(new Vector2(0,1));
	}
	
	/// <summary>
	/// Example: with gatlingLvl 2 and 5000 coins, (0,2) shows UNLOCKED, (0,3) shows 4000 with the
	/// buy button, and (0,4) shows 8000 without it.
	/// </summary>
	public void ButtonPressed(Vector2 indx)
	{
		if(tutorialOn)
			return;
		if(activeButton != null)
			activeButton.highlight.SetActive(false);
		activeButton = buttonsDict[indx];
		activeButton.highlight.SetActive(true);
		costLabel.gameObject.SetActive(true);
		
		nameLabel.text = activeButton.name;
		descriptionLabel.text = activeButton.description;
		
		
		int purchased = DataManager.GetData(prefNames[(int)indx.x]);
		if(indx.y <= purchased)
		{
			costLabel.text = "UNLOCKED";
		}
		else
		{
			costLabel.text = activeButton.price.ToString();
		}
		
		// The large icon uses the "on" sprite whether or not the level is owned.
		upgradeIcon.spriteName = activeButton.iconName + "on";
		if(indx.y == purchased + 1)
		{
			if(DataManager.GetData(DataManager.DataType.coins) >= activeButton.price)
			{
				buyButton.SetActive(true);
			}
			else
			{
				buyButton.SetActive(false);
			}
		}
		else
		{
			buyButton.SetActive(false);		
		}
		// For (1,1) and (3,1), the price and buy button stay hidden even if the checks above
		// showed them.
		if((indx.x == 1 && indx.y == 1) || (indx.x == 3 && indx.y == 1))
		{
			buyButton.SetActive(false);
			costLabel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// This saves the button's level as the column's new level without checking that it is the next
	/// one; it depends on ButtonPressed showing the buy button only in that case.
	/// </summary>
	public void BuyUpgrade()
	{
		if(tutorialOn)
			return;
		if(DataManager.GetData(DataManager.DataType.coins) >= activeButton.price)
		{
			DataManager.SaveData(prefNames[(int)activeButton.parameter.x],(int)activeButton.parameter.y);
			activeButton.icon.spriteName = activeButton.iconName + "on";
			activeButton.alreadyBought = true;
			activeButton.SetUnlockedVisual(true);
			// Deducts the price and saves the new balance.
			SetPlayerCoins(activeButton.price);
			buyButton.SetActive(false);
			
			Dictionary<string,string> infoFlurry = new Dictionary<string, string>();
			string info = "Upgrade: " + ((int)activeButton.parameter.x).ToString() + " " + ((int)activeButton.parameter.y).ToString() +
				",Played Games: " + PlayerPrefs.GetInt("PlayedGames") +
					",GatlingGun: " + DataManager.gatlingLvl +
					",Castle: " + DataManager.castleLvl +
					",Saw: " + DataManager.sawLvl +
					",Heater: " + DataManager.heaterLvl +
					",Health: " + DataManager.healthLvl;
			infoFlurry.Add("Info", info);
		}
		// Runs even if the purchase was not made, so the icons match the current coin balance.
		SetAvailability();
	}
	
	/// <summary>
	/// Level-1 buttons get a different background and sprite depth 1; a button counts as unlocked
	/// when the stored level for its column is at least its level.
	/// </summary>
	public void SetButton(Vector2 index)
	{
		bool unlocked = false;
		string buttonIcon = "icon_base_01";
		if(index.y == 1)
		{
			buttonIcon = "icon_base_02";
			buttonsDict[index].GetComponent<UISprite>().depth = 1;
		}
			
		if(DataManager.GetData(prefNames[(int)index.x]) >= (int)index.y)
		{
			unlocked = true;
		}
		string iconName = unlocked ? buttonsDict[index].iconName+"on" : buttonsDict[index].iconName+"off";
		buttonsDict[index].icon.spriteName = iconName;
		buttonsDict[index].SetButton(buttonIcon, unlocked);
		buttonsDict[index].alreadyBought = unlocked;
		buttonsDict[index].SetUnlockedVisual(unlocked);
		
		
	}
	
	/// <summary>
	/// Switches the icon to "on" for each column's next level that the player can afford, and to
	/// "off" for other unowned levels. Owned buttons keep the "on" icon set by SetButton or
	/// BuyUpgrade.
	/// </summary>
	public void SetAvailability()
	{
		for( int i = 0 ; i < 5 ; i ++)
		{
			for( int j = 1 ; j < 6 ; j ++)
			{
				Vector2 index = new Vector2(i,j);
				bool isNext = false;
				int purchased = DataManager.GetData(prefNames[i]);
				if(j == purchased + 1)
				{
					isNext = true;
				}
				if(buttonsDict[index].price <= DataManager.GetData(DataManager.DataType.coins) && isNext)
				{
					buttonsDict[index].icon.spriteName = buttonsDict[index].iconName+"on";
				}
				else
				{
					if(!buttonsDict[index].alreadyBought)
						buttonsDict[index].icon.spriteName = buttonsDict[index].iconName+"off";
				}
			}
		}
	}
	
	/// <summary>
	/// Counts the next levels the player can afford, at most one per column, so the result ranges
	/// from 0 to 5. It reads upgradeCosts directly, so it does not need the buttons to exist.
	/// </summary>
	public int CheckNewUpgradeAvailable()
	{
		int res = 0;
		for( int i = 0 ; i < 5 ; i ++)
		{
			for( int j = 1 ; j < 6 ; j ++)
			{
				Vector2 index = new Vector2(i,j);
				bool isNext = false;
				int purchased = DataManager.GetData(prefNames[i]);
				if(j == purchased + 1)
				{
					isNext = true;
				}
				int ind = i*5 + (j-1);
				if(upgradeCosts[ind] <= DataManager.GetData(DataManager.DataType.coins) && isNext)
				{
					res ++;
				}
			}
		}
		Debug.Log(res);
		return res;
	}
	
	/// <summary>
	/// Subtracts value and saves the result without checking for a negative balance; BuyUpgrade
	/// checks the coins before calling.
	/// </summary>
	public void SetPlayerCoins(int value)
	{
		int coins = DataManager.GetData(DataManager.DataType.coins);
		coins -= value;
		DataManager.SaveData(DataManager.DataType.coins,coins);
		coinsLabel.text = coins.ToString();
	}
	
	/// <summary>
	/// Re-reads the balance after it changes elsewhere and re-evaluates the icons.
	/// </summary>
	public void UpdateCoins()
	{
		int coins = DataManager.GetData(DataManager.DataType.coins);
		coinsLabel.text = coins.ToString();
		SetAvailability();
	}
	
	/// <summary>
	/// Reuses tutorialOn so the grid stays blocked while the menu is open; HideInApps clears the
	/// flag.
	/// </summary>
	public void ShowInApps()
	{
		if(tutorialOn)
			return;
		inappsMenu.SetActive(true);
		tutorialOn = true;
	}
	
	public void HideInApps()
	{
		inappsMenu.SetActive(false);
		tutorialOn = false;
	}
}
