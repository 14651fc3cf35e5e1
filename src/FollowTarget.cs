/*
 * Moves horizontally toward target at a speed drawn once from _moveSpeedRange, while turning
 * smoothly to face it at its own height; without a target it does nothing.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
	public Transform target;
	float _moveSpeed;
	[SerializeField] FloatRange _moveSpeedRange = new FloatRange(8, 8.5f);
	[SerializeField] float _turnSpeed = 7;

	void Awake()
	{
		_moveSpeed = _moveSpeedRange.Random;
	}

	void Update()
	{
		if (!target)
			return;

		Vector3 direction = WadeUtils.SetY(target.position - transform.position, 0).normalized;
		transform.position += direction * _moveSpeed * Time.deltaTime;

		Vector3 pointToLookAt = WadeUtils.SetY(target.position, transform.position.y);
		WadeUtils.LerpLookAt(transform, pointToLookAt, Vector3.up, Time.deltaTime * _turnSpeed);
	}
}
