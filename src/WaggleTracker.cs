using UnityEngine;
using LinqTools;

/// <summary>
/// This will monitor when the player has waggled in any direction
/// </summary>
public class WaggleTracker : GameEventTracker
{
	public EWaggleDirection TrackedDirection;

	public override void InitializeEventTracker()
	{
		InputEvents.SuscribeToWaggle(true, WaggleDetected);
	}


	void WaggleDetected(EWaggleDirection InDirection)
	{
		//if we're tracking all directions or this one happened to match the tracked direction, that counts
		if (TrackedDirection == default(EWaggleDirection) || InDirection == TrackedDirection)
		{
			InputEvents.UnSuscribeToWaggle(true, WaggleDetected);
			EventHappened = true;
		}
	}
}
