/*
 * Runs configurable reactions when a component gets an event. Whimsy holds WhimsyParameters
 * entries tagged with event types; enable, start, a countdown, tag-filtered trigger enter or exit,
 * animation events and gameplay calls all reach TriggerWhimsy. It runs the first matching entry
 * that passes its random chance, setting the component's single cooldown from it, and that entry's
 * HandleWhimsyEvent plays sound, particles, spawns, playlist switches, animator triggers, object
 * toggles, haptics, a UnityEvent and chained Whimsy components.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class WhimsyParameters
{
	/// <summary>
	/// One shared instance holding the field defaults; as a class, every caller gets the same
	/// object, so changes to it are seen by all.
	/// </summary>
	private static WhimsyParameters _DefaultWhimsy = new WhimsyParameters();
	public static WhimsyParameters DefaultWhimsy
	{
		get
		{
			return _DefaultWhimsy;
		}
	}
	
	public WhimsyEventType WhimsyEvent;
	public Animator AnimatorToTrigger;
	/// <summary>
	/// Copied into the owning Whimsy's cooldown when this entry fires, blocking all of its entries
	/// for that many seconds.
	/// </summary>
	public float Cooldown = 0.0f;
	public HapticFeedbackID HapticID = HapticFeedbackID.None;
	
	public string WhimsyName = string.Empty;
	[Tooltip("Leaving this null will use the current game object's transform")]
	public Transform SoundTransform;
	public string TriggerName = string.Empty;
	/// <summary>
	/// Compared against a draw from 0 to 1: 0.25 fires only when the draw is below 0.25, and 0
	/// never fires.
	/// </summary>
	[Range(0.0f,1.0f)]
	public float TriggerChance = 1.0f;
	public ParticleSystem ParticleToPlay;
	
	public GameObject SpawnObject;
	public Transform SpawnObjectTransform;
	public Transform SpawnObjectParent;
	public GameObject ObjectToEnable;
	public GameObject ObjectToDisable;
	public GameObject ObjectToDestroy;
	public GameState PlaylistToPlay = GameState.GS_None;
	public string SoundToPlay = string.Empty;
	public List<Whimsy> OtherWhimsyToTrigger = new List<Whimsy>();
	
	public UnityEvent Event = new UnityEvent();
	
	/// <summary>
	/// Runs on the handler behaviour, so it stops if that behaviour's object is destroyed or
	/// deactivated before startLifetime elapses.
	/// </summary>
	private IEnumerator DisableParticleAfterLifetime(ParticleSystem system)
	{
		yield return new WaitForSeconds(system.startLifetime);
		system.gameObject.SetActive(false);
	}
	
	public void HandleWhimsyEvent(GameObject InGameObject, MonoBehaviour HandlerBehavior)
	{
		//Play sounds
		if(!string.IsNullOrEmpty(SoundToPlay))
		{
			Transform currentTransform = SoundTransform == null ? InGameObject.transform : SoundTransform;
			AudioManager.PlaySound(SoundToPlay, currentTransform);
		}
		
		//Play particles
		if(ParticleToPlay != null)
		{
			ParticleToPlay.gameObject.SetActive(true);
			ParticleToPlay.Play();
			HandlerBehavior.StartCoroutine(DisableParticleAfterLifetime(ParticleToPlay));
		}
		
		//Spawn objects
		if(SpawnObject != null)
		{	
			Vector3 position;
			Quaternion rotation;
			if(SpawnObjectTransform != null)
			{
				position = SpawnObjectTransform.position;
				rotation = SpawnObjectTransform.rotation;
			}
			else
			{
				position = InGameObject.transform.position;
				rotation = InGameObject.transform.rotation;
			}
			GameObject go = MonoBehaviour.Instantiate(SpawnObject, position, rotation);
			
			//Setting parents
			if(SpawnObjectParent != null)
			{
				// Position and rotation are set again after reparenting so the object keeps the
				// spawn pose in world space.
				go.transform.parent = SpawnObjectParent;
				go.transform.position = position;
				go.transform.rotation = rotation;
			}
		}
		
		//Set playlist
		if(PlaylistToPlay != GameState.GS_None)
		{
			if(AudioManager.DoesExist())
			{
				AudioManager.Instance.SwitchToGameStateAudio(PlaylistToPlay);
			}
		}
		
		//Animations
		if(AnimatorToTrigger != null)
		{
			AnimatorToTrigger.SetTrigger(TriggerName);
		}
		
		//Changing active state
		if(ObjectToEnable != null)
		{
			ObjectToEnable.SetActive(true);
		}
		if(ObjectToDisable != null)
		{
			ObjectToDisable.SetActive(false);
		}
		if(ObjectToDestroy != null)
		{
			MonoBehaviour.Destroy(ObjectToDestroy);
		}
		
		if(HapticID != HapticFeedbackID.None)
		{
			Haptics.PlayHaptic(HapticID);
		}
		
		//Invoke custom events
		if(Event != null)
		{
			Event.Invoke();
		}
		
		//Trigger other whimsy
		foreach(Whimsy other in OtherWhimsyToTrigger)
		{
			if(other != null)
			{
				// Chained components get WhimsyTrigger with no name, so any of their WhimsyTrigger
				// entries can match, still subject to their own cooldown.
				other.TriggerWhimsy(WhimsyEventType.WhimsyTrigger, string.Empty);
			}
		}
	}
}

public enum WhimsyEventType
{
	WhimsyTrigger,
	OnEnable,
	OnStart,
	OnTriggerEnter,
	OnTriggerExit,
	OnAnimationEvent,
	OnGameplayTrigger,
}

public class Whimsy : MonoBehaviour
{
	public float TimerLength = 0.0f;
	public List<WhimsyParameters> WhimsyParams = new List<WhimsyParameters>();
	public List<string> AllowedTriggerTags = new List<string>();
	private float Cooldown = 0.0f;					//We need to know when this whimsy is available
	private float WhimsyTimer = 0.0f;
	
	public void OnEnable()
	{
		// Restarts the countdown on every enable; a TimerLength of 0 or less leaves it idle, since
		// Update only counts down while it is above 0.
		WhimsyTimer = TimerLength;

		TriggerWhimsy(WhimsyEventType.OnEnable);
	}

	void Start()
	{
		//Preventing use of particles being enable
		for(int i = 0; i < WhimsyParams.Count; i++)
		{
			if(WhimsyParams[i].ParticleToPlay != null)
			{
				// Hides the particle objects so they appear only once HandleWhimsyEvent activates
				// them.
				WhimsyParams[i].ParticleToPlay.gameObject.SetActive(false);
			}
		}
		
		TriggerWhimsy(WhimsyEventType.OnStart);
	}
	
	private bool CanWhimsy()
	{
		return Cooldown <= 0;
	}
	
	void Update()
	{
		if (Cooldown > 0) Cooldown -= Time.deltaTime;
		if (WhimsyTimer > 0) {
			WhimsyTimer -= Time.deltaTime;
			
			// Fires once as the timer crosses zero; with TimerLength 2 that is about two seconds
			// after enable, then not again until the next enable.
			if (WhimsyTimer <= 0) {
				TriggerWhimsy(WhimsyEventType.WhimsyTrigger);
			}
		}
	}
	
	public void TriggerWhimsy(WhimsyEventType InEventType, string WhimsyName = "")
	{
		// While cooling down the call is dropped, not queued.
		if(!CanWhimsy())
		{	
			return;
		}
		
		foreach(WhimsyParameters param in WhimsyParams)
		{
			if(param.WhimsyEvent == InEventType)
			{
				// An empty name matches every entry; otherwise the names must match exactly.
				if(WhimsyName == string.Empty || param.WhimsyName == WhimsyName)
				{				
					if(Random.Range(0.0f,1.0f) < param.TriggerChance)
					{	
						Cooldown = param.Cooldown;
						param.HandleWhimsyEvent(this.gameObject, this);
						// Stops at the first entry that fires; an entry that fails its chance lets
						// later entries try.
						break;
					}
				}
			}
		}
	}

	public void TriggerAnimationEvent(string WhimsyName)
	{
		TriggerWhimsy(WhimsyEventType.OnAnimationEvent, WhimsyName);
	}
	
	private bool IsTriggerTagAllowed(string InTag)
	{
		//Empty just means allow anything
		return AllowedTriggerTags.Count == 0 || AllowedTriggerTags.Contains(InTag);
	}
	
	public void OnTriggerEnter(Collider InCollider)
	{	
		//Checking trigger permissions
		if(IsTriggerTagAllowed(InCollider.tag))
		{
			TriggerWhimsy(WhimsyEventType.OnTriggerEnter);
		}	
	}
	
	public void OnTriggerExit(Collider InCollider)
	{
		if(IsTriggerTagAllowed(InCollider.tag))
		{
			TriggerWhimsy(WhimsyEventType.OnTriggerExit);
		}
	}
	
	public void OnGameplayTrigger()
	{
		TriggerWhimsy(WhimsyEventType.OnGameplayTrigger);
	}
	
	public void DeleteWhimsyObjectTrigger()
	{
		Destroy(this.gameObject);
	}
}
