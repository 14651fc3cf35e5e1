/*
 * Forwards two save actions to SaveManager: unlocking every level and clearing the save data.
 */
using UnityEngine;

public class Cheats : MonoBehaviour 
{
	public void UnlockLevels()
	{
		Singleton<SaveManager>.Instance.UnlockAllLevels();
	}
	
	public void EraseSave()
	{
		Singleton<SaveManager>.Instance.ClearSaveData();
	}
}
