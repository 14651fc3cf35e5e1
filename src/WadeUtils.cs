using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared across the game, most of them extension methods.
/// </summary>
public static class WadeUtils
{
    public enum ResetType
    {
        All,
    }

    public static Vector3 SetY(this Vector3 Vector, float Y)
    {
        Vector.y = Y;
        return Vector;
    }

    public static Vector3 SetZ(this Vector3 Vector, float Z)
    {
        Vector.z = Z;
        return Vector;
    }

    public static Vector2 SetY(this Vector2 Vector, float Y)
    {
        Vector.y = Y;
        return Vector;
    }

    public static Color SetA(this Color InColor, float A)
    {
        InColor.a = A;
        return InColor;
    }

    /// <summary>
    /// A unit vector at right angles to the given one.
    /// </summary>
    public static Vector3 Orthogonal(this Vector3 Vector)
    {
        Vector3 Result = Vector3.Cross(Vector, Vector3.up);
        return Result.sqrMagnitude > 0.0f ? Result.normalized : Vector3.Cross(Vector, Vector3.right).normalized;
    }

    /// <summary>
    /// Turns the transform part of the way (T) toward looking at the target point.
    /// </summary>
    public static void LerpLookAt(Transform InTransform, Vector3 Target, Vector3 Up, float T)
    {
        Vector3 Direction = Target - InTransform.position;
        if (Direction.sqrMagnitude > 0.0f)
        {
            InTransform.rotation = Quaternion.Slerp(InTransform.rotation, Quaternion.LookRotation(Direction, Up), T);
        }
    }

    public static void ResetLocals(this Transform InTransform, ResetType Type)
    {
        InTransform.localPosition = Vector3.zero;
        InTransform.localRotation = Quaternion.identity;
        InTransform.localScale = Vector3.one;
    }

    public static void AddUnique<T>(this List<T> List, T Item)
    {
        if (!List.Contains(Item))
        {
            List.Add(Item);
        }
    }

    public static T Last<T>(this List<T> List)
    {
        return List[List.Count - 1];
    }

    public static T GetOrAddComponent<T>(this GameObject InObject) where T : Component
    {
        T Found = InObject.GetComponent<T>();
        return Found != null ? Found : InObject.AddComponent<T>();
    }
}
