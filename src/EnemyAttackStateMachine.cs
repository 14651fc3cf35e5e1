/*
 * Attack state behavior that raises the base enter and exit events and, when ChangeAttackSpeed is
 * set, swaps the animator speed to AttackSpeed for the length of the state.
 */
using UnityEngine;

public class EnemyAttackStateMachine : BaseStateMachineBehavior {

    protected EnemyAttackStateMachine()
    {
        BehaviorType = StateMachineType.SMT_Attack;
    }

    public bool                     ChangeAttackSpeed = false;
    [HideInInspector]
    public Enemy                    EnemyComponent;
    [HideInInspector]
    public float                    AttackSpeed = 0f;
    float                           AnimatorSpeed = 1.0f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        if(ChangeAttackSpeed)
        {
            // The prior speed is saved here and restored on exit. AttackSpeed defaults to 0, and a
            // speed of 0 holds the animation still.
            AnimatorSpeed = animator.speed;
            animator.speed = AttackSpeed;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        if(ChangeAttackSpeed)
        {
            animator.speed = AnimatorSpeed;
        }

    }

}
