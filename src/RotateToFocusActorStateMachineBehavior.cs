/*
 * On state entry, asks the object's BatmanAttackComponent, if it has one, to begin rotating toward
 * its focused actor, passing the state's length in seconds.
 */
using UnityEngine;

public class RotateToFocusActorStateMachineBehavior : StateMachineBehaviour
{
    public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
        //Force it to rotate towards the right direction
        BatmanAttackComponent FocusComponent = animator.gameObject.GetComponent<BatmanAttackComponent>();

        if(FocusComponent)
        {
            FocusComponent.BeginRotateToFocusActor(stateInfo.length);
        }
    }
}
