using UnityEngine;

/// <summary>
/// Forwards primary and secondary button presses to UnityEvents assigned in the inspector while the
/// screen is enabled. Subscriptions are added in OnEnable and removed in OnDisable, so a disabled
/// screen gets no input.
/// </summary>
public class MenuScreen : MonoBehaviour 
{
	[SerializeField]
	UnityEngine.Events.UnityEvent OnPrimaryInputPressedEvent;
	[SerializeField]
	UnityEngine.Events.UnityEvent OnSecondaryInputPressedEvent;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}


	void OnEnable() 
	{
		InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, true, PrimaryButtonPressed);
		InputEvents.SuscribeButtonInput(true, Buttons.B_Secondary, true, SecondaryButtonPressed);
	}

	void OnDisable() 
	{
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, true, PrimaryButtonPressed);
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, true, SecondaryButtonPressed);
	}

	void PrimaryButtonPressed()
	{
		// The null check only guards an unassigned event field.
		if (OnPrimaryInputPressedEvent != null) {
			OnPrimaryInputPressedEvent.Invoke ();
		}
	}

	void SecondaryButtonPressed()
	{
		if (OnSecondaryInputPressedEvent != null) {
			OnSecondaryInputPressedEvent.Invoke ();
		}
	}
}
