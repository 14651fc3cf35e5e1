using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// States the combat manager moves through; SetCombatState notifies Batman's attack component and
/// every filled melee slot of each new state.
/// </summary>
public enum ECombatState
{
	ECS_Combat,					//All enemies are in battle idling
	ECS_QTECombat,				//Player is performing a qte
	ECS_QTECombatCounter,		//Player is performing a defensive qte
	ECS_PlayerFinishCombat,		//All of the enemies are killed and now the player is going to the center of the circle and provide a final kill
	ECS_EnemyFinishCombat,		//All of the enemies are killed and now the enemyies gets ready to make a final kill on the player
	ECS_EndCombat,				//No enemies are in sight or the player killed all enemies
	ECS_EnemyRaged,
}
public delegate void OnCombatManagerEvent(ECombatState InEnemyCombatStateType);

/// <summary>
/// Drives one melee fight at a time: gathers up to three enemies into slots, runs the QTE sequences
/// through its QTEManager and tears everything down when the fight ends.
/// </summary>
public class CombatManager : Singleton<CombatManager> 
{
	public const float EndCombatTime = 1.5f;
	public const float FinisherTime = 1.5f;

	public delegate void OnCombatEventDelagate();

	//Boss: Whats the primary enemy
	protected Enemy FocusEnemyComp;

	//Batman's GameObject and comp
	GameObject Batman;
	protected BatmanController BatmanController;

	protected BatmanAttackComponent BatmanAC = null;

	//Is the player in combat?
	bool InCombat = false;

	//EnemyAI
	protected Enemy[] MeleeEnemyComps = new Enemy[3];
	protected List<Enemy> NewCombatEnemies = new List<Enemy>();

	ECombatState CurrentCombatManagerState = ECombatState.ECS_Combat;

	public OnCombatEventDelagate OnCombatStart = null;			//Called when combat begins
	public OnCombatEventDelagate OnFlourishStart = null;		//Called when a player starts a qte on an enemy
	public OnCombatEventDelagate OnFlourishSucceeded;			//Called when a player successfully finished a qte
	public OnCombatEventDelagate OnFlourishFailed;				//Called when a player failed a qte
	public OnCombatEventDelagate OnPlayerHitEnemy;				//Called when a player successfully tags an enemy
	public OnCombatEventDelagate OnPlayerBlocked;				//Called when a player successfully blocks an enemy
	public OnCombatEventDelagate OnCombatEnd;					//Called when combat is safely ended

	//Combat locations
	List<CombatVolume>ActiveCombatVolumes = new List<CombatVolume>();
	protected CombatVolumeData CurrentCombatVolumeData = new CombatVolumeData();

	List<InteractVolume> CurrentInteractVolumes = new List<InteractVolume>();

	/// <summary>
	/// Set when the last active volume is exited; the list is kept until the next volume is added
	/// so a fight can still use it.
	/// </summary>
	bool CombatVolumePendingRemove = false;

	//Variables used when a combat is intiated
	Vector3 BatmanPreCombatPosition = new Vector3(0,0,0);
	/// <summary>
	/// Only meaningful when a combat volume was active at the start; EndCombat restores it under
	/// the same condition.
	/// </summary>
	Quaternion BatmanPreCombatRotation = new Quaternion(0,0,0,0);

	protected QTEManager CombatQTEManager;

	bool bSupriseCombat;
	CombatActor IntiatorCA;
	protected bool FinisherInProgress = false;

	[SerializeField]
	private AudioStinger StartCombatStinger;

	[SerializeField]
	private AudioStinger EndCombatStinger;

	//Logical functions

	public bool IsCombatInProgess()
	{
		return InCombat;
	}

	public void AddCombatLocation(CombatVolume Entered)
	{
		// A pending removal means the old last volume should go now, so the list is cleared before
		// the new one is added.
		if(CombatVolumePendingRemove == true)
		{
			//making sure that we had more than 1 combat volume at this point
			if(ActiveCombatVolumes.Count > 1)
			{
				Debug.Log("Pending Combat Volume removal with more than one volume: the impossible has occurred.");
			}			

			ActiveCombatVolumes.Clear();
			CombatVolumePendingRemove = false;
		}

		ActiveCombatVolumes.AddUnique(Entered);
	}

