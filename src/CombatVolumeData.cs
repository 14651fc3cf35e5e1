using UnityEngine;
using Vectrosity;

//This holds the enemy positions used in the combat volume debugging.
//It can be cached on the combat volume before the fight starts. 
[System.Serializable]
public struct CombatVolumeData
{
	/// <summary>
	/// Cached before the fight so the debug drawing works without live enemies.
	/// </summary>
	public Vector3[] MeleeEnemyPositions;		//Posistions of enemies in melee combat
	public Transform BatmanTransform;			//Transform used to debug where batman is
}
