using UnityEngine;

public enum eTutorialState
{
	/// <summary>
	/// Explicit values keep stored or compared ints stable if states are reordered.
	/// </summary>
	Disabled = 0,		// Not running at all
	Idle = 1,			// Still waiting for input
	MatchingTutorialAction = 2,
	Finished = 3,
	Stopped = 4,
}

/// <summary>
/// Steps of the combat tutorial, in the order listed.
/// </summary>
public enum CombatTutorialState
{
	// Step 1 of the tutorial. Enemy enters combat state and you press a button to trigger batman transform
	CTS_None,
	// Step related to MatchingTutorialAction on the enemy component. Waiting for player to attack.
	// Go ahead and have them battle, then transition to the offensive QTE state
	CTS_Attack,
	// Forces timing of an offensive QTE.
	CTS_OffensiveQTE,
	// True of a defensive QTE.
	CTS_DefensiveQTE,
	// Forces timing of a defensive QTE
	CTS_CounterQTE,
}
