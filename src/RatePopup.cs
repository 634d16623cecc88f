/*
 * Builds a native rate-us dialog once in Start, so ShowRatePopup only works after Start has run.
 * When the dialog closes, rating or declining stores 1 under the Rated key in PlayerPrefs, while
 * remind-later leaves that key untouched. Every result is then shown in a native message box.
 */
using UnityEngine;

public class RatePopup : MNFeaturePreview {
	
	private MobileNativeRateUs ratePopUp;
	
	private string appleId = "YOUR_APPLE_APP_ID";
	private string apdroidAppUrl = "market://details?id=YOUR_ANDROID_APP_ID";
	
	private void Start () {
		ratePopUp = new MobileNativeRateUs("Like this game?", "Please rate to support future updates!");
		ratePopUp.SetAndroidAppUrl(apdroidAppUrl);
		ratePopUp.OnComplete += OnRatePopUpClose;
		
	}
	
	public void ShowRatePopup(){
		
		ratePopUp.Start();
	}
	
	
	private void OnRatePopUpClose(MNDialogResult result) {
		//parsing result
		switch (result){
		case MNDialogResult.RATED:
			PlayerPrefs.SetInt("Rated", 1);
			break;
		case MNDialogResult.REMIND:
		//callback when "Remind me later button pressed"
			break;
		case MNDialogResult.DECLINED:
			PlayerPrefs.SetInt("Rated", 1);
			break;
		}
		
		new MobileNativeMessage("Result", result.ToString()+" button pressed");
		
		}
	
}
