/*
 * Declares callback delegate types and a struct that pairs one entered callback with one exited
 * callback. Also declares a base animator behavior that raises OnStateMachinedEnteredEvent and
 * OnStateMachinedExitedEvent when its state is entered or exited. Subclasses only set BehaviorType
 * in their constructors, so listeners can tell which kind of state fired.
 */
using UnityEngine;

public delegate void StateMachineEnteredDelegate();
public delegate void StateMachineExitedDelegate();
public struct StateMachineData
{
    public StateMachineEnteredDelegate      EnteredDelegate;
    public StateMachineExitedDelegate       ExitededDelegate;
    public StateMachineData(StateMachineEnteredDelegate StartDel, StateMachineExitedDelegate ExitDel)
    {
        EnteredDelegate = StartDel;
        ExitededDelegate = ExitDel;
    }
}

public class BaseStateMachineBehavior : StateMachineBehaviour {

    public event                            StateMachineEnteredDelegate OnStateMachinedEnteredEvent;
    public event                            StateMachineExitedDelegate OnStateMachinedExitedEvent;

    public StateMachineType                 BehaviorType;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The null check skips raising the event when no handler is subscribed.
        if (OnStateMachinedEnteredEvent != null)
        {
            OnStateMachinedEnteredEvent();
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (OnStateMachinedExitedEvent != null)
        {
            OnStateMachinedExitedEvent();
        }
    }
}
