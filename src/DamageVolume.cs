/*
 * Keeps a list of enemies currently inside this object's trigger and, whenever CauseDamage is
 * called, hits each listed enemy that is still alive with the configured damage type and amount.
 */
using UnityEngine;

using System.Collections.Generic;

public class DamageVolume : MonoBehaviour 
{
	[SerializeField]
	EDmgType DamageType;

	[SerializeField]
	float DmgAmount;

	List<Enemy> EnemyList = new List<Enemy>();

	void OnTriggerEnter(Collider Collider) 
	{
		Enemy Enem = Collider.gameObject.GetComponent<Enemy>();
		
		if(Enem != null)
		{
			EnemyList.AddUnique(Enem);
		}
	}
	
	void OnTriggerExit(Collider Collider) 
	{
		Enemy Enem = Collider.gameObject.GetComponent<Enemy>();

		if(Enem != null)
		{
			EnemyList.Remove(Enem);
		}
	}

	public void CauseDamage()
	{
		for(int i = 0; i < EnemyList.Count; ++i)
		{
			if(EnemyList[i].IsAlive())
			{
				// The cast truncates the float amount toward zero, so a DmgAmount of 2.7 deals 2.
				EnemyList[i].TakeDamage((int)DmgAmount, DamageType, true, HitDirection.front);
			}
		}
	}
	
}
