/*
 * Resets the time scale and unloads unused assets, then after half a second loads
 * GameDirector.loadingScene; the loading flag stops this Update from requesting it again.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {

	private bool loading = false;
	float timer = 0.5f;

	private string loadingScene = string.Empty;
	
	void Awake()
	{
		Time.timeScale = 1;
		loadingScene = GameDirector.loadingScene;
		Resources.UnloadUnusedAssets();
	}
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		if (timer < 0 && !loading)
		{
			Application.LoadLevel(loadingScene);
			loading = true;
		}
	}
}
