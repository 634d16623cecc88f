using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour 
{
	ScoreManager scoreScript;

	public enum AdType {normal, reward};
	public AdType adType;

	bool rewardAd;

	int adSettingIndex;
	int adSettingIndexDefault;

	string gameIdUnity = "";

	string gameIdUnityIos = "YOUR_IOS_GAME_ID";
	string gameIdUnnityAndroid = "YOUR_ANDROID_GAME_ID";

	private bool testMode = true;


	string AddScoreURL = "http://ads.example/adsadmin.php?";
	string CheckConnectionURL = "http://ads.example/CheckConnection.php?";
	string GetAdSettingURL = "http://ads.example/GetAdSetting.php";

	void OnEnable()
	{
		// Once a session: the ad server's checks, then the ad type for this session.
		StartCheckConnection();
		StartCoroutine(GetAdSetting());
		SetAdIndex();
	}
	
	void OnDisable()
	{
	}
	public void Init()
	{	
#if UNITY_IPHONE
		gameIdUnity = gameIdUnityIos;
#else
		gameIdUnity = gameIdUnnityAndroid;
#endif


		scoreScript = GameObject.FindGameObjectWithTag ("ScoreManager").GetComponent<ScoreManager> ();

		// Initialize for unity
		Advertisement.Initialize (gameIdUnity, testMode);


	}


	public void ShowAd(AdType tempType)
	{

		Debug.Log ("Showing Unity Ads");

		ShowOptions options = new ShowOptions();
		options.resultCallback = AdCallbackHandler;

			// rewardAd must be set before Show because the result callback reads it.
			if (tempType == AdType.reward) { //reward ad
				rewardAd = true;
				Advertisement.Show ("rewardedVideoZone", options);

			} else if (tempType == AdType.normal) { //full screen
				rewardAd = false;
				Advertisement.Show ("defaultZone", options);

			}



	}



	/// <summary>
	/// Finished reports the flag set by the latest ShowAd. Skipped and Failed always report
	/// false, so a skipped reward ad gives no reward.
	/// </summary>
	private void AdCallbackHandler (ShowResult result)
	{
		switch (result) {
			case ShowResult.Finished:
				Debug.Log ("Ad Finished");
				scoreScript.FinishedRewardAd (rewardAd);
				break;
			case ShowResult.Skipped:
				Debug.Log ("Player skipped Ad");
				scoreScript.FinishedRewardAd (false);
				break;
			case ShowResult.Failed:
				Debug.Log ("Ad Failed");
				scoreScript.FinishedRewardAd (false);
				break;
		}
	}

	public void SetAdIndex()
	{
	

		// A default of 0 alternates types across sessions through PlayerPrefs. On first run the
		// stored value is 0, giving 2, then 1, 2, and so on. Any other stored value leaves
		// adSettingIndex unchanged.
		if(adSettingIndexDefault == 0) //random
		{
			int lastType = PlayerPrefs.GetInt("LastAdType");
			//alternate between the two types, reward/chartboost
			if(lastType == 0 || lastType == 1) //use chartboost
			{
				adSettingIndex = 2;
				PlayerPrefs.SetInt("LastAdType", 2);
			}
			else if(lastType == 2)
			{
					adSettingIndex = 1; //use reward ads
					PlayerPrefs.SetInt("LastAdType", 1);
			}

		}
		else
		{
			adSettingIndex = adSettingIndexDefault; //use pulled from admin
		}
	}

	/// <summary>
	/// Unmatched types return false.
	/// </summary>
	public bool IsReady(AdType tempType)
	{
		bool ready = false;

		if (tempType == AdType.normal) {
			ready = Advertisement.isReady ("defaultZone");
			Debug.Log ("Unity Normal Ad Ready " + ready);
		}
		if (tempType == AdType.reward) {
			ready = Advertisement.isReady ("rewardedVideoZone");
			Debug.Log ("Unity Reward Ad Ready " + ready);
		}

		return ready;
	}

	public void CacheChartboost()
	{
		

	}

	public void StartCheckConnection()
	{
		StartCoroutine(CheckConnection());
	}

	IEnumerator CheckConnection()
	{
		yield return new WaitForSeconds (0.5f);
		WWW testConnection = new WWW(CheckConnectionURL); 	
		yield return testConnection;

		if (testConnection.error != null)
		{
			print("Didnt Connect");
			print(testConnection.error);
		}
		else
		{
			print("Connected");
		}
	}


	IEnumerator GetAdSetting()
	{
		WWW adSettingRequest = new WWW(GetAdSettingURL); 
		yield return adSettingRequest;

		if (adSettingRequest.error != null)
		{
			Debug.Log ("Couldnt get Ad Setting " + adSettingRequest.error);
			// On a request error, this falls back to 0, the alternating mode.
			adSettingIndexDefault = 0;
		}
		else
		{
			// Non-numeric text makes int.Parse throw, leaving the previous value in place.
			adSettingIndexDefault = int.Parse(adSettingRequest.text);
			Debug.Log ("AD SETTING " + adSettingIndexDefault);
		}

	}

}
