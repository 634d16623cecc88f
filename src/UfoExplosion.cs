using UnityEngine;

/// <summary>
/// Plays one pass through an 8x4 sprite sheet by shifting the UV offset, then destroys itself.
/// </summary>
public class UfoExplosion : MonoBehaviour 
{
	private float time;
	private int uvAnimationTileX = 8;
	private int uvAnimationTileY = 4;
	
	private float framesPerSecond = 30;
	
	// Use this for initialization
	void Awake () 
	{
		// set up our starting uv offset/scale
		Vector2 size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
        
        int col = 0;
        int row = 0;
        
        // V counts from the bottom, so row 0 is the top row of the sheet: the offset is 1 - 0.25 =
        // 0.75.
        var uvOffset = new Vector2 (col * size.x, 1.0f - size.y - row * size.y);
        
        renderer.material.SetTextureOffset ("_MainTex", uvOffset);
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

		// At 30 fps, frame 25 comes about 0.83 s in; any later frame catches a slow frame step
		// that skips over it.
		if(index >= 25) Destroy(gameObject);
		
	}
}
