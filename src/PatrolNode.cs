/*
 * Stores one node's wait time, returned unchanged by GetWaitTime.
 */
using UnityEngine;

public class PatrolNode : MonoBehaviour
{
	public float WaitTimeAtPatrolNode;

	void Start()
	{

	}

	void Update()
	{

	}

	public float GetWaitTime()
	{
		return WaitTimeAtPatrolNode;
	}
}
