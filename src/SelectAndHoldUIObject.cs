using UnityEngine;

/// <summary>
/// The press still needs the highlight, but the release event fires whenever the object is
/// unlocked, so a hold started on the object ends even after the gaze leaves.
/// </summary>
public class SelectAndHoldUIObject : SelectableUIObject 
{
	protected override void OnSecondaryPressed()
	{
		if( OnSecondaryInputPressedEvent != null && ObjectUnlocked && HighlightObject && HighlightObject.activeSelf)
		{
			OnSecondaryInputPressedEvent.Invoke ();
		}
	}

	protected override void OnSecondaryReleased()
	{
		if (OnSecondaryInputReleasedEvent != null && ObjectUnlocked) {
			OnSecondaryInputReleasedEvent.Invoke ();
		}
	}
}
