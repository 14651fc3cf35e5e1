using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene loading with fade; later requests are ignored while one is running.
/// </summary>
public class MenuNavigation : Singleton<MenuNavigation>
{
	bool isLoading;
	
	public float lookFillTime = 1.0f;

	public float minLookAtDot = 1.0f;
	
	// Loads scene transition and then other scene
	public void LoadScene (string sceneName)
	{
		if (!isLoading)
		{
			isLoading = true;
			StartCoroutine (LoadCoroutine (sceneName));
		}
	}

	IEnumerator LoadCoroutine (string sceneName)
	{
		float fadeTime = 1.0f;

		//Fade to black
		Singleton<GameController>.Instance.blackFader.FadeToBlack( true, fadeTime );

		//Wait till we are fully black on screen
		yield return new WaitForSeconds (fadeTime + 0.1f);
		Singleton<GameController>.Instance.blackFader.EnableLoadText (Color.white);

		//Wait a frame to show we are loading
		yield return 0;

		// Cleared before the load starts, so the flag is false again by the time the new scene
		// runs.
		isLoading = false;
		SceneManager.LoadScene (sceneName);
	}

	public bool HasStartedLoading()
	{
		return isLoading;
	}
}
