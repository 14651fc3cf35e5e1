/*
 * Pause menu that resumes on the home button while enabled and offers restart and abort, both
 * routed through BatmanStateManager and both hiding this menu.
 */
using UnityEngine;

public class PauseMenu : InGameMenu 
{
	public override void OnEnable()
	{
		base.OnEnable ();
		InputEvents.SuscribeButtonInput (false, Buttons.B_Home, true, OnMissionResume);
	}

	public override void OnDisable()
	{
		base.OnDisable ();
		InputEvents.UnSuscribeButtonInput (false, Buttons.B_Home, true, OnMissionResume);
	}

	public void OnMissionResume()
	{
		// Resume reuses the manager's home-button handler rather than hiding this menu itself.
		Singleton<BatmanStateManager>.Instance.OnHomeButtonPressed ();
	}

	public void OnMissionRestart()
	{
		Singleton<BatmanStateManager>.Instance.RestartLevel ();
		gameObject.SetActive (false);
	}

	public void OnMissionAbort()
	{
		Singleton<BatmanStateManager>.Instance.LoadMainMenu ();
		gameObject.SetActive (false);
	}


}
