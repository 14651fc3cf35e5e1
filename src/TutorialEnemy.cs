/*
 * Enemy variant whose attacks, invulnerability and attack wind-up animations can be switched by
 * tutorial code.
 */
using UnityEngine;

public class TutorialEnemy : Enemy {
    private bool TutorialCanAttack = true;

    public void SetTutorialCanAttack(bool InCanAttack)
    {
        TutorialCanAttack = InCanAttack;
    }

    /// <summary>
    /// Both the base rules and the tutorial flag must allow the attack. The flag starts true, so on
    /// its own it changes nothing until set false.
    /// </summary>
    public override bool CanCombatActorAttack()
    {
        return  base.CanCombatActorAttack() && TutorialCanAttack;
    }

    public void TutorialSetInvulnerable(bool bInvulnerable)
    {
        GetHealth().SetForceInvulnerable(bInvulnerable);
    }

    public void StartTutorialWindUp()
    {
        animator.SetTrigger("TutorialAttackIntroTrigger"); 
    }

    public void EndTutorialWindUp()
    {
        animator.SetTrigger("TutorialAttackOutroTrigger");
    }

}
