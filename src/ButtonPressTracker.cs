/*
 * A tracker that listens to InputEvents button input. InitializeEventTracker attaches one shared
 * handler to each button whose flag is on, and the first press detaches it from all six buttons
 * before marking the event. Later presses are then not heard.
 */
using UnityEngine;

/// <summary>
/// ButtonPressed sets the event as happened on a press of any button a Monitor flag names.
/// </summary>
public class ButtonPressTracker : GameEventTracker
{
	public bool MonitorDPadUp = false;
	public bool MonitorDPadDown = false;
	public bool MonitorDPadLeft = false;
	public bool MonitorDPadRight = false;
	public bool MonitorAButton = false;
	public bool MonitorTriggerButton = false;

	/// <summary>
	/// The flags are read only here, so changing one afterwards has no effect until this runs
	/// again.
	/// </summary>
	public override void InitializeEventTracker()
	{
		if (MonitorDPadUp)
		{
			InputEvents.SuscribeButtonInput(true, Buttons.B_DPadUp, true, ButtonPressed);
		}
		if (MonitorDPadDown)
		{
			InputEvents.SuscribeButtonInput(true, Buttons.B_DPadDown, true, ButtonPressed);
		}
		if (MonitorDPadLeft)
		{
			InputEvents.SuscribeButtonInput(true, Buttons.B_DPadLeft, true, ButtonPressed);
		}
		if (MonitorDPadRight)
		{
			InputEvents.SuscribeButtonInput(true, Buttons.B_DPadRight, true, ButtonPressed);
		}
		if (MonitorAButton)
		{
			InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, true, ButtonPressed);
		}
		if (MonitorTriggerButton)
		{
			InputEvents.SuscribeButtonInput(true, Buttons.B_Secondary, true, ButtonPressed);
		}
	}

	void UnsubscribeDelegates()
	{
		// Detaches from every button whatever the flags say, so a button flagged at initialization
		// but unflagged later is still released.
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadUp, true, ButtonPressed);
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadDown, true, ButtonPressed);
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadLeft, true, ButtonPressed);
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadRight, true, ButtonPressed);
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, true, ButtonPressed);
		InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, true, ButtonPressed);
	}

	void ButtonPressed()
	{
		// Detaching before setting the flag stops further presses from reaching this handler, and
		// nothing in this class clears EventHappened again.
		UnsubscribeDelegates();
		EventHappened = true;
	}
}
