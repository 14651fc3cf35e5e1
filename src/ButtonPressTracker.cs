using UnityEngine;

/// <summary>
/// ButtonPressed sets the event as happened; none of the Monitor flags subscribes it to anything.
/// </summary>
public class ButtonPressTracker : GameEventTracker
{
	public bool MonitorDPadUp = false;
	public bool MonitorDPadDown = false;
	public bool MonitorDPadLeft = false;
	public bool MonitorDPadRight = false;
	public bool MonitorAButton = false;
	public bool MonitorTriggerButton = false;

	public override void InitializeEventTracker()
	{
		if (MonitorDPadUp)
		{
		}
		if (MonitorDPadDown)
		{
		}
		if (MonitorDPadLeft)
		{
		}
		if (MonitorDPadRight)
		{
		}
		if (MonitorAButton)
		{
		}
		if (MonitorTriggerButton)
		{
		}
	}

	void ButtonPressed()
	{
		EventHappened = true;
	}
}
