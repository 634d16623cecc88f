/*
 * Holds the SoundClips enum that names the clips passed to calls such as GameDirector.PlaySound.
 */
using UnityEngine;

public class Sounds : MonoBehaviour 
{
	public enum SoundClips
	{
		/// <summary>
		/// Null is first, so it has value 0 and is the default; inserting entries shifts the values
		/// of those after.
		/// </summary>
		Null,
		sawSpin,
		sawEnd,
		bounceCastle,
		ufoExplode,
		ufoCrack,
		ufoLaser,
		gunLoop,
		gunBullet,
		gunEnd,
		heaterLoop,
		sawEnemyBite, 
		sawEnemyExplode, 
		icePlanetImpact, 
		iceExplode, 
		icePop1, 
		icePop2, 
		icePop3, 
		icePop4, 
		icePop5,
		BossRoar,
		GameOver,
		GameStart,
		Trophy,
		WaveFinished,
		PointsTally,
		PlanetZoom,
		Unlock,
		MenuZoom,
		Great,
		Awesome,
		Unstoppable,
		Rampage,
		bossStart1,
		bossStart2,
		bossEnd,
		bossDamage,
		bossImpact,
		musicMain,
		musicBoss,
		musicMenu,
		meteorImpact,
		horse,
		laserSound

	};
}
