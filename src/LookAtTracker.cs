using UnityEngine;

/// <summary>
/// This will monitor when the player is looking at a given object
/// </summary>
public class LookAtTracker : GameEventTracker
{
	public GameObject ObjectToTrack;
	public float MaxViewingAngle = 60.0f;

	public override void UpdateEventTracker()
	{
		//see if the angle between the vector to the object and the head forward is below the ViewingAngle
		Vector3 vectorToObject = (ObjectToTrack.transform.position - Singleton<GameController>.Instance.HeadTransform().position);
		Vector3 HeadForward = Singleton<GameController>.Instance.HeadTransform().rotation * Vector3.forward;
		Debug.DrawLine(ObjectToTrack.transform.position, Singleton<GameController>.Instance.HeadTransform().position, Color.green);
		Debug.DrawLine(Singleton<GameController>.Instance.HeadTransform().position + HeadForward*2.0f, 
		               Singleton<GameController>.Instance.HeadTransform().position,
		               Color.red);

		// Passes when the object lies within MaxViewingAngle degrees of head forward;
		// Vector3.Angle spans 0 to 180, so 180 or more always passes.
		if (Vector3.Angle(HeadForward, vectorToObject) < MaxViewingAngle)
		{
			EventHappened = true;
		}
	}
}
