using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : Singleton<EnemyManager> {
    private List<CombatActor> EnemyList = new List<CombatActor>();

    void Awake()
    {
    }

    public void AddEnemy(CombatActor NewEnemy)
    {
        // Adding the same enemy twice is ignored.
        WadeUtils.AddUnique(EnemyList, NewEnemy);
    }

    public void DisableNonCombatEnemies()
    {
        foreach (CombatActor Enemy in EnemyList)
        {
            if (Enemy != null)
            {
                // Hides only idle, living enemies. Destroyed entries compare equal to null and are
                // skipped.
                if (!Enemy.InCombat() && Enemy.IsAlive())
                {
                    Enemy.gameObject.SetActive(false);
                }
            }
        }
    }
    public void ToggleEnemies(bool bInMode)
    {
        // After the mission is complete enemies are left as they are.
        if (!Singleton<MissionManager>.Instance.IsMissionComplete())
        {
			foreach(CombatActor Enemy in EnemyList)
			{
				if(Enemy != null)
				{
					if(Enemy.IsAlive())
					{
						// When bInMode is true living enemies are hidden; when false they are
						// shown again.
						Enemy.gameObject.SetActive(!bInMode);
					}
				}
			}
        }
    }

    public void EnableNonCombatEnemies()
    {
        foreach (CombatActor Enemy in EnemyList)
        {
            if (Enemy != null)
            {
                // Unlike the disable pass this does not check IsAlive, so dead enemies still
                // present are shown again.
                if (!Enemy.InCombat())
                {
                    Enemy.gameObject.SetActive(true);
                }
            }
        }
    }

    public void ResetAttackTimers()
    {
        foreach (CombatActor Enemy in EnemyList)
        {
            if (Enemy != null)
            {
                if (Enemy.InCombat())
                {
                    // The direct cast throws if an in-combat actor is not an Enemy, so the check
                    // below never sees a wrong type.
                    Enemy TestEnemy = (Enemy)Enemy;
                    if (TestEnemy)
                    {
                        TestEnemy.ResetAttackTimer();
                    }
                }
            }
        }
    }
}
