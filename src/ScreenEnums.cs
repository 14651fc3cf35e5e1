using UnityEngine;

/// <summary>
/// Enumeration for screen mode
/// </summary>
public enum ScreenOption
{
	FixedSize,		// Make the game screen a fixed resolution/size
	FullScreen,		// Make the game screen full screen
}

/// <summary>
/// Enumeration for screen options pertaining to edge spacing
/// </summary>
public enum Position
{
	/// <summary>
	/// The Up variants need spacing on the top edge as well as the side.
	/// </summary>
	UpLeft,			// Edge spacing required on up or left 
	Left,			// Edge spacing required on left 
	UpRight,		// Edge spacing required on up or right 
	Right			// Edge spacing required on right
}
