using UnityEngine;

/// <summary>
/// What the thug prefab held for the AI and melee combat: its animator's controller, its battle
/// camera, its defence and counter QTE prefabs and its QTE and finisher settings. Build adds them
/// to any thug prefab; Controller is the animator controller alone.
/// </summary>
public static class ThugCombat
{
    public static void Build(Enemy enemy)
    {
        enemy.GetComponent<Animator>().runtimeAnimatorController = Controller();
        enemy.BattleCamera = Editor.Object("EnemyBattleCamera", enemy.gameObject, new Vector3(-1f, 2.5f, -3f));
        enemy.CharacterQTEEventPrefab = BatmanCombat.WaggleQTE("ThugQTE", BatmanCombat.Attacker(), BatmanCombat.Defender(), 1f, false);
        enemy.CounterQTEPrefab = BatmanCombat.WaggleQTE("ThugCounterQTE", BatmanCombat.CounterAttacker(), BatmanCombat.CounterDefender(), 1f, true);
        enemy.NumOfQTEsPerDefenseMin = 1;
        enemy.NumOfQTEsPerDefenseMax = 1;
        enemy.RageReductionOnQTE = 2;
        enemy.FinisherKillName = BatmanCombat.FinisherKill;
        enemy.FinisherKillVariantName = BatmanCombat.FinisherVariant;
        enemy.FinisherDeathName = BatmanCombat.FinisherDeath;
        enemy.FinisherDeathVariantName = BatmanCombat.FinisherVariant;
    }

    /// <summary>
    /// Outside a fight: idle, patrol, chase, search and turn as MoveToTarget and PatrolPathComponent
    /// set their flags, a batarang hit and the knockout. In a fight: combat idle, the attack (its
    /// Attack event hurts Batman), hit reactions, the QTE strikes, the counter attack, the rage and
    /// the finishers. Every state plays a placeholder clip named after it.
    /// </summary>
    public static AnimatorController Controller()
    {
        AnimatorController controller = new AnimatorController { name = "ThugCombat" };
        AnimatorState idle = controller.AddState("Idle", 1f, true);
        AnimatorState combatIdle = BatmanCombat.CombatIdle(controller, idle);
        Locomotion(controller, idle);

        AnimatorState attack = BatmanCombat.Triggered(controller, "Attack", 1.2f, combatIdle);
        BatmanCombat.Event(attack, 0.6f, "Attack");
        BatmanCombat.Event(attack, 0.7f, "OnQTECheckedAnimEvent");
        attack.AddStateMachineBehaviour<EnemyAttackStateMachine>();
        RandomizeBehaviorStateMachine variant = BatmanCombat.Triggered(controller, "HitReact", 0.5f, combatIdle).AddStateMachineBehaviour<RandomizeBehaviorStateMachine>();
        variant.RandomParameterName = "HitVariant";
        variant.NumOfAnims = 3;

        BatmanCombat.QTEAttacks(controller, combatIdle);
        BatmanCombat.Triggered(controller, BatmanCombat.Defender().TriggerName, 0.6f, combatIdle);
        AnimatorState counter = BatmanCombat.Triggered(controller, BatmanCombat.CounterAttacker().TriggerName, 1.2f, combatIdle);
        BatmanCombat.Event(counter, 0.2f, "OnAnimQTEStart");
        BatmanCombat.Event(counter, 0.7f, "OnQTECheckedAnimEvent");
        AnimatorState countered = BatmanCombat.Triggered(controller, BatmanCombat.CounterAttacker().QTESuccessName, 0.8f, combatIdle);
        countered.AddStateMachineBehaviour<BaseStateMachineBehavior>().BehaviorType = StateMachineType.SMT_QTESucceedFinish;
        AnimatorState rage = BatmanCombat.Triggered(controller, "Raged", 1.5f, combatIdle);
        rage.AddStateMachineBehaviour<BaseStateMachineBehavior>().BehaviorType = StateMachineType.SMT_Raged;
        BatmanCombat.Triggered(controller, "ForceCancelQTE", 0.2f, combatIdle);

        BatmanCombat.Triggered(controller, BatmanCombat.FinisherKill, 2f, combatIdle);
        AnimatorState death = BatmanCombat.Triggered(controller, BatmanCombat.FinisherDeath, 2f, null);
        BatmanCombat.Event(death, 1.2f, "OnPlayerFinisherDeathAnimEvent");
        death.nextState = death;
        AnimatorState knockout = BatmanCombat.Triggered(controller, "KnockoutHit", 1.5f, null);
        knockout.nextState = knockout;
        BatmanCombat.Triggered(controller, "BatarangHit", 0.6f, null);
        return controller;
    }

    /// <summary>Each flag MoveToTarget and PatrolPathComponent set plays its loop until it is cleared.</summary>
    static void Locomotion(AnimatorController controller, AnimatorState idle)
    {
        AnimatorState chase = Loop(controller, idle, "Chase", "IsChasing");
        AnimatorState search = Loop(controller, idle, "Search", "IsSearching");
        AnimatorState patrol = Loop(controller, idle, "Patrol", "IsPatrolling");
        AnimatorState turn = Loop(controller, idle, "Turn", "IsRotating");
        foreach (AnimatorState from in new[] { search, patrol, turn })
        {
            from.AddTransition(chase).AddCondition(AnimatorConditionMode.If, 0f, "IsChasing");
        }
        patrol.AddTransition(search).AddCondition(AnimatorConditionMode.If, 0f, "IsSearching");
    }

    static AnimatorState Loop(AnimatorController controller, AnimatorState idle, string name, string flag)
    {
        AnimatorState state = controller.AddState(name, 1f, true);
        idle.AddTransition(state).AddCondition(AnimatorConditionMode.If, 0f, flag);
        state.AddTransition(idle).AddCondition(AnimatorConditionMode.IfNot, 0f, flag);
        return state;
    }
}