	public void AddActiveInteractVolume(InteractVolume InVolume)
	{
		if( CurrentInteractVolumes.Contains(InVolume) == false)
		{
			CurrentInteractVolumes.Add(InVolume);
		}
	}

	public void RemoveActiveInteractVolume(InteractVolume InVolume)
	{
		if( CurrentInteractVolumes.Contains(InVolume) == true)
		{
			CurrentInteractVolumes.Remove(InVolume);
		}
	}

	public void EnableActiveInteractVolumes()
	{
		for(int VolumeIndex = 0; VolumeIndex < CurrentInteractVolumes.Count; ++VolumeIndex)
		{
			CurrentInteractVolumes[VolumeIndex].OnCombatEnded();
		}
	}

	public void DisableActiveInteractVolumes()
	{
		for(int VolumeIndex = 0; VolumeIndex < CurrentInteractVolumes.Count; ++VolumeIndex)
		{
			CurrentInteractVolumes[VolumeIndex].OnCombatStarted();
		}
	}

	//marks the combat volume for removal at the next appropriate time.
	public void RemoveCombatLocation(CombatVolume Exited)
	{
		// With a single volume left it is kept and only marked, so FindOptimalCombatVolume still
		// has a location to pick.
		if(ActiveCombatVolumes.Count > 1)	//more than one volume active, so we can remove the exited one immediatly
		{
			ActiveCombatVolumes.Remove(Exited);
		}
		else
		{
			CombatVolumePendingRemove = true; //Mark off to be removed 
		}
	}


	//Finds the optimal combat volume to begin a combat.
	CombatVolumeData FindOptimalCombatVolume(Vector3 BatmanLocation)
	{
		// Picks the volume whose Batman spot is nearest; volumes with no Batman transform are
		// skipped, and with none usable the default data is returned.
		float MinLength = float.MaxValue;
		CombatVolumeData OptimalData = new CombatVolumeData();	//this is default

		foreach(CombatVolume Vol in ActiveCombatVolumes)
		{
			CombatVolumeData Data = Vol.GetCombatVolumeData();

			if(Data.BatmanTransform != null)
			{

				float Dist = Vector3.Distance(BatmanLocation, Data.BatmanTransform.position);
				
				//store the lowest dist!
				if(Dist < MinLength)
				{
					MinLength = Dist;
					OptimalData = Data;
				}
			}
		}


		return OptimalData;
	}

	//Combat volume data funcitons


	public void OnCombatStateEnds(ECombatState InCombatState, bool bForced)
	{
		switch(CurrentCombatManagerState)
		{
		    case ECombatState.ECS_Combat:
			break;
		    case ECombatState.ECS_QTECombat:
				//end qte combat
				if(bForced)
				{
					StartCoroutine(ForceBreakQTE(InCombatState, false));
				}
			break;
			case ECombatState.ECS_QTECombatCounter:
				//end qte combat
				if(bForced)
				{
					StartCoroutine(ForceBreakQTE(InCombatState, true));
				}
			break;
		    case ECombatState.ECS_PlayerFinishCombat:
			break;
		    case ECombatState.ECS_EnemyFinishCombat:

			break;
		    case ECombatState.ECS_EndCombat:
			break;
		    default:
			break;
		}
	}

	/// <summary>
	/// Waits frame by frame until the QTE manager reports its sequences are finished, then applies
	/// the requested state without forcing again.
	/// </summary>
	public IEnumerator ForceBreakQTE(ECombatState InCombatState, bool ForceEndCurrentEvent)
	{
		CombatQTEManager.ForceEndCurrentQTESequences(ForceEndCurrentEvent);

		while(CombatQTEManager.bSequencesHaveBeenForcefullyFinished == false)
		{
			yield return null;
		
		}

		CombatQTEManager.ResetQTEManager();
		SetCombatState(InCombatState);
	} 
	
