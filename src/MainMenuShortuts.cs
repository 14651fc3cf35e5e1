using UnityEngine;

//This is used in the main menu and for a hotkey for jumping to a specific map
//The menu itself will disable when the given level name is loaded
[System.Serializable]
internal struct MainMenuShortuts
{
	/// <summary>
	/// Must match the level name used when loading.
	/// </summary>
	public string LevelName;			//The name of the level to load
	public GameObject MenuToEnable;		//Menu to enable when the level is loaded.
}
