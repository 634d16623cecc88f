/*
 * Pairs a UILabel slot with a powerup index.
 */
using UnityEngine;

internal class PowerupSlotFwd
{
	public UILabel puSlot;
	public int powerupIndex;
}