	/// <summary>
	/// The state field changes only after the exit handling and the per-state side effects, so
	/// those still see the previous state. A forced change out of a QTE is left to ForceBreakQTE,
	/// which applies it once the QTE has broken.
	/// </summary>
	public void SetCombatState(ECombatState InCombatState, bool bForceChange = false)
	{
		bool bBreaksQTE = bForceChange && (IsPlayerQTE() || IsPlayerInDefensiveQTE());
		OnCombatStateEnds(InCombatState, bForceChange);
		if(bBreaksQTE)
		{
			return;
		}

		switch(InCombatState)
		{
		    case ECombatState.ECS_Combat:			
				//qte to normal combat
				//change camera back to normal

				//we are in combat!
				BatmanController.SwitchCamera(BatmanAC.BattleCamera);

				if(OnCombatStart != null)
				{
					OnCombatStart();
				}
			break;
		    case ECombatState.ECS_QTECombat:
			break;

		    case ECombatState.ECS_PlayerFinishCombat:
				FinisherInProgress = false;
				BatmanController.SwitchCamera(BatmanAC.BattleCamera);
			break;
		    case ECombatState.ECS_EnemyFinishCombat:
				FinisherInProgress = false;
				BatmanController.SwitchCamera(BatmanAC.BattleCamera);
			break;

		    case ECombatState.ECS_EndCombat:
				if(OnCombatEnd != null)
				{
					OnCombatEnd();
				}
			break;
		    default:
			break;
		}

		CurrentCombatManagerState = InCombatState;

		// Listeners are told after the field is set, so their queries already return the new
		// state.
		BatmanAC.CombatStateStarted(CurrentCombatManagerState);

		for(int Index = 0; Index < MeleeEnemyComps.Length; ++Index)
		{
			if(MeleeEnemyComps[Index])
			{
				MeleeEnemyComps[Index].CombatStateStarted(CurrentCombatManagerState);
			}
		}
	}

	public bool HasCombatEnded()
	{
		return CurrentCombatManagerState == ECombatState.ECS_EndCombat;
	}

	public bool InNormalCombat()
	{
		return CurrentCombatManagerState == ECombatState.ECS_Combat;
	}

	public bool IsPlayerQTE()
	{
		return CurrentCombatManagerState == ECombatState.ECS_QTECombat;
	}

	public bool IsPlayerInDefensiveQTE()
	{
		return CurrentCombatManagerState == ECombatState.ECS_QTECombatCounter;
	}

	void PlayCombatCameraChangeStinger(AudioStinger InStinger)
	{
		if(InStinger != null)
		{
			InStinger.PlayQTEStinger(Camera.main.transform);
		}
	}

	//Combat Base
		//Called when a combat is intiated
	public void StartCombat(Enemy InEnemy, bool bSurprise, CombatActor Intiator)
	{
		//make sure references are found
		if(Batman == null && BatmanAC == null)
		{
			GatherBatman();
		}

		DisableActiveInteractVolumes();

		PlayCombatCameraChangeStinger(StartCombatStinger);

		// A fresh array drops any slot references left over from an earlier fight.
		MeleeEnemyComps = new Enemy[3];

		{
			IntiatorCA = Intiator;
			bSupriseCombat = bSurprise;
			InCombat = true;

			//Find the optimal combat volume to select
			FindCurrentCombatLocation();

			NewCombatEnemies.Clear();

			FocusEnemyComp = InEnemy;
			MeleeEnemyComps[0] = InEnemy;

			//start camera blend
			//start combat

			if(bSupriseCombat && IntiatorCA != BatmanAC)
			{
				BatmanController.StartBattle(FocusEnemyComp.BattleCamera, IntiateCombat, null);
					//on end = Intate combat
			}
			else
			{
				BatmanController.StartBattle(BatmanAC.BattleCamera, IntiateCombat, null);
					//on end = Intate combat
			}
		}
	}

