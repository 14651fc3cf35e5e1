/*
 * Main menu scene controller. It starts black and fades in when MultiSceneLoader reports the level
 * has started. It reacts to the controller's disconnect, low-battery and magnetometer-saturation
 * events by showing the matching menu and moving the game camera to the menu camera, and
 * ShowMainMenu returns to the main view. ChangeCamera points the FollowDummy at the new camera and
 * yaws the camera rig so the player faces that camera's direction. Saturation leads to a wait and
 * then a calibration scene load, and OnDestroy removes the controller handlers if ToyBLE still
 * exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

class MainMenu : MonoBehaviour 
{
	[SerializeField]
	GameObject MainMenuCamera;

	public void LoadScene( string InLevel)
	{
		Singleton<MenuNavigation>.Instance.LoadScene (InLevel);
	}

	// Use this for initialization
	void Start () 
	{
		// Only StartCurrentLevel fades back in, and it runs through the MultiSceneLoader callback.
		Singleton<GameController>.Instance.blackFader.SetBlack (true);

		if( MultiSceneLoader.DoesExist() )
		{
			MultiSceneLoader.Instance.SuscribeToOnLevelStarted (StartCurrentLevel);
		}

		Singleton<ToyBLE>.Instance.OnControllerDisconnected			+= ShowDisconnectMenu;
		Singleton<ToyBLE>.Instance.OnControllerBatteryIsDying		+= ShowBatteryMenu;
		Singleton<ToyBLE>.Instance.OnMagnetometerSaturated			+= ShowCalibrationMenu;
	}

	//Called when MultiSceneLoader is done loading each level
	public void StartCurrentLevel()
	{
		//Fade Game In
		Singleton<GameController>.Instance.blackFader.FadeToBlack( false, 1 );
		Singleton<GameController>.Instance.blackFader.DisableLoadText();
	}

	void ChangeCamera (GameObject NewCamera) 
	{
		FollowDummy myCamScript = Singleton<GameController>.Instance.gameCameraTransform.gameObject.GetComponent<FollowDummy>();

		myCamScript.dummy = NewCamera.transform;

		Quaternion myRotation;
		myRotation = new Quaternion();
		// Rig yaw is the target camera's yaw minus the head's local yaw, so after the head's own
		// rotation the player faces the target direction. For example, a target at 90 and a head
		// at 30 give a rig yaw of 60. Pitch and roll are dropped.
		myRotation.eulerAngles = new Vector3(0, 
			NewCamera.transform.rotation.eulerAngles.y - Singleton<GameController>.Instance.HeadTransform().localRotation.eulerAngles.y,
			0);

		Singleton<GameController>.Instance.gameCameraTransform.rotation = myRotation;
		Singleton<GameController>.Instance.gameCameraTransform.position = NewCamera.transform.position;
	}

	void ShowCalibrationMenu()
	{
		// Removed first so repeated saturation reports do not start more coroutines. Nothing in
		// this class subscribes it again.
		Singleton<ToyBLE>.Instance.OnMagnetometerSaturated -= ShowCalibrationMenu;

		Singleton<GameController> .Instance.HideAllMenus(false);
		Singleton<GameController> .Instance.ShowMenu (MenuType.Recalibrate);		
		ChangeCamera (Singleton< GameController >.Instance.GetMenuCamera ());

		//Wait five seconds then load the level which contains the magnetometer calibration menu
		StartCoroutine( WaitThenLoadControllerCalibrationMenu(5.0f) );
	}

	bool CanSwitchToCalibrationMenu(float WaitUntilTime)
	{
		// Both the deadline and a live connection are required, so while disconnected the
		// coroutine keeps waiting past the five seconds.
		bool bAllowSwitch = Time.realtimeSinceStartup > WaitUntilTime;
		//Only allow us to switch to the menu if we are connected
		bAllowSwitch = bAllowSwitch && Singleton<ToyBLE>.Instance.isDeviceConnected;
		return bAllowSwitch;
	}

	IEnumerator WaitThenLoadControllerCalibrationMenu(float WaitForSeconds)
	{
		// realtimeSinceStartup is used, so the wait ignores Time.timeScale.
		float WaitUntil = Time.realtimeSinceStartup + WaitForSeconds;

		while (!CanSwitchToCalibrationMenu (WaitUntil))
		{
			yield return null;
		}
		Singleton<GameController> .Instance.HideAllMenus(true);
		Singleton<GameController>.Instance.RawLoadScene ("3DCalibration");
	}

	void ShowDisconnectMenu()
	{
		// Once the controller can be calibrated again, the menu returns. Removed first so repeated
		// disconnects leave one handler, which OnDestroy removes.
		Singleton<ToyBLE>.Instance.OnControllerCanBeCalibrated -= ShowMainMenu;
		Singleton<ToyBLE>.Instance.OnControllerCanBeCalibrated += ShowMainMenu;

		Singleton<GameController> .Instance.HideAllMenus(false);
		Singleton<GameController> .Instance.ShowMenu (MenuType.Disconnect);
		ChangeCamera (Singleton< GameController >.Instance.GetMenuCamera ());		
	}

	public void ShowCredits()
	{
		Singleton<GameController> .Instance.HideAllMenus(false);
		Singleton<GameController> .Instance.ShowMenu (MenuType.Credits);
		ChangeCamera (Singleton< GameController >.Instance.GetMenuCamera ());
	}

	void ShowBatteryMenu()
	{
		Singleton<GameController> .Instance.HideAllMenus(false);
		Singleton<GameController> .Instance.ShowMenu (MenuType.Battery);
		ChangeCamera (Singleton< GameController >.Instance.GetMenuCamera ());
	}

	public void ShowMainMenu()
	{
		Singleton<GameController> .Instance.HideAllMenus(true);
		ChangeCamera (MainMenuCamera);
	}

	void OnDestroy()
	{
		// Handlers are removed only when the ToyBLE singleton still exists.
		if (Singleton<ToyBLE>.DoesExist ()) 
		{
			Singleton<ToyBLE>.Instance.OnControllerCanBeCalibrated -= ShowMainMenu;
			Singleton<ToyBLE>.Instance.OnControllerDisconnected -= ShowDisconnectMenu;
			Singleton<ToyBLE>.Instance.OnMagnetometerSaturated -= ShowCalibrationMenu;
			Singleton<ToyBLE>.Instance.OnControllerBatteryIsDying -= ShowBatteryMenu;
		}
	}
}
