/*
 * Persistent holder of the master audio listener and of objects used only when previewing Core. On
 * Start, if a CoreLoader exists, it asks it to disable extra cameras and audio listeners.
 */
using UnityEngine;

public class CoreManager : Singleton<CoreManager>
{
	public AudioListener masterAudioListener;

	[Tooltip("This array can be used to place anything that we want to use when previewing Core for basic functionality, but will get destroyed out on regular load scenarios.")]
	public GameObject[] CoreTestElements;

	private void Awake()
	{
		MakePersistent();
	}

	private void Start()
	{
		if (Singleton<CoreLoader>.DoesExist())
		{
			Singleton<CoreLoader>.Instance.DisableExtraCameras();
			Singleton<CoreLoader>.Instance.DisableExtraListeners();
		}
	}

	public void RemoveCoreTestElements()
	{
		for (int i = 0; i < CoreTestElements.Length; i++)
		{
			Destroy( CoreTestElements[i] );
		}
	}

}
