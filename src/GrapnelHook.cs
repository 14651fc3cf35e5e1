/*
 * Records the hook's local pose in Start, and ResetHook puts it back; calling ResetHook before
 * Start applies default values.
 */
using UnityEngine;

public class GrapnelHook : MonoBehaviour {

	Vector3 HomeLocalPosition;
	Quaternion HomeLocalOrientation;

	void Start()
	{
		HomeLocalPosition = gameObject.transform.localPosition;
		HomeLocalOrientation = gameObject.transform.localRotation;
	}

	public void ResetHook()
	{
		gameObject.transform.localPosition = HomeLocalPosition;
		gameObject.transform.localRotation = HomeLocalOrientation;
	}
}
