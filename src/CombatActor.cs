/*
 * Abstract base for combat participants. It combines a health component with an animator-driven
 * quick-time-event flow. Animation events call the OnMoveToNextEventAnimEvent,
 * OnQTECheckedAnimEvent and OnAnimQTEStart methods, which forward to events that combat logic
 * subscribes to. SetCurretEventAnimNames supplies the animator parameter names that the QTE
 * trigger methods use, so it must be called before them. The fail and success flags are cleared
 * when a trigger is set, set by the finished callbacks and then polled. Subclasses supply hit
 * reactions, death, combat start and stop, and look-at.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(HealthComponent))]
[RequireComponent(typeof(Animator))]
public abstract class CombatActor : CacheBehaviour 
{
	public Whimsy CombatStartedWhimsy;
    public Whimsy TransitionToFlourishWhismy;
    public Whimsy FlourishSuccededWhimsy;
    public Whimsy FlourishFailedWhimsy;
    public Whimsy CombatFinishedWhismy;
    protected HealthComponent Health;
    	
	public GameObject BattleCamera;
	public QTEEvent CharacterQTEEventPrefab;
	public int AttackPower;
	public int NumOfQTEsPerDefenseMin;
	public int NumOfQTEsPerDefenseMax;
	public float QTEDefenseTime;

    //Finisher
    public string FinisherDeathName;
    public string FinisherKillName;
    public string FinisherKillVariantName;
    public string FinisherDeathVariantName;
    public int NumFinisherVariants;
	
	/// <summary>
	/// Subscribers receive the attacker, the damage and whether a hit reaction should play, which
	/// defaults to true.
	/// </summary>
	public delegate void AttackedDelegate( CombatActor Owner, int InDamage, bool bHitReact = true );
	public event AttackedDelegate OnAttacked;
	public delegate void CheckQTEDelegate( int AnimVal );
	public event CheckQTEDelegate OnQTEChecked;
	public delegate void MoveToNextEventDelegate();
	public event MoveToNextEventDelegate OnMoveToNextEvent;
	public delegate void StartQTEDelegate();
	public event StartQTEDelegate OnAnimBasedQTEStart;
	private QTEEventAnimNames CurrentEventAnimNames;
	private bool ReturnedQTEFail;
	private bool ReturnedQTESucceeded;

    public bool bInCombatIdle;

    //Override values
    public bool bOverrideQTESlowdownValues;
    public float QTESlowdownValueMin;
    public float QTESlowdownValueMax;
	
	protected bool CanAttack = true;
    public Dictionary<StateMachineType, StateMachineData> StateMachineBehaviorData = new Dictionary<StateMachineType, StateMachineData>();
	
	public abstract void OnHit ();
	public abstract void OnRangedHit(HitDirection InDirection, Transform HitFromLocation);
	public abstract bool InCombat();
    protected bool bAttackableState = true;
	
	public virtual void TakeDamage( int InDamage, EDmgType DmgType, bool bHitReact = true, HitDirection InDirection = HitDirection.front )
	{
		// Damage is always applied. The hit reaction then plays only when requested and the actor
		// is not invulnerable.
		GetHealth().TakeDamage( InDamage, DmgType );
		if( bHitReact && !GetHealth().IsInvulnerable() )
		{
			if( DmgType != EDmgType.EDmgType_Ranged )
			{
				OnHit();
			}
			else
			{
				// Ranged hits pass the lead camera's transform as the place the hit came from.
				OnRangedHit( InDirection, Singleton<GameController>.Instance.GetLeadCamera().transform );
			}
		}
	}

    public virtual void Die(float DeathTimer, bool IsSuperDeath = false)
	{
		StartCoroutine( OnDeath( DeathTimer ) );
	}
	
	public void SetCurretEventAnimNames( QTEEventAnimNames InNames )
	{
		CurrentEventAnimNames = InNames;
	}
	
	public abstract IEnumerator OnDeath( float DeathTime );
	public abstract void StartCombat(CombatActor Opponent, bool MainFocus, AttackedDelegate InAttackDelegate = null, OnDeathDelegate InDeathDelegate = null);
	public abstract void StopCombat();
	
	public bool InAttackableState()
	{
		return bAttackableState;	
	}

    protected void SetAttackable(bool bAttack)
    {
        bAttackableState = bAttack;
    }
	public HealthComponent GetHealth()
	{
		return Health;	
	}
	
	public void SetActorLocation(Vector3 CombatLocation)
	{
        this.gameObject.transform.position = CombatLocation;
	}
	
	public virtual void OnMoveToNextEventAnimEvent()
	{
		if( OnMoveToNextEvent != null )
		{
			OnMoveToNextEvent();
		}
	}
	
	public virtual void OnQTECheckedAnimEvent()
	{
		if( OnQTEChecked != null )
		{
			int AnimVal = 0;
			// An empty or null AnimValName gives subscribers a value of 0 without reading the
			// animator.
			if( CurrentEventAnimNames.AnimValName != null && CurrentEventAnimNames.AnimValName.Length > 0 )
			{
				AnimVal = animator.GetInteger( CurrentEventAnimNames.AnimValName );
			}
			OnQTEChecked(AnimVal);
		}
	}
	
	public void ClearOnAttacked()
	{
		OnAttacked = null;
	}
	
	public virtual void OnAnimQTEStart()
	{
		if( OnAnimBasedQTEStart != null )
		{
			OnAnimBasedQTEStart();
		}
	}
	
	public virtual bool CanCombatActorAttack()
	{
		return CanAttack;	
	}
	
	public void SetCanAttack( bool InCanAttack )
	{
		CanAttack = InCanAttack;
	}

    public bool IsAlive()
    {
        if (Health != null)
        {
            return !Health.bIsDead;
        }

        return false;
    }

	public abstract void SetActorLookAt(CombatActor EnemyActor);

	public void OnQTEFailFinished()
    {
        ReturnedQTEFail = true;
    }
    public void OnQTESuccededFinished()
    {
        ReturnedQTESucceeded = true;
    }
	
	public void SetAnimatorSpeed(float InSpeed)
	{
		animator.speed = InSpeed;
	}
	
	protected virtual void Attack()
	{
		// Sends AttackPower with the delegate's default hit reaction of true.
		OnAttacked( this, AttackPower );
	}
	
	public virtual bool HasReturnedQTEFail()
	{
		return ReturnedQTEFail;	
	}
	
	public virtual bool HasReturnedQTESucceded()
	{
		return ReturnedQTESucceeded;	
	}
	
	public virtual void SetQTEEventTrigger()
	{
		// The success flag is cleared before triggering, so a success from an earlier QTE is not
		// read as this one.
		ReturnedQTESucceeded = false;
		animator.SetTrigger( CurrentEventAnimNames.TriggerName );
	}
	
	public virtual void SetQTESucceedTrigger()
	{
		ReturnedQTESucceeded = false;
		if( CurrentEventAnimNames.QTESuccessName  != null && CurrentEventAnimNames.QTESuccessName.Length > 0)
		{
			animator.SetTrigger( CurrentEventAnimNames.QTESuccessName );
		}
	}

    public virtual void SetFinisherDeath(int VariantNumber)
    {
        animator.SetTrigger(FinisherDeathName);
        animator.SetInteger(FinisherDeathVariantName, VariantNumber);

    }

    public virtual void SetFinisherKill(int VariantNumber)
    {
        animator.SetTrigger(FinisherKillName);
        animator.SetInteger(FinisherKillVariantName, VariantNumber);
    }

	public void SetAnimatorSpeedAnimEvent( float InValue )
	{
		animator.speed = InValue;
	}
	
	public virtual void QTEFailedTrigger( bool bLeftHandAttack, bool bUseDirection, int IntiatorVal)
	{
		// With bUseDirection the side is appended to the name: for example, "Fail" with a
		// left-hand attack becomes "FailLeft". When QTEFailedName is null, C# concatenation gives
		// just "Left" or "Right".
		string EventName = CurrentEventAnimNames.QTEFailedName;
		ReturnedQTEFail = false;
		if( bUseDirection == true )
		{
			if( bLeftHandAttack == true )
			{
				EventName += "Left";
			}
			else
			{
				EventName += "Right";
			}
		}
		if( EventName != null && EventName.Length > 0 )
		{
			animator.SetTrigger( EventName );
		}
		
		if( CurrentEventAnimNames.QTEFailValName != null && CurrentEventAnimNames.QTEFailValName.Length > 0 )
		{
			// The initiator value is written only when a fail value parameter is named.
			animator.SetInteger( CurrentEventAnimNames.QTEFailValName, IntiatorVal );
		}
	}
	
	public virtual void ResetQTETrigger()
	{
		if ( CurrentEventAnimNames.TriggerName != null && CurrentEventAnimNames.TriggerName.Length > 0 )
		{
			animator.ResetTrigger( CurrentEventAnimNames.TriggerName );
		}
	}
	
	public virtual void SetQTEEventAnimVal( int InDirection )
	{
		if( CurrentEventAnimNames.AnimValName != null && CurrentEventAnimNames.AnimValName.Length > 0 )
		{
			animator.SetInteger( CurrentEventAnimNames.AnimValName, InDirection );
		}
	}
	
	public float GetCurrentEventFinishedTime()
	{
		// Only layer 0 and its first clip are inspected.
		AnimatorClipInfo[] CurrentClipInfo = animator.GetCurrentAnimatorClipInfo(0);
		AnimatorStateInfo CurrentBaseStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		
		if( CurrentClipInfo.Length > 0 )
		{
			// Elapsed clip time is clip length times normalized time: a 2.0 clip at normalized
			// time 0.25 has played 0.5.
			float CurrentClipTimeLength = CurrentClipInfo[0].clip.length * CurrentBaseStateInfo.normalizedTime;
			float EventFinishedTime = 0;
			
			for( int i = 0; i < CurrentClipInfo[0].clip.events.Length; ++i )
			{
				// When several OnQTECheckedAnimEvent events exist, the last one in the array wins.
				if( CurrentClipInfo[0].clip.events[i].functionName == "OnQTECheckedAnimEvent" )
				{
					EventFinishedTime = CurrentClipInfo[0].clip.events[i].time;	
				}
			}
			
			// With the event at 1.5 in the example above, this returns 1.0. With no such event it
			// returns minus the elapsed time, and with no clip it returns 0.
			return EventFinishedTime - CurrentClipTimeLength;
		}
		return 0;
	}
	
	public virtual int GetQTEEventAnimVal()
	{
		if( CurrentEventAnimNames.AnimValName != null && CurrentEventAnimNames.AnimValName.Length > 0 )
		{
			return animator.GetInteger( CurrentEventAnimNames.AnimValName );
		}
		return 0;
	}
	
	public virtual void CombatStateStarted( ECombatState InCombatState )
	{
		
	}
	
	public virtual QTEEvent InstianiateCharacterQTEEventPrefab(QTEEvent InCharacterQTEEventPrefab, Vector3 DisplayLocation, Quaternion DisplayRotation)
	{
		// Spawns the given prefab at the display position and rotation; subclasses can override
		// how it is created.
		return Object.Instantiate( InCharacterQTEEventPrefab, DisplayLocation, DisplayRotation );
	}

    protected void OnCombatIdleEntered()
    {
        bInCombatIdle = true;
    }

    protected void OnCombatIdleExited()
    {
        bInCombatIdle = false;
    }

    public void UpdateMashValue(float Val)
    {
        // Writes to the animator float parameter named "MashVal".
        animator.SetFloat("MashVal", Val);
    }

    public void SetAttackPower(int InPower)
    {
        AttackPower = InPower;
    }

    public void ForceCancelQTE()
    {
        // Attacking is re-enabled before the animator is told to cancel.
        SetCanAttack(true);
        animator.SetTrigger("ForceCancelQTE");
    }
}
