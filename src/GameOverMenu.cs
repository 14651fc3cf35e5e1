/*
 * Game-over actions that restart the level or load the main menu through BatmanStateManager, then
 * hide this menu.
 */
using UnityEngine;

public class GameOverMenu : InGameMenu 
{
	public void RetryMission()
	{
		Singleton<BatmanStateManager>.Instance.RestartLevel ();
		gameObject.SetActive (false);
	}

	public void ReturnToMainMenu()
	{
		Singleton<BatmanStateManager>.Instance.LoadMainMenu ();
		gameObject.SetActive (false);
	}

}
