/*
 * Runs combat as an endless series of waves on top of CombatManager. IntiateCombat must run first:
 * it creates the wave dialog, seeds the per-level enemy stats and enters WaveStart. Update ticks a
 * small wave state machine. After a countdown of WaveStartEndTime seconds, StartNewWave spawns up
 * to three random enemies and the state becomes WaveOnGoing. When the base class reports all
 * enemies finished, the state becomes WaveFinished. After another WaveStartEndTime seconds,
 * EndCurrentWave banks points, bumps the wave number, scales the stats and returns to WaveStart.
 * When the player dies, TotalPoints is submitted as a high score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndlessCombatManager : CombatManager
{
    public GameObject WaveDialogObject;
    /// <summary>
    /// Only WaveStart and WaveFinished advance the timer and the UI; while WaveOnGoing, nothing in
    /// TickWaveStates runs.
    /// </summary>
    WaveState CurrentWaveState;
    
    /// <summary>
    /// Starts at 1 and also multiplies the points banked for a wave, so later waves are worth more.
    /// </summary>
    int CurrentWaveNum = 1;
    /// <summary>
    /// Length in seconds of both timed phases: the pre-wave countdown and the post-wave pause.
    /// </summary>
    public float WaveStartEndTime;
    /// <summary>
    /// Seconds spent in the current timed phase; SetWaveState resets it so each phase gets the full
    /// WaveStartEndTime.
    /// </summary>
    float CurrentTimeStamp;

    public int MaxQTE;
    /// <summary>
    /// This and NumberRoundsPerRageDecrease are used as moduli of the wave number in UpdateStats,
    /// so they must be nonzero.
    /// </summary>
    public int NumberRoundsPerQTEIncrease;
    public int MinRageCount;
    public int NumberRoundsPerRageDecrease;
    /// <summary>
    /// Fractions applied each wave and truncated to int; for example HP 100 with 0.1 becomes 110,
    /// then 121, then 133.
    /// </summary>
    public float HPPerWaveIncrease;
    public float AttackPwerPerWaveIncrease;
    /// <summary>
    /// The list index is both the enemy type rolled in CreateNextWavesOfEnemies and the thug level
    /// passed to SetThugsStats.
    /// </summary>
    public List<EndlessEnemiesStats> BasePrefabs = new List<EndlessEnemiesStats>();

    //Wave UI Object
    GameObject WaveUIObject;
    EndlessUI WaveUIController;

    //Current Enemy Stats
    EndlessEnemiesStats CurrentThugLevelOneStats;
    EndlessEnemiesStats CurrentThugLevelTwoStats;
    EndlessEnemiesStats CurrentThugLevelThreeStats;

    //Points
    int PointCanBeEarnedThisWave;
    int TotalPoints;

    //Combat Reminder System
    UserFeedbackEventSystem CombatReminders;

    /// <summary>
    /// Subscribes to pause notifications; OnDisable removes the handler again.
    /// </summary>
    void Start()
    {
        base.Start();
        TryGetCombatReminderSystem();
        Singleton<BatmanStateManager>.Instance.OnGameWasPaused += ToggleEndlessModePaused;
    }

    void OnDisable()
    {
        // Unsubscribes only while the state manager singleton still exists.
        if(Singleton<BatmanStateManager>.DoesExist())
        {
            Singleton<BatmanStateManager>.Instance.OnGameWasPaused -= ToggleEndlessModePaused;
        }
    }

    /// <summary>
    /// Reminders are switched off here and come back on only during the last second of a countdown
    /// (see UpdateWaveUI).
    /// </summary>
    void TryGetCombatReminderSystem()
    {
        if(Singleton<BatmanController>.DoesExist())
        {
            CombatReminders = Singleton<BatmanController>.Instance.GetFeedbackSystem();
            CombatReminders.DisableFeedbackSystem();
        }
    }

    /// <summary>
    /// Changing state always restarts the phase timer.
    /// </summary>
    public void SetWaveState(WaveState InCurrentWaveState)
    {
        CurrentWaveState = InCurrentWaveState;
        CurrentTimeStamp = 0.0f;
    }

    public void TickWaveStates()
    {
        // A transition fires on the first tick after the elapsed time exceeds WaveStartEndTime.
        if(CurrentTimeStamp > WaveStartEndTime)
        {
            if(CurrentWaveState == WaveState.EWS_WaveStart)
            {
                StartNewWave();
            }
            else if(CurrentWaveState == WaveState.EWS_WaveFinished)
            {
                EndCurrentWave();
            }
            CurrentTimeStamp = 0.0f;
        }

        // The timer only runs in the two timed states, so a wave in progress never times out.
        if(CurrentWaveState == WaveState.EWS_WaveStart || CurrentWaveState == WaveState.EWS_WaveFinished)
        {
            CurrentTimeStamp += Time.deltaTime;
            UpdateWaveUI();
        }
    }

    void StartNewWave()
    {
        // The state leaves WaveStart before the spawn coroutine starts, so the next tick cannot
        // start a second wave.
        SetWaveState(WaveState.EWS_WaveOnGoing);
        StartCoroutine(StartNewWaveCO());
        DeactivateWaveUI();
    }

    void EndCurrentWave()
    {
        // Points are banked before the increment; for example, 30 spawnable points at wave 3 add
        // 90.
        TotalPoints += (PointCanBeEarnedThisWave * CurrentWaveNum);
        CurrentWaveNum++;
        // The stats update sees the new wave number; with NumberRoundsPerQTEIncrease 2, QTE rises
        // on entering waves 2, 4, 6 and so on.
        UpdateStats();
        SetWaveState(WaveState.EWS_WaveStart);
        ActivateStartWaveUI();
    }

    void UpdateWaveUI()
    {
        if(CurrentWaveState == WaveState.EWS_WaveStart)
        {
            // Truncated toward zero: with WaveStartEndTime 5 and 4.3 seconds elapsed this gives 0,
            // so the final second reads 0.
            int CountDown = (int)(WaveStartEndTime - CurrentTimeStamp);
            WaveUIController.SetWaveNumber(CurrentWaveNum);
            WaveUIController.SetWaveCountdown(CountDown);

            // Reminders are enabled only while the countdown shows 0 and are kept off for the rest
            // of the countdown.
            if(CountDown == 0)
            {
                CombatReminders.EnableIfDisabled();
            }
            else
            {
                CombatReminders.DisableIfEnabled();
            }
        }
        else if(CurrentWaveState == WaveState.EWS_WaveFinished)
        {
            WaveUIController.SetWaveNumber(CurrentWaveNum);
        }
    }

    public override void Update()
    {
        base.Update();
        TickWaveStates();
    }

    void ToggleEndlessModePaused(bool IsPaused)
    {
        // The wave dialog is made only when the first fight starts.
        if(WaveUIObject == null)
        {
            return;
        }

        // Pausing always hides the dialog; unpausing shows it again only outside an ongoing wave.
        if(IsPaused)
        {
            WaveUIObject.SetActive(false);
        }
        else if(CurrentWaveState != WaveState.EWS_WaveOnGoing)
        {
            // The dialog stays hidden while a wave is fought.
            WaveUIObject.SetActive(true);
        }
    }

    void DeactivateWaveUI()
    {
        WaveUIController.HideText();
        WaveUIObject.SetActive(false);
    }

    void ActivateStartWaveUI()
    {
        WaveUIObject.SetActive(true);
        WaveUIController.DisplayWaveStartText();
    }

    void ActivateEndWaveUI()
    {
        WaveUIObject.SetActive(true);
        WaveUIController.DisplayWaveEndText();
    }

    /// <summary>
    /// Instead of ending combat, clearing a wave starts the WaveFinished pause and shows the
    /// end-of-wave text.
    /// </summary>
    protected override IEnumerator AllEnemiesFinishedCombatEnd()
    {
        SetWaveState(WaveState.EWS_WaveFinished);
        ActivateEndWaveUI();
        yield return null;
    }

    /// <summary>
    /// The score is recorded first, then there is half a second before the base death handling
    /// runs.
    /// </summary>
    protected override IEnumerator BatmanDiedCombatEnd()
    {
        Singleton<PeristantManager>.Instance.AddNewHighScore(TotalPoints);
        yield return new WaitForSeconds(0.5f);
        yield return base.BatmanDiedCombatEnd();
    }

    /// <summary>
    /// The level matches the BasePrefabs index; any value other than 0 to 2 leaves the enemy's
    /// stats untouched.
    /// </summary>
    public void SetThugsStats(Enemy CurrentEnemy, int ThugLevel)
    {
        switch(ThugLevel)
        {
            case 0:
            CurrentEnemy.SetEnemyStats(CurrentThugLevelOneStats);
            break;
            case 1:
            CurrentEnemy.SetEnemyStats(CurrentThugLevelTwoStats);
            break;
            case 2:
            CurrentEnemy.SetEnemyStats(CurrentThugLevelThreeStats);
            break;
        }
    }

    /// <summary>
    /// Replaces the previous wave's enemy list and point total, then spawns 1 to 3 enemies
    /// (Random.Range's int upper bound is exclusive). Each enemy goes into the melee slot returned
    /// by FindEmptySpot(0).
    /// </summary>
    public IEnumerator CreateNextWavesOfEnemies()
    {
        NewCombatEnemies.Clear();
        PointCanBeEarnedThisWave = 0;

        int NumbOfEnemies = Random.Range(1, 4);
        for(int i = 0; i < NumbOfEnemies; i++)
        {
            int TypeOfEnemy = Random.Range(0, BasePrefabs.Count);
            int SpotIndex = FindEmptySpot(0);

            // A result of -1 means no free slot; that enemy is skipped and adds no points.
            if(SpotIndex != -1)
            {
                // Last() then fetches the instance that was just added.
                NewCombatEnemies.AddUnique<Enemy>( GameObject.Instantiate( BasePrefabs[TypeOfEnemy].EnemyPrefab ));
                MeleeEnemyComps[SpotIndex] = NewCombatEnemies.Last();
                MeleeEnemyComps[SpotIndex].Intialize(null, null, null);
                MeleeEnemyComps[SpotIndex].transform.position = CurrentCombatVolumeData.MeleeEnemyPositions[SpotIndex];
                MeleeEnemyComps[SpotIndex].SetActorLookAt(BatmanAC);
                // The rolled type doubles as the stat level, so prefab 0 always gets level-one
                // stats, prefab 1 level-two stats, and so on.
                SetThugsStats(MeleeEnemyComps[SpotIndex], TypeOfEnemy);
                PointCanBeEarnedThisWave += BasePrefabs[TypeOfEnemy].PointsEarnedPerKill;
            }
        }

        // StartCombat and the finisher subscription run only after one frame has passed since
        // instantiation.
        yield return null;
        for(int i = 0; i < NewCombatEnemies.Count; i++)
        {
            NewCombatEnemies[i].StartCombat(BatmanAC, false, StartCounterQTE, EnemyDied);
            NewCombatEnemies[i].OnPlayerFinisherDeath += FinisherDeath;
        }
    }

    /// <summary>
    /// The state is set directly rather than through SetWaveState, so the timer is not reset here.
    /// The wave UI is created before ActivateStartWaveUI, which needs WaveUIObject.
    /// </summary>
    public override void IntiateCombat()
    {
        CurrentWaveState = WaveState.EWS_WaveStart;
        BatmanAC.StartCombat(FocusEnemyComp, true, OnPlayerAttacked, PlayerDied);
        IntializeWaveUI();
        ActivateStartWaveUI();
        IntializeStats();
        BatmanAC.transform.LookAt( CurrentCombatVolumeData.MeleeEnemyPositions[0] );

        if(CombatReminders != null)
        {
            CombatReminders.DisableFeedbackSystem();
        }
        else
        {
            TryGetCombatReminderSystem();
        }
           
    }

    /// <summary>
    /// Needs at least three BasePrefabs. EndlessEnemiesStats is a struct, so these are copies:
    /// UpdateThugStats builds up its changes in them across waves and BasePrefabs keep their values.
    /// </summary>
    void IntializeStats()
    {
        CurrentThugLevelOneStats = BasePrefabs[0];
        CurrentThugLevelTwoStats = BasePrefabs[1];
        CurrentThugLevelThreeStats = BasePrefabs[2];
    }

    /// <summary>
    /// All three levels get the same QTE and rage decisions for this wave.
    /// </summary>
    void UpdateStats()
    {
        bool IsQTEIncrease = (CurrentWaveNum % NumberRoundsPerQTEIncrease == 0);
        bool IsRageDecrease = (CurrentWaveNum % NumberRoundsPerRageDecrease == 0);

        UpdateThugStats(ref CurrentThugLevelOneStats,IsQTEIncrease, IsRageDecrease);
        UpdateThugStats(ref CurrentThugLevelTwoStats,IsQTEIncrease, IsRageDecrease);
        UpdateThugStats(ref CurrentThugLevelThreeStats,IsQTEIncrease, IsRageDecrease);
    }

    void UpdateThugStats(ref EndlessEnemiesStats CurrentThug, bool IsQTEIncrease, bool IsRageDecrease)
    {
        CurrentThug.HP += (int)(CurrentThug.HP * HPPerWaveIncrease);
        CurrentThug.Attack += (int)(CurrentThug.Attack * AttackPwerPerWaveIncrease);

        if(IsQTEIncrease)
        {
            // Both bounds rise together and are then capped; for example, min 2 and max 4 with
            // MaxQTE 4 become 3 and 4.
            CurrentThug.QTEMin++;
            CurrentThug.QTEMax++;
            CurrentThug.QTEMax = Mathf.Min(CurrentThug.QTEMax, MaxQTE);
            CurrentThug.QTEMin = Mathf.Min(CurrentThug.QTEMin, MaxQTE);
        }

        if(IsRageDecrease)
        {
            // Rage count drops by one and never goes below MinRageCount.
            CurrentThug.RageCount--;
            CurrentThug.RageCount = Mathf.Max(CurrentThug.RageCount, MinRageCount);
        }
    }

    /// <summary>
    /// The dialog is placed one unit along the camera node's forward and rotated to face the node.
    /// </summary>
    public void IntializeWaveUI()
    {
        WaveUIObject = Instantiate(WaveDialogObject);
        WaveUIController = WaveUIObject.GetComponent<EndlessUI>();
        WaveUIController.Initialize();

        Transform CameraTransform = GameController.Instance.visualHeadingNode;
        WaveUIObject.transform.position = CameraTransform.position + CameraTransform.forward;
        WaveUIObject.transform.LookAt( CameraTransform );
    }

    /// <summary>
    /// Waits for the whole spawn coroutine, including its one-frame delay, before focusing the
    /// enemy in melee slot 0. Combat state is set only after the focus is wired to the player.
    /// </summary>
    public IEnumerator StartNewWaveCO()
    {
        MoveActorsToCombatLocation();

        yield return StartCoroutine( CreateNextWavesOfEnemies() );
        FocusEnemyComp = MeleeEnemyComps[0];
        FocusEnemyComp.StartCombat(BatmanAC, true, PlayerTakeDamageEvent, EnemyDied);
        FocusEnemyComp.SetActorLookAt(BatmanAC);
        FocusEnemyComp.OnEnemyRaged += EnemyRaged;
        FinisherInProgress = false;
        Singleton<EnemyManager>.Instance.DisableNonCombatEnemies();

        BatmanAC.SetFocusActor(FocusEnemyComp);
        BatmanAC.SetActorLookAt(FocusEnemyComp);
        BatmanAC.RotateToFocused();

        SetCombatState(ECombatState.ECS_Combat, false);
    }
}
