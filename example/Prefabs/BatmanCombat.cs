using UnityEngine;

/// <summary>
/// What Batman's prefab held for melee combat: the third-person animator's controller, the battle
/// camera, the QTE prefabs with the QTEEventAnimNames assets naming their animator parameters, and
/// the idle reminder. The builders are public so other scenes' Batman and enemies can reuse them.
/// </summary>
public static class BatmanCombat
{
    public const string FinisherKill = "FinisherKill";
    public const string FinisherDeath = "FinisherDeath";
    public const string FinisherVariant = "FinisherVariant";

    /// <summary>Adds the combat data to the prefab BatmanPrefab builds.</summary>
    public static void Build(BatmanController controller)
    {
        BatmanAttackComponent attack = controller.BatmanAttackComp;
        GameObject body = attack.gameObject;
        body.GetComponent<Animator>().runtimeAnimatorController = Controller();
        attack.CombatLocation.transform.localPosition = new Vector3(0f, 0f, 1.5f);
        attack.BattleCamera = Editor.Object("BattleCamera", body, new Vector3(1f, 2.5f, -3.5f));
        // An offensive QTE of two waggles on the sixth hit in a row.
        attack.MinHitsBeforeQTE = 5;
        attack.MaxHitsBeforeQTE = 5;
        attack.NumOfQTEsPerDefenseMin = 2;
        attack.NumOfQTEsPerDefenseMax = 2;
        attack.FinisherKillName = FinisherKill;
        attack.FinisherKillVariantName = FinisherVariant;
        attack.FinisherDeathName = FinisherDeath;
        attack.FinisherDeathVariantName = FinisherVariant;
        attack.NumFinisherVariants = 1;
        attack.CharacterQTEEventPrefab = WaggleQTE("BatmanQTE", Attacker(), Defender(), 1.5f, false);
        // The music stinger of Batman's strikes.
        AudioStinger stinger = attack.CharacterQTEEventPrefab.gameObject.AddComponent<AudioStinger>();
        Editor.Set(stinger, "StingerIdentifier", "QTEStinger");
        Editor.Set(attack.CharacterQTEEventPrefab, "Stinger", stinger);
        attack.DefenseSuccessQTE = MashQTE("BatmanMashQTE");
        Editor.Set(attack, "UIAttackReminder", Reminder(controller.gameObject));
    }

    /// <summary>
    /// Shows its hint when secondary has not been pressed twice within half a second for 3 s of
    /// normal combat, and hides it a second after such a pair of presses.
    /// </summary>
    static UserFeedbackEventSystem Reminder(GameObject root)
    {
        GameObject hint = Editor.Object("AttackReminder", root, new Vector3(0f, 2f, 1f));
        hint.SetActive(false);
        UserFeedbackEventSystem reminder = root.AddComponent<UserFeedbackEventSystem>();
        Editor.Set(reminder, "FeedbackGameObject", hint);
        Editor.Set(reminder, "ExpectedInteraction", Buttons.B_Secondary);
        Editor.Set(reminder, "IdleTimeBeforeFailure", 3f);
        Editor.Set(reminder, "WaitTimeAfterSuccess", 1f);
        Editor.Set(reminder, "InputFrequencyRequired", 2f);
        Editor.Set(reminder, "NumInputEventsRequired", 2);
        return reminder;
    }

