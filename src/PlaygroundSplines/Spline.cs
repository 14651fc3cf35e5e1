/*
 * Declares two spline enumerations; BezierControlPointMode runs from Aligned 0 through Mirrored 1
 * to Free 2.
 */
using UnityEngine;



namespace PlaygroundSplines
{
	public enum BezierControlPointMode {
		Aligned,
		Mirrored,
		Free
	}

	public enum SplineMode {
		Vector3,
		Transform
	}
}
