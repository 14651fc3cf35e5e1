/*
 * Serializable record pairing a level name with an upgrade kind and amount.
 */
using UnityEngine;

[System.Serializable]
public struct UnlockTableEntry
{
	public string LevelName;
	public UpgradeType LevelUpgrade;
	public int UpgradeAmount;
};
