/*
 * Difficulty asset whose InitDifficulty copies another instance's hearts and attack speed scalar
 * into this one.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Batman/Enemy Difficulty Data")]
public class EnemyDifficulty : ScriptableObject
{
    public List<HeartDataObject>    CurrentHearts;
    public float                    AttackSpeedScalar = 1.0f;

    public void InitDifficulty(EnemyDifficulty InDifficultly)
    {
        // This builds a new list, so adding or removing hearts leaves the source list intact; the
        // HeartDataObject items themselves are shared.
        CurrentHearts = new List<HeartDataObject>(InDifficultly.CurrentHearts);
        AttackSpeedScalar = InDifficultly.AttackSpeedScalar;
    }
}
