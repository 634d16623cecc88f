/*
 * Drives the options screen. Music and sound toggles are loaded from and saved to PlayerPrefs as 1
 * or 0, with on and off sprites shown to match. Two InvokeRepeating loops animate a row of lights
 * and rotate three credits panels. Toggling music sets the volume of the running music object.
 * Toggling sound sets GameDirector.soundOn.
 */
using UnityEngine;

public class OptionsManager : MonoBehaviour {
	
	public UISprite musicOn;
	public UISprite musicOff;
	
	public UISprite soundOn;
	public UISprite soundOff;
	
	public UISprite musicOnHandle;
	public UISprite soundOnHandle;
	
	bool musicOnBool = true;
	bool soundOnBool = true;
	
	public GameObject credits1;
	public GameObject credits2;
	public GameObject credits3;
	int creditsIndex;
	
	public UISprite[] lights;
	int lightIndex;
	
	void Start () {
		// A key that was never saved reads as 0 here, so music and sound both start as off.
		musicOnBool = PlayerPrefs.GetInt("MusicOn") == 1;
		soundOnBool = PlayerPrefs.GetInt("SoundOn") == 1;
		if(musicOnBool) {
			NGUITools.SetActive(musicOn.gameObject, true);
			NGUITools.SetActive(musicOff.gameObject, false);
		}else {
			NGUITools.SetActive(musicOn.gameObject, false);
			NGUITools.SetActive(musicOff.gameObject, true);
		}
		
		if(soundOnBool) {
			NGUITools.SetActive(soundOn.gameObject, true);
			NGUITools.SetActive(soundOff.gameObject, false);
		}else {
			NGUITools.SetActive(soundOn.gameObject, false);
			NGUITools.SetActive(soundOff.gameObject, true);
		}
		
		InvokeRepeating("LightsOn", 0f, 0.5f);
		InvokeRepeating("Credits", 0f, 2f);
		
		// Reads the same prefs again and shows the same sprites again, but this pass also sets the
		// switch handle sprite.
		if(PlayerPrefs.GetInt("MusicOn") == 1) {
			NGUITools.SetActive(musicOn.gameObject, true);
			NGUITools.SetActive(musicOff.gameObject, false);

			musicOnHandle.spriteName = "switch_on";
		}else {
			NGUITools.SetActive(musicOn.gameObject, false);
			NGUITools.SetActive(musicOff.gameObject, true);
			
			musicOnHandle.spriteName = "switch_off";
		}
		
		if(PlayerPrefs.GetInt("SoundOn") == 1) {
			NGUITools.SetActive(soundOn.gameObject, true);
			NGUITools.SetActive(soundOff.gameObject, false);
			
			soundOnHandle.spriteName = "switch_on";
		}else {
			NGUITools.SetActive(soundOn.gameObject, false);
			NGUITools.SetActive(soundOff.gameObject, true);
			
			soundOnHandle.spriteName = "switch_off";			
		}
	}
	
	void Update () {
		
	}
	
	/// <summary>
	/// Lights up two neighbouring lights per tick and steps by two, wrapping when the index passes
	/// 4. This gives the pairs (0,1), (2,3) and (4,5), so at least six lights are needed.
	/// </summary>
	void LightsOn () {
		for(int i = 0; i < lights.Length; i++) {
			NGUITools.SetActive(lights[i].gameObject, false);
		}
		
		NGUITools.SetActive(lights[lightIndex].gameObject, true);
		NGUITools.SetActive(lights[lightIndex+1].gameObject, true);
		
		lightIndex+=2;

		if(lightIndex > 4) {
			lightIndex = 0;
		}
	}
	
	public void HomePressed () {
		Application.LoadLevel("MainMenu");
	}
	
	public void MusicPressed () {
		musicOnBool = !musicOnBool;
		
		if(musicOnBool) {
			NGUITools.SetActive(musicOn.gameObject, true);
			NGUITools.SetActive(musicOff.gameObject, false);
			
			PlayerPrefs.SetInt("MusicOn", 1);
			musicOnHandle.spriteName = "switch_on";
			// The music object is found by the name of its clone, so toggling only works while
			// that object exists in the scene.
			GameObject musicObject = GameObject.Find("MusicObject(Clone)");

			musicObject.audio.volume = 1f;
		}else {
			NGUITools.SetActive(musicOn.gameObject, false);
			NGUITools.SetActive(musicOff.gameObject, true);
			
			PlayerPrefs.SetInt("MusicOn", 0);
			musicOnHandle.spriteName = "switch_off";
			GameObject musicObject = GameObject.Find("MusicObject(Clone)");
			musicObject.audio.volume = 0f;
		}
	}
	
	public void VisitUs () {
		Application.OpenURL("http://www.gamestudio.example");
	}
	
	public void SoundPressed () {
		soundOnBool = !soundOnBool;
		
		if(soundOnBool) {
			NGUITools.SetActive(soundOn.gameObject, true);
			NGUITools.SetActive(soundOff.gameObject, false);
			
			PlayerPrefs.SetInt("SoundOn", 1);
			soundOnHandle.spriteName = "switch_on";
			
			GameDirector.soundOn = true;
		}else {
			NGUITools.SetActive(soundOn.gameObject, false);
			NGUITools.SetActive(soundOff.gameObject, true);
			
			PlayerPrefs.SetInt("SoundOn", 0);
			soundOnHandle.spriteName = "switch_off";
			
			GameDirector.soundOn = false;
		}
	}
	
	/// <summary>
	/// Shows one of three credits panels every 2 seconds, in the order 1, 2, 3 and back to 1.
	/// </summary>
	void Credits () {
		switch(creditsIndex) {
		case 0:
			credits1.SetActive(true);
			credits2.SetActive(false);
			credits3.SetActive(false);
			break;
		case 1:
			credits1.SetActive(false);
			credits2.SetActive(true);
			credits3.SetActive(false);
			break;
		case 2:
			credits1.SetActive(false);
			credits2.SetActive(false);
			credits3.SetActive(true);
			break;
		default:
			break;
		}
		creditsIndex++;
		
		if(creditsIndex > 2) {
			creditsIndex = 0;
		}
	}
}
