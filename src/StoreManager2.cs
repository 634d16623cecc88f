/*
 * Runs the lab store screen, where weapons are bought and equipped into four planet slots. Coins,
 * each slot's equipped weapon and per-slot ownership flags live in PlayerPrefs. SetSlots copies
 * them into four Slot objects, and each write in Buy is followed by SetSlots so those objects
 * match storage. beltIndex (weapon) and slotIndex (slot) are 1-based and pick entries from
 * parallel arrays at index minus one; SetWeapon turns the pair into a Buy or Select button. On the
 * first visit a tutorial blocks all input until TutorialNext passes its last step.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreManager2 : MonoBehaviour
{
	public UILabel coinsText;
	public GameObject highlight;
	public GameObject[] slotButtons;
	public UISprite beltWeaponTexture;
	
	/// <summary>
	/// Parallel to descriptions, beltWeaponSizes, weaponPrices, weaponScreenNames and names: entry
	/// i belongs to beltIndex i + 1.
	/// </summary>
	string[] beltWeapons = new string[]{"lab_deathray_standard", "lab_bouncer_standard", "lab_deathray_ult", "lab_bouncer_ult"};
	
	public UISprite description;
	string[] descriptions = new string[]{"desc1", "desc2", "desc3", "desc4"};
	Vector2[] beltWeaponSizes = new Vector2[]{new Vector2(142f, 138f),new Vector2(227f, 121f), new Vector2(150f, 133f), new Vector2(246f, 125f)};
	
	public UILabel price;
	public UISprite buyButtonBackground;
	public UISprite buyButtonChecked;
	public UISprite mark;
	
	/// <summary>
	/// Example: beltIndex 3 reads weaponPrices[2], a price of 900 coins.
	/// </summary>
	int[] weaponPrices = new int[]{350, 150, 900, 650};
	string[] weaponScreenNames = new string[]{"lab_deathray_50_normal", "lab_bouncer_50_normal", "lab_deathray_150_normal", "lab_bouncer_150_normal"};
	
	bool canSelect;
	bool canBuy;
	
	int beltIndex = 1;
	int slotIndex = 1;
	
	int playerCoins = 0;
	
	public List<UISprite> slotTextures = new List<UISprite>();
	
	/// <summary>
	/// Suffixes of the ownership keys, so beltIndex 2 in slot 1 is stored under Slot1JC1; the order
	/// must match the cases in SetWeapon.
	/// </summary>
	string[] names = new string[]{"Laser1", "JC1", "Laser2", "JC2"};
	
	Slot slot1 = new Slot();
	Slot slot2 = new Slot();
	Slot slot3 = new Slot();
	Slot slot4 = new Slot();
	
	Slot[] slots;
	
	//Tutorial
	public GameObject tutorialParent;
	List<string> tutorialTexts = new List<string>();
	public UILabel tutorialText;
	bool tutorialOn;
	int tutorialIndex;
	public GameObject tutorialSlot;
	public GameObject tutorialArrow;
	
	void Start()
	{
		tutorialTexts.Add("WELCOME TO THE LAB");
		tutorialTexts.Add("YOU CAN BUY AND \n\nUPGRADE YOUR WEAPONS \n\nHERE");
		tutorialTexts.Add("USE             \n\nTO SELECT PLANET SLOT");
		tutorialTexts.Add("USE             \n\nTO SELECT WEAPON");

		// PlayerPrefs.GetInt gives 0 for a key never written, so only the first visit shows the
		// tutorial; the counter rises on every visit.
		int storeSessions = PlayerPrefs.GetInt("StoreSessions");
		if(storeSessions == 0)
		{
			tutorialOn = true;
			tutorialParent.SetActiveRecursively(true);
			tutorialArrow.SetActiveRecursively(false);
			tutorialSlot.SetActiveRecursively(false);
			SetTutorialText(0);
		}
		storeSessions += 1;
		PlayerPrefs.SetInt("StoreSessions", storeSessions);
		
		playerCoins = PlayerPrefs.GetInt("PlayerCoins");
		coinsText.text = playerCoins.ToString();
		price.text = weaponPrices[beltIndex - 1].ToString();
		description.spriteName = descriptions[beltIndex - 1];
		description.MakePixelPerfect();
		beltWeaponTexture.transform.localScale = beltWeaponSizes[beltIndex - 1];
		beltWeaponTexture.spriteName = beltWeapons[beltIndex - 1];
		
		// slots must be built before SetUpPlanetSlots and SetWeapon, which index it; it holds the
		// same Slot objects that SetSlots updates.
		SetSlots();
		slots = new Slot[]{slot1, slot2, slot3, slot4};
		
		SetUpPlanetSlots();
		SetWeapon();
		
		// Ignored while the tutorial runs, which is why TutorialNext calls Slots(2) again when the
		// tutorial ends.
		Slots(2);
		
	}
	
	void Update()
	{
		
	}
	
	void SetTutorialText(int index)
	{
		tutorialText.text = tutorialTexts[index];
	}
	
	/// <summary>
	/// Step 2 shows the slot hint, step 3 swaps it for the arrow hint, and step 4 closes the
	/// tutorial and selects the second slot.
	/// </summary>
	public void TutorialNext()
	{
		tutorialIndex++;
		if(tutorialIndex == 2)
		{
			tutorialSlot.SetActiveRecursively(true);
		}
		else if(tutorialIndex == 3)
		{
			tutorialArrow.SetActiveRecursively(true);
			tutorialSlot.SetActiveRecursively(false);
		}
		if(tutorialIndex < 4)
		{
			SetTutorialText(tutorialIndex);
		}
		else
		{
			tutorialOn = false;
			tutorialParent.SetActiveRecursively(false);
			Slots(2);
		}
	}
	
	public void Home()
	{
		if(!tutorialOn)
		{
			GameDirector.loadingScene = "MainMenu";
			Application.LoadLevel("LoadingScene");
		}
	}
	
	public void BuyCoins()
	{
		if(!tutorialOn)
		{
			GameDirector.loadingScene = "BuyCoinsScene";
			GameDirector.coinsBackScene = "Store";
			Application.LoadLevel("LoadingScene");
		}
	}
	
	/// <summary>
	/// index is 1-based: Slots(2) moves the highlight to slotButtons[1] and sets slotIndex to 2.
	/// </summary>
	public void Slots(int index)
	{
		if(!tutorialOn)
		{
			highlight.transform.position = slotButtons[index - 1].transform.position;
			slotIndex = index;
			SetWeapon();
		}
	}
	
	/// <summary>
	/// 0 moves left and 1 moves right, clamped to 1..4; any other value only redraws the current
	/// weapon.
	/// </summary>
	public void Arrows(int index)
	{
		if(!tutorialOn)
		{
			if(index == 0)//Left
			{
				if(beltIndex > 1)
				{
					beltIndex -= 1;
				}
			}
			if(index == 1)//Right
			{
				if(beltIndex < 4)
				{
					beltIndex += 1;
				}
			}
			description.spriteName = descriptions[beltIndex - 1];
			description.MakePixelPerfect();
			
			beltWeaponTexture.transform.localScale = beltWeaponSizes[beltIndex - 1];
			beltWeaponTexture.spriteName = beltWeapons[beltIndex - 1];
			
			SetWeapon();
		}
	}
	
	
	/// <summary>
	/// Buy charges the price and equips the weapon; Select, for a weapon already owned in this
	/// slot, equips it for free. Both write the slot's active weapon and ownership key, then reload
	/// the Slot objects and redraw the planet slots. Without enough coins the press does nothing.
	/// </summary>
	public void Buy()
	{
		if(!tutorialOn)
		{
			if(canBuy)
			{
				if(playerCoins >= weaponPrices[beltIndex - 1])
				{
					string slotString = "Slot" + slotIndex.ToString();
					
					PlayerPrefs.SetInt(slotString, beltIndex);
					print(beltIndex);
					slots[slotIndex - 1].activeWeapon = beltIndex;
					
					// Ownership is per slot: buying in slot 1 does not mark the weapon owned in
					// slot 2.
					string weaponString = slotString + names[beltIndex - 1];
					PlayerPrefs.SetInt(weaponString, 1);
					
					SetSlots();
					
					playerCoins -= weaponPrices[beltIndex - 1];
					coinsText.text = playerCoins.ToString();
					PlayerPrefs.SetInt("PlayerCoins", playerCoins);
					
					SetUpPlanetSlots();
					
					canBuy = false;
					// The weapon is owned now: the button shows Select.
					SetWeapon();
				}
			}
			else if(canSelect)
			{
				string slotString = "Slot" + slotIndex.ToString();
				
				PlayerPrefs.SetInt(slotString, beltIndex);
				
				slots[slotIndex - 1].activeWeapon = beltIndex;
				
				string weaponString = slotString + names[beltIndex - 1];
				PlayerPrefs.SetInt(weaponString, 1);
				
				SetSlots();
				SetUpPlanetSlots();
			}
		}
	}
	
	/// <summary>
	/// Reads the ownership flag for the current weapon in the current slot; only the value 1 counts
	/// as owned. An owned weapon shows Select and a mark in place of the price; any other shows Buy
	/// with the price.
	/// </summary>
	void SetWeapon()
	{
		int owned = 0;
		switch(beltIndex)
		{
		case 1:
			owned = slots[slotIndex - 1].storeLaser1;
			break;
		case 2:
			owned = slots[slotIndex - 1].jC1;
			break;
		case 3:
			owned = slots[slotIndex - 1].storeLaser2;
			break;
		case 4:
			owned = slots[slotIndex - 1].jC2;
			break;
		}
		if(owned == 1)
		{
			buyButtonBackground.spriteName = "lab_select_normal";
			buyButtonChecked.spriteName = "lab_select_selected";
			canSelect = true;
			canBuy = false;
			price.text = weaponPrices[beltIndex - 1].ToString();
			
			NGUITools.SetActive(price.gameObject, false);
			NGUITools.SetActive(mark.gameObject, true);
		}
		else
		{
			buyButtonBackground.spriteName = "lab_buy_normal";
			buyButtonChecked.spriteName = "lab_buy_pressed";
			canSelect = false;
			canBuy = true;
			NGUITools.SetActive(price.gameObject, true);
			price.text = weaponPrices[beltIndex - 1].ToString();
			NGUITools.SetActive(mark.gameObject, false);
		}
	}
	
	/// <summary>
	/// activeWeapon 0, the PlayerPrefs default, means nothing equipped; values 1 to 4 pick a name
	/// at index minus one. slotTextures must not outnumber the four slots.
	/// </summary>
	public void SetUpPlanetSlots()
	{
		for(int i = 0; i < slotTextures.Count; i++)
		{
			if(slots[i].activeWeapon != 0)
			{
				slotTextures[i].spriteName = weaponScreenNames[slots[i].activeWeapon - 1];
				slotTextures[i].MakePixelPerfect();
			}
			else
			{
				slotTextures[i].spriteName = "lab_unequipped";
				slotTextures[i].MakePixelPerfect();
			}

		}
	}
	
	/// <summary>
	/// Reads each slot's active weapon and four ownership flags; keys never written read as 0.
	/// </summary>
	public void SetSlots()
	{
		slot1.SetSlot(1, PlayerPrefs.GetInt("Slot1"), PlayerPrefs.GetInt("Slot1Laser1"), PlayerPrefs.GetInt("Slot1Laser2"), PlayerPrefs.GetInt("Slot1JC1"), PlayerPrefs.GetInt("Slot1JC2"));
		slot2.SetSlot(2, PlayerPrefs.GetInt("Slot2"), PlayerPrefs.GetInt("Slot2Laser1"), PlayerPrefs.GetInt("Slot2Laser2"), PlayerPrefs.GetInt("Slot2JC1"), PlayerPrefs.GetInt("Slot2JC2"));
		slot3.SetSlot(3, PlayerPrefs.GetInt("Slot3"), PlayerPrefs.GetInt("Slot3Laser1"), PlayerPrefs.GetInt("Slot3Laser2"), PlayerPrefs.GetInt("Slot3JC1"), PlayerPrefs.GetInt("Slot3JC2"));
		slot4.SetSlot(4, PlayerPrefs.GetInt("Slot4"), PlayerPrefs.GetInt("Slot4Laser1"), PlayerPrefs.GetInt("Slot4Laser2"), PlayerPrefs.GetInt("Slot4JC1"), PlayerPrefs.GetInt("Slot4JC2"));
	}
}

/// <summary>
/// Holds one planet slot's stored values; SetSlot overwrites every field at once, taking the flags
/// in the order Laser1, Laser2, JC1, JC2.
/// </summary>
public class Slot
{
	
	public int index;
	public int activeWeapon;
	public int storeLaser1;
	public int storeLaser2;
	public int jC1;
	public int jC2;
	
	public Slot(){}
	
	public void SetSlot(int Index, int ActiveWeapon, int StoreLaser1, int StoreLaser2, int JC1, int JC2)
	{
		index = Index;
		activeWeapon = ActiveWeapon;
		storeLaser1 = StoreLaser1;
		storeLaser2 = StoreLaser2;
		jC1 = JC1;
		jC2 = JC2;
	}
}
