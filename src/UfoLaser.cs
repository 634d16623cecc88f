using UnityEngine;

/// <summary>
/// Loops a 12-frame horizontal sprite strip on the laser's material at 30 fps.
/// </summary>
public class UfoLaser : MonoBehaviour 
{
	private float time;
	private int uvAnimationTileX = 12;
	private int uvAnimationTileY = 1;
	
	private float framesPerSecond = 30;
	
	// Use this for initialization
	void Awake () 
	{
		// Sets the first frame straight away so the laser does not show the whole texture before
		// its first Update.
		time += Time.deltaTime; // careful, time is in seconds
		
		// get the current time index
        int index = (int)(time * framesPerSecond);
		
		//avoid an ever-growing number
		index = index % (uvAnimationTileX*uvAnimationTileY);
		
		// next we have to actually calculate the proper uv
		
		// first, calc the size of 1 tile in the uv texture
        Vector2 size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
        
        // calc the col/row of the current tile to use
		int uIndex = index % uvAnimationTileX;
        int vIndex = index / uvAnimationTileX;
        
        // build the actual uv offset vector2 we will use
		Vector2 offset = new Vector2 (uIndex * size.x, 1.0f - size.y - vIndex * size.y);
        
        // apply the uv calculations to our material
        renderer.material.SetTextureOffset ("_MainTex", offset);
        renderer.material.SetTextureScale ("_MainTex", size);

	}
	
	// Update is called once per frame
	void Update () 
	{
		// get the current time
		time += Time.deltaTime; // careful, time is in seconds
		
		// get the current time index
        int index = (int)(time * framesPerSecond);
		
		//avoid an ever-growing number
		index = index % (uvAnimationTileX*uvAnimationTileY);
		
		// next we have to actually calculate the proper uv
		
		// first, calc the size of 1 tile in the uv texture
        Vector2 size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
        
        // calc the col/row of the current tile to use
		int uIndex = index % uvAnimationTileX;
        int vIndex = index / uvAnimationTileX;
        
        // build the actual uv offset vector2 we will use
		Vector2 offset = new Vector2 (uIndex * size.x, 1.0f - size.y - vIndex * size.y);
        
        // apply the uv calculations to our material
        renderer.material.SetTextureOffset ("_MainTex", offset);
        renderer.material.SetTextureScale ("_MainTex", size);
		
		// Resets the clock at the last frame so time does not keep growing. Frame 11 is shown for
		// one frame only before the loop starts again.
		if(index == 11)
		{
			index = 0;
			time = 0;
		}
		
	}
}
