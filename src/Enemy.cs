/*
 * Drives one enemy AI through patrol, chase, search and melee combat. Intialize caches the sight,
 * health, movement and patrol components and subscribes to their events. The sight callback turns
 * patrol or search into a chase, Update drops a chase the player can no longer be chased in, and
 * ranged hits start a timed search that ends back in patrol. StartCombat hands the enemy to
 * combat: it disables those components and hooks the animator state behaviours and the death
 * handler. TickEnemyCombat, which this class's Update does not call, then counts rage toward
 * RageLimit and fires attacks on a randomized timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
// Enemy Component of the AI.
public class Enemy : CombatActor {

    /// <summary>
    /// Raised from TickEnemyCombat when RageCount passes RageLimit, and only if something is
    /// subscribed.
    /// </summary>
    public delegate void RageDelegate();
    public event RageDelegate OnEnemyRaged;

    public float AttackSpeedTimeMin; // minimum timer for attack spree
    public float AttackSpeedTimeMax; // Maximum time between attack spree
    /// <summary>
    /// Seconds the attack timer must exceed before the next attack. StartCombat and
    /// ResetAttackTimer re-roll it between AttackSpeedTimeMin and AttackSpeedTimeMax.
    /// </summary>
    float CurrentAttackSpeed; // Attack Timespan
    private EEnemyStateCombat CurrentEnemyState; // the ai's state machine
    private bool bInCombat; // is in combat
    /// <summary>
    /// Seconds accumulated only on frames where the enemy may attack. It is cleared after each
    /// attack and on every hit react.
    /// </summary>
    float CurrentAttackTimeStamp; // Attack Timespan
    EnemySight SightComp; // Component reference to enemy sight
    MoveToTarget MoveComp; // Component reference to Move component
    PatrolPathComponent PathComponent; // Component reference to patrol logic
    private List<EnemySpawnComponent> LinkedEnemies = new List<EnemySpawnComponent>();
    private List<Enemy> BattleOnlyPrefabEnemies = new List<Enemy>();
    GrappleEnemy GrappleComponent;
    public Whimsy AttackWhimsy;
    private bool Grappleable; // can the enemy be grabbed? This is needed because there are situations
    // where this might not be the case.
    bool bHasSuperArmor; // Avoids attacks and hitreact

    /// <summary>
    /// Cleared by MoveToNextCombatLocation and set again when the move component reports arrival.
    /// </summary>
    public bool bHasReachedNewCombatLocation;
    CombatActor Opponent;

    public GameObject ThrownObject; // thrown object to hit enemy.
    public bool RagedFinished; // has the rage finished?
    /// <summary>
    /// Rage fires when RageCount exceeds this value, not when it merely reaches it.
    /// </summary>
    public int RageLimit; // how many attacks before rage?

    /// <summary>
    /// Amount ReduceRage subtracts from RageCount, floored at zero.
    /// </summary>
    public int RageReductionOnQTE;

    /// <summary>
    /// Raised by one per hit taken in combat and by RageValue; reset to zero when rage fires.
    /// </summary>
    private int RageCount; // internal rage counter
    public bool bFocused; // is this our current combat target?

    public QTEEvent CounterQTEPrefab;


    private BatmanController BMController;
    public delegate void PlayerFinishDeathDelegate(CombatActor Actor);
    /// <summary>
    /// Raised by OnPlayerFinisherDeathAnimEvent, with this enemy as the actor.
    /// </summary>
    public event PlayerFinishDeathDelegate OnPlayerFinisherDeath;

    /// <summary>
    /// Hidden by FinisherDeath one frame before the finisher death is set.
    /// </summary>
    [SerializeField] GameObject DropShadow;




    // Intialize the AI.
    public void Intialize(PatrolPath NewPath, List<Enemy> EnemyPrefabs, List<EnemySpawnComponent> InLinkedEnemies)
    {
        // Must run before combat or damage. It caches the components and subscriptions every other
        // method relies on, and subscribes NonCombatDeath so a kill outside combat goes through
        // the knockout path.
        Health = GetComponent<HealthComponent>();
        if (animator == null)
        {
            Debug.LogError("anim is null. This enemy must have an Animator component on it's root. Please fix.");
        }

        CurrentEnemyState = EEnemyStateCombat.EESC_Patrol;
        SightComp = GetComponentInChildren<EnemySight>();
        SightComp.OnEnemySawBatman += EnemySawBatman;
        Health.OnActorDied += NonCombatDeath;

        GrappleComponent = GetComponent<GrappleEnemy>();
        // Grappleable is simply whether a GrappleEnemy component exists. OnEnable and
        // NonCombatDeath check it before touching GrappleComponent.
        Grappleable = GrappleComponent != null;

        MoveComp = GetComponent<MoveToTarget>();
        PathComponent = GetComponent<PatrolPathComponent>();

        BMController = Singleton<BatmanController>.Instance;

        PathComponent.IntializePathComp(NewPath);

        // Both lists are kept by reference, so changes the caller makes to them later show through
        // here.
        BattleOnlyPrefabEnemies = EnemyPrefabs;
        LinkedEnemies = InLinkedEnemies;
    }

    public List<Enemy> GetBattleOnlyEnemyPrefabs()
    {
        return BattleOnlyPrefabEnemies;
    }

    public CombatActor GetLinkedEnemy(int Index)
    {
        // Index must lie within LinkedEnemies, or the list indexer throws. The result is whatever
        // that spawn component currently reports as spawned.
        return LinkedEnemies[Index].GetSpawnedAI();
    }

    void OnEnable()
    {
        // Grappleable is false until Intialize runs, so an enable before initialization skips the
        // restore.
        if (KnockedOut() && Grappleable)
        {
            GrappleComponent.RestoreGrappledStateOnLoad();
        }
    }

    public int GetSpawnedEnemyCount()
    {
        return LinkedEnemies.Count;
    }

    public void SetAIState(EEnemyStateCombat InState)
    {
        // Every state change clears the animator's InCombat flag, whatever the target state.
        animator.SetBool("InCombat", false);
        CurrentEnemyState = InState;
        switch (CurrentEnemyState)
        {
            case EEnemyStateCombat.EESC_KnockedOut:
                break;
            case EEnemyStateCombat.EESC_Patrol:
                break;
            case EEnemyStateCombat.EESC_Chase:
                break;
            case EEnemyStateCombat.EESC_Search:
                break;
        }
    }

    public bool IsEnemyChasingBatman()
    {
        return CurrentEnemyState == EEnemyStateCombat.EESC_Chase;
    }

    public bool KnockedOut()
    {
        return CurrentEnemyState == EEnemyStateCombat.EESC_KnockedOut;
    }

    public override bool InCombat()
    {
        return bInCombat;
    }

    private void SuscribeStateMachineEvents()
    {
        // The lookup table is filled once; later calls only add the animator behaviour hooks,
        // removed first so repeated StartCombat calls do not stack the same callbacks.
        if (StateMachineBehaviorData.Count == 0)
        {
            StateMachineBehaviorData.Add(StateMachineType.SMT_Attack, new StateMachineData(null, OnAttackEnded));
            StateMachineBehaviorData.Add(StateMachineType.SMT_HitReactFlourish, new StateMachineData(null, OnQTEFailFinished));
            StateMachineBehaviorData.Add(StateMachineType.SMT_QTESucceedFinish, new StateMachineData(null, OnQTESuccededFinished));
            StateMachineBehaviorData.Add(StateMachineType.SMT_CombatIdle, new StateMachineData(OnCombatIdleEntered, OnCombatIdleExited));
            StateMachineBehaviorData.Add(StateMachineType.SMT_Raged, new StateMachineData(OnRageStarted, OnRageEnded));
        }
        BaseStateMachineBehavior[] AllStates = animator.GetBehaviours<BaseStateMachineBehavior>();
        foreach (BaseStateMachineBehavior CurrentState in AllStates)
        {
            // Assumes each behaviour's BehaviorType is one of the five keys added above, because
            // the dictionary indexer throws for any other key.
            CurrentState.OnStateMachinedEnteredEvent -= StateMachineBehaviorData[CurrentState.BehaviorType].EnteredDelegate;
            CurrentState.OnStateMachinedExitedEvent -= StateMachineBehaviorData[CurrentState.BehaviorType].ExitededDelegate;
            CurrentState.OnStateMachinedEnteredEvent += StateMachineBehaviorData[CurrentState.BehaviorType].EnteredDelegate;
            CurrentState.OnStateMachinedExitedEvent += StateMachineBehaviorData[CurrentState.BehaviorType].ExitededDelegate;
        }
    }

    void OnRageStarted()
    {
        RagedFinished = false;
    }

    void OnRageEnded()
    {
        RagedFinished = true;
    }

    void OnAttackEnded()
    {
        // The end of the attack animation re-opens attacking and drops the super armour that
        // StartAttack set.
        SetCanAttack(true);
        SetSuperArmor(false);
    }

    public override void OnHit()
    {
        // Every hit react restarts the attack timer with a new random delay, so an enemy that
        // keeps being hit keeps postponing its attack.
        ResetAttackTimer();
        animator.SetTrigger("HitReact");
    }
    public void OnSuperHit()
    {
        ResetAttackTimer();
        animator.SetTrigger("SuperHit");
    }

    public void OnCounteredHitreact()
    {
        ResetAttackTimer();
        animator.SetTrigger("CounteredHitreact");
        // Unlike OnHit, a countered hit also allows attacking again at once.
        CanAttack = true;
    }

    public void RageValue(int RageValue)
    {
        // Adds a signed amount directly with no clamp. TickEnemyCombat reads the result on its
        // next call.
        RageCount += RageValue;
    }

    public override void SetActorLookAt(CombatActor Opponent)
    {
        gameObject.transform.LookAt(Opponent.transform.position);
    }

    public override void StartCombat(CombatActor InOpponent, bool bMainFocus, CombatActor.AttackedDelegate InAttackDelegate = null, OnDeathDelegate InDeathDelegate = null)
    {
        // Stops any pending search, lost-chase and hit-react coroutines, so none of them can
        // re-enable sight, movement or patrol during the fight.
        StopAllCoroutines();
        // The patrol death handler is swapped for the combat one so a death is handled only once,
        // also when a second StartCombat hands the same one again.
        Health.OnActorDied -= NonCombatDeath;
        Health.OnActorDied -= InDeathDelegate;
        Health.OnActorDied += InDeathDelegate;
        // Only the given attack delegate stays subscribed. A null delegate leaves OnAttacked
        // empty.
        ClearOnAttacked();
        OnAttacked += InAttackDelegate;
        SuscribeStateMachineEvents();
        bInCombat = true;
        Opponent = InOpponent;
        // Sight, movement and patrol stay off during combat. MoveToNextCombatLocation re-enables
        // movement for a repositioning.
        SightComp.enabled = false;
        MoveComp.enabled = false;
        PathComponent.enabled = false;
        animator.SetBool("InCombat", true);
        bFocused = bMainFocus;
        // The float Random.Range can return either bound. For example, min 1 and max 3 gives a
        // delay anywhere from 1 to 3 seconds.
        CurrentAttackSpeed = Random.Range(AttackSpeedTimeMin, AttackSpeedTimeMax);
    }

    /// <summary>
    /// Switches focus without restarting combat. Like StartCombat, it replaces any OnAttacked
    /// subscriber with the given one.
    /// </summary>
    public void SetFocused(bool bInFocus, CombatActor.AttackedDelegate InAttackDelegate = null)
    {
        bFocused = bInFocus;
        ClearOnAttacked();
        OnAttacked += InAttackDelegate;
    }

    protected override void Attack()
    {
        // After the base attack the enemy may attack again at once. TickEnemyCombat takes this
        // path for unfocused enemies.
        base.Attack();
        SetCanAttack(true);
    }

    public override void StopCombat()
    {
        // Resets the four animator flags, but leaves sight, movement, patrol and the death handler
        // as StartCombat set them.
        bInCombat = false;
        animator.SetBool("IsPatrolling", false);
        animator.SetBool("IsChasing", false);
        animator.SetBool("InCombat", false);
        animator.SetBool("IsSearching", false);
    }

    public override IEnumerator OnDeath(float DeathTime)
    {
        yield return new WaitForSeconds(DeathTime);
        Destroy(gameObject);
    }
    public bool ShouldReduceRangedDamage(EDmgType InDmgType, int Damage)
    {
        // Cancels only ranged damage, and only when health reports below 50 percent or the hit
        // exceeds current health. For example, at 80 health a ranged hit of 100 is cancelled,
        // while a hit of 20 applies.
        return InDmgType == EDmgType.EDmgType_Ranged &&
                (GetHealth().IsBelowAtHealthPercentage(50.0f) ||
                 Damage > GetHealth().GetCurrentHealth());
    }
    public override void TakeDamage(int Damage, EDmgType InDmgType, bool bHitReact = true, HitDirection InDirection = HitDirection.front)
    {
        // If we can't kill this enemy, we don't take damage from a batarang.
        // most of the time.
        if (ShouldReduceRangedDamage(InDmgType, Damage))
        {
            Damage = 0;
        }

        base.TakeDamage(Damage, InDmgType, bHitReact, InDirection);

        // Rage counts once per hit regardless of damage, so a ranged hit cancelled to zero still
        // adds one in combat.
        if (IsAlive() && InCombat())
        {
            RageCount++;
        }
    }

    public override void OnRangedHit(HitDirection InDirection, Transform HitFromLocation)
    {
        // A living enemy turns toward the player and starts searching; a dead one only stops
        // moving.
        if (!Health.bIsDead)
        {
            StartSearch(HitFromLocation);
            animator.SetTrigger("BatarangHit");
            // The direction is passed as its enum's integer value.
            animator.SetInteger("BatarangHitDirection", (int)InDirection);
            StartCoroutine(HitReactMoveStop(InDirection));
        }
        else
        {
            MoveComp.enabled = false;
            PathComponent.enabled = false;
        }
    }

    private IEnumerator HitReactMoveStop(HitDirection InDirection)
    {
        // The agent is held still for 1.5 seconds during the hit react, then gets its earlier
        // speed back. A hit while an earlier one holds it leaves the restore to that one.
        float PrevSpeed = gameObject.GetComponent<NavMeshAgent>().speed;
        if (PrevSpeed == 0.0f)
        {
            yield break;
        }
        gameObject.GetComponent<NavMeshAgent>().speed = 0.0f;
        yield return new WaitForSeconds(1.5f);
        gameObject.GetComponent<NavMeshAgent>().speed = PrevSpeed;
    }

    public void NonCombatDeath(EDmgType DmgType)
    {
        // Zero speed halts the navigation agent at once. Grappling, movement and patrol are then
        // switched off before Die plays the knockout.
        gameObject.GetComponent<NavMeshAgent>().speed = 0.0f;
        if (Grappleable)
        {
            GrappleComponent.enabled = false;
        }
        MoveComp.enabled = false;
        PathComponent.enabled = false;
        Die(4.0f, false);
        animator.SetBool("IsSearching", false);
        animator.SetBool("KnockoutHit", true);
    }

    public void StartAttack()
    {
        // AttackWhimsy is optional; Unity's boolean check skips it when it is unassigned or
        // destroyed.
        if (AttackWhimsy)
        {
            AttackWhimsy.OnGameplayTrigger();
        }
        // Attacking stays closed and super armour stays on until OnAttackEnded. Clearing a queued
        // HitReact keeps it from interrupting the swing.
        CanAttack = false;
        animator.SetTrigger("Attack");
        bHasSuperArmor = true;
        animator.ResetTrigger("HitReact");
    }

    public void EndCounterAttack()
    {
        SetCanAttack(true);
    }
    public bool HasSuperArmor()
    {
        return bHasSuperArmor;
    }

    public void SetSuperArmor(bool InHasSuperArmor)
    {
        bHasSuperArmor = InHasSuperArmor;
    }

    public void DoCounterAttack()
    {
        animator.SetTrigger("CounterAttack");
        // Super armour is cleared by SetSuperArmor(false), which OnAttackEnded and
        // OnQTECheckedAnimEvent call.
        bHasSuperArmor = true;
    }

    public void Update()
    {
        // Leaving the chase state first means the coroutine starts once per lost chase, not every
        // frame.
        if (IsEnemyChasingBatman() && !BMController.CanBeChased())
        {
            CurrentEnemyState = EEnemyStateCombat.EESC_Patrol;
            StartCoroutine(LostBatmanCoroutine());
        }
    }

    public IEnumerator LostBatmanCoroutine()
    {
        // Movement halts for five seconds before sight, movement and patrol all resume.
        MoveComp.enabled = false;
        yield return new WaitForSeconds(5.0f);
        SightComp.enabled = true;
        MoveComp.enabled = true;
        PathComponent.enabled = true;
    }

    public override bool CanCombatActorAttack()
    {
        // Also requires the opponent to be attackable. Opponent is set by StartCombat, so this
        // relies on StartCombat having run.
        return base.CanCombatActorAttack() && Opponent.InAttackableState();
    }

    /// <summary>
    /// Per-frame combat logic. It advances only when called from outside, since this class's Update
    /// does not call it.
    /// </summary>
    public void TickEnemyCombat()
    {
        if (bInCombat)
        {
            // With a RageLimit of 3, the fourth counted hit triggers rage. The counter resets even
            // when nothing is subscribed.
            if (RageCount > RageLimit)
            {
                RageCount = 0;
                if (OnEnemyRaged != null)
                {
                    RagedFinished = false;
                    OnEnemyRaged();
                }
            }
            if (CanCombatActorAttack())
            {
                // The timer is compared before it is advanced, so the attack happens on the first
                // frame after the accumulated time passes the rolled delay.
                if (CurrentAttackTimeStamp > CurrentAttackSpeed) // Time until attack.
                {
                    // Pick an attack.
                    if (bFocused)
                    {
                        // A focused enemy plays the animated attack, which reopens attacking only
                        // at OnAttackEnded. Others take the base path, which reopens it
                        // immediately.
                        StartAttack();
                    }
                    else
                    {
                        Attack();
                    }
                    ResetAttackTimer();
                }
                // The timer only runs while attacking is allowed, so it pauses while, for example,
                // the opponent is not attackable.
                CurrentAttackTimeStamp += Time.deltaTime;
            }
        }
    }

    public void ResetAttackTimer()
    {
        CurrentAttackSpeed = Random.Range(AttackSpeedTimeMin, AttackSpeedTimeMax);
        CurrentAttackTimeStamp = 0.0f;
    }

    public bool IsSearching()
    {
        return CurrentEnemyState == EEnemyStateCombat.EESC_Search;
    }

    IEnumerator SearchForBatman(float SearchTime)
    {
        // After the wait, a dead enemy stays as it is. A living one finishes the search animations
        // before returning to patrol.
        yield return new WaitForSeconds(SearchTime);
        if (!GetHealth().bIsDead)
        {
            yield return StopSearch();
        }
    }

    // Search for batman.
    void BeginSearch(Vector3 SearchLocation, float SearchTime)
    {
        gameObject.GetComponent<Animator>().SetBool("IsSearching", true);
        MoveComp.SetMoveToLocation(SearchLocation, EEnemyStateCombat.EESC_Search);
        StartCoroutine(SearchForBatman(SearchTime));
    }

    public IEnumerator FinishSearchingAnimations()
    {
        Animator EnemyAnimator = gameObject.GetComponent<Animator>();
        EnemyAnimator.SetBool("IsSearching", false);
        EnemyAnimator.SetBool("IsPatrolling", true);
        // The state hash is taken right after the flags change. The loop then waits frame by frame
        // until the animator starts a transition or leaves that state.
        int CurrentAnimationNameHash = EnemyAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;

        while(!EnemyAnimator.IsInTransition(0) && EnemyAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == CurrentAnimationNameHash)
        {
            yield return null;
        }
    }

    public IEnumerator StopSearch()
    {
        yield return StartCoroutine(FinishSearchingAnimations());
        // Patrol resumes only after the animator has reacted. SetAIState also clears the InCombat
        // flag.
        SetAIState(EEnemyStateCombat.EESC_Patrol);
        PathComponent.enabled = true;
    }

    // callback from the sightcomponent
    public void EnemySawBatman(GameObject SeenObject)
    {
        // Only patrolling or searching enemies react, so a sighting in any other state is ignored.
        if (CurrentEnemyState == EEnemyStateCombat.EESC_Patrol || CurrentEnemyState == EEnemyStateCombat.EESC_Search)
        {
            // Sight stays off while chasing; LostBatmanCoroutine turns it back on.
            SightComp.enabled = false;
            CurrentEnemyState = EEnemyStateCombat.EESC_Chase;
            MoveComp.enabled = true;
            MoveComp.SetFollowBatman();
            PathComponent.enabled = false;
        }
    }

    public void StartSearch(Transform HitFromLocation)
    {
        // Uses the same state filter as EnemySawBatman, so a chasing enemy is never pulled into a
        // search.
        if (CurrentEnemyState == EEnemyStateCombat.EESC_Patrol || CurrentEnemyState == EEnemyStateCombat.EESC_Search)
        {
            PathComponent.enabled = false;
            Vector3 TargetLocation = BMController.GetFirstPersonBatman().transform.position;
            // Uses the enemy's own height, so it turns only around the vertical axis.
            gameObject.transform.LookAt(new Vector3(TargetLocation.x, gameObject.transform.position.y, TargetLocation.z));
            // The search lasts 10 seconds, after which SearchForBatman calls StopSearch.
            BeginSearch(TargetLocation, 10.0f);
        }
    }

    public void MoveToNextCombatLocation(Vector3 NewLocation)
    {
        bHasReachedNewCombatLocation = false;
        MoveComp.enabled = true;
        MoveComp.SetMoveToLocation(NewLocation,
                                    EEnemyStateCombat.EESC_Patrol);
        // Arrival is reported through OnActorHasReachedHisDestination to
        // FinishedMoveToNextCombatLocation.
        MoveComp.OnActorHasReachedHisDestination += FinishedMoveToNextCombatLocation;
    }

    public EEnemyStateCombat GetCurrentAIState()
    {
        return CurrentEnemyState;
    }

    private void FinishedMoveToNextCombatLocation()
    {
        MoveComp.enabled = false;
        bHasReachedNewCombatLocation = true;
        // Opponent must already have been set by StartCombat.
        SetActorLookAt(Opponent);
    }


    public IEnumerator FinisherDeath(int VariantNum)
    {
        if(DropShadow)
        {
            DropShadow.SetActive(false);
        }
        // Waits one frame after hiding the shadow before the finisher death is set.
        yield return null;
        SetFinisherDeath(VariantNum);
    }

    void SetIdleAnimation()
    {
        // Integer Random.Range excludes the maximum, so RandVal is 1, 2 or 3. ResetIdleAnimation
        // sets the neutral value 0.
        animator.SetInteger("RandVal", Random.Range(1, 4));
    }

    void ResetIdleAnimation()
    {
        animator.SetInteger("RandVal", 0);
    }

    public override void CombatStateStarted(ECombatState InCombatState)
    {
        // Every combat state first restores normal animator speed, undoing the 0.2 slow-down an
        // unfocused enemy gets during a QTE.
        animator.speed = 1.0f;
        switch (InCombatState)
        {
            case ECombatState.ECS_Combat:
                if (!bFocused)
                {
                    animator.ResetTrigger("HitReact");
                    SetIdleAnimation();
                }
                break;
            case ECombatState.ECS_EndCombat:
                break;
            case ECombatState.ECS_QTECombatCounter:
                break;
            case ECombatState.ECS_QTECombat:
                animator.ResetTrigger("HitReact");
                if (!bFocused)
                {
                    animator.speed = 0.2f;
                }
                break;
            case ECombatState.ECS_PlayerFinishCombat:
                ResetAttackTimer();
                animator.ResetTrigger("Attack");
                ResetIdleAnimation();
                break;
            case ECombatState.ECS_EnemyFinishCombat:
                // When the enemy finishes the player, it plays finisher kill variant 0 and stops
                // attacking.
                SetFinisherKill(0);
                CanAttack = false;
                break;
            case ECombatState.ECS_EnemyRaged:
                // Only the focused enemy plays the rage animation.
                if (bFocused)
                {
                    animator.SetTrigger("Raged");
                }
                break;
        }
    }
    
    public void StartFinisherDeath(int VariantNum)
    {
        StartCoroutine(FinisherDeath(VariantNum));
    }

    private void OnTriggerEnter(Collider other)
    {
        // Positive when the other collider's forward points away from this enemy, meaning the
        // enemy is behind it. That flag goes to CombatManager.StartCombat.
        float Dot = Vector3.Dot((other.gameObject.transform.position - transform.position).normalized,
                                other.gameObject.transform.forward);

        if (other.gameObject.transform.parent)
        {
            Transform ColTestForBatman = other.transform.parent; // This lets us see the parent container of the box collider if
            BatmanController TestSubject = ColTestForBatman.GetComponent<BatmanController>(); // that is indeed on batman.
            if (TestSubject != null && TestSubject.CanFight())
            {
                // Only a living enemy starts combat, and only when none is in progress. The player
                // is forced out of first person first.
                if (IsAlive() && !Singleton<CombatManager>.Instance.IsCombatInProgess())
                {
                    if (TestSubject.BatmanInFirstPerson())
                    {
                        TestSubject.SwitchPerspective();
                    }
                    Singleton<CombatManager>.Instance.StartCombat(this, Dot > 0.0f, this);
                }
            }
        }
    }

    public void ReduceRage(bool bForce)
    {
        // Subtracts RageReductionOnQTE without going below zero. For example, 5 minus 3 gives 2,
        // and 2 minus 3 gives 0.
        RageCount = Mathf.Max(0, RageCount - RageReductionOnQTE);
    }

    public override void OnQTECheckedAnimEvent()
    {
        base.OnQTECheckedAnimEvent();
        // The QTE-checked animation event also ends super armour.
        SetSuperArmor(false);
    }

    public void OnPlayerFinisherDeathAnimEvent()
    {
        if(OnPlayerFinisherDeath != null)
        {
            OnPlayerFinisherDeath(this);
        }
    }

    public void SetEnemyStats(EndlessEnemiesStats InStats)
    {
        // Copies health, attack power, rage limit and the QTE range from the given stats.
        GetHealth().SetMaxHealh(InStats.HP);
        SetAttackPower(InStats.Attack);
        RageLimit = InStats.RageCount;
        NumOfQTEsPerDefenseMax = InStats.QTEMax;
        NumOfQTEsPerDefenseMin = InStats.QTEMin;
    }
}
