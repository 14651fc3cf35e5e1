/*
 * On entering its state, classifies where the focused actor stands relative to the object's
 * BatmanAttackComponent and writes the result to the integer animator parameter named
 * StateValName. The angle is measured from the mesh's forward axis to the world-space direction
 * toward the actor. The side comes from the actor's position in the mesh's local space.
 */
using UnityEngine;

public class DetermineDirectionStateMachineBehavior : StateMachineBehaviour {

    enum EHitDirection
    {
        EHR_BackLeft,
        EHR_BackRight,
        EHR_Left,
        EHR_Right,
        EHR_None = -1,
    }

    public string               StateValName;
    public float                MinAngle = 100.0f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(animator.gameObject != null && StateValName.Length > 0)
        {

            BatmanAttackComponent BatmanActor = animator.gameObject.GetComponent<BatmanAttackComponent>();
            if(BatmanActor)
            {
                Vector3 Direction = BatmanActor.GetFocusedActor().transform.position - BatmanActor.transform.position;
                Direction.Normalize();
                bool bIsOnRightSide = false;

                Vector3 AdjustedSourcePos = BatmanActor.MeshGameObject.transform.InverseTransformPoint(BatmanActor.GetFocusedActor().transform.position);

                // A positive local x places the focused actor on the mesh's right side.
                if(AdjustedSourcePos.x > 0.0f)
                {
                    bIsOnRightSide = true;
                }

                float Angle = Vector3.Angle(BatmanActor.MeshGameObject.transform.forward, Direction);
                //273f compass says I am 3 degreee, apparently our left is their right?
                EHitDirection Hit = EHitDirection.EHR_None;
                // Angles above MinAngle (default 100 degrees) count as behind. Example: an actor
                // straight behind gives 180, so BackLeft or BackRight by side; an actor at 90
                // degrees on the right gives Right.
                if(Angle > MinAngle)
                {
                    if(bIsOnRightSide)
                    {
                        Hit = EHitDirection.EHR_BackLeft;
                    }
                    else
                    {
                        Hit       = EHitDirection.EHR_BackRight;
                    }
                }
                else
                {
                    if(bIsOnRightSide)
                    {
                        Hit       = EHitDirection.EHR_Right;
                    }
                    else
                    {
                        Hit       = EHitDirection.EHR_Left;
                    }
                }

                // Every branch assigns Hit, so the parameter receives a value from 0 to 3 and
                // never EHR_None's -1.
                animator.SetInteger(StateValName, (int)Hit);
            }
        }
    }
}
