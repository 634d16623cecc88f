/*
 * Shows the saved coin total and starts store purchases, one at a time via the buying flag. Buy
 * passes the index and this object to BillingStore. FailedTransaction clears the flag. Menu and
 * Back set where LoadingScene should lead, then load it.
 */
using UnityEngine;

public class BuyCoinsManager : MonoBehaviour
{
	bool buying;

	public UILabel coinsText;
	int playerCoins;

	void Start ()
	{
		playerCoins = PlayerPrefs.GetInt ("PlayerCoins");

		coinsText.text = playerCoins.ToString ();

	}
	
	void Update ()
	{

	}

	public void Menu ()
	{
		GameDirector.loadingScene = "MainMenu";
		Application.LoadLevel ("LoadingScene");
	}

	public void Back ()
	{
		GameDirector.loadingScene = GameDirector.coinsBackScene;
		Application.LoadLevel ("LoadingScene");
	}

	void OnEnable ()
	{
	}

	public void Buy (int index)
	{
		if (!buying) {
			buying = true;
			BillingStore.Purchase (index, gameObject);
		}
	}

	void FailedTransaction (string log)
	{
		Debug.Log ("transction failed");
		Debug.Log (log);
		buying = false;
	}
	
	void UpdateCoins (int amount)
	{
		// Re-reads the stored total so coins saved elsewhere since Start are kept before adding
		// amount.
		playerCoins = PlayerPrefs.GetInt ("PlayerCoins");
		playerCoins += amount;
		coinsText.text = playerCoins.ToString ();
		PlayerPrefs.SetInt ("PlayerCoins", playerCoins);
	}
}
