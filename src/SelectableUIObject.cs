using UnityEngine;

/// <summary>
/// UI object selected by gaze. Each frame a ray from the lead camera checks whether this object is
/// the first thing hit; if it is and the object is unlocked, the highlight object is shown and
/// OnObjectHighlighted fires on the frame it appears. Secondary press and release events fire only
/// while the object is unlocked and highlighted. Lock state comes from an optional UILockScript
/// read in OnEnable, and locked objects with bHideIfLocked deactivate themselves.
/// </summary>
public class SelectableUIObject : MonoBehaviour {

	[SerializeField]
	protected UnityEngine.Events.UnityEvent OnSecondaryInputPressedEvent;
	[SerializeField]
	protected UnityEngine.Events.UnityEvent OnSecondaryInputReleasedEvent;

	public GameObject HighLightGameObjectSuccess;
	protected GameObject HighlightObject;

	[SerializeField, TooltipAttribute("Unity event to occur when an unlocked object is highlighted")]
	UnityEngine.Events.UnityEvent OnObjectHighlighted;

	private UILockScript UnlockObject;
	[SerializeField]
	bool bHideIfLocked;
	protected bool ObjectUnlocked;
	private bool gameplayObject;
	public bool GameplayObject = true;

	void OnEnable()
	{
		// Without a BatmanStateManager, the first InputEvents argument is forced to true;
		// otherwise the inspector field GameplayObject decides.
		if( !Singleton<BatmanStateManager>.DoesExist() )
		{
			gameplayObject = true;
		}
		else 
		{
			gameplayObject = GameplayObject;	
		}

		// This must follow the gameplayObject assignment, because the subscription uses that
		// value.
		SubscribeToInput ();

		if (HighLightGameObjectSuccess) 
		{
			HighLightGameObjectSuccess.SetActive (false);
		}

		UnlockObject = GetComponent<UILockScript> ();
		if (UnlockObject == null) 
		{
			 // An object without a UILockScript counts as unlocked.
			 ObjectUnlocked = true;
		}
		else 
		{
			ObjectUnlocked = UnlockObject.CheckIfItemIsUnlocked();
		}

		// The public field is copied at enable, so later changes to HighLightGameObjectSuccess
		// take effect on the next enable.
		HighlightObject = HighLightGameObjectSuccess;

		if (!ObjectUnlocked && bHideIfLocked) {
			// Deactivating runs OnDisable, which removes the input subscriptions just made.
			gameObject.SetActive (false);
		}
	}

	void SubscribeToInput()
	{
		// Unsubscribing first keeps a single registration if subscribing happens twice without a
		// disable in between.
		UnsubscribeFromInput ();
		InputEvents.SuscribeButtonInput(gameplayObject, Buttons.B_Secondary, true, OnSecondaryPressed);
		InputEvents.SuscribeButtonInput(gameplayObject, Buttons.B_Secondary, false, OnSecondaryReleased);
	}

	void UnsubscribeFromInput()
	{
		InputEvents.UnSuscribeButtonInput(gameplayObject, Buttons.B_Secondary, true, OnSecondaryPressed);
		InputEvents.UnSuscribeButtonInput(gameplayObject, Buttons.B_Secondary, false, OnSecondaryReleased);
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		if( Singleton<GameController>.Instance.GetLeadCamera() )
		{
			bool bHit = false;
			Transform CamTrans = Singleton<GameController>.Instance.GetLeadCamera().transform;

			//Check if we hit this object first
			RaycastHit HitObject;
			// Only the nearest hit counts, so any collider in front of this object blocks the
			// highlight.
			if (Physics.Raycast (CamTrans.position, CamTrans.forward, out HitObject, Mathf.Infinity)) {
				//Hit our object first
				if (HitObject.transform.gameObject == gameObject) {
					bHit = true;
				}
			}

			if(HighlightObject)
			{
				if(bHit && ObjectUnlocked)
				{
					// The activeInHierarchy check makes the event fire on the change from hidden
					// to shown, not every frame.
					if(OnObjectHighlighted != null && !HighlightObject.activeInHierarchy)
					{
						OnObjectHighlighted.Invoke ();
					}
					HighlightObject.SetActive (true);
				}
				else
				{
					HighlightObject.SetActive (false);
				}
			}
		}
	}

	protected virtual void OnSecondaryPressed()
	{
		// Requiring the active highlight ignores presses while the object is not looked at.
		if( OnSecondaryInputPressedEvent != null && ObjectUnlocked && HighlightObject && HighlightObject.activeSelf)
		{
			OnSecondaryInputPressedEvent.Invoke ();
		}
	}

	protected virtual void OnSecondaryReleased()
	{
		if( OnSecondaryInputReleasedEvent != null && ObjectUnlocked && HighlightObject && HighlightObject.activeSelf)
		{
			OnSecondaryInputReleasedEvent.Invoke ();
		}
	}
		
	void OnDisable()
	{
		UnsubscribeFromInput ();
	}

	void OnDestroy()
	{
		UnsubscribeFromInput ();
	}
}
