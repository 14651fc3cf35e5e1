/*
 * On state entry, sets RandomParameterName to a random int. Integer Random.Range excludes its max,
 * so NumOfAnims 3 yields 0, 1 or 2.
 */
using UnityEngine;


public class RandomizeBehaviorStateMachine : StateMachineBehaviour {

    public int                          NumOfAnims;
    public string                       RandomParameterName;
   
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(RandomParameterName, Random.Range( 0, NumOfAnims ));
    }
}
