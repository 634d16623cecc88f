using UnityEngine;

public class Shield : MonoBehaviour 
{

	public float time;
	private int uvAnimationTileX = 6; // Number of columns of the sheet
	private int uvAnimationTileY = 6; // Number of rows of the sheet
	private float framesPerSecond = 25.0f; // Speed of the animation
	public bool playAnim;

	public int index;

	public Texture2D fullStatic;

	// Use this for initialization
	void Awake () 
	{
	}

	public void LaunchIt()
	{
		Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		time = 0;
		index = 0;
		int uIndex = index % uvAnimationTileX;
		int vIndex = index / uvAnimationTileX;
		// V is flipped so frame 0 is the top-left cell: texture offsets count from the bottom
		// edge.
		Vector2 offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale ("_MainTex", size);
		playAnim = true;
		print("here");
	}

	/// <summary>
	/// Shows the first cell without starting playback.
	/// </summary>
	public void End()
	{
		Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		int uIndex = 0;
		int vIndex = 0;
		Vector2 offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale ("_MainTex", size);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(playAnim)
		{
			time += Time.deltaTime;
			index = (int)(time * framesPerSecond);
			// Wraps over the 36 cells of the 6 by 6 sheet.
			index = index % (uvAnimationTileX * uvAnimationTileY);
			
			Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
			int uIndex = index % uvAnimationTileX;
			int vIndex = index / uvAnimationTileX;
			Vector2 offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);
			renderer.material.SetTextureOffset ("_MainTex", offset);
			renderer.material.SetTextureScale ("_MainTex", size);

			// Stops on frame 30, at about 1.2 s, or on the first frame past it when a slow frame
			// skips it.
			if(index >= 30)
			{
				playAnim = false;
			}
		}


	}
}
