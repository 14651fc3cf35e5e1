/*
 * On Start, sets the main menu buttons from the save state. If the last level matches a shortcut
 * entry, it hides this screen and enables that shortcut's menu instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainMenuScreen : MenuScreen
{

	[SerializeField]
	List<MainMenuShortuts> MenuShortcuts;
	[SerializeField]
	GameObject ContinueButton;
	[SerializeField]
	GameObject UnlockLevels;
	[SerializeField]
	GameObject EraseSave;
	[SerializeField]
	GameObject NewGameClean;
	[SerializeField]
	GameObject NewGameOverwrite;

	void Start()
	{
		//Check if we have started the game here
		bool bGameStarted = Singleton<PeristantManager>.Instance.HasGameStarted ();
		// Continue is hidden when no game has started. The two new-game buttons are exclusive:
		// overwrite when a game has started, clean otherwise.
		if( !bGameStarted )
		{
			ContinueButton.gameObject.SetActive (false);
		}

		NewGameOverwrite.SetActive (bGameStarted);
		NewGameClean.SetActive (!bGameStarted);

		UnlockLevels.SetActive (false);
		EraseSave.SetActive (false);

		//If a menu exists let's wrap things up here
		DetermineMenuToUse ();
	}

	void DetermineMenuToUse()
	{
		string LastMenuName = Singleton<GameController>.Instance.GetLastLevelString ();

		// FindIndex returns the first match or -1; with no match this screen stays active.
		int FoundIndex = MenuShortcuts.FindIndex(Shortcut => Shortcut.LevelName == LastMenuName);

		if( FoundIndex != -1 )
		{
			gameObject.SetActive (false);
			MenuShortcuts[FoundIndex].MenuToEnable.SetActive (true);
		}
	}
}
