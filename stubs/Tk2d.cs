// Stand-in for 2D Toolkit (tk2d), the game's 2D sprite and sprite-animation library:
// sprites keep their colour and sprite id; an animated sprite plays named clips for
// frames / fps seconds (scaled time) and, when a clip that does not loop ends, calls
// animationCompleteDelegate. Nothing is drawn.
//
// Clip data would come from the scene's animation library; the host gives it with
// AddClip (name, frames, fps, loop). A clip it did not give lasts DefaultFrames at DefaultFps
// (0.5 s) and plays once, except an idle clip (name containing "Idle"), which loops: the game
// replays its idle clips from the completion callback (CastleAnim.CastleIdle, GameManager.ShieldIdle)
// and expects them to hold, and in tk2d a looping clip never completes.
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	// Sprite names share one id table (the game mixes sprites of one collection).
	static readonly Dictionary<string, int> spriteIds = new Dictionary<string, int> ();

	public Color color = Color.white;
	public int spriteId;

	public int GetSpriteIdByName (string name)
	{
		int id;
		if (!spriteIds.TryGetValue (name, out id)) {
			id = spriteIds.Count;
			spriteIds [name] = id;
		}
		return id;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public int[] frames;	// one entry per frame
	public float fps;
	public bool loop;
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public const int DefaultFrames = 15;
	public const float DefaultFps = 30f;

	public delegate void AnimationCompleteDelegate (tk2dAnimatedSprite sprite, int clipId);
	public AnimationCompleteDelegate animationCompleteDelegate;

	// The sprite's clips (the scene's animation library); the index is the clip id.
	public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip> ();

	tk2dSpriteAnimationClip currentClip;
	int currentClipId = -1;
	float clipFps;
	float clipTime;	// in frames
	bool playing;

	public void AddClip (string name, int frames, float fps, bool loop)
	{
		tk2dSpriteAnimationClip clip = FindClip (name);
		if (clip == null) {
			clip = new tk2dSpriteAnimationClip { name = name };
			clips.Add (clip);
		}
		clip.frames = new int[frames];
		clip.fps = fps;
		clip.loop = loop;
	}

	tk2dSpriteAnimationClip FindClip (string name)
	{
		foreach (tk2dSpriteAnimationClip clip in clips)
			if (clip.name == name) return clip;
		return null;
	}

	public void Play (string name)
	{
		PlayFromFrame (name, 0);
	}

	public void PlayFromFrame (string name, int frame)
	{
		currentClip = FindClip (name);
		if (currentClip == null) {
			AddClip (name, DefaultFrames, DefaultFps, name.Contains ("Idle"));
			currentClip = FindClip (name);
		}
		currentClipId = clips.IndexOf (currentClip);
		clipFps = currentClip.fps;
		clipTime = frame;
		playing = true;
	}

	public void Stop ()
	{
		playing = false;
	}

	public bool Playing { get { return playing; } }

	public float ClipFps {
		get { return clipFps; }
		set { clipFps = value; }
	}

	public float ClipTimeSeconds { get { return clipFps > 0f ? clipTime / clipFps : 0f; } }

	public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }

	void Update ()
	{
		if (!playing) return;
		int length = currentClip.frames.Length;
		clipTime += Time.deltaTime * clipFps;
		if (clipTime < length) return;
		if (currentClip.loop) {
			clipTime = length > 0 ? clipTime % length : 0f;
			return;
		}
		clipTime = length;
		playing = false;
		if (animationCompleteDelegate != null)
			animationCompleteDelegate (this, currentClipId);
	}
}
