/*
 * Tags the base enter and exit event behavior as a flourish state by setting BehaviorType to
 * SMT_Flourish.
 */
using UnityEngine;

public class BatmanFlourishStateMachine : BaseStateMachineBehavior {

    protected BatmanFlourishStateMachine()
    {
        BehaviorType = StateMachineType.SMT_Flourish;
    }
}
