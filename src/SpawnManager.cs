/*
 * Decides whether each of four enemy kinds may spawn, and raises the game's difficulty level as
 * kills grow. Init builds the lookup tables once, resets per-run state and starts CheckDifficulty.
 * CheckDifficulty maps kills to GameDirector.difficultyLevel and stores unlocks in PlayerPrefs.
 * SpawnCheck reads that level to pick a spawn interval per enemy. It refuses a spawn whose timer
 * falls near a countdown in damagTimes, which Update runs down each frame. spawnedEnemies holds
 * entries that RemoveEntry drops and CheckRampageEnemies tests for emptiness.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnManager : MonoBehaviour
{
	bool firstTimeInitialized;
	bool gotMedium;
	bool gotInsane;
	
	public static float[] rampageDifficutly = new float[]{0.9f, 0.9f, 0.8f, 0.7f, 0.6f, 0.5f, 0.45f, 0.4f, 0.3f, 0.2f};
	/// <summary>
	/// Rampage intervals for difficulty levels 0 to 9, one value per enemy index 0 to 3; SpawnCheck
	/// uses them in place of the normal tables whenever rampage is on.
	/// </summary>
	float[] rampageDifficutly_0 = new float[]{3f, 3f, 3f, 3.5f};
	float[] rampageDifficutly_1 = new float[]{2.7f, 3f, 2.8f, 3.5f};
	float[] rampageDifficutly_2 = new float[]{2.4f, 3f, 2.7f, 3.2f};
	float[] rampageDifficutly_3 = new float[]{2.1f, 2.6f, 2.5f, 2.9f};
	float[] rampageDifficutly_4 = new float[]{1.8f, 2.3f, 2.3f, 2.6f};
	float[] rampageDifficutly_5 = new float[]{1.5f, 1.8f, 2.2f, 2.2f};
	float[] rampageDifficutly_6 = new float[]{1.4f, 1.4f, 2f, 1.9f};
	float[] rampageDifficutly_7 = new float[]{1.3f, 1.2f, 1.9f, 1.8f};
	float[] rampageDifficutly_8 = new float[]{1.2f, 1f, 1.7f, 1.7f};
	float[] rampageDifficutly_9 = new float[]{0.6f, 0.7f, 1.6f, 1f};
	
	[HideInInspector]public List<float> enemyTimers = new List<float>();
	/// <summary>
	/// Normal intervals when four enemy kinds are unlocked, one array per difficulty level, indexed
	/// by enemy index.
	/// </summary>
	float[] enemyItervals_0 = new float[]{3.5f, 3.5f, 3.5f, 3.5f};
	float[] enemyItervals_1 = new float[]{3.5f, 3.5f, 3.5f, 3.5f};
	float[] enemyItervals_2 = new float[]{3.2f, 3.2f, 3.5f, 3.5f};
	float[] enemyItervals_3 = new float[]{3f, 3f, 3f, 3f};
	float[] enemyItervals_4 = new float[]{2.7f, 2.7f, 2.7f, 2.7f};
	float[] enemyItervals_5 = new float[]{2.4f, 2.4f, 2.4f, 2.4f};
	float[] enemyItervals_6 = new float[]{2f, 2f, 2f, 2.1f};
	float[] enemyItervals_7 = new float[]{1.5f, 1.5f, 1.5f, 1.9f};
	float[] enemyItervals_8 = new float[]{1.3f, 1.3f, 1.3f, 1.7f};
	float[] enemyItervals_9 = new float[]{1f, 1f, 1f, 1.4f};
	
	/// <summary>
	/// Intervals used when two enemy kinds are unlocked.
	/// </summary>
	float[] enemyItervals_0_2 = new float[]{3.5f, 3.5f, 3.5f, 3.5f};
	float[] enemyItervals_1_2 = new float[]{3.3f, 3.3f, 3.5f, 3.5f};
	float[] enemyItervals_2_2 = new float[]{2.9f, 2.9f, 3.5f, 3.5f};
	float[] enemyItervals_3_2 = new float[]{2.6f, 2.6f, 3.1f, 3.1f};
	float[] enemyItervals_4_2 = new float[]{2.4f, 2.4f, 2.9f, 3f};
	float[] enemyItervals_5_2 = new float[]{2.3f, 2.3f, 2.6f, 2.6f};
	float[] enemyItervals_6_2 = new float[]{1.9f, 1.9f, 2.3f, 2.3f};
	float[] enemyItervals_7_2 = new float[]{1.5f, 1.5f, 2.1f, 2.1f};
	float[] enemyItervals_8_2 = new float[]{1.2f, 1.2f, 2f, 2f};
	float[] enemyItervals_9_2 = new float[]{0.9f, 0.9f, 1.8f, 1.8f};
	
	/// <summary>
	/// Intervals used when three enemy kinds are unlocked.
	/// </summary>
	float[] enemyItervals_0_3 = new float[]{3.5f, 3.5f, 3.5f, 3.5f};
	float[] enemyItervals_1_3 = new float[]{3.5f, 3.5f, 3.5f, 3.5f};
	float[] enemyItervals_2_3 = new float[]{3.2f, 3.2f, 3.5f, 3.5f};
	float[] enemyItervals_3_3 = new float[]{3f, 3f, 3f, 3f};
	float[] enemyItervals_4_3 = new float[]{2.7f, 2.7f, 2.7f, 2.7f};
	float[] enemyItervals_5_3 = new float[]{2.4f, 2.4f, 2.4f, 2.4f};
	float[] enemyItervals_6_3 = new float[]{2f, 2f, 2f, 2.8f};
	float[] enemyItervals_7_3 = new float[]{1.5f, 1.5f, 1.5f, 2.1f};
	float[] enemyItervals_8_3 = new float[]{1.3f, 1.3f, 1.3f, 2f};
	float[] enemyItervals_9_3 = new float[]{1f, 1f, 1f, 1.8f};
	
	/// <summary>
	/// Keyed by difficulty level 0 to 9; a level with no key makes SpawnCheck's lookup throw
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<int, float[]> enemyIntervalsDifficulty = new Dictionary<int, float[]>();
	Dictionary<int, float[]> enemyIntervalsDifficulty2 = new Dictionary<int, float[]>();
	Dictionary<int, float[]> enemyIntervalsDifficulty3 = new Dictionary<int, float[]>();
	
	Dictionary<int, float[]> rampageDifficulties = new Dictionary<int, float[]>();
	/// <summary>
	/// Kills added before the level lookup, indexed by GameDirector.difficultySettings, so that
	/// value must stay in 0..2.
	/// </summary>
	int[] difficultyKillsOffset = new int[]{0, 100, 500};
	
	/// <summary>
	/// Countdown in seconds per entry id; Update subtracts frame time and drops an entry once it
	/// reaches zero.
	/// </summary>
	public Dictionary<int, float> damagTimes = new Dictionary<int, float>();
	
	public void Init()
	{
		// Dictionary.Add throws on a duplicate key, so the tables and enemy timers are registered
		// only on the first call; later calls keep the timer values read then.
		if(!firstTimeInitialized)
		{
			enemyIntervalsDifficulty.Add(0, enemyItervals_0);
			enemyIntervalsDifficulty.Add(1, enemyItervals_1);
			enemyIntervalsDifficulty.Add(2, enemyItervals_2);
			enemyIntervalsDifficulty.Add(3, enemyItervals_3);
			enemyIntervalsDifficulty.Add(4, enemyItervals_4);
			enemyIntervalsDifficulty.Add(5, enemyItervals_5);
			enemyIntervalsDifficulty.Add(6, enemyItervals_6);
			enemyIntervalsDifficulty.Add(7, enemyItervals_7);
			enemyIntervalsDifficulty.Add(8, enemyItervals_8);
			enemyIntervalsDifficulty.Add(9, enemyItervals_9);
			
			enemyIntervalsDifficulty2.Add(0, enemyItervals_0_2);
			enemyIntervalsDifficulty2.Add(1, enemyItervals_1_2);
			enemyIntervalsDifficulty2.Add(2, enemyItervals_2_2);
			enemyIntervalsDifficulty2.Add(3, enemyItervals_3_2);
			enemyIntervalsDifficulty2.Add(4, enemyItervals_4_2);
			enemyIntervalsDifficulty2.Add(5, enemyItervals_5_2);
			enemyIntervalsDifficulty2.Add(6, enemyItervals_6_2);
			enemyIntervalsDifficulty2.Add(7, enemyItervals_7_2);
			enemyIntervalsDifficulty2.Add(8, enemyItervals_8_2);
			enemyIntervalsDifficulty2.Add(9, enemyItervals_9_2);
			
			enemyIntervalsDifficulty3.Add(0, enemyItervals_0_3);
			enemyIntervalsDifficulty3.Add(1, enemyItervals_1_3);
			enemyIntervalsDifficulty3.Add(2, enemyItervals_2_3);
			enemyIntervalsDifficulty3.Add(3, enemyItervals_3_3);
			enemyIntervalsDifficulty3.Add(4, enemyItervals_4_3);
			enemyIntervalsDifficulty3.Add(5, enemyItervals_5_3);
			enemyIntervalsDifficulty3.Add(6, enemyItervals_6_3);
			enemyIntervalsDifficulty3.Add(7, enemyItervals_7_3);
			enemyIntervalsDifficulty3.Add(8, enemyItervals_8_3);
			enemyIntervalsDifficulty3.Add(9, enemyItervals_9_3);
			
			rampageDifficulties.Add(0, rampageDifficutly_0);
			rampageDifficulties.Add(1, rampageDifficutly_1);
			rampageDifficulties.Add(2, rampageDifficutly_2);
			rampageDifficulties.Add(3, rampageDifficutly_3);
			rampageDifficulties.Add(4, rampageDifficutly_4);
			rampageDifficulties.Add(5, rampageDifficutly_5);
			rampageDifficulties.Add(6, rampageDifficutly_6);
			rampageDifficulties.Add(7, rampageDifficutly_7);
			rampageDifficulties.Add(8, rampageDifficutly_8);
			rampageDifficulties.Add(9, rampageDifficutly_9);
			
			enemyTimers.Add(GameDirector.GetMeteorTimer());
			enemyTimers.Add(GameDirector.GetUfoTimer());
			enemyTimers.Add(GameDirector.GetSawTimer());
			enemyTimers.Add(GameDirector.GetCometTimer());
			
			firstTimeInitialized = true;
		}
		
		damagTimes.Clear();
		spawnedEnemies.Clear();
		
		gotMedium = false;
		gotInsane = false;
		// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install starts with both
		// flags false.
		if(PlayerPrefs.GetInt("DifficultyMedium") == 1)
		{
			gotMedium = true;
		}
		if(PlayerPrefs.GetInt("DifficultyInsane") == 1)
		{
			gotInsane = true;
		}

		// Runs at once, then every 0.2 seconds, so a level change reaches SpawnCheck within that
		// delay.
		InvokeRepeating("CheckDifficulty", 0, 0.2f);
	}
	
	void Update()
	{
		if(damagTimes.Count > 0)
		{
			// Keys are copied first because removing entries while enumerating the dictionary
			// itself would throw.
			List<int> keys = new List<int>(damagTimes.Keys);
			foreach(int key in keys)
			{
				damagTimes[key] -= Time.deltaTime;
				if(damagTimes[key] <= 0)
				{
					damagTimes.Remove(key);
				}
			}
		}
	}
	
	void CheckDifficulty()
	{
		CheckDifUnlocks();
		
		int kills = 0;
		// Example: difficultySettings 1 with 20 kills gives 100 + 20 = 120 kills for the lookup;
		// in the tutorial the offset is dropped and 20 is used.
		int killsOffset = difficultyKillsOffset[GameDirector.difficultySettings];
		
		if(GameDirector.isTutorial)
		{
			killsOffset = 0;
		}
		
		kills = killsOffset + GameDirector.kills;
		
		if(GameDirector.difficultySettings > 0)
		{
			GameDirector.isIntroPart = false;
		}
		
		// Threshold i covers kills from levelsToChangeDifficulty[i] up to, but not including, the
		// next threshold; the first matching band sets the level and returns. The last threshold
		// has no upper bound, so any count at or above it gives the last index. Below the first
		// threshold the level is left unchanged.
		for(int i = 0; i < GameDirector.levelsToChangeDifficulty.Length; i++)
		{
			if(i < GameDirector.levelsToChangeDifficulty.Length - 1)
			{
				if(kills >= GameDirector.levelsToChangeDifficulty[i] && kills < GameDirector.levelsToChangeDifficulty[i+1])
				{
					GameDirector.difficultyLevel = i;
					GameDirector.difficultyLevelStored = i;
					if(GameDirector.difficultyLevel >= 3)
					{
						GameDirector.isIntroPart = false;
					}
					return;
				}
			}
			else
			{
				if(kills >= GameDirector.levelsToChangeDifficulty[i])
				{
					GameDirector.difficultyLevel = i;
					GameDirector.difficultyLevelStored = i;
				}
			}
		}
	}
	
	/// <summary>
	/// Level 5 unlocks medium and level 9 unlocks insane, each written to PlayerPrefs once; the
	/// flags loaded in Init skip the write when the unlock is already stored.
	/// </summary>
	void CheckDifUnlocks()
	{
		if(!gotMedium)
		{
			if(GameDirector.difficultyLevel >= 5)
			{
				GameDirector.unlockedMedium = true;
				PlayerPrefs.SetInt("DifficultyMedium", 1);
				gotMedium = true;
			}
		}
		if(!gotInsane)
		{
			if(GameDirector.difficultyLevel >= 9)
			{
				GameDirector.unlockedInsane = true;
				PlayerPrefs.SetInt("DifficultyInsane", 1);
				gotInsane = true;
			}
		}
	}
	
	/// <summary>
	/// Dictionary.Remove returns false on a missing key, so an absent id changes nothing.
	/// </summary>
	public void RemoveEntry(int index)
	{
		damagTimes.Remove(index);
		spawnedEnemies.Remove(index);
	}
	
	public void RemoveEntrySpawned(int index)
	{
		spawnedEnemies.Remove(index);
	}
	
	public Dictionary<int, RampageEnemy> spawnedEnemies = new Dictionary<int, RampageEnemy>();	

	/// <summary>
	/// unlockedEnemies 4, 3 or 2 picks the interval table and the difficulty level picks the row;
	/// any other count only logs and leaves interval 0. Rampage replaces the interval in every
	/// case. A spawn is refused if the enemy's timer lies within half an interval of any damagTimes
	/// value: with interval 3.5, a value of 1 blocks timers from -0.75 to 2.75, so a timer of 2 is
	/// refused.
	/// </summary>
	public bool SpawnCheck(int enemyIndex, bool rampageOn, int unlockedEnemies)
	{
		float interval = 0;
		
		if(unlockedEnemies == 4)
		{
			interval = enemyIntervalsDifficulty[GameDirector.difficultyLevel][enemyIndex];
		}
		else if(unlockedEnemies == 3)
		{
			interval = enemyIntervalsDifficulty3[GameDirector.difficultyLevel][enemyIndex];
		}
		else if(unlockedEnemies == 2)
		{
			interval = enemyIntervalsDifficulty2[GameDirector.difficultyLevel][enemyIndex];
		}
		else
		{
			print("Intervals Difficulty Error");
		}
		
		// Values read once in Init from GetMeteorTimer, GetUfoTimer, GetSawTimer and
		// GetCometTimer, so enemyIndex 0..3 follows that order.
		float timer = enemyTimers[enemyIndex];
		bool spawnPossible = true;
		
		if(rampageOn)
		{
			interval = rampageDifficulties[GameDirector.difficultyLevel][enemyIndex];
		}	
		
		foreach(KeyValuePair<int, float> item in damagTimes)
		{
			if(timer <= item.Value + interval / 2 && timer >= item.Value - interval / 2)
			{
				spawnPossible = false;
			}
		}
		return spawnPossible;
	}
	
	//Rampage mode stuff
	public bool CheckRampageEnemies()
	{
		// True only when spawnedEnemies is empty.
		if(spawnedEnemies.Count == 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