    /// <summary>
    /// Idle outside a fight and combat idle in one; a punch (restarted by a combo press) lands with
    /// its Attack event; hit reactions; the QTE attacks, dodges, counters and failures; the finishers.
    /// Every state plays a placeholder clip named after it.
    /// </summary>
    public static AnimatorController Controller()
    {
        AnimatorController controller = new AnimatorController { name = "BatmanCombat" };
        AnimatorState idle = controller.AddState("Idle", 1f, true);
        AnimatorState combatIdle = CombatIdle(controller, idle);

        AnimatorState punch = controller.AddState("Punch", 0.6f);
        combatIdle.AddTransition(punch).AddCondition(AnimatorConditionMode.If, 0f, "IsAttacking");
        punch.AddTransition(punch).AddCondition(AnimatorConditionMode.If, 0f, "IsComboing");
        Event(punch, 0.1f, "StartBufferInput");
        Event(punch, 0.25f, "Attack");
        Event(punch, 0.3f, "StartActiveFrames");
        Event(punch, 0.45f, "EndActiveFrames");
        Event(punch, 0.55f, "EndAttack");
        punch.AddStateMachineBehaviour<RotateToFocusActorStateMachineBehavior>();
        RandomizeBehaviorStateMachine variant = punch.AddStateMachineBehaviour<RandomizeBehaviorStateMachine>();
        variant.RandomParameterName = "PunchVariant";
        variant.NumOfAnims = 3;
        punch.nextState = combatIdle;

        AnimatorState hitReact = Triggered(controller, "HitReact", 0.6f, combatIdle);
        hitReact.AddStateMachineBehaviour<BatmanHitReactStateMachine>();
        hitReact.AddStateMachineBehaviour<DetermineDirectionStateMachineBehavior>().StateValName = "HitDirection";

        foreach (AnimatorState attack in QTEAttacks(controller, combatIdle))
        {
            attack.AddStateMachineBehaviour<BatmanFlourishStateMachine>();
        }
        Triggered(controller, Defender().TriggerName, 0.5f, combatIdle);
        AnimatorState counter = Triggered(controller, CounterDefender().TriggerName, 0.6f, combatIdle);
        counter.motion.AddEvent(new AnimationEvent { time = 0f, functionName = "OnAnimEventRotateToFocusActor", floatParameter = 0.2f });
        AnimatorState failed = Triggered(controller, "QTEFailed", 0.8f, combatIdle);
        failed.AddStateMachineBehaviour<BaseStateMachineBehavior>().BehaviorType = StateMachineType.SMT_HitReactFlourish;
        Triggered(controller, "ForceCancelQTE", 0.2f, combatIdle);

        Triggered(controller, FinisherKill, 1.5f, combatIdle);
        AnimatorState death = Triggered(controller, FinisherDeath, 2f, null);
        Event(death, 1f, "OnPlayerDeathEvent");
        death.nextState = death;
        return controller;
    }

    /// <summary>Combat idle while the InCombat flag is set; its behaviour tells the fighter it is there.</summary>
    public static AnimatorState CombatIdle(AnimatorController controller, AnimatorState idle)
    {
        AnimatorState combatIdle = controller.AddState("CombatIdle", 1f, true);
        idle.AddTransition(combatIdle).AddCondition(AnimatorConditionMode.If, 0f, "InCombat");
        combatIdle.AddTransition(idle).AddCondition(AnimatorConditionMode.IfNot, 0f, "InCombat");
        combatIdle.AddStateMachineBehaviour<BaseStateMachineBehavior>().BehaviorType = StateMachineType.SMT_CombatIdle;
        return combatIdle;
    }

    /// <summary>A state entered from any state by its trigger (named after it), going on to next at its clip's end.</summary>
    public static AnimatorState Triggered(AnimatorController controller, string trigger, float length, AnimatorState next)
    {
        AnimatorState state = controller.AddState(trigger, length);
        controller.AddAnyStateTransition(state).AddCondition(AnimatorConditionMode.If, 0f, trigger);
        state.nextState = next;
        return state;
    }

    public static void Event(AnimatorState state, float time, string function)
    {
        state.motion.AddEvent(new AnimationEvent { time = time, functionName = function });
    }

    /// <summary>
    /// The QTE attacker's strikes, one per attack direction. The attacker's trigger starts the one its
    /// direction names; each strike's clip checks the waggle and then moves on, and a sequence's
    /// next event sets a new direction, which goes on to that strike. With no next event the clip
    /// ends in combat idle.
    /// </summary>
    public static AnimatorState[] QTEAttacks(AnimatorController controller, AnimatorState combatIdle)
    {
        QTEEventAnimNames names = Attacker();
        string[] directions = System.Enum.GetNames(typeof(EAttackDirection));
        AnimatorState[] attacks = new AnimatorState[directions.Length];
        for (int i = 0; i < attacks.Length; i++)
        {
            attacks[i] = controller.AddState("QTEAttack_" + directions[i].Substring(4), 1f);
            controller.AddAnyStateTransition(attacks[i])
                .AddCondition(AnimatorConditionMode.If, 0f, names.TriggerName)
                .AddCondition(AnimatorConditionMode.Equals, i, names.AnimValName);
            Event(attacks[i], 0.5f, "OnQTECheckedAnimEvent");
            Event(attacks[i], 0.8f, "OnMoveToNextEventAnimEvent");
            attacks[i].nextState = combatIdle;
        }
        for (int i = 0; i < attacks.Length; i++)
        {
            for (int j = 0; j < attacks.Length; j++)
            {
                if (i != j)
                {
                    attacks[i].AddTransition(attacks[j]).AddCondition(AnimatorConditionMode.Equals, j, names.AnimValName);
                }
            }
        }
        return attacks;
    }

