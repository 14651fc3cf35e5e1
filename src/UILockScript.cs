using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports an item as unlocked when the save data's CheckIfLevelsFinished accepts the listed level
/// names. Without save data, the item counts as locked.
/// </summary>
public class UILockScript : MonoBehaviour 
{
	public List<string> LevelFinsihedToUnlock = new List<string>();

	public bool CheckIfItemIsUnlocked()
	{
		// This explicit cast throws if SaveData is not a BatmanSaveData.
		BatmanSaveData MySaveData = (BatmanSaveData)Singleton<SaveManager>.Instance.SaveData;

		if (MySaveData != null) {
			return MySaveData.CheckIfLevelsFinished (LevelFinsihedToUnlock);
		} else {
			return false;
		}
	}
}
