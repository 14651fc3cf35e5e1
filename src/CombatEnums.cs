using UnityEngine;

public enum ECombatState
{
	/// <summary>
	/// Starts at 0, and the later states follow in declaration order.
	/// </summary>
	ECS_Combat = 0,
	ECS_QTECombat,
	ECS_PlayerFinishCombat,
	ECS_EnemyFinishCombat,
	ECS_EndCombat,
	ECS_EnemyRaged,
	ECS_QTECombatCounter,
}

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
