using UnityEngine;

/// <summary>
/// A range set in the inspector; Random picks a value inside it.
/// </summary>
[System.Serializable]
public class FloatRange
{
    public float Min;
    public float Max;

    public FloatRange(float InMin, float InMax)
    {
        Min = InMin;
        Max = InMax;
    }

    public float Random
    {
        get { return UnityEngine.Random.Range(Min, Max); }
    }
}
