using UnityEngine;

using System.Collections.Generic;

//a combat row is just a static collection of enemies that represents their current melee state
public class CombatRow
{
	/////vars
	Enemy[] Enemies;
	EEnemyStateCombat RowEnemyState;

	/////funcs

	 public CombatRow(int NumEnemies, EEnemyStateCombat InState)
	{
		Enemies = new Enemy[NumEnemies];
		RowEnemyState = InState;
	}

	public void ClearOutEnemies()
	{
		//no need to ref count here, since the Combat manager handles everything
		for(int i = 0; i < Enemies.Length; ++i)
		{
			Enemies[i] = null;
		}
	}

	public bool IsRowFull()
	{
		for(int i = 0; i < Enemies.Length; ++i)
		{
			if(Enemies[i] == null)
			{
				return false;
			}
		}

		return true;
	}

	public bool IsRowEmpty()
	{
		for(int i = 0; i < Enemies.Length; ++i)
		{
			if(Enemies[i] != null)
			{
				return false;
			}
		}
		
		return true;
	}	

	public Enemy FindRandomEnemy()
	{
		//do not destroy here!

		//find all of the non null enemies
		List<int>NonNullIndices = new List<int>();
		for(int i = 0; i < Enemies.Length; ++i)
		{
			if(Enemies[i] != null)
			{
				NonNullIndices.Add(i);
			}
		}

		//a row with no enemy left has none to give
		if(NonNullIndices.Count == 0)
		{
			return null;
		}

		//if we found more than one living enemy, then we pick a random enemy from the remaining bunch
		int ChosenIndex =  NonNullIndices[Random.Range(0, NonNullIndices.Count)];

		Enemy ChosenEnemy = Enemies[ChosenIndex];
		//NULL the target, since the primes gonna take his spot
		Enemies[ChosenIndex] = null;

		return ChosenEnemy;
	}

	/// <summary>
	/// A full row ignores the enemy without any signal.
	/// </summary>
	public void AddEnemyToRow(Enemy InEnemy)
	{
		//find first empty spot
		for(int i = 0; i < Enemies.Length; ++i)
		{
			if(Enemies[i] == null)
			{
				Enemies[i] = InEnemy;
				return;
			}
		}
	}

	public void SetEnemiesToRowState()
	{
		for(int i = 0; i < Enemies.Length; ++i)
		{
			if(Enemies[i] != null)
			{
				Enemies[i].SetAIState(RowEnemyState);
			}
		}
	}

	/// <summary>
	/// Locations must have at least as many entries as the row, or indexing throws.
	/// </summary>
	public void SetRowPositions(Transform[] Locations)
	{
		for(int i = 0; i < Enemies.Length; ++i)
		{
			if(Enemies[i] != null && Locations[i] != null)
			{
				Enemies[i].SetActorLocation(Locations[i].position);
			}
		}
	}

	public void RotateToOpponent(CombatActor Opponent)
	{
		for(int i = 0; i < Enemies.Length; ++i)
		{
			if(Enemies[i] != null)
			{
				Enemies[i].SetActorLookAt(Opponent);
			}
		}
	}

	public void RowStartCombat(CombatActor Opponent)
	{
		for(int i = 0; i < Enemies.Length; ++i)
		{
			if(Enemies[i] != null)
			{
				Enemies[i].StartCombat(Opponent, false, null, null);
			}
		}
	}

	//Tick the living enemies to continue their combat state
	public void TickRow()
	{
		for(int i = 0; i < Enemies.Length; ++i)
		{
			if(Enemies[i] != null)
			{
				Enemies[i].TickEnemyCombat();
			}
		}
	}

	public void SetRowAnimatorSpeed(float InSpeed)
	{
		for(int i = 0; i < Enemies.Length; ++i)
		{
			if(Enemies[i] != null)
			{
				Enemies[i].SetAnimatorSpeed(InSpeed);
			}
		}
	}


}