	void FindCurrentCombatLocation()
	{
		//if its zero, then we do the fun stuff in the combatVolumeData struct

		if(ActiveCombatVolumes.Count != 0)
		{
			CurrentCombatVolumeData = FindOptimalCombatVolume(Batman.transform.position);
		}
	}




	protected void MoveActorsToCombatLocation()
	{
		{
			Vector3 EnemyPos = BatmanAC.CombatLocation.transform.position;
			Vector3 BatPos = BatmanAC.transform.position;
			Transform BatTransform = Singleton<BatmanController>.Instance.GetBatman().transform;

			if(ActiveCombatVolumes.Count != 0)
			{
				//we put batmans old position into the variable, since he's going to be deactivated during the combat
				BatmanPreCombatPosition = BatTransform.position;
				BatmanPreCombatRotation = BatTransform.rotation;

				//new position
				EnemyPos = CurrentCombatVolumeData.MeleeEnemyPositions[0];
				BatPos = CurrentCombatVolumeData.BatmanTransform.position;
			}

			//move both batman and the primary enemy to the correct combat positions
			BatmanAC.SetActorLocation(BatPos);

			if(FocusEnemyComp != null)
			{
				FocusEnemyComp.SetActorLocation( EnemyPos);
			}
		}
	}

	public virtual IEnumerator CreatedExtraCombatEnemies()
	{
		// Battle-only prefabs are spawned only while a free slot from 1 upward remains; the rest
		// are skipped.
		for(int i = 0; i < FocusEnemyComp.GetBattleOnlyEnemyPrefabs().Count; ++i)
		{
			if(FocusEnemyComp.GetBattleOnlyEnemyPrefabs()[i] != null)
			{
				int SpotIndex = FindEmptySpot(1);

				if(SpotIndex != -1)
				{
					NewCombatEnemies.AddUnique(Instantiate(FocusEnemyComp.GetBattleOnlyEnemyPrefabs()[i]));
					MeleeEnemyComps[SpotIndex] = NewCombatEnemies.Last();
					NewCombatEnemies.Last().Intialize(null,null,null);
					NewCombatEnemies.Last().transform.position = CurrentCombatVolumeData.MeleeEnemyPositions[SpotIndex];
					NewCombatEnemies.Last().SetActorLookAt(BatmanAC);
				}			
			}

		}

		// Waits one frame after spawning so the new enemies are set up before they enter combat.
		yield return null;
		
		for(int i = 0; i < NewCombatEnemies.Count; ++i)
		{
			NewCombatEnemies[i].StartCombat(BatmanAC, false, StartCounterQTE, EnemyDied);
			NewCombatEnemies[i].OnPlayerFinisherDeath += FinisherDeath;
		}
	}

	/// <summary>
	/// Returns the first null slot at or after StartIndex, or -1 when every slot is taken.
	/// StartIndex 1 keeps the focus enemy's slot 0 out.
	/// </summary>
	public int FindEmptySpot(int StartIndex = 1)
	{
		for(int i = StartIndex; i < MeleeEnemyComps.Length; ++i)
		{
			if(MeleeEnemyComps[i] == null)
			{
				return i;
			}
		}

		return -1;
	}

