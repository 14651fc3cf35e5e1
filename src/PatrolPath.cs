/*
 * Holds an ordered list of PatrolNode points and a bidirectional flag; GetCurrentWaitTime reads a
 * node's wait time by index, which must be in range.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatrolPath : MonoBehaviour
{
	public bool BiDirectionalPath;
	public List<PatrolNode> PatrolPoints = new List<PatrolNode>();

	void Start()
	{

	}

	void Update()
	{

	}

	public float GetCurrentWaitTime(int Index)
	{
		return PatrolPoints[Index].GetWaitTime();
	}

	public bool HasPath()
	{
		return PatrolPoints.Count > 0;
	}

	public bool IsBidirectional()
	{
		return BiDirectionalPath;
	}
}