    /// <summary>The animator parameters of a QTE's attacker: its strike trigger and direction, and the failure trigger.</summary>
    public static QTEEventAnimNames Attacker()
    {
        return Names("QTEAttacker", "QTEAttack", "QTEAttackDir", string.Empty);
    }

    /// <summary>The defender's: the trigger that plays its reaction to each strike.</summary>
    public static QTEEventAnimNames Defender()
    {
        return Names("QTEDefender", "QTEDefend", string.Empty, string.Empty);
    }

    /// <summary>An enemy's counter attack, and the reaction it plays when Batman counters it.</summary>
    public static QTEEventAnimNames CounterAttacker()
    {
        return Names("CounterAttacker", "CounterQTE", string.Empty, "Countered");
    }

    /// <summary>Batman's counter.</summary>
    public static QTEEventAnimNames CounterDefender()
    {
        return Names("CounterDefender", "Counter", string.Empty, string.Empty);
    }

    static QTEEventAnimNames Names(string asset, string trigger, string animVal, string success)
    {
        QTEEventAnimNames names = Editor.Asset<QTEEventAnimNames>(asset);
        names.TriggerName = trigger;
        names.AnimValName = animVal;
        names.QTEFailedName = "QTEFailed";
        names.QTEFailValName = string.Empty;
        names.QTESuccessName = success;
        return names;
    }

    /// <summary>
    /// A waggle QTE: its arrow shows the direction to waggle until the attacker's clip checks it;
    /// the animators slow to a fifth meanwhile. With startedByAnim the attacker's clip shows it.
    /// </summary>
    public static QTEEvent WaggleQTE(string name, QTEEventAnimNames initiator, QTEEventAnimNames defender, float multiplier, bool startedByAnim)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        QTEEvent qte = prefab.AddComponent<QTEEvent>();
        Setup(qte, "QTEArrow", initiator, defender, multiplier, 0.2f);
        qte.StartedByAnim = startedByAnim;
        return qte;
    }

    /// <summary>
    /// The button mash after a won defence: each secondary press adds 5 damage until Batman's strike
    /// lands, its clip slowed to 0.15 for the presses.
    /// </summary>
    public static QTEEventButtonMash MashQTE(string name)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        QTEEventButtonMash mash = prefab.AddComponent<QTEEventButtonMash>();
        Setup(mash, "QTEMash", Attacker(), Defender(), 1f, 0.15f);
        mash.DamageMultipler = 5f;
        mash.FullPowerInputs = 10;
        return mash;
    }

    static void Setup(QTEEvent qte, string element, QTEEventAnimNames initiator, QTEEventAnimNames defender, float multiplier, float slowdown)
    {
        qte.UIElementPrefab = UIElement(element);
        qte.IntiatorEventNames = initiator;
        qte.DefenderEventNames = defender;
        qte.EventMultiplier = multiplier;
        qte.bUseDirection = false;
        qte.TransitionToQTETime = 0.2f;
        qte.QTESlowdownValueMin = slowdown;
        qte.QTESlowdownValueMax = slowdown;
    }

    /// <summary>The popup: the prompt (an arrow turned to the direction) and the success and fail marks.</summary>
    static QTEUIElement UIElement(string name)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        QTEUIElement element = prefab.AddComponent<QTEUIElement>();
        element.BaseElementPrefab = Editor.Object("Prompt", prefab);
        element.SuccessElementPrefab = Editor.Object("Success", prefab);
        element.FailElementPrefab = Editor.Object("Fail", prefab);
        element.BaseElementPrefab.SetActive(false);
        element.SuccessElementPrefab.SetActive(false);
        element.FailElementPrefab.SetActive(false);
        return element;
    }
}
