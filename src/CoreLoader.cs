using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class CoreLoader : Singleton<CoreLoader>
{
	public const string coreSceneLocation = "_Scenes/Core";

	private bool CoreIsLoaded = false;

	/// <summary>
	/// Gets if core is loaded.
	/// </summary>
	/// <returns><c>true</c>, if core is loaded, <c>false</c> otherwise.</returns>
	public bool GetCoreIsLoaded(){
		return this.CoreIsLoaded;
	}

	private void Awake(){
		// A duplicate loader stops here and does no further setup.
		if (!MakePersistent ()) {
			return;
		}

		// Force all platforms to run in landscape
		ForceScreenOrientation ();

		// Check existence if coreManager, which would indicate scene was loaded by the SDK and should not load itself into Core
		CoreManager coreManager = FindObjectOfType<CoreManager> ();
		// Without a CoreManager, Core is added additively and test elements are stripped once it
		// is up.
		if (!coreManager) {
			SceneManager.sceneLoaded += OnSceneLoaded;
			SceneManager.LoadScene( coreSceneLocation, LoadSceneMode.Additive );
			StartCoroutine( RemoveCoreTestElements() );
		}
	}

	private void OnSceneLoaded (Scene scene, LoadSceneMode mode){
		// If the Core scene has loaded, we need to execute certain tasks that need assets in Core
		// A scene's name has no folder, unlike the location it was loaded by.
		if (scene.name == System.IO.Path.GetFileName (coreSceneLocation)) {
			this.CoreIsLoaded = true;
			SceneManager.sceneLoaded -= OnSceneLoaded;
		}
	}

	//	forcing all apps to be landscape
	private void ForceScreenOrientation()
	{
		// Auto-rotation is limited to the two landscape orientations.
		Screen.orientation = ScreenOrientation.AutoRotation;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
	}

	//	relatively easy function to do while Core is loading a new level
	public void DisableExtraCameras()
	{
		Camera[] cameraArray = GameObject.FindObjectsOfType<Camera>();

		for (int i = 0; i < cameraArray.Length; i++)
		{
			// Keeps VR and UICamera-tagged cameras; every other camera is disabled.
			if( !Singleton<GameController>.Instance.IsVRCamera( cameraArray[i] ) && !cameraArray[i].gameObject.CompareTag( "UICamera" ) )
			{
				cameraArray[i].enabled = false;
			}
		}
	}

	public void DisableExtraListeners()
	{
		StartCoroutine( DisableExtraListenersCoroutine() );
	}

	IEnumerator DisableExtraListenersCoroutine()
	{
		//wait until we're in after CoreManager has Awaked
		while( !Singleton<CoreManager>.DoesExist() )
		{
			yield return null;
		}
		
		AudioListener[] audioListeners = FindObjectsOfType<AudioListener>();

		for(int i = 0; i < audioListeners.Length; i++)
		{
			if (audioListeners[i] != CoreManager.Instance.masterAudioListener)
			{
				Destroy(audioListeners[i]);
			}
		}
	}

	IEnumerator RemoveCoreTestElements()
	{
		while( !Singleton<CoreManager>.DoesExist() )
		{
			yield return null;
		}

		CoreManager.Instance.RemoveCoreTestElements();
	}



}
