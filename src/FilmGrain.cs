/*
 * Steps the renderer's material through a 5-by-2 grid of tiles on its main texture, ten frames a
 * second, by setting the texture offset and scale each frame.
 */
using UnityEngine;

public class FilmGrain : MonoBehaviour 
{
	public float time;
	public bool playAnim;
	public int index;

	private int uvAnimationTileX = 5;
	private int uvAnimationTileY = 2;
	private float framesPerSecond = 10.0f;

	void Awake () 
	{
		SetFrame(0, 0);
	}
	
	void Update () 
	{
		time += Time.deltaTime;
		index = (int)(time * framesPerSecond);
		index = index % (uvAnimationTileX * uvAnimationTileY);

		SetFrame(index % uvAnimationTileX, index / uvAnimationTileX);
	}

	private void SetFrame(int column, int row)
	{
		Vector2 tileSize = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		// Rows count down from the top. Row 0 gets a y offset of 1 - 0.5 = 0.5, and row 1 gets 0.
		Vector2 tileOffset = new Vector2(column * tileSize.x, 1.0f - tileSize.y - row * tileSize.y);

		renderer.material.SetTextureOffset("_MainTex", tileOffset);
		renderer.material.SetTextureScale("_MainTex", tileSize);
	}
}
