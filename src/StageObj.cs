/*
 * Plain data holder for stage wave, enemy, rampage and kill counts.
 */
using UnityEngine;

internal class StageObj
{
	public int currentStageWave;
	public int waves;
	public int[] waveEnemies;
	public int[] rampages;
	public int stageKills;
	public int totalEnemies;
	public int startStageKills;
}
