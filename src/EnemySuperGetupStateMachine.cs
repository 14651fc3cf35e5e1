/*
 * Reuses the base enter and exit events for a getup state, tagged with BehaviorType
 * SMT_HitReactFlourish.
 */
using UnityEngine;

public class EnemySuperGetupStateMachine : BaseStateMachineBehavior {

    protected EnemySuperGetupStateMachine()
    {
        BehaviorType = StateMachineType.SMT_HitReactFlourish;
    }
}