	//Called after camera blend
	//start npc vs player
	public virtual void IntiateCombat()
	{
		//intaite the combat style animations
		FocusEnemyComp.StartCombat(BatmanAC, true, PlayerTakeDamageEvent, EnemyDied);
		FocusEnemyComp.OnEnemyRaged += EnemyRaged;
		FocusEnemyComp.OnPlayerFinisherDeath += FinisherDeath;

		// Cleared here so a finisher flag left from an earlier fight cannot block the next one.
		FinisherInProgress = false;

		MoveActorsToCombatLocation();

		//make sure that the focused enemy faces batman!
		FocusEnemyComp.SetActorLookAt(BatmanAC);

		//Here we create the various other heighbouring enemies
		for(int i = 0; i < FocusEnemyComp.GetSpawnedEnemyCount(); ++i)
		{
			if(FocusEnemyComp.GetLinkedEnemy(i) != null)
			{
				//we start at 1 because the 0th index is the primary/isolated enemy
				int SpotIndex = FindEmptySpot(1);

				if(SpotIndex != -1)
				{
					//create the requested combat enemies
					Enemy LinkedEnemy = (Enemy)FocusEnemyComp.GetLinkedEnemy(i);

					// Knocked out linked enemies get no slot and stay out of the fight.
					if(!LinkedEnemy.KnockedOut())
					{
						MeleeEnemyComps[SpotIndex] = LinkedEnemy;
						MeleeEnemyComps[SpotIndex].transform.position = CurrentCombatVolumeData.MeleeEnemyPositions[SpotIndex];
						
						//have the new enemy face batman!
						MeleeEnemyComps[SpotIndex].SetActorLookAt(BatmanAC);
						MeleeEnemyComps[SpotIndex].StartCombat(BatmanAC, false, StartCounterQTE, EnemyDied);
						MeleeEnemyComps[SpotIndex].OnPlayerFinisherDeath += FinisherDeath;
						
					}

				}			
			}
		}

		//Create the various other enemies
		StartCoroutine(CreatedExtraCombatEnemies());

		//disable all non combat enemies
		Singleton<EnemyManager>.Instance.DisableNonCombatEnemies();

		//allow the batman to start combat
		BatmanAC.StartCombat(FocusEnemyComp, true, OnPlayerAttacked, PlayerDied);
			//if we hit, EnemyTakeDamage

		//start qtes
		SetCombatState(ECombatState.ECS_Combat);

		// In a surprise fight the initiator strikes first: Batman opens with an offensive QTE, an
		// enemy with a forced defence QTE.
		if(bSupriseCombat)
		{
			//let the Attacker have first attack
			if(IntiatorCA == BatmanAC)
			{
				StartOffensiveQTE();
			}
			else
			{
				StartDefenseQTE(true);
			}
		}
	}

	protected virtual void EndCombatCameraStart()
	{
			//Start the camera shot
		BatmanController.EndBattleCamera(EndCombat, DisableInCombat);
	}

	/// <summary>
	/// Called by the end-battle camera; only after this do Update ticks stop and interact volumes
	/// come back.
	/// </summary>
	public void DisableInCombat()
	{

		InCombat = false;
		EnableActiveInteractVolumes();
	}

	/// <summary>
	/// Slots are nulled after stopping each enemy so SetCombatState and the tick loop stop reaching
	/// them.
	/// </summary>
	public void EndCombat()
	{	
		for(int i = 0; i < MeleeEnemyComps.Length; ++i)
		{
			if(MeleeEnemyComps[i])
			{
				MeleeEnemyComps[i].StopCombat();
				MeleeEnemyComps[i].OnAttacked -= PlayerTakeDamageEvent;
				MeleeEnemyComps[i] = null;
			}
		}

		if(BatmanAC)
		{
			BatmanAC.StopCombat();
		}

		//put batman back to his old location
		if(ActiveCombatVolumes.Count > 0)
		{
			Batman.transform.position = BatmanPreCombatPosition;
			Batman.transform.rotation = BatmanPreCombatRotation;
		}

		//Re-enable all non combat enemies
		Singleton<EnemyManager>.Instance.EnableNonCombatEnemies();
	}

	protected void EnemyRaged()
	{
		SetCombatState(ECombatState.ECS_EnemyRaged);
	}

	protected virtual void EnemyDied(EDmgType InDmgType)
	{
		// Forced when a QTE is running, so the QTE is broken first and the finisher state is
		// applied after.
		SetCombatState(ECombatState.ECS_PlayerFinishCombat, 
			(CurrentCombatManagerState == ECombatState.ECS_QTECombat || CurrentCombatManagerState == ECombatState.ECS_QTECombatCounter));
	}



	//Called after the player has done the finisher on the enemy
	public virtual IEnumerator FinisherCoroutine(CombatActor InActor)
	{
		yield return new WaitForSeconds(FinisherTime);
		
		StartCoroutine(StartEndCurrentBattle(InActor));

		//make sure that the enemy actually dies
		InActor.Die(3.0f);		//3 seconds is plenty of time to make sure that the character ragdolls or at least lays there dead
	}


