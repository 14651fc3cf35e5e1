using UnityEngine;

/// <summary>
/// Enumeration for camera modes
/// </summary>
public enum GrapplePointMode
{
	FirstPerson_Grapple,
	FirstPerson_NonGrapple,
	ThirdPerson,
	Cinema,
}

/// <summary>
/// Enumeration for the level of detail of the game
/// </summary>
public enum GameDetailMode
{
	LOW,
	MEDIUM,
	HIGH,
}

/// <summary>
/// Enumeration for landing directions
/// </summary>
public enum LandingDirection
{
	/// <summary>
	/// Each value is a single bit, so directions can be combined. not_specified is 0, meaning no
	/// bit is set.
	/// </summary>
	forward = 1,
	left = 2,
	right = 4,
	above = 8,
	even = 16,
	below = 32,
	not_specified = 0,
}
