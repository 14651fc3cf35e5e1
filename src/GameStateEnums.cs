using UnityEngine;

//Delegates that fire off when the state has entered and left
public delegate void OnLevelStartedDelegate();
public delegate void ThrowAndReleasedDelegate();
/// <summary>
/// Receives the damage type that caused the death.
/// </summary>
public delegate void OnDeathDelegate(EDmgType InDmgType);

public delegate void WaggleDelegate(EWaggleDirection Direction);

//Menu Type
public enum MenuType
{
	/// <summary>
	/// Leaderboard and Death are both shown on game over.
	/// </summary>
	None,				// No menu
	Pause,				// Pause menu
	Death,				// Game Over
	Leaderboard,		// Game Over
	Disconnect,			// Pause Disconnect
	Recalibrate,		// Pause Recalibrate
	Battery,			// Pause Battery
	Credits,			// Credits
}
