using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class GrappleTarget : Focusable
{
    /// <summary>
    /// `none` is -1 so that it sits apart from the serialised values of the real types.
    /// </summary>
    public enum Type
    {
        ledge,
        ground,
        enemy,
        none = -1
    }

    [SerializeField]
    private Type TypeOf;
    public Transform TargetTransform;
    public Transform HookPosition;
    public float MaxTargetingDistance = 50;

    // This is here because this target is uniquely identified as to whether it can be focused upon with this grapple.
    public bool CanFocusTarget()
    {
        // Enemies skip the CanFocus check. All other targets are treated as GrapplePoints and need
        // CanFocus, and both kinds must be within MaxTargetingDistance.
        return (this is GrappleEnemy || (this as GrapplePoint).CanFocus) && InGrappleDistance();
    }

    private bool InGrappleDistance()
    {
        float Distance =
            Vector3.Distance(BatmanController.Instance.GetBatmanLocation(), transform.position);

        // Inclusive: a target at exactly MaxTargetingDistance can still be focused.
        return (Distance <= MaxTargetingDistance);
    }

    public bool IsPerchGrapple()
    {
        return TypeOf == Type.ledge;
    }

    public bool IsFirstPersonOnly()
    {
        return TypeOf == Type.ledge;
    }

    public Type GetTargetType()
    {
        return TypeOf;
    }

    public virtual Transform GetEndpoint()
    {
        return TargetTransform;
    }

    // This is really more like trigger impact.
    public virtual void ExecuteFireState()
    {
    }

    // This is where you begin the dying, basically.
    public virtual void ExecuteFinishGrapple()
    {
    }

    /// <summary>
    /// Clearing the look target stops a child PositionUpdater from continuing to face the cancelled
    /// grapple.
    /// </summary>
    public virtual void CancelGrapple()
    {
        PositionUpdater PositionComp = gameObject.GetComponentInChildren<PositionUpdater>();
        if (PositionComp != null)
        {
            PositionComp.LookTarget = null;
        }
    }

    // This is sure to be overriden in the case of the grapple enemy.
    public virtual void BeginGrapple()
    {
    }

    // For debugging purposes
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(TargetTransform.position, 0.2f);
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(HookPosition.position, 0.2f);
    }
}
