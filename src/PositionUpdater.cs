/*
 * Keeps this object at a fixed offset from AttachedTo each LateUpdate. Its rotation comes, in
 * order of precedence, from LookTarget, a smoothed ControlSaber gyro rotation, or the follow
 * point's rotation combined with LocalRotation. With MatchPositionToSaber set, a mean of recent
 * gyro position changes is added on top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PositionUpdater : MonoBehaviour
{
    public Transform AttachedTo;
    public Transform LookTarget;
    public Vector3 LocalOffset = Vector3.zero;
    public Vector3 LocalRotation = Vector3.zero;
    public bool MatchPositionToSaber;
    public bool MatchRotationToSaber;
    //Arrays
    Queue PreviousPositionDeltas = new Queue();
    Queue PreviousRotations = new Queue();
    //Values
    int MaxPositionDeltasToStore = 10;
    int MaxQuaternionsToStore = 3;
    Vector3 PreviousPosition = Vector3.zero;

    void Start ()
    {
        // A zero offset or rotation counts as unset and is replaced by the current local values,
        // so an exact zero cannot be configured; AttachedTo defaults to the lead camera.
        if(LocalOffset == Vector3.zero)
        {
            LocalOffset = gameObject.transform.localPosition;
        }
        if(LocalRotation == Vector3.zero)
        {
            LocalRotation = gameObject.transform.localEulerAngles;
        }
        if(AttachedTo == null)
        {
            AttachedTo = Singleton<GameController>.Instance.GetLeadCamera().transform;
        }
    }


	void LateUpdate ()
    {
        // The offset is added in the parent's space rather than rotated with AttachedTo, which
        // must have a parent; the position is rebuilt every frame, so a saber shift lasts one
        // frame.
        transform.position = AttachedTo.parent.localToWorldMatrix.MultiplyPoint(AttachedTo.localPosition+LocalOffset);
        if(MatchPositionToSaber == true)
        {
            MatchSaberPosition();
        }
        if(LookTarget != null)
        {
            transform.LookAt(LookTarget);
        }
        else if(MatchRotationToSaber == true)
        {
            MatchSaberRotation();
        }
        else
        {
            transform.rotation = Singleton<GameController>.Instance.followPoint.rotation*Quaternion.Euler(LocalRotation);
        }
    }

    void MatchSaberPosition()
    {
        // The first delta is measured from the origin; nothing is added until an eleventh sample,
        // after which each frame drops the oldest and adds the mean of the last ten.
        Vector3 PositionDelta = Singleton<ControlSaber>.Instance.GetGyroPosition() - PreviousPosition;
        PreviousPosition = Singleton<ControlSaber>.Instance.GetGyroPosition();
        PreviousPositionDeltas.Enqueue(PositionDelta);
        if(PreviousPositionDeltas.Count > MaxPositionDeltasToStore)
        {
            PreviousPositionDeltas.Dequeue();
            transform.position += Average(PreviousPositionDeltas);
        }
    }

    void MatchSaberRotation()
    {
        PreviousRotations.Enqueue(Singleton<ControlSaber>.Instance.GetGyroRotation());
        // The averaged rotation is applied only after more than 3 samples; until then the raw gyro
        // rotation is used.
        if(PreviousRotations.Count > MaxQuaternionsToStore)
        {
            PreviousRotations.Dequeue();
            transform.rotation = AverageQuaternions(PreviousRotations);
        }
        else
        {
            gameObject.transform.rotation = Singleton<ControlSaber>.Instance.GetGyroRotation();
        }
    }
    //Taken from unity forums that use the slerp method
    private Quaternion AverageQuaternions(Queue Rotations)
    {
        Quaternion[] Samples = new Quaternion[Rotations.Count];
        Rotations.CopyTo(Samples, 0);
        int Remaining = Rotations.Count;
        // Repeated halfway slerps between neighbours: for a, b, c the first pass gives ab and bc
        // and the second their midpoint, weighting b about twice as much as a or c.
        while (Remaining > 1)
        {
            Remaining = Remaining - 1;
            int i = 0;
            while (i < Remaining)
            {
                Samples[i] = Quaternion.Slerp(Samples[i], Samples[i + 1], 0.5f);
                i++;
            }
        }
        return Samples[0];
    }

    Vector3 Average(Queue Deltas)
    {
        Vector3 Result = Vector3.zero;
        foreach(Vector3 Delta in Deltas)
        {
            Result += Delta;
        }
        // Called only with ten queued deltas, so the divisor is never zero.
        return Result/Deltas.Count;
    }
}