	public virtual void FinisherDeath(CombatActor InActor)
	{
		StartCoroutine(StartEndCurrentBattle(InActor));
		//make sure that the enemy actually dies
		InActor.Die(3.0f);		//3 seconds is plenty of time to make sure that the character ragdolls or at least lays there dead
	}

	protected void PlayerDied(EDmgType InDmgType)
	{

		SetCombatState(ECombatState.ECS_EnemyFinishCombat);

		//Here we play a scripted animation!
		//wait for the animation to finish
		StartCoroutine(FinisherCoroutine(BatmanAC));
	}


	protected void Start () 
	{
		InCombat = false;

		GatherBatman();

		// Removing before adding keeps the handler from being subscribed twice.
		CombatQTEManager = new QTEManager();
		CombatQTEManager.OnQTEManagerUpdated -= CombatQTEManager_OnQTEManagerUpdated;
		CombatQTEManager.OnQTEManagerUpdated += CombatQTEManager_OnQTEManagerUpdated;
	}

	void CombatQTEManager_OnQTEManagerUpdated (bool bHasAnotherSequence, bool Counter)
	{
		// A further sequence switches to the matching QTE state once; with none left, the fight
		// returns to normal combat or moves to the finisher if the focus enemy is dead, unless a
		// forced break is about to apply its own state.
		if(bHasAnotherSequence)
		{
			if(CurrentCombatManagerState != (Counter ? ECombatState.ECS_QTECombatCounter : ECombatState.ECS_QTECombat))
			{
				if(Counter == false)
				{
					SetCombatState(ECombatState.ECS_QTECombat);
				}
				else
				{
					SetCombatState(ECombatState.ECS_QTECombatCounter);
				}
			}
		}
		else if(CombatQTEManager.bSequencesHaveBeenForcefullyFinished == false)
		{
			//go back to combat or 
			if(FocusEnemyComp.IsAlive())
			{
				SetCombatState(ECombatState.ECS_Combat);
			}
			else
			{
				//were dead.
				SetCombatState(ECombatState.ECS_PlayerFinishCombat, 
				               (CurrentCombatManagerState == ECombatState.ECS_QTECombat || CurrentCombatManagerState == ECombatState.ECS_QTECombatCounter));
			}
		}
	}

	void GatherBatman()
	{
		//Gather Components
		{ 
			//grab caped crusader and camera information

			if(Singleton<BatmanController>.DoesExist())
			{
				BatmanController = Singleton<BatmanController>.Instance;

				Batman = BatmanController.GetThirdPersonBatman();

				BatmanAC = BatmanController.GetBatmanAttackComponent();
			}
		}
	}

	void TickCombatManagerStates()
	{
		switch(CurrentCombatManagerState)
		{
		    case ECombatState.ECS_Combat:		//we can now invoke bat QTEs
				//invoke all melee enemies by ticking them

				for(int i = 0; i < MeleeEnemyComps.Length; ++i)
				{
					if(MeleeEnemyComps[i] != null)
					{
						MeleeEnemyComps[i].TickEnemyCombat();
					}
				}
			break;
		    case ECombatState.ECS_QTECombat:
				//keep in mind that the qte itself will tick itself
			break;
		    case ECombatState.ECS_PlayerFinishCombat:
				
				//tick the combat manager
				if(!FinisherInProgress && FocusEnemyComp.bInCombatIdle && BatmanAC.bInCombatIdle)
				{
					int KillVariant = UnityEngine.Random.Range(0, BatmanAC.NumFinisherVariants);
					FinisherInProgress = true;
					BatmanAC.SetFinisherKill(KillVariant);
					FocusEnemyComp.StartFinisherDeath(KillVariant);
				}
			break;
		    case ECombatState.ECS_EnemyFinishCombat:
				//We die!
			break;
		    case ECombatState.ECS_EndCombat:
				//do nothing
				
			break;
			// Once the rage animation ends a forced defence QTE begins; it is started on every
			// tick while RagedFinished stays true and the state is unchanged.
			case ECombatState.ECS_EnemyRaged:
				if( FocusEnemyComp.RagedFinished )
				{
					StartDefenseQTE(true);
				}
				break;
		    default:
			break;
			
		}
	}

