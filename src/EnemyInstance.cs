using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.Events; 

// This is the heavy duty script for the enemy in melee and proximity guard situations, it's
// attached to any child made from the template prefab
public class EnemyInstance : MonoBehaviour {
	public const string upperDefaultState = "Default";

	public float delayToCombatReadyStance;
	private Animator anim;
	private EnemyHealthMeter enemyHealthMeter;
	/// <summary>
	/// Set by code at runtime and never saved with the prefab.
	/// </summary>
	[System.NonSerialized]
	public Transform combatRotationPoint;
	private List<CharacterHitCollision> characterHitCollisionList;
	public UnityEvent hitReactEvents;
	public UnityEvent deathEvents;
	private float _timerForAction;
	private float TimerForAction
	{
		get
		{
			return _timerForAction;
		}
		set
		{
			_timerForAction = value;
		}
	}

	public float meleeMinStrafeAngle = 10f;
	public float meleeMaxStrafeAngle = 50f;

	private void RegisterEvents(bool toRegister)
	{
	}

	private void Awake()
	{
		RegisterEvents(true);

		anim = GetComponent<Animator>();
		
		// set up the hit collision array
		InitHitColliders();
	}

	private float health = 1f;
	
	private void Update () {
    }
	private void ParentToRotationPoint()
	{
		transform.parent = combatRotationPoint;
	}

	private IEnumerator WaitThenSwitchToCombatReady()
	{
		yield return new WaitForSeconds(delayToCombatReadyStance);
		anim.SetTrigger ("ToCombatReady");
	}
	private IEnumerator WaitThenSwitchToDefaultIdle()
	{
		yield return new WaitForSeconds(delayToCombatReadyStance);
		anim.SetTrigger ("ToDefaultIdle");
	}


	
	private void CalculateProjectileHit(int index)
	{
		CalculateHit(index);

	}

	
	private void CalculateMeleeHit(int index)
	{
		
	}

	private void CalculateHit(int index)
	{
		SetBlend("HitBlend", index);
		SetRandomSpeed("HitReactSpeed");
	}
	
	private void DealDamage(int colliderIndex)
	{

	}
	
	
	

	// simple function to get integer value like C#
	// meaning no decimal places in the value, only a whole number result
	private int DecimalValueToPercent(float value)
	{
		// The fraction is truncated, not rounded: 0.756 gives 75.
		return (int)(value*100f);
	}
	
	// check the characters health and call death sequence
	private void CheckForDeath()
	{
		// Only starts the death sequence; it does not check whether it already ran, so each call
		// at zero health starts it again.
		if(health <= 0f)
		{
			print("Ememy Death: " + gameObject.name + "  " +  Time.time);
			RegisterEvents(false);
			StartCoroutine(ResolveDeath());
			
		}
		
	}

	private IEnumerator SetBoolAndBack(string param)
	{
		anim.SetBool(param, true);
		// The flag is true for exactly one frame, so the animator sees it like a trigger.
		yield return null;

		anim.SetBool(param, false);
	}



	// used to set a specific blends value
	private void SetBlend(string param, int index)
	{
		anim.SetFloat(param, index);
	}
	
	// simple check of the characters hit components
	// this will detect if the character cube hit this or not
	private int? CheckHitColliders(Collider other)
	{
		CharacterHitCollision hitCol = other.GetComponent<CharacterHitCollision>();
		if(hitCol != null)
		{
			// Only colliders in this enemy's own list count. The list starts empty in
			// InitHitColliders, so this returns null until entries are added.
			for(int i=0; i < characterHitCollisionList.Count; i++)
			{
				if(hitCol == characterHitCollisionList[i])
				{
					return hitCol.animBlendIndex;
				}
			}
		}
		return null;
	}
	
	// create the hit collision list
	private void InitHitColliders()
	{
		characterHitCollisionList = new List<CharacterHitCollision>();
	}	
	
	private void SetRandomSpeed(string param)
	{
		// Hit reacts play at a random speed between 0.9 and 2.
		anim.SetFloat(param, Random.Range (0.9f, 2f));
	}
	
	
	// handle the creation of the health meter instance and set it's 
	// position relative to it's parent prefab
	private void InitHealthMeter()
	{
		// Needs a prefab named EnemyHealthMeter under a Resources folder; without it this logs an
		// error and returns with no meter.
		GameObject healthMeterInstance = Instantiate(Resources.Load ("EnemyHealthMeter", typeof(GameObject))) as GameObject;
		if(healthMeterInstance == null)
		{
			Debug.LogError (	"healthMeterInstance is null after Resources.Load, prefab named 'EnemyHealthMeter' must exist in a Resources path. Please fix.");
			return;
		}
		
		enemyHealthMeter = healthMeterInstance.GetComponent<EnemyHealthMeter>();

		if(enemyHealthMeter == null)
		{
			Debug.LogError(	"enemyHealthMeter is null. Please fix.");
			return;
		}
		// Parent before Setup, because Setup zeroes the local position relative to this enemy.
		enemyHealthMeter.transform.parent = transform;
		enemyHealthMeter.Setup(this);
	}
	
	// death time, fire the death events and wait a second
	private IEnumerator ResolveDeath()
	{
		if(deathEvents != null)
		{
			deathEvents.Invoke();
		}		
		yield return new WaitForSeconds(1f);
	}
	
	private void Attack()
	{
	}

	
	private float GetTimeUntilNextAction()
	{
		return 0f;
	}


}
