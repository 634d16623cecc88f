/*
 * Static cache of upgrade levels stored in PlayerPrefs, keyed by DataType names. Init loads the
 * five level fields. SaveData writes to PlayerPrefs and, for those five types, also updates the
 * matching field. The arrays hold per-level stats indexed by level.
 */
using UnityEngine;

public static class DataManager 
{
	public enum DataType
	{
		gatlingLvl,
		castleLvl,
		sawLvl,
		heaterLvl,
		healthLvl,
		coins,
		sawTutorial,
		heaterTutorial,
		firstTimeScoreScene
	}

	/// <summary>
	/// These defaults hold only until Init; PlayerPrefs.GetInt returns 0 for a missing key, so a
	/// fresh save loads level 0.
	/// </summary>
	public static int gatlingLvl = 1;
	public static int castleLvl = 1;
	public static int sawLvl = 0;
	public static int heaterLvl = 0;
	public static int healthLvl = 0;
	public static int coins = 0;

	/// <summary>
	/// Each table has six entries for levels 0..5; e.g. castleSizes[4] is 4.
	/// </summary>
	public static int[] projectileDmg = new int[]{4, 4, 10, 10, 10, 10};
	public static float[] sawDmg = new float[]{20, 20, 34, 34, 34, 34};
	public static float[] cometDmgPerSec = new float[]{24, 24, 36, 36, 36, 36};
	public static float[] castleSizes = new float[]{2.7f, 2.7f, 4, 4, 4, 4};

	public static void Init ()
	{
		gatlingLvl = GetData (DataType.gatlingLvl);
		castleLvl = GetData (DataType.castleLvl);
		sawLvl = GetData (DataType.sawLvl);
		heaterLvl = GetData (DataType.heaterLvl);
		healthLvl = GetData (DataType.healthLvl);
	}

	public static int GetData (DataType myData)
	{
		// The key is the enum member's name, e.g. "castleLvl".
		return PlayerPrefs.GetInt (myData.ToString ());
	}

	public static string GetDataString (DataType myData)
	{
		return PlayerPrefs.GetString (myData.ToString ());
	}

	public static void SaveData (DataType myData, int myValue)
	{
		PlayerPrefs.SetInt (myData.ToString (), myValue);
		if (myData == DataType.gatlingLvl)
			gatlingLvl = myValue;
		if (myData == DataType.castleLvl)
			castleLvl = myValue;
		if (myData == DataType.sawLvl)
			sawLvl = myValue;
		if (myData == DataType.heaterLvl)
			heaterLvl = myValue;
		if (myData == DataType.healthLvl)
			healthLvl = myValue;
	}

	/// <summary>
	/// The string overload only writes PlayerPrefs and changes no static field.
	/// </summary>
	public static void SaveData (DataType myData, string myValue)
	{
		PlayerPrefs.SetString (myData.ToString (), myValue);
	}
}
