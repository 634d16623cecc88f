/*
 * Central sound hub for the scene. Init must run first: it builds the pooled one-shot sources from
 * parents, fills soundsDict from Resources, gathers every effect source into soundSources, finds
 * the gatling gun and starts the music. After that, PlaySound and PlayVO look clips up in
 * soundsDict, and the loop methods start or stop dedicated sources. PlayGunBullet rotates through
 * gunBulletsSources with a pitch tied to gun speed. Volume follows the GameDirector.musicOn and
 * soundOn flags, and SetVolumes reapplies them with fixed levels for the bullet, gun, saw and
 * heater sources when sound is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{

	/// <summary>
	/// Bullet pitch is basePitch plus pitchRange scaled by gun speed over 100; see PlayGunBullet.
	/// </summary>
	public float basePitch = 1f;
	public float pitchRange = 0.2f;
	private float gatlingPitch1 = 1f;
	private float gatlingPitch2 = 1f;
	/// <summary>
	/// Copied into the gun's bulletSoundTreshold on every PlayGunBullet call.
	/// </summary>
	public float gatlingSpeed = 0.1f;

	/// <summary>
	/// Clip names under Resources/Sounds. gatlingGunTestIndex picks the one PlayGunBullet loads, so
	/// it must stay within 0 to 13.
	/// </summary>
	private string[] gatlingTestSounds = new string[]{"gatlingunbulletfire_v1","gatlingunbulletfire_v2", 
		"gatlingunbulletfire_v3", "gatlingunbulletfire_v4_a", "gatlingunbulletfire_v4_b",  "gatlingunbulletfire_v4_c",
		"gatlingunbulletfire_v5", "gatlingunbulletfire_v6",
		"gatlingun_01_single shot", "gatlingun_02_single shot", 
		"gatlingun_cartoon_v1", "gatlingun_cartoon_v2", "gatlingun_cartoon_v3", "gatlingun_cartoon_v4"};
	private string gatlingTestSound = string.Empty;

	private float pitchTresholdTime = 1f;
	public AudioSource musicAudioSource;
	public AudioSource sawSource;
	public AudioSource heaterSource;
	public AudioSource gunSource;
	public AudioSource[] gunBulletsSources;
	public AudioSource voSource;
	/// <summary>
	/// Ring index into gunBulletsSources, advanced and wrapped by PlayGunBullet.
	/// </summary>
	private int gunBulletSourceIndex;
	private float pitchIndex = 1f;
	public int gatlingGunTestIndex = 0;
	private GatlingGun gatlingGunScript;
	/// <summary>
	/// Pool of one-shot sources, one per parents entry, kept in parents order.
	/// </summary>
	private List<AudioSource> audioSources = new List<AudioSource>();
	private float pitchTimer = 0f;

	private Dictionary<Sounds.SoundClips, AudioClip> soundsDict;
	public GameObject[] parents;
	/// <summary>
	/// Effect sources that SetVolumes and ResetSounds act on; the music source is kept out so it is
	/// controlled separately.
	/// </summary>
	private List<AudioSource> soundSources = new List<AudioSource>();

	public void Init()
	{
		audioSources.Clear();
		// GetAudioSources must run before SetSoundSources, which copies audioSources. SetupSounds
		// must run before SetMusic below, which looks up soundsDict.
		GetAudioSources();
		SetupSounds();
		SetSoundSources();
		gatlingTestSound = gatlingTestSounds[0];

		// Init throws if no object tagged GatlingGun exists, since FindGameObjectWithTag then
		// returns null.
		gatlingGunScript = GameObject.FindGameObjectWithTag("GatlingGun").GetComponent<GatlingGun>();
		
		// Volumes are set directly here and then again through SetVolumes, which also applies the
		// per-source levels.
		float soundTarget = GameDirector.soundOn ? 1f : 0f;
		float musicTarget = GameDirector.musicOn ? 1f : 0f;
		musicAudioSource.volume = musicTarget;
		musicAudioSource.Play();
		
		foreach(AudioSource source in soundSources)
		{
			source.volume = soundTarget;
		}
		
		SetVolumes(true); //music on
		SetVolumes(false); //sound on
	
		// When music is off, the source was still started above at volume 0 with its current clip.
		if(GameDirector.musicOn)
		{
			SetMusic(Sounds.SoundClips.musicMenu);
		}
	}

	/// <summary>
	/// Waits 0.2 s, then plays the game start sound through GameDirector; it only runs when started
	/// with StartCoroutine.
	/// </summary>
	IEnumerator PlayIntroSound()
	{
		yield return new WaitForSeconds(0.2f);
		GameDirector.PlaySound(Sounds.SoundClips.GameStart);
	}
	
	/// <summary>
	/// After 5 s it starts FadeMusic by its name as a string, so renaming FadeMusic breaks this
	/// call.
	/// </summary>
	IEnumerator OffsetMusic()
	{
		yield return new WaitForSeconds(5);
		StartCoroutine("FadeMusic");
	}
	
	IEnumerator FadeMusic()
	{
		// Raises volume by 4 per second, so a fade from 0 takes about 0.25 s; the loop ends once
		// volume reaches 1, the cap AudioSource keeps.
		while(musicAudioSource.volume < 1) 
		{
			float vol = musicAudioSource.volume;
			vol += 4 * Time.deltaTime;
			
			musicAudioSource.volume = vol;
			
			yield return null;
		}
	}

	public void SetMusicVolume()
	{
		SetVolumes(true);
	}

	public void SetSoundsVolume()
	{
		SetVolumes(false);
	}

	/// <summary>
	/// Calling Play on a source that is already playing restarts it from the beginning.
	/// </summary>
	public void PlaySawLoop(bool on)
	{
		if(on)
		{
			sawSource.Play();
		}
		else
		{
			sawSource.Stop();
		}
	}

	public void PlayHeaterLoop(bool on)
	{
		if(on)
		{
			heaterSource.Play();
		}
		else
		{
			heaterSource.Stop();
		}
	}

	public void PlayGunLoop(bool on)
	{
		if(on)
		{
			gunSource.Play();
		}
		else
		{
			gunSource.Stop();
		}
	}

	public void PlayGunBullet()
	{
		// Plays the current source first, then updates pitch and clip on all bullet sources; with
		// gatlingGunSpeed 50, pitch is 1 + 0.2 × 0.5 = 1.1.
		gunBulletsSources[gunBulletSourceIndex].Play();
		gatlingPitch1 = basePitch + pitchRange*(gatlingGunScript.gatlingGunSpeed / 100);
		foreach(AudioSource source in gunBulletsSources)
		{
			source.pitch = gatlingPitch1;
			// The chosen clip is reloaded for every source on each call, so a change of
			// gatlingGunTestIndex reaches all sources on the next shot.
			source.clip = (AudioClip)Resources.Load("Sounds/" + gatlingTestSounds[gatlingGunTestIndex]);
			gatlingGunScript.bulletSoundTreshold = gatlingSpeed;
		}
		// With four sources the index runs 0, 1, 2, 3 and then wraps to 0, so rapid shots play on
		// different sources instead of restarting one.
		gunBulletSourceIndex++;
		if(gunBulletSourceIndex > gunBulletsSources.Length - 1)
		{
			gunBulletSourceIndex = 0;
		}
	}

	/// <summary>
	/// Uses the first idle pooled source in parents order; if all are busy the sound is dropped. A
	/// clip missing from soundsDict makes the lookup throw KeyNotFoundException.
	/// </summary>
	public void PlaySound(Sounds.SoundClips soundClip, bool isLoop = false)
	{
		for(int i = 0; i < audioSources.Count; i++)
		{
			if(audioSources[i].isPlaying == false)
			{
				audioSources[i].clip = soundsDict[soundClip];
				audioSources[i].Play();
				break;
			}
		}
	}

	/// <summary>
	/// All voice lines share one source, so a new one replaces a line still playing.
	/// </summary>
	public void PlayVO(Sounds.SoundClips soundClip)
	{
		voSource.clip = soundsDict[soundClip];
		voSource.Play();
	}

	private void GetAudioSources()
	{
		for(int i = 0; i < parents.Length; i++)
		{
			audioSources.Add(parents[i].GetComponent<AudioSource>());
		}
	}

	/// <summary>
	/// Called after GetAudioSources. The music source is left out so toggling sound never mutes
	/// music.
	/// </summary>
	void SetSoundSources()
	{
		foreach(AudioSource source in audioSources)
		{
			soundSources.Add(source);
		}
		foreach(AudioSource source in gunBulletsSources)
		{
			soundSources.Add(source);
		}
		soundSources.Add(sawSource);
		soundSources.Add(heaterSource);
		soundSources.Add(gunSource);
		soundSources.Add(voSource);
	}

	private void SetupSounds()
	{
		// Rebuilt on every Init, with one clip per enum value. Resources.Load returns null for a
		// missing path, and that null would be stored.
		soundsDict = new Dictionary<Sounds.SoundClips, AudioClip>();
		soundsDict[Sounds.SoundClips.sawSpin] = (AudioClip)Resources.Load("Sounds/sawloop_v2 fix");
		soundsDict[Sounds.SoundClips.sawEnd] = (AudioClip)Resources.Load("Sounds/sawspindown_01");
		soundsDict[Sounds.SoundClips.bounceCastle] = (AudioClip)Resources.Load("Sounds/bouncecastle_v8");
		soundsDict[Sounds.SoundClips.meteorImpact] = (AudioClip)Resources.Load("Sounds/iceburgalienexplode_v3");
		soundsDict[Sounds.SoundClips.icePlanetImpact] = (AudioClip)Resources.Load("Sounds/iceburgimpactonplanet_v3_volumedown-4");
		soundsDict[Sounds.SoundClips.iceExplode] = (AudioClip)Resources.Load("Sounds/iceburgimpactonplanet_v3");
		soundsDict[Sounds.SoundClips.icePop1] = (AudioClip)Resources.Load("Sounds/iceburgalienpop_v4_a");
		soundsDict[Sounds.SoundClips.icePop2] = (AudioClip)Resources.Load("Sounds/iceburgalienpop_v4_b");
		soundsDict[Sounds.SoundClips.icePop3] = (AudioClip)Resources.Load("Sounds/iceburgalienpop_v4_c");
		soundsDict[Sounds.SoundClips.icePop4] = (AudioClip)Resources.Load("Sounds/iceburgalienpop_v4_d");
		soundsDict[Sounds.SoundClips.icePop5] = (AudioClip)Resources.Load("Sounds/iceburgalienpop_v4_e");
		soundsDict[Sounds.SoundClips.ufoLaser] = (AudioClip)Resources.Load("Sounds/spaceshipdoingdamage_v1");
		soundsDict[Sounds.SoundClips.ufoCrack] = (AudioClip)Resources.Load("Sounds/spaceshipglasscrack_v2");
		soundsDict[Sounds.SoundClips.ufoExplode] = (AudioClip)Resources.Load("Sounds/alien_die");
		soundsDict[Sounds.SoundClips.heaterLoop] = (AudioClip)Resources.Load("Sounds/heaterweapon_louder 1");
		soundsDict[Sounds.SoundClips.gunLoop] = (AudioClip)Resources.Load("Sounds/gatlingunspin_v1");
		soundsDict[Sounds.SoundClips.gunBullet] = (AudioClip)Resources.Load("Sounds/gatlingun_cartoon_v4");
		soundsDict[Sounds.SoundClips.sawEnemyBite] = (AudioClip)Resources.Load("Sounds/fatalienbite_v9");
		soundsDict[Sounds.SoundClips.sawEnemyExplode] = (AudioClip)Resources.Load("Sounds/fatalienexplosion_v4_c");
		soundsDict[Sounds.SoundClips.BossRoar] = (AudioClip)Resources.Load("Sounds/bossangry_v1");
		soundsDict[Sounds.SoundClips.GameOver] = (AudioClip)Resources.Load("Sounds/game over_v3");
		soundsDict[Sounds.SoundClips.GameStart] = (AudioClip)Resources.Load("Sounds/game start_v1");
		soundsDict[Sounds.SoundClips.Trophy] = (AudioClip)Resources.Load("Sounds/rank trophy_v1");
		soundsDict[Sounds.SoundClips.WaveFinished] = (AudioClip)Resources.Load("Sounds/wave finished_v1");
		soundsDict[Sounds.SoundClips.PointsTally] = (AudioClip)Resources.Load("Sounds/point tally_10");
		soundsDict[Sounds.SoundClips.PlanetZoom] = (AudioClip)Resources.Load("Sounds/planetzoom_v5");
		soundsDict[Sounds.SoundClips.Unlock] = (AudioClip)Resources.Load("Sounds/unlock_v3");
		soundsDict[Sounds.SoundClips.MenuZoom] = (AudioClip)Resources.Load("Sounds/zoomin_v1");
		soundsDict[Sounds.SoundClips.Great] = (AudioClip)Resources.Load("Sounds/vo_great_01_REV");
		soundsDict[Sounds.SoundClips.Awesome] = (AudioClip)Resources.Load("Sounds/vo_awesome_01_down_REV");
		soundsDict[Sounds.SoundClips.Unstoppable] = (AudioClip)Resources.Load("Sounds/vo_unstoppable_01_down_REV");
		soundsDict[Sounds.SoundClips.Rampage] = (AudioClip)Resources.Load("Sounds/vo_rampage_02_down_REV");
		soundsDict[Sounds.SoundClips.bossStart1] = (AudioClip)Resources.Load("Sounds/boss start_01");
		soundsDict[Sounds.SoundClips.bossStart2] = (AudioClip)Resources.Load("Sounds/boss start_02");
		soundsDict[Sounds.SoundClips.bossEnd] = (AudioClip)Resources.Load("Sounds/boss end_01");
		soundsDict[Sounds.SoundClips.bossDamage] = (AudioClip)Resources.Load("Sounds/boss end_03");
		soundsDict[Sounds.SoundClips.bossImpact] = (AudioClip)Resources.Load("Sounds/meteorimpactplanet_v2");
		soundsDict[Sounds.SoundClips.musicMain] = (AudioClip)Resources.Load("Sounds/Mix2");
		soundsDict[Sounds.SoundClips.musicBoss] = (AudioClip)Resources.Load("Sounds/boss music idea_v1");
		soundsDict[Sounds.SoundClips.musicMenu] = (AudioClip)Resources.Load("Sounds/gameplay music_v2");
		soundsDict[Sounds.SoundClips.horse] = (AudioClip)Resources.Load("Sounds/horse");
		soundsDict[Sounds.SoundClips.laserSound] = (AudioClip)Resources.Load("Sounds/laserSound");

		// Loop sources get their clips here; gunSource takes the laserSound clip, not gunLoop.
		sawSource.clip = soundsDict[Sounds.SoundClips.sawSpin];
		heaterSource.clip = soundsDict[Sounds.SoundClips.heaterLoop];
		gunSource.clip = soundsDict[Sounds.SoundClips.laserSound];
		foreach(AudioSource source in gunBulletsSources)
		{
			source.clip = soundsDict[Sounds.SoundClips.gunBullet];
		}
	}

	/// <summary>
	/// Stops every sound source, and adds any bullet source that soundSources does not hold yet.
	/// </summary>
	public void ResetSounds()
	{
		foreach(AudioSource source in soundSources)
		{
			source.Stop();
		}
		
		// Later ResetSounds and SetVolumes calls also reach these bullet sources; the Contains
		// check keeps the list free of repeats.
		foreach(AudioSource source in gunBulletsSources)
		{
			if(!soundSources.Contains(source)) soundSources.Add(source);
		}
	}

	public void SetMusic(Sounds.SoundClips soundClip)
	{
		// Stop then Play restarts the track from its start, even when the same clip is set again.
		musicAudioSource.clip = soundsDict[soundClip];
		musicAudioSource.Stop();
		musicAudioSource.Play();
	}

	/// <summary>
	/// With true it applies musicOn to musicAudioSource only; with false it applies soundOn to
	/// every source in soundSources.
	/// </summary>
	public void SetVolumes(bool music)
	{
		if(music)
		{
			float vol = GameDirector.musicOn ? 1f : 0f;
			musicAudioSource.volume = vol;
			if(vol == 1)
			{
				musicAudioSource.volume = 1f;
			}
		}
		else
		{
			float vol = GameDirector.soundOn ? 1f : 0f;
			foreach(AudioSource source in soundSources)
			{
				source.volume = vol;
			}

			// When sound is on, the blanket 1 is then overridden per group: bullet sources 0.75,
			// gunSource 0.3 and the others 1. When sound is off, every source stays at 0.
			if(vol == 1)
			{
				foreach(AudioSource source in gunBulletsSources)
				{
					source.volume = 0.75f;
				}

				sawSource.volume = 1f;
				heaterSource.volume = 1f;
				gunSource.volume = 0.3f;
				foreach(AudioSource source in audioSources)
				{
					source.volume = 1f;
				}
			}
		}
	}

}
