/*
 * Runs Batman's melee side of combat. Presses of the secondary button set animator triggers, and
 * animation callbacks open and close the buffer and combo windows that Update turns into combo
 * triggers. CombatStateStarted, called for each combat state, decides when attack input is bound
 * and whether Batman can be attacked. StartCombat and StopCombat enable and disable the component,
 * handing control between it and the third-person movement. Hits are counted until damage is
 * taken, and CanStartAQTE compares that count with a random threshold. Unity runs Awake before
 * OnEnable on the same object, so ThirdPerson is set before OnEnable uses it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BatmanAttackComponent : CombatActor
{
    /// <summary>
    /// Set by StartCombat when an opponent is given, or by SetFocusActor; RotateToFocusActor and
    /// RotateToFocused read its position directly, so it must be set before they run.
    /// </summary>
    private CombatActor FocusedActor; // the actor that batman should be paired with vs multiple enemies
    public GameObject CombatLocation;               // The location batman should be at during combat


    bool bComboFrameActive;                         // Whether or not the animation is in the combo frame
    bool bAttackInputDetected;                      // Whether or not an input was detected
    bool bCanBufferInputs;                          // Whether or not attacks can be queued

    /// <summary>
    /// Reported by InCombat; BatmanController's Update regenerates health only while this is false.
    /// </summary>
    bool bInCombat = false;
    private BatmanThirdPersonMovement ThirdPerson;  // Reference to the movement component so it can be disabled during combat

    public float FlourishSpeedUpValue;              // How much the animation of a flourish should be sped up by
    public float NoFailFlourishTimestamp;
    /// <summary>
    /// Hits landed since the count was last cleared; TakeDamage, OnEnable and the ECS_QTECombat
    /// state reset it to zero.
    /// </summary>
    int CurrentHits;
    /// <summary>
    /// Drawn in the ECS_Combat state from MinHitsBeforeQTE to MaxHitsBeforeQTE inclusive.
    /// </summary>
    int HitsNeededBeforeQTE;
    public int MinHitsBeforeQTE;
    public int MaxHitsBeforeQTE;

    public event CombatActor.MoveToNextEventDelegate OnPlayerDeath;

    public  QTEEventButtonMash DefenseSuccessQTE = null;
    public Projectile BatarangPrefab;

    public GameObject MeshGameObject;

    /// <summary>
    /// Kept so a new rotation request can stop the running one first; otherwise two coroutines
    /// would drive the mesh rotation at once.
    /// </summary>
    private Coroutine RotateToFocusActorCO = null;

    [SerializeField]
    private UserFeedbackEventSystem UIAttackReminder = null;
    /// <summary>
    /// True from StartCombat until StopCombat, or until Update sees the combat has ended; gates the
    /// reminder toggling in Update.
    /// </summary>
    private bool UIRemindersActive = false;

    public Whimsy AttackTutorialWhimsy = null;
    public Whimsy OffenseQTETutorialWhimsy = null;
    public Whimsy DefensiveQTETutorialWhimsy = null;
    public Whimsy CounterQTETutorialWhimsy = null;

    private BatmanController BMController;

    /// <summary>
    /// Enabling puts the animator in combat, allows attacks, binds the state machine callbacks,
    /// zeroes the hit count and takes control away from third-person movement.
    /// </summary>
    public void OnEnable()
    {
        animator.SetBool("InCombat", true);
        CanAttack = true;
        SuscribeStateMachineEvents();
        CurrentHits = 0;
        ThirdPerson.enabled = false;
        Singleton<BatmanStateManager>.Instance.EnterCombatState();
        UIAttackReminder.EnableFeedbackSystem();
    }

    public void OnDisable()
    {
        // Setting a parameter needs an initialized animator, so the flag is cleared only when it
        // is.
        if (animator.isInitialized)
        {
            animator.SetBool("InCombat", false);
        }

        bInCombat = false;
        UIAttackReminder.DisableIfEnabled();
    }

    public void OnPlayerDeathEvent()
    {
        if (OnPlayerDeath != null)
        {
            OnPlayerDeath();
        }
    }

    /// <summary>
    /// Bound to the flourish state's exit in SuscribeStateMachineEvents; restores normal playback
    /// and lets the health component take damage again.
    /// </summary>
    void OnFlourishEnded()
    {
        SetAnimatorSpeed(1.0f); //Reset animator speed to normal 

        GetHealth().SetForceInvulnerable(false);     //Unlock health if locked during execution
    }

    /// <summary>
    /// Exit callback of the hit-react state; undoes the locks set by OnHit.
    /// </summary>
    void OnHitReactEnded()
    {
        SetCanAttack(true);
        SetAttackable(true);
    }
     
    public void SubscribeInput()
    {
        // Removing first keeps StartAttack bound at most once, since CombatStateStarted subscribes
        // it in more than one state.
        UnsubscribeInput();
        InputEvents.SuscribeButtonInput(true, Buttons.B_Secondary, true, StartAttack);
    }

    public void UnsubscribeInput()
    {
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, true, StartAttack);
    }

    /// <summary>
    /// The trigger is set on every press while CanAttack holds; the press is also remembered only
    /// inside the buffer window or the combo frames. A press remembered during the buffer window
    /// survives StartActiveFrames, so Update turns it into a combo as soon as the combo frames
    /// open.
    /// </summary>
    void StartAttack()
    {
        // If can attack anytime, don't have to worry about buffering or combos
        if (CanAttack)
        {
            // Send trigger without any checks because we will be checking for combo frames in update
            animator.SetTrigger("IsAttacking");

            // If we can buffer inputs, set flag to true
            if (bCanBufferInputs || bComboFrameActive)
            {
                bAttackInputDetected = true;
            }
        }
    }

    protected override void Attack()
    {
        base.Attack();
    }
    public void IncreaseHitCounter()
    {
        ++CurrentHits;
    }

    /// <summary>
    /// Strictly greater: with HitsNeededBeforeQTE at 4, the fifth hit is the first that allows a
    /// QTE.
    /// </summary>
    public bool CanStartAQTE()
    {
        return CurrentHits > HitsNeededBeforeQTE;
    }

    /// <summary>State Machine Functions</summary>
    void StartBufferInput()
    {
        // Opens the window in which presses are queued; StartActiveFrames closes it again.
        bCanBufferInputs = true;
    }

    /// <summary>
    /// Clears every window, any pending press and both attack triggers, so nothing queued fires an
    /// attack after a hit, a state change or the end of combat.
    /// </summary>
    public void EndAttack()
    {
        bCanBufferInputs = false;
        bComboFrameActive = false;
        bAttackInputDetected = false;
        animator.ResetTrigger("IsAttacking");
        animator.ResetTrigger("IsComboing");
    }

    /// <summary>
    /// The combo frames replace the buffer window; a press already flagged stays pending for
    /// Update.
    /// </summary>
    void StartActiveFrames()
    {
        bCanBufferInputs = false;
        bComboFrameActive = true;
    }

    void EndActiveFrames()
    {
        bComboFrameActive = false;
    }

    void Awake()
    {
        // Health comes from the parent object, the same one BatmanController sits on; ThirdPerson
        // is on this object.
        Health = transform.parent.GetComponent<HealthComponent>();
        ThirdPerson = GetComponent<BatmanThirdPersonMovement>();
    }

    void Start()
    {
        BMController = transform.parent.GetComponent<BatmanController>();
    }

    /// <summary>
    /// The lookup is filled only on the first enable, so repeated enables reuse one cache; the
    /// handlers below are removed before they are added, so each is bound once however often the
    /// object is enabled.
    /// </summary>
    void SuscribeStateMachineEvents()
    {
        // Build StateMachineData Cache
        if (StateMachineBehaviorData.Count == 0)
        {
            StateMachineBehaviorData.Add(StateMachineType.SMT_Flourish, new StateMachineData(null, OnFlourishEnded));             // Suscribe to flourish animation's exit state
            StateMachineBehaviorData.Add(StateMachineType.SMT_HitReact, new StateMachineData(null, OnHitReactEnded));
            StateMachineBehaviorData.Add(StateMachineType.SMT_HitReactFlourish, new StateMachineData(null, OnQTEFailFinished));
            StateMachineBehaviorData.Add(StateMachineType.SMT_QTESucceedFinish, new StateMachineData(null, OnQTESuccededFinished));

            // Combat idle is the only state bound on both entry and exit.
            StateMachineBehaviorData.Add(StateMachineType.SMT_CombatIdle, new StateMachineData(OnCombatIdleEntered, OnCombatIdleExited));


        }

        // Each behaviour's BehaviorType must be one of the keys added above, since the loop
        // indexes the dictionary directly.
        BaseStateMachineBehavior[] Behaviors = animator.GetBehaviours<BaseStateMachineBehavior>();

        // Bind to delegates from state machine behaviors
        foreach (var Behavior in Behaviors)
        {
            Behavior.OnStateMachinedEnteredEvent -= StateMachineBehaviorData[Behavior.BehaviorType].EnteredDelegate;
            Behavior.OnStateMachinedExitedEvent -= StateMachineBehaviorData[Behavior.BehaviorType].ExitededDelegate;
            Behavior.OnStateMachinedEnteredEvent += StateMachineBehaviorData[Behavior.BehaviorType].EnteredDelegate;
            Behavior.OnStateMachinedExitedEvent += StateMachineBehaviorData[Behavior.BehaviorType].ExitededDelegate;
        }
    }

    public override void Die(float DeathTimer, bool IsSuperDeath = false)
    {
        // Input is dropped before dying so no attack starts during the death sequence.
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, true, StartAttack);
        base.Die(DeathTimer, false);
    }

    public override IEnumerator OnDeath(float DeathTimer)
    {
        // After DeathTimer seconds, the state manager takes over with game over.
        yield return new WaitForSeconds(DeathTimer);
        Singleton<BatmanStateManager>.Instance.GameOver();
    }

    public void SetRotationToEnemy(Vector3 Location)
    {
        MeshGameObject.transform.LookAt(Location);
    }

    public void ResetMeshObject()
    {
        // Sets the mesh to the world-axis rotation, undoing turns from SetRotationToEnemy and
        // RotateToFocusActor.
        MeshGameObject.transform.rotation = Quaternion.identity;
    }

    private void OnDestroy()
    {


        UnsubscribeInput();
    }

    public override void OnHit()
    {

        // Attacking and being attacked stay locked until OnHitReactEnded runs at the end of the
        // hit-react animation; blocking is dropped and any pending combo cleared.
        SetCanAttack(false);
        SetAttackable(false);
        animator.SetTrigger("HitReact");
        animator.SetBool("Blocking", false);
        EndAttack();
    }

    void Update()
    {
        if (bComboFrameActive && bAttackInputDetected)
        {
            // Both flags are cleared right after the trigger so one press yields one combo step.
            animator.SetTrigger("IsComboing");
            bComboFrameActive = false;
            bAttackInputDetected = false;

        }

        if (UIRemindersActive)
        {
            // Once combat has ended, reminders stop until the next StartCombat; until then the
            // reminder shows only during normal combat.
            if (Singleton<CombatManager>.Instance.HasCombatEnded())
            {
                UIRemindersActive = false;
                UIAttackReminder.DisableIfEnabled();
                return;
            }

            if (Singleton<CombatManager>.Instance.InNormalCombat())
            {
                UIAttackReminder.EnableIfDisabled();
            }
            else
            {
                UIAttackReminder.DisableIfEnabled();
            }
        }
    }

    public override void TakeDamage(int Damage, EDmgType InDmgType, bool bHitReact = true, HitDirection InDirection = HitDirection.front)
    {
        base.TakeDamage(Damage, InDmgType, bHitReact, InDirection);

        // Any damage restarts the count toward a QTE.
        CurrentHits = 0;
    }

    public override void OnRangedHit(HitDirection InDirection, Transform HitFromLocation)
    {
      
    }

    public override void SetActorLookAt(CombatActor EnemyActor)
    {
        // Turns the whole object, whereas SetRotationToEnemy turns only the mesh.
        gameObject.transform.LookAt(EnemyActor.transform.position);
    }

    public override void StartCombat(CombatActor InOpponent, bool bFocused, AttackedDelegate InAttackDelegate = null, OnDeathDelegate InDeathDelegate = null)
    {
        //do bindings for on death and on attack
        Health.OnActorDied -= InDeathDelegate;
        OnAttacked -= InAttackDelegate;

        Health.OnActorDied += InDeathDelegate;
        OnAttacked += InAttackDelegate;

        UIRemindersActive = true;

        bInCombat = true;
        ThirdPerson.enabled = false;
        if (InOpponent)
        {
            FocusedActor = InOpponent;
            SetActorLookAt(InOpponent);
        }

        // If the component was disabled, this runs OnEnable, which finishes the combat setup.
        enabled = true;
    }

    public void SetFocusActor(CombatActor InOpponent)
    {
        FocusedActor = InOpponent;
    }

    public CombatActor GetFocusedActor()
    {
        return FocusedActor;
    }

    public void BeginRotateToFocusActor(float Time)
    {
        // Stops any rotation in progress so one coroutine drives the mesh.
        if (RotateToFocusActorCO != null)
            StopCoroutine(RotateToFocusActorCO);
 	   RotateToFocusActorCO = StartCoroutine(RotateToFocusActor(Time));
   }

    public void OnAnimEventRotateToFocusActor(float Time)
    {
       // Entry point for animation events, which pass the rotation time in seconds.
       BeginRotateToFocusActor(Time);
    }

   public IEnumerator RotateToFocusActor(float RotationTime)
   {
   	   // The target is fixed when the coroutine starts, so later movement of the focused actor is
   	   // not followed. Each frame blends from the current rotation by elapsed/RotationTime; with
   	   // RotationTime 0.5 at 60 frames per second the fraction runs 0, about 0.03, 0.07 and so on,
   	   // and the loop ends once 0.5 seconds have passed.
   	   Quaternion NewRotation = Quaternion.LookRotation(FocusedActor.transform.position - MeshGameObject.transform.position);
   	   float CurrentTime = 0;
   	   while (CurrentTime < RotationTime)
   	   {
   	   	    MeshGameObject.transform.rotation = Quaternion.Lerp(MeshGameObject.transform.rotation, NewRotation, CurrentTime / RotationTime);
   	   		yield return null;
   	   		CurrentTime += Time.deltaTime;
   	   }
   }
 
    public void RotateToFocused()
    {
         SetRotationToEnemy(FocusedActor.transform.position);
    }

    public override bool InCombat()
    {
        return bInCombat;
    }

    public override void StopCombat()
    {
        // Reverses StartCombat: disables this component, clears the death and attack bindings,
        // restores the controller's non-combat death handler and hands control back to
        // third-person movement.
        UIAttackReminder.DisableFeedbackSystem();
        UIRemindersActive = false;
        bInCombat = false;
        enabled = false;
        Health.ClearOutDeathDelegate();
        ResetMeshObject();

        ClearOnAttacked();

        BMController.RegistarNonCombatDeath();

        ThirdPerson.enabled = true;

    }

    public override void CombatStateStarted(ECombatState InCombatState)
    {
        // Each state starts with attack input unbound; only ECS_Combat and ECS_QTECombatCounter
        // bind it again.
        UnsubscribeInput();

        switch (InCombatState)
        {
            case ECombatState.ECS_Combat:
                {


                    // Random.Range with integers excludes the maximum, hence the +1: Min 3 and Max
                    // 6 give 3 to 6.
                    HitsNeededBeforeQTE = Random.Range(MinHitsBeforeQTE, MaxHitsBeforeQTE + 1);
                    SubscribeInput();
                    SetCanAttack(true);
                    bAttackableState = true;
                    if (CombatStartedWhimsy)
                    {
                        CombatStartedWhimsy.OnGameplayTrigger();
                    }
                }
                break;
            case ECombatState.ECS_QTECombatCounter:
                {
                    SubscribeInput();
                    SetCanAttack(true);
                    bAttackableState = false;
                }
                break;
            case ECombatState.ECS_EndCombat:
                {
                    // Same reset as ResetMeshObject.
                    MeshGameObject.transform.rotation = Quaternion.identity;
                    EndAttack();
                    SetCanAttack(false);
                    bAttackableState = false;
                    if (CombatFinishedWhismy)
                    {
                        CombatFinishedWhismy.OnGameplayTrigger();
                    }
                }
                break;
            case ECombatState.ECS_QTECombat:
                {
                    bAttackableState = true;
                    animator.ResetTrigger("EnemyRaged");
                    EndAttack();
                    // The hit count restarts when a QTE begins.
                    CurrentHits = 0;
                }
                break;
            case ECombatState.ECS_PlayerFinishCombat:
                {
                    bAttackableState = false;
                    EndAttack();
                }
                break;

            case ECombatState.ECS_EnemyFinishCombat:
                {
                    SetFinisherDeath(0);
                    bAttackableState = false;
                }
                break;
            case ECombatState.ECS_EnemyRaged:
                {
                    EndAttack();
                    bAttackableState = true;
                    animator.SetTrigger("EnemyRaged");
                }
                break;
            default:
                break;

        }
    }

}
