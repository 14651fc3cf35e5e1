using UnityEngine;

public enum EEnemyStateCombat
{
	EESC_Patrol,
	EESC_Chase,
	EESC_Search,
	EESC_KnockedOut,
}

public enum EAttackDirection
{
	EAD_Left,
	EAD_Right,
	EAD_UpRight,
	EAD_UpLeft,
	EAD_DownLeft,
	EAD_DownRight,
}

/// <summary>
/// First melee slot of each enemy type; slot 0 is the focus enemy's.
/// </summary>
public static class EnemyTypes
{
	public const int E_Light = 1;
}
