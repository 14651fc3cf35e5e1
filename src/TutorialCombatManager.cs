/*
 * Runs a scripted combat tutorial on top of CombatManager. The stages go Attack, OffensiveQTE,
 * DefensiveQTE, CounterQTE, then the end. Attack advances after NumPunchesForAttackTutorial hits.
 * A successful offensive QTE moves to the defensive stage. A successful defensive QTE starts a
 * follow-up QTE whose success opens the counter stage. EndTutorial starts once
 * NumOfCountersForTutorial counters have succeeded. A failed offensive or defensive QTE is rebuilt
 * until it succeeds. Each stage change briefly freezes all actors, and the extra enemies spawned
 * hidden at combat start are woken in the counter stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialCombatManager : CombatManager
{		

	private CombatTutorialState CurrentTutorialState;
	public float TutorialTime;
	public int NumPunchesForAttackTutorial;
	public int NumOfCountersForTutorial;
	private int CurrentNumberOFAttackTorialPunches; 
	private int CurrentNumberOfCounters;


	public override void IntiateCombat()
	{
		base.IntiateCombat();
		// With attack power 0, the punches in the attack stage only count toward advancing.
		BatmanAC.SetAttackPower(0);
		SetTutorialState(CombatTutorialState.CTS_Attack); 
	}


	public void SetTutorialState(CombatTutorialState InState)
	{
		// The pause is started but not awaited, so the stage setup below runs in the same frame
		// while input is already unsubscribed.
		StartCoroutine( TutorialPause() );

		switch(InState)
		{
			case CombatTutorialState.CTS_None:
				break;
			case CombatTutorialState.CTS_Attack:
				//Start Whimsy for Attacks.
				if(BatmanAC.AttackTutorialWhimsy)	
					BatmanAC.AttackTutorialWhimsy.OnGameplayTrigger();
				
				// The focused enemy cannot fight back while the player practises punches.
				FocusEnemyComp.SetCanAttack(false);
				break;
			case CombatTutorialState.CTS_OffensiveQTE:
				BatmanAC.SetCanAttack(false);
				
				if(BatmanAC.OffenseQTETutorialWhimsy)	
					BatmanAC.OffenseQTETutorialWhimsy.OnGameplayTrigger();
				
				StartOffseniveTutorialQTE();
				break;
			case CombatTutorialState.CTS_DefensiveQTE:
				//Start Whimsys for Defensive.
				if(BatmanAC.DefensiveQTETutorialWhimsy)	
					BatmanAC.DefensiveQTETutorialWhimsy.OnGameplayTrigger();

				StartDefensiveQTE();
				break;
			case CombatTutorialState.CTS_CounterQTE:
				BeginCounterQTETutorial();	
				break;
			default:
				break;			
		}
		
		// The state is stored after the switch, so handlers that run during the switch still see
		// the previous state.
		CurrentTutorialState = InState;
	}

	void BeginCounterQTETutorial()
	{
		//Start a whimsy.
		if(BatmanAC.CounterQTETutorialWhimsy)	
			BatmanAC.CounterQTETutorialWhimsy.OnGameplayTrigger();

        StartCounterEnemies();

        //Force KO current enemy, and move him away.
        FocusEnemyComp.animator.SetTrigger("Death");
        // The first focus enemy is knocked out, and the first spawned extra enemy takes its place.
        // This relies on CreatedExtraCombatEnemies having added at least one enemy.
        FocusEnemyComp.Die(4, false);

        BatmanAC.SetCanAttack(false);

        //Set New EnemyFocus and put and enemy into counter state.
        FocusEnemyComp = NewCombatEnemies[0];

        BatmanAC.SetFocusActor(FocusEnemyComp);
		BatmanAC.RotateToFocused();

        FocusEnemyComp.SetFocused(true, PlayerTakeDamageEvent);
        FocusEnemyComp.SetCanAttack(false);
        //You need to counter this current enemy using the counter QTE, but aren't able to get damaged.
	}

	public IEnumerator TutorialPause()
	{
		// Input is off for 0.5 s before every animator freezes for TutorialTime. Afterwards,
		// speeds are set to 1 rather than their earlier values and input comes back. Overlapping
		// calls each run to the end, so the first to finish restores input.
		BatmanAC.UnsubscribeInput();
		//STOP EVERYONE!
		yield return new WaitForSeconds(0.5f);

		BatmanAC.SetAnimatorSpeed(0);
		FocusEnemyComp.SetAnimatorSpeed(0);
		for(int i = 0; i < NewCombatEnemies.Count; i++)
		{
			NewCombatEnemies[i].SetAnimatorSpeed(0);
		}

		yield return new WaitForSeconds(TutorialTime);

		BatmanAC.SetAnimatorSpeed(1);
		FocusEnemyComp.SetAnimatorSpeed(1);

		for(int i = 0; i < NewCombatEnemies.Count; i++)
		{
			NewCombatEnemies[i].SetAnimatorSpeed(1);
		}
		BatmanAC.SubscribeInput();
	}

    /// <summary>
    /// Called when a counter sequence settles its initiator. The old focus is released with
    /// StartCounterQTE as its callback and may attack again. The initiator becomes the focus with
    /// super armor, cannot attack, and player input is cut.
    /// </summary>
    protected override void SwitchFocusActorQTE(CombatActor Intiator)
    {
        //Switches this FocusEnemyComp to a counter enemy state.
        FocusEnemyComp.SetFocused(false, StartCounterQTE);
        FocusEnemyComp.SetCanAttack(true);

        FocusEnemyComp = (Enemy)Intiator;
        FocusEnemyComp.SetFocused(true, PlayerTakeDamageEvent);

        //Enemy go into super armor state.
        FocusEnemyComp.SetSuperArmor(true);
        FocusEnemyComp.SetCanAttack(false);

        BatmanAC.SetFocusActor(FocusEnemyComp);
        BatmanAC.EndAttack();
        BatmanAC.UnsubscribeInput();
    }

    public override IEnumerator CreatedExtraCombatEnemies()
    {
        // Each non-null battle-only prefab needs a free light-enemy slot. When FindEmptySpot
        // returns -1, that prefab is skipped. Spawned enemies take the slot's position and face
        // the player.
        for (int i = 0; i < FocusEnemyComp.GetBattleOnlyEnemyPrefabs().Count; ++i)
        {
            if (FocusEnemyComp.GetBattleOnlyEnemyPrefabs()[i] != null)
            {
                //Add One Light enemy into the available slots we have.
                int SpotIndex = FindEmptySpot(EnemyTypes.E_Light);

                if (SpotIndex != -1)
                {
                    NewCombatEnemies.AddUnique(Instantiate(FocusEnemyComp.GetBattleOnlyEnemyPrefabs()[i]));
                    MeleeEnemyComps[SpotIndex] = NewCombatEnemies.Last(); 

                    NewCombatEnemies.Last().Intialize(null, null, null);
                    NewCombatEnemies.Last().transform.position = CurrentCombatVolumeData.MeleeEnemyPositions[SpotIndex];

                    NewCombatEnemies.Last().SetActorLookAt(BatmanAC);
                }
            }
        }

        // After one frame, every enemy in the list is hidden and disabled until
        // StartCounterEnemies wakes it. Each is hooked to FinisherDeath, which does nothing in
        // this class.
        yield return null;

        //Make Enemies instantiated not work.
        for (int i = 0; i < NewCombatEnemies.Count; ++i)
        {
            NewCombatEnemies[i].OnPlayerFinisherDeath += FinisherDeath;
            NewCombatEnemies[i].enabled = false;
            NewCombatEnemies[i].gameObject.SetActive(false);
        }
    }

    void StartCounterEnemies()
    {       
        for (int i = 0; i < NewCombatEnemies.Count; ++i)
        {
            NewCombatEnemies[i].enabled = true;
            NewCombatEnemies[i].gameObject.SetActive(true);
            // Counter enemies report their attacks through StartCounterQTE and their deaths
            // through EnemyDied.
            NewCombatEnemies[i].StartCombat(BatmanAC, false, StartCounterQTE, EnemyDied);
        }
    }

    protected override void OnPlayerAttacked(CombatActor Owner, int Damage, bool bHitReact)
    {
        // A hit counts only while the focus lacks super armor. The stage advances only from
        // Attack, so later hits are counted but change nothing.
        if (!FocusEnemyComp.HasSuperArmor())
        {
            CurrentNumberOFAttackTorialPunches++;
            EnemyTakeDamage(Owner, Damage, false);

            if (BatmanAC != null)
            {
                if (CurrentNumberOFAttackTorialPunches >= NumPunchesForAttackTutorial)
                {
                    if (CurrentTutorialState == CombatTutorialState.CTS_Attack)
                    {
                        SetTutorialState(CombatTutorialState.CTS_OffensiveQTE);
                    }
                }
            }
        }
    }

    void StartOffseniveTutorialQTE(bool force = false)
    {
        QTESequence OffenseQTE = new QTESequence(BatmanAC, FocusEnemyComp, BatmanAC.CharacterQTEEventPrefab, FocusEnemyComp.transform.position, BatmanAC.transform.rotation, false);
        CombatQTEManager.AddQTESequence(OffenseQTE);

        // Failing re-enters this method, which builds and queues a fresh sequence. This repeats
        // until one succeeds.
        OffenseQTE.OnQTESequencedFailed += StartOffseniveTutorialQTE;
        OffenseQTE.OnQTESequencedSucceded += OffensiveQTESucceded;
    }

    void StartDefensiveQTE(bool bForcedQTE = true)
    {
        // The defense QTE is forced through an animator trigger and shown from the enemy's battle
        // camera. Failure restarts it the same way.
        BatmanAC.animator.SetTrigger("bForceDefenseQTE");
        QTESequence DefenseQTE = new QTESequence(FocusEnemyComp, BatmanAC, FocusEnemyComp.CharacterQTEEventPrefab, BatmanAC.transform.position, FocusEnemyComp.transform.rotation, true);

        CombatQTEManager.AddQTESequence(DefenseQTE);

        BatmanController.SwitchCamera(FocusEnemyComp.BattleCamera, true, false, false, null, null);
        DefenseQTE.OnQTESequencedSucceded += StartDefenseSuccessQTE;
        DefenseQTE.OnQTESequencedFailed += StartDefensiveQTE;
    }


    void OffensiveQTESucceded()
    {
        SetTutorialState(CombatTutorialState.CTS_DefensiveQTE); 
    }

    protected override void StartDefenseSuccessQTE()
    {
        // Success returns the camera to the player's battle camera before the follow-up QTE. Only
        // the success of that follow-up moves on to the counter stage.
        BatmanController.SwitchCamera(BatmanAC.BattleCamera, false, false, false, null, null); //Bring it back to the way it was

        QTESequence DefenseSuccessQTE = new QTESequence(BatmanAC, FocusEnemyComp, BatmanAC.DefenseSuccessQTE, FocusEnemyComp.transform.position, FocusEnemyComp.transform.rotation, false, 1);

        CombatQTEManager.AddQTESequence(DefenseSuccessQTE);
        DefenseSuccessQTE.OnQTESequencedSucceded += StartCounterQTETutorial;
    }

    void StartCounterQTETutorial()
    {
        SetTutorialState(CombatTutorialState.CTS_CounterQTE);
    }


    protected override void StartCounterQTE(CombatActor Owner, int Damage, bool bHitReact)
    {
        // This is the attack callback of the counter enemies. A counter sequence is queued each
        // time one attacks, so each success adds to the counter count.
        Enemy CurrentEnemy = (Enemy)Owner;

        if (CurrentEnemy)
        {
            QTECounterSequence CounterSequence = new QTECounterSequence(CurrentEnemy, BatmanAC, CurrentEnemy.CounterQTEPrefab, CurrentEnemy.transform.position, BatmanAC.transform.rotation, true, 1);

            CounterSequence.OnQTEEventDetermined += SwitchFocusActorQTE;
            CombatQTEManager.AddQTESequence(CounterSequence);

            CounterSequence.OnQTESequencedSucceded += FinishTutorial;
        }
    }

    void FinishTutorial()
    {
        CurrentNumberOfCounters++;

        // Because the check uses >=, every success at or past the threshold starts EndTutorial.
        if(CurrentNumberOfCounters >= NumOfCountersForTutorial)
        {
             StartCoroutine( EndTutorial() );
        }   
    }

    void KillCounterEnemies()
    {
        for(int i = 0; i < NewCombatEnemies.Count; i++)
        {
            NewCombatEnemies[i].animator.SetTrigger("Death");
            NewCombatEnemies[i].Die(4, false);
        }
    }

    public IEnumerator EndTutorial()
    {
        // After the kills, a 0.5 s wait comes before combat is marked as ending. A further 1.5 s
        // passes before the end camera runs and the mission is forced complete.
        KillCounterEnemies();

        yield return new WaitForSeconds(0.5f);
        
        SetCombatState(ECombatState.ECS_EndCombat);        
        yield return new WaitForSeconds(1.5f);

        EndCombatCameraStart();
        MissionManager.Instance.ForceMissionComplete();
    }

    /// <summary>
    /// The empty override means finisher deaths of the extra enemies have no effect here.
    /// </summary>
    public override void FinisherDeath(CombatActor InActor)
    {
    }


	protected override void EnemyDied(EDmgType InDmgType)
	{
		// Any counter enemy's death only puts combat back into the Combat state.
		SetCombatState(ECombatState.ECS_Combat);
	}
}
