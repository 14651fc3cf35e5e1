/*
 * Keeps one list of combat actors and switches their GameObjects on or off in bulk. Every loop
 * skips null entries, which under Unity's overloaded equality also covers destroyed objects. Which
 * actors change depends on InCombat and IsAlive.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : Singleton<EnemyManager> {
    private List<CombatActor> EnemyList = new List<CombatActor>();

    void Awake()
    {
    }

    public void AddEnemy(CombatActor NewEnemy)
    {
        WadeUtils.AddUnique(EnemyList, NewEnemy);
    }

    public void DisableNonCombatEnemies()
    {
        foreach (CombatActor Actor in EnemyList)
        {
            if (Actor != null)
            {
                if (!Actor.InCombat() && Actor.IsAlive())
                {
                    Actor.gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// When bInMode is true, living actors are hidden; when it is false, they are shown. Once the
    /// mission is complete, nothing changes.
    /// </summary>
    public void ToggleEnemies(bool bInMode)
    {
        if (!Singleton<MissionManager>.Instance.IsMissionComplete())
        {
			foreach(CombatActor Actor in EnemyList)
			{
				if(Actor != null)
				{
					if(Actor.IsAlive())
					{
						Actor.gameObject.SetActive(!bInMode);
					}
				}
			}
        }
    }

    public void EnableNonCombatEnemies()
    {
        foreach (CombatActor Actor in EnemyList)
        {
            if (Actor != null)
            {
                // Unlike DisableNonCombatEnemies, this does not check IsAlive, so any non-combat
                // actor whose object still exists is shown.
                if (!Actor.InCombat())
                {
                    Actor.gameObject.SetActive(true);
                }
            }
        }
    }

    public void ResetAttackTimers()
    {
        foreach (CombatActor Actor in EnemyList)
        {
            if (Actor != null)
            {
                if (Actor.InCombat())
                {
                    // In-combat actors are treated as Enemy here so that ResetAttackTimer can be
                    // reached.
                    Enemy CombatEnemy = (Enemy)Actor;
                    if (CombatEnemy)
                    {
                        CombatEnemy.ResetAttackTimer();
                    }
                }
            }
        }
    }
}
