/*
 * Polls its spawners every frame and plays a whimsy once when all of them report cleared; an empty
 * list counts as cleared on the first Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnTracker : MonoBehaviour {

    public List<EnemySpawnComponent> EnemySpawners;

    public Whimsy WhimsyTriggeredOnSpawnCleared;

    /// <summary>
    /// Latches after the whimsy plays so it plays only once; WhimsyTriggeredOnSpawnCleared must be
    /// assigned.
    /// </summary>
    bool SpawnCleared;

    void Start()
    {
	
	}
	
	void Update ()
    {
        CheckSpawnsIfCleared();	    
	}

    void CheckSpawnsIfCleared()
    {
        if (!SpawnCleared)
        {
            bool AllSpawnersCleared = true;
            foreach (EnemySpawnComponent Spawner in EnemySpawners)
            {
                if (!Spawner.IsSpawnCleared())
                {
                    AllSpawnersCleared = false;
                    break;
                }
            }

            if(AllSpawnersCleared)
            {
                SpawnCleared = true;
                WhimsyTriggeredOnSpawnCleared.OnGameplayTrigger();
            }
        }
    }
}
