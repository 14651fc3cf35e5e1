/*
 * Asset holding integer health, melee attack power and ranged attack power.
 */
using UnityEngine;

[CreateAssetMenu( menuName ="Batman/Batman Stats" )]
public class BatmanStats : ScriptableObject {

    public int Health;
    public int MeleeAttackPower;
    public int RangedAttackPower;
}
