/*
 * Tags the base enter and exit event behavior as a block state by setting BehaviorType to
 * SMT_Block.
 */
using UnityEngine;

public class BatmanBlockStateMachine : BaseStateMachineBehavior {

    protected BatmanBlockStateMachine()
    {
        BehaviorType = StateMachineType.SMT_Block;
    }
}
