/*
 * Static hub of game-wide events for debug text, controller Euler angles and enemy melee attacks.
 * Each Fire method raises its event only when it has subscribers, so firing with none does
 * nothing.
 */
using UnityEngine;

public class GameEvents : MonoBehaviour {

    public delegate void SendDebugOutputDelegate(string debugText);
    public static event SendDebugOutputDelegate SendDebugOutput;

    public delegate void SendControllerEulerAnglesDelegate(Vector2 value);
    public static event SendControllerEulerAnglesDelegate SendControllerEulerAngles;

    public delegate void EnemyMeleeAttackDelegate(EnemyInstance enemyInstance, float timeOfAttack);
    public static event EnemyMeleeAttackDelegate EnemyMeleeAttack;

    public static void FireSendDebugOutput(string debugText)
    {
        if (SendDebugOutput != null)
        {
            SendDebugOutput(debugText);
        }
    }

    public static void FireSendControllerEulerAngles(Vector2 value)
    {
        if (SendControllerEulerAngles != null)
        {
            SendControllerEulerAngles(value);
        }
    }

    /// <summary>
    /// The attack time is stamped here with Time.time, so listeners get the moment of firing rather
    /// than a time given by the caller.
    /// </summary>
    public static void FireEnemyMeleeAttack(EnemyInstance enemyInstance)
    {
        if (EnemyMeleeAttack != null)
        {
            EnemyMeleeAttack(enemyInstance, Time.time);
        }
    }
}