	public virtual void Update () 
	{
		if(InCombat == true)
		{
			TickCombatManagerStates();
		}
	}



	//Attack detection

	//Player Based Events
		//When the player successfully attacks the primary enemy
	protected virtual void OnPlayerAttacked(CombatActor Owner, int Damage, bool bHitReact)
	{
		//only Apply the Damage if their superarmor isnt on
		if(!FocusEnemyComp.HasSuperArmor())
		{	
			if(OnPlayerHitEnemy != null)
			{
				OnPlayerHitEnemy();
			}
			
			EnemyTakeDamage(Owner, Damage, false);

			//only start the qte if the enemy doesnt an attack in progress
			if(BatmanAC && BatmanAC.CanStartAQTE() )
			{
				//begin the QTE sequence
				StartOffensiveQTE();
			}

		}
	}

	protected virtual void StartOffensiveQTE()
	{

		QTESequence Sequence = new QTESequence(BatmanAC,
		                                       FocusEnemyComp,
		                                       BatmanAC.CharacterQTEEventPrefab,
		                                       FocusEnemyComp.transform.position,
		                                       BatmanAC.transform.rotation,
		                                       false);

		//add it
		CombatQTEManager.AddQTESequence(Sequence);

		// A failed offensive QTE leads straight into a defence QTE.
		Sequence.OnQTESequencedFailed += StartDefenseQTE;
	}

	void StartDefenseQTE(bool bForcedQTE)
	{
		if(bForcedQTE) // For enemy rage qtes.
		{
			BatmanAC.animator.SetTrigger("bForceDefenseQTE");
		}

		QTESequence Sequence = new QTESequence(FocusEnemyComp,
		                                       BatmanAC,
		                                       FocusEnemyComp.CharacterQTEEventPrefab,
		                                       BatmanAC.transform.position,
		                                       FocusEnemyComp.transform.rotation,
		                                       true);

		//add it
		CombatQTEManager.AddQTESequence(Sequence);

		BatmanController.SwitchCamera(FocusEnemyComp.BattleCamera, true);

		Sequence.OnQTESequencedSucceded += StartDefenseSuccessQTE;
		Sequence.OnQTESequencedFailed += FocusEnemyComp.ReduceRage;
	}

	//Enemy Based Events
		//When the primary enemy successfully attacks the player
	protected virtual void StartCounterQTE(CombatActor Owner, int Damage, bool bHitReact)
	{
		//trigger player qte
		Enemy EnemyOwner = (Enemy)Owner;

		if(EnemyOwner)
		{
			//counter qte's are one on one
			QTECounterSequence Counter = new QTECounterSequence(EnemyOwner,
			                                                   BatmanAC,
			                                                   EnemyOwner.CounterQTEPrefab,
			                                                   EnemyOwner.transform.position,
			                                                   BatmanAC.transform.rotation,
			                                                   true, 1);

			//subscribe to to the event
			Counter.OnQTEEventDetermined += SwitchFocusActorQTE;
			if(CombatQTEManager != null)
			{
				//Add it to the manager!
				CombatQTEManager.AddQTESequence(Counter);
			}
		}
	}

	/// <summary>
	/// Hands focus to the enemy whose counter Batman failed: the old focus goes back to the counter
	/// callback, the new one gets direct damage and super armor.
	/// </summary>
	protected virtual void SwitchFocusActorQTE(CombatActor Intiator)
	{
		//Batman must fail a qte before this function is called!

		//remove the player from the focus actor
		FocusEnemyComp.SetFocused(false, StartCounterQTE);

		FocusEnemyComp = (Enemy)Intiator;

		//make it so that the player gets the focused state
		FocusEnemyComp.SetFocused(true, PlayerTakeDamageEvent);

		FocusEnemyComp.SetSuperArmor(true);

		BatmanAC.SetFocusActor(FocusEnemyComp);

		BatmanAC.EndAttack();
		BatmanAC.UnsubscribeInput();
	}

