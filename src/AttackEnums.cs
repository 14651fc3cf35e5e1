/*
 * Enumerations used as plain tags for damage kinds, objectives, ranged enemy states, waggle
 * directions, combat state machines and hit directions.
 */
using UnityEngine;

public enum EDmgType
{
	EDmgType_Combat,
	EDmgType_Ranged,
	EDmgType_NonLethal,
	EDmgType_Explosive,
}

public enum EObjectiveType
{
	EOT_NULL,
	EOT_Uplink,
	EOT_WeaponCrate,
	EOT_Hostage,
	EOT_GrapplePoint,
	EOT_EnemiesActive,
	EOT_EnemiesAsleep,
	EOT_InteractiveObjects,
	EOT_JokerBalloons,
	
}

public enum EEnemyStateRanged
{
	EESR_Idle,
	EESR_Searching,
	EESR_Targeting,
	EESR_Firing,
	EESR_HitReact,
}

public enum EWaggleDirection
{
	EWD_Any,
	EWD_Up,
	EWD_Down,
	EWD_Right,
	EWD_Left,
}

public enum StateMachineType
{
	SMT_Attack,
	SMT_Block,
	SMT_Flourish,
	SMT_HitReact,
	SMT_HitReactFlourish,
	SMT_CombatIdle,
	SMT_Raged,
	SMT_Cheer,
	SMT_QTESucceedFinish,
}


/// <summary>
/// Each direction's opposite is its negation, so negating a value flips it, for example front 1 to
/// back -1.
/// </summary>
public enum HitDirection
{
	front = 1,
	back = -1,
	right = 2,
	left = -2,
	FacingRight = 3,
	FacingLeft = -3,
	FacingUp = 4,
	FacingDown = -4,
}
