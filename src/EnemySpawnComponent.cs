/*
 * Instantiates EnemySpawnPrefab at this transform and initializes it by type: an Enemy gets the
 * patrol path and linked lists, an EnemyRanged gets the search points. A MissionObjective on the
 * new actor is registered with an existing MissionManager unless already registered. The actor is
 * remembered, so IsSpawnCleared reports true once it is destroyed and no combat is running.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawnComponent : MonoBehaviour 
{
	public CombatActor 			EnemySpawnPrefab;
	public List<Enemy> 			BattleOnlyPrefabEnemies = new List<Enemy>();
	public List<GameObject> 	SearchPoints = new List<GameObject>();
	public PatrolPath			Path;

	public List<EnemySpawnComponent>	LinkedSpawnedEnemies = new List<EnemySpawnComponent>();

	public bool					SpawnOnEnable;
	private CombatActor			SpawnedActor;

	public CombatActor SpawnAI()
	{
		CombatActor NewActor = Instantiate(EnemySpawnPrefab, transform.position, transform.rotation);
		// A prefab of any other type is still returned but is neither initialized nor remembered.
		if (NewActor is Enemy){
			Enemy NewEnemy = (Enemy)NewActor;
			SpawnedActor = NewEnemy;
			NewEnemy.Intialize(Path, BattleOnlyPrefabEnemies, LinkedSpawnedEnemies);
		}
		else if (NewActor is EnemyRanged){
			EnemyRanged NewRangedEnemy = (EnemyRanged)NewActor;
			SpawnedActor = NewRangedEnemy;
			NewRangedEnemy.Intialize(SearchPoints);
		}

		// get the spawned enemie's mission object if it exists
		if (Singleton<MissionManager>.DoesExist() && NewActor.GetComponent<MissionObjective>() != null && !NewActor.GetComponent<MissionObjective>().HasBeenRegisteredWithMissionManager())
		{
			Singleton<MissionManager>.Instance.AddNewMissionObjective(NewActor.GetComponent<MissionObjective>());
		}

		return NewActor;
	}

	public CombatActor GetSpawnedAI()
	{
		return SpawnedActor;
	}

	public bool IsSpawnCleared()
	{
		// Unity's overloaded equality makes a destroyed actor compare equal to null here.
		return SpawnedActor == null && !Singleton<CombatManager>.Instance.IsCombatInProgess();
	}

	void OnEnable()
	{
		if (SpawnOnEnable){
			Singleton<BatmanStateManager>.Instance.AddEnemySpawn(this);
		}
	}

	public void DeleteSpawnedAI()
	{
		Destroy(SpawnedActor.gameObject);
	}
}
