using UnityEngine;

/// <summary>
/// This will simply track a certain number of seconds and then report back it can stop
/// </summary>
public class TimerTracker : GameEventTracker
{
	public float WaitTime;
	private float Timer;

	public override void InitializeEventTracker()
	{
		// A WaitTime of zero or less never counts down, so the event never fires.
		Timer = WaitTime;
	}

	public override void UpdateEventTracker()
	{
		if (Timer > 0.0f)
		{
			Timer -= Time.deltaTime;
			if (Timer <= 0.0f)
			{
				EventHappened = true;
			}
		}
	}
}