	protected virtual void StartDefenseSuccessQTE()
	{

		BatmanController.SwitchCamera(BatmanAC.BattleCamera);

		QTESequence Sequence = new QTESequence(BatmanAC,
		   FocusEnemyComp,
		   BatmanAC.DefenseSuccessQTE,
		   FocusEnemyComp.transform.position,
		   FocusEnemyComp.transform.rotation,
		   false,
		   1);
		
		//add it
		CombatQTEManager.AddQTESequence(Sequence);
	}

	IEnumerator DetermineNextCombatTarget()
	{
		//remove the instanced FocusEnemyComp, wherever it was
		for(int i  = 0; i < MeleeEnemyComps.Length; ++i)
		{
			if(MeleeEnemyComps[i] == FocusEnemyComp)
			{
				MeleeEnemyComps[i] = null;
			}
		}

		//find all non null entries
		List<int>EnemyIndices = new List<int>();
		for(int i  = 0; i < MeleeEnemyComps.Length; ++i)
		{

			if(MeleeEnemyComps[i] != null)
			{
				EnemyIndices.AddUnique(i);
			}
		}

		// With no enemies left the fight ends; otherwise a random remaining slot becomes the new
		// focus.
		if(EnemyIndices.Count == 0)
		{
			//switch to the finishing enemy thing.
			yield return StartCoroutine(AllEnemiesFinishedCombatEnd());
		}
		else
		{
			int Index = UnityEngine.Random.Range(0,EnemyIndices.Count);

			//assign the new enemy
			FocusEnemyComp = MeleeEnemyComps[EnemyIndices[Index]];

			BatmanAC.SetFocusActor(FocusEnemyComp);

			//make batman rotate to the enemy
			BatmanAC.RotateToFocused();

			//restart combat
			SetCombatState(ECombatState.ECS_Combat);

			//make it so that the player gets the focused state

			FocusEnemyComp.SetFocused(true, PlayerTakeDamageEvent);
		}
	}

	protected virtual IEnumerator AllEnemiesFinishedCombatEnd()
	{
		//End Combat Start
		SetCombatState(ECombatState.ECS_EndCombat);
		PlayCombatCameraChangeStinger(EndCombatStinger);
		yield return new WaitForSeconds(EndCombatTime);

		EndCombatCameraStart();
	}

	protected virtual IEnumerator BatmanDiedCombatEnd()
	{
		SetCombatState(ECombatState.ECS_EndCombat);


		yield return new WaitForSeconds(EndCombatTime);
	}

	public virtual IEnumerator StartEndCurrentBattle(CombatActor InActor)
	{

		//Keep it here, so I can call in inherited classes
		if(InActor == FocusEnemyComp)
		{
			yield return StartCoroutine(DetermineNextCombatTarget());
		}
		else
		{
			yield return StartCoroutine( BatmanDiedCombatEnd() );
		}
	}

	protected void EnemyTakeDamage(CombatActor Owner, int Damage, bool bSuperAttack)
	{
		// Damage done during a counter QTE is non lethal and does not add to Batman's hit counter.
		if(CurrentCombatManagerState == ECombatState.ECS_QTECombatCounter)
		{
			FocusEnemyComp.TakeDamage(Damage, EDmgType.EDmgType_NonLethal, true, HitDirection.front);
		}
		else
		{
			BatmanAC.IncreaseHitCounter();
			FocusEnemyComp.TakeDamage(Damage, EDmgType.EDmgType_Combat, true, HitDirection.front);
		}
	}

	protected void PlayerTakeDamageEvent(CombatActor Owner, int Damage, bool bHitReact = true)
	{
		BatmanAC.TakeDamage(Damage, EDmgType.EDmgType_Combat, bHitReact, HitDirection.front);
	}







}
