/*
 * Moves or punch-scales a target object with iTween when _Move or _PunchScale is called, such as
 * from a UI event. _Move cancels any pending sequence, can snap the target back to the local
 * position captured in Awake, then runs a coroutine. After the delay, the coroutine either moves
 * by amount and, if enabled, back by minus amount after the forward time plus a pause, or moves
 * straight to goToThisPosition. The coordinate space setting picks iTween's local or world mode.
 */
using UnityEngine;

public class AnimTween : MonoBehaviour
{
	public enum CoordinateSpace
	{
		Local,
		Global
	}

	public enum Direction
	{
		Forward,
		ReturnBack
	}

	[SerializeField]
	private GameObject targetObject;

	/// <summary>
	/// Indexed by the Direction value, so Forward (0) gives 1 and ReturnBack (1) gives -1; amount
	/// (0,2,0) returns by (0,-2,0). The enum order must match this array.
	/// </summary>
	private float[] directionMult = new float[2]
	{
		1f,
		-1f
	};

	/// <summary>
	/// Set only if targetObject is assigned at Awake.
	/// </summary>
	private Vector3 targetObjLocalOrigPosition;

	[SerializeField]
	private Vector3 amount;

	[SerializeField]
	[Tooltip("Optionally, you can connect a transform here and it will override the amount value and just move directly to this position.")]
	private Transform goToThisPosition;

	[SerializeField]
	private float timeToComplete;

	[SerializeField]
	private iTween.EaseType easeType;

	[SerializeField]
	private bool forceBackToOrigPosition;

	[SerializeField]
	private CoordinateSpace coordinateSpace;

	[SerializeField]
	private float delay;

	[SerializeField]
	private float delayBeforeStartingReturn;

	[SerializeField]
	private float returnTimeToComplete;

	[SerializeField]
	private iTween.EaseType returnEaseType;

	[SerializeField]
	private bool returnToPrevious = true;

	private void Awake()
	{
		if (targetObject != null)
		{
			targetObjLocalOrigPosition = targetObject.transform.localPosition;
		}
	}

	public void _Move()
	{
		// Cancels only this component's coroutines, so an earlier sequence's pending return move
		// does not fire.
		StopAllCoroutines();
		if (forceBackToOrigPosition)
		{
			targetObject.transform.localPosition = targetObjLocalOrigPosition;
		}
		StartCoroutine(MoveByCoroutine());
	}

	public void _PunchScale()
	{
		iTween.PunchScale(targetObject, iTween.Hash("amount", amount, "time", timeToComplete));
	}

	private System.Collections.IEnumerator MoveByCoroutine()
	{
		yield return new WaitForSeconds(delay);
		if (goToThisPosition == null)
		{
			MoveBy(Direction.Forward, timeToComplete, easeType);
			yield return new WaitForSeconds(timeToComplete + delayBeforeStartingReturn);
			if (returnToPrevious)
			{
				yield return null;
				MoveBy(Direction.ReturnBack, returnTimeToComplete, returnEaseType);
			}
		}
		else
		{
			MoveTo(Direction.Forward, timeToComplete, easeType);
		}
	}

	private void MoveBy(Direction direction, float _time, iTween.EaseType _easeType)
	{
		iTween.MoveBy(targetObject, iTween.Hash("amount", amount * directionMult[(int)direction], "time", _time, "easeType", _easeType, "isLocal", GetCoordinateSpaceBoolean()));
	}

	private void MoveTo(Direction direction, float _time, iTween.EaseType _easeType)
	{
		// Reads the position in the same space that the isLocal flag tells iTween to use.
		Vector3 position = (GetCoordinateSpaceBoolean()) ? goToThisPosition.localPosition : goToThisPosition.position;
		iTween.MoveTo(targetObject, iTween.Hash("position", position, "time", _time, "easeType", _easeType, "isLocal", GetCoordinateSpaceBoolean()));
	}

	/// <summary>
	/// Local maps to true and Global maps to false, matching iTween's isLocal flag.
	/// </summary>
	private bool GetCoordinateSpaceBoolean()
	{
		if (coordinateSpace == CoordinateSpace.Global)
		{
			return false;
		}
		return true;
	}
}
