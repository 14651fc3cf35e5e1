/*
 * Tags the base enter and exit event behavior as a hit-react state by setting BehaviorType to
 * SMT_HitReact.
 */
using UnityEngine;

public class BatmanHitReactStateMachine : BaseStateMachineBehavior {

    protected BatmanHitReactStateMachine()
    {
        BehaviorType = StateMachineType.SMT_HitReact;
    }
}
