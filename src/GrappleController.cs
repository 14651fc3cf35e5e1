/*
 * Drives a grapple as a chain of coroutines. The Fire step launches the grapnel and waits for the
 * primary trigger release or a held secondary button. Then either the cancel step runs, or the
 * Start, Loop and finish steps move ObjectToGrapple along its path and place the first-person
 * actor where it ends. CurrentState records the step, and input callbacks write the GrappleState
 * flags that the coroutines poll. GrappleTarget is taken from the focused component at Fire and
 * cleared by ResetState, so each step that reads it runs before that reset. A separate camera
 * raycast picks the focused target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controller for all actions and components present in the grapple system.
/// </summary>
public class GrappleController : Equipment
{
    public Grapnel Grapnel;
    /// <summary>
    /// Moved along the travel path during the grapple; where it stops becomes the first-person
    /// actor's new location.
    /// </summary>
    public GrappleObject ObjectToGrapple;
    /// <summary>
    /// Fetched from GameManager in Start when that singleton exists, otherwise null until
    /// RegisterGrapplePointManager supplies one; the Loop and finish steps and point grapples all
    /// call it, so it must be set before a grapple starts.
    /// </summary>
    private GrapplePointStateManager GrapplePointManager;
    /// <summary>
    /// Set from the focused component when Fire begins and cleared by ResetState; the Fire, Start,
    /// Loop and finish steps all read it.
    /// </summary>
    private GrappleTarget GrappleTarget;
    public delegate void OnGrappleDelegate();
    /// <summary>
    /// EnableGrappleEvent and DisableGrappleEvent are raised from OnEnable and OnDisable;
    /// OnGrappleStart and OnGrappleEnd bracket a whole attempt in StartActionCoroutine, a cancelled
    /// one included.
    /// </summary>
    public OnGrappleDelegate EnableGrappleEvent;
    public OnGrappleDelegate DisableGrappleEvent;
    public OnGrappleDelegate OnGrappleStart;
    public OnGrappleDelegate OnGrappleEnd;
    [SerializeField]
    private BatmanGrappleState GrappleState = new BatmanGrappleState(false, false, false, false, false);
    /// <summary>
    /// Chosen per target type by TargetLandingType; their EndMovementDistance is handed to
    /// ObjectToGrapple at Start and their EndAnimationTriggerDistance sets when the landing fires
    /// in the travel loop.
    /// </summary>
    public LandingEventSequence HookToLedge = new LandingEventSequence(2.5f, 0.1f);
    public LandingEventSequence HookToGround = new LandingEventSequence(5f, 0.5f);
    public LandingEventSequence HookToEnemy = new LandingEventSequence(5f, 0.1f);
    /// <summary>
    /// Fallback for target types without their own sequence; as a private field without
    /// SerializeField it is not exposed in the Inspector and keeps these values.
    /// </summary>
    LandingEventSequence HookToDefault = new LandingEventSequence(0.5f, 0.1f);
    [SerializeField]
    private float GrappleGunResetAtPercent = 0.9f;
    public enum GrappleStates { None, Fire, Start, Loop, End };
    /// <summary>
    /// None only when idle; IsGrappleInProgress and IsEquipmentBusy test against None, so a new
    /// grapple cannot start until ToNoneState or ResetState runs.
    /// </summary>
    private GrappleStates CurrentState = GrappleStates.None;

    //Sound
    public string BatmanMovingReelInLoop = "GrapnelReelInLoop";
    public string BatmanEndGrapnelWindCord = "GrapnelUntether_End";
    public string BatmanLandingCapeSwoosh = "GrapnelBatmanCloakFlourish";

    /// <summary>
    /// Gets the type of the target type of the GrappleLanding.
    /// </summary>
    /// <returns>Returns the LandingEventSEquence assoicated with the target.</returns>
    LandingEventSequence TargetLandingType()
    {
        // Requires GrappleTarget to be set; any type other than ledge, ground or enemy falls back
        // to HookToDefault.
        switch(GrappleTarget.GetTargetType())
        {
            case GrappleTarget.Type.ledge:
                return HookToLedge;
            case GrappleTarget.Type.ground:
                return HookToGround;
            case GrappleTarget.Type.enemy:
                return HookToEnemy;
        }
        return HookToDefault;
	}
    #region Event Functions
    // Use this for initialization
    void Awake()
    {
        EquipmentName = "GrapplingHook";
    }
    void Start()
    {
        // Cached here for ResetState, BeginGrapple and SetFirstPersonActorLocation.
        BMActor = gameObject.GetComponent<BatmanFirstPersonActor>();

        // With no GameManager a message is logged and the manager stays null;
        // RegisterGrapplePointManager can still supply it later.
        if (Singleton<GameManager>.DoesExist())
        {
            GrapplePointManager = Singleton<GameManager>.Instance.GetGrapplePointManager();
        }
        else
        {
            Debug.Log("Not found");
        }
    }
    public bool IsGrapplePointManagerRegistered()
    {
        return GrapplePointManager != null;
    }
    public void RegisterGrapplePointManager(GrapplePointStateManager InManager)
    {
        GrapplePointManager = InManager;
    }
    public GrappleStates GetCurrentState()
    {
        return CurrentState;
    }
    public bool IsGrappleInProgress()
    {
        return CurrentState != GrappleStates.None;
    }
    #endregion

    IEnumerator ExecuteFireState()
    {
        // The release listener is attached before the 0.2 second delay, so a trigger released
        // during that delay already counts and WaitOnTriggerReleased can return at once.
        CurrentState = GrappleStates.Fire;
        SubscribeToTriggerReleaseEvent();

        EnableCancelGrappleListener();
        // Fixes the target for the whole grapple and starts ObjectToGrapple at the game camera.
        SetHookToAndFrom();

        Haptics.PlayHaptic(HapticFeedbackID.BM_AttackQTE);
        yield return new WaitForSeconds(0.2f);
        // The direction is the unnormalised vector from this controller to the hook point, e.g.
        // hook at (0,10,5) from (0,2,0) gives (0,8,5).
        ObjectToGrapple.PrepareFireState(transform.position, (GrappleTarget.HookPosition).transform.position-transform.position,GrappleTarget.GetTargetType());
        // Returns once the grapnel has fired and either the trigger was released or a cancel was
        // flagged; the cancel listener stays attached until then, so a cancel can still be raised
        // while the hook flies.
        yield return StartCoroutine(FireGrappleGun());
        DisableCancelGrappleListener();
        UnSubscribeToTriggerReleaseEvent();
        // GrappleCancelled picks the branch: set by a secondary hold, it leads to the cancel step,
        // otherwise to Start.
        if (GrappleState.GrappleCancelled){ yield return StartCoroutine(ExecuteCancelGrappleState()); }
        else { yield return StartCoroutine(ExecuteGrappleStartState()); }
    }

    IEnumerator ExecuteCancelGrappleState()
	{
        // Marking End keeps the equipment busy while the grapnel's own cancel coroutine runs;
        // FinishCancelGrapple and ToNoneState then return everything to None.
        CurrentState = GrappleStates.End;
        GrappleTarget.CancelGrapple();
        yield return StartCoroutine(Grapnel.CancelGrapple());
        FinishCancelGrapple();
        ToNoneState();
    }
    IEnumerator ExecuteGrappleStartState()
    {
        CurrentState = GrappleStates.Start;
        // BeginGrapple suppresses input and switches the camera before ObjectToGrapple starts
        // moving, and the landing distance passed next needs GrappleTarget still set.
        BeginGrapple();
        ObjectToGrapple.BeginGrapple(ObjectToGrapple.transform , GrappleTarget, TargetLandingType().EndMovementDistance);
        GrappleTarget.BeginGrapple();
        yield return StartCoroutine(ExecuteGrappleLoopState());
    }

    IEnumerator ExecuteGrappleLoopState()
    {
        CurrentState = GrappleStates.Loop;
        // The point manager tracks the moving player only while the travel loop runs.
        GrapplePointManager.TrackMovingBatman();
        //Moves object along GrapplePoint arc until it reaches a specified distance relative to it's direction.
        yield return StartCoroutine(BeginTravelLoop());
        GrapplePointManager.StopTrackingBatman();
        ToFinishGrappleState();
    }
    
    void ToFinishGrappleState()
    {
        CurrentState = GrappleStates.End;
        // Must come before ExecuteFinishGrapple, which ends in ResetState and so clears the
        // GrappleTarget read here.
        ObjectToGrapple.FinishGrapple(GrappleTarget.TargetTransform.position);
        ExecuteFinishGrapple();
        ToNoneState();
    }
    void ToNoneState()
    {
        ResetState();
        CurrentState = GrappleStates.None;
    }
    public bool IsOnPerch()
    {
        return Singleton<BatmanController>.Instance.IsOnPerch();
    }
    /// <summary>
    /// Moves the actor's parent to where ObjectToGrapple ended and turns it to the game camera's
    /// rotation, then sets the actor 1.7 units above that point with the head's local rotation, so
    /// the first-person view starts where travel stopped.
    /// </summary>
    void SetFirstPersonActorLocation(bool Switchcamera)
    {
        BMActor.gameObject.transform.parent.position = ObjectToGrapple.transform.position;
        BMActor.gameObject.transform.parent.rotation = Singleton<GameController>.Instance.gameCameraTransform.rotation; //Match the rotation of the head
        BMActor.gameObject.transform.localPosition = new Vector3(0,1.7f,0);
        BMActor.gameObject.transform.localRotation = Singleton<GameController>.Instance.HeadTransform().localRotation;
        Vector3 WorldPosition = ObjectToGrapple.transform.position;
        if(Switchcamera)
        {
            StartCoroutine(transform.parent.GetComponent<CameraController>().SwitchCamera(BMActor.gameObject, CameraSwitchPriority.CSP_Medium, null, null));
        }
        Grapnel.ToDefaultOrientation();
        // Puts ObjectToGrapple back at the position read before the camera switch and grapnel
        // reorientation, so it stays where travel ended.
        ObjectToGrapple.transform.position = WorldPosition;
        
    }
    void SetHookToAndFrom()
    {
        GrappleTarget = focuscomponent as GrappleTarget;
        ObjectToGrapple.gameObject.transform.position = Singleton<GameController>.Instance.gameCameraTransform.position;
    }

    void PlayGrapnelReelInAudio()
    {
        AudioManager.PlaySound(BatmanMovingReelInLoop, ObjectToGrapple.transform);
    }
    void PlayUntetherGrapnelEnd()
    {
        AudioManager.PlaySound(BatmanEndGrapnelWindCord, ObjectToGrapple.transform);
    }
    void PlayBatmanCloakWhoosh()
    {
        AudioManager.PlaySound(BatmanLandingCapeSwoosh, ObjectToGrapple.transform);
    }
    void StopGrapnelReelInAudio()
    {
        AudioManager.StopSound(BatmanMovingReelInLoop);
    }
    void SetMoveBatmanAllowed()
    {
        // Runs on the primary release and is also what ends WaitOnTriggerReleased.
        GrappleState.MoveBatmanAllowed = true;
    }
    void ReadyCancelGrapple()
    {
        if(!GrappleState.MoveBatmanAllowed)
        //If the grapple point hasn't been confirmed
        {
            GrappleState.GrappleCancelled = true;
        }
    }
    void ReenableGrapple()
    {
        if(GrappleState.GrappleCancelled)
        {
            GrappleState.GrappleCancelled = false;
        }
    }
    /// <summary>
    /// A secondary hold cancels only if the button is still down 0.2 seconds after the press;
    /// EndCancelTimer on release clears CancelGrappleTimerActive, so a shorter tap is ignored.
    /// </summary>
    IEnumerator TestEndTimer()
    {
        yield return new WaitForSeconds(0.2f);
		if(GrappleState.CancelGrappleTimerActive)
		{
			GrappleState.GrappleCancelled = true;
        	Grapnel.CancelGrapple();
		}
    }
    void BeginCancelTimer()
    {
        GrappleState.CancelGrappleTimerActive = true;
		// The timer starts only during Fire; a press in any other state just sets the flag.
		if(CurrentState == GrappleStates.Fire)
		{
      		StartCoroutine(TestEndTimer());
		}
    }
    void EndCancelTimer()
    {
        GrappleState.CancelGrappleTimerActive = false;
    }
    void ConfirmGrapple()
    {
        GrappleState.MoveBatmanAllowed = true;
        GrappleState.GrappleCancelled = false;
    }
    void EnableCancelGrappleListener()
    {
        // The third argument separates the press handler (true) from the release handler (false).
        InputEvents.SuscribeButtonInput(true, Buttons.B_Secondary, true, BeginCancelTimer);
        InputEvents.SuscribeButtonInput(true, Buttons.B_Secondary, false, EndCancelTimer);
    }
    void DisableCancelGrappleListener()
	{
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, true,BeginCancelTimer);
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, false, EndCancelTimer);
    }
    void SubscribeToTriggerReleaseEvent()
    {
        InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, false, SetMoveBatmanAllowed);
    }
    void UnSubscribeToTriggerReleaseEvent()
    {
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, false, SetMoveBatmanAllowed);
    }
    IEnumerator WaitOnTriggerReleased()
    {
        // Polls once per frame until a release or a cancel sets its flag, then clears
        // MoveBatmanAllowed and leaves GrappleCancelled for ExecuteFireState to read.
        while(!GrappleState.MoveBatmanAllowed && !GrappleState.GrappleCancelled)
        {
            //Wait until the trigger is released.
            yield return null;
        }
        GrappleState.MoveBatmanAllowed = false;
    }

    public override IEnumerator StartActionCoroutine()
    {
        // Runs only with a target marked and no grapple in progress; OnGrappleEnd fires after the
        // whole chain, finished or cancelled.
        if(bHasObjectTargeted && IsGrappleInProgress() == false)
        {
            //Intialize the Grapple
            if(OnGrappleStart!=null){OnGrappleStart();}
            
            yield return StartCoroutine(ExecuteFireState());
            
            if(OnGrappleEnd!=null){OnGrappleEnd();}
        }
        yield break;
    }

    public IEnumerator FireGrappleGun()
    {
      // The grapnel reaches the target's transform before the target reacts and before the wait
      // begins; releases during the flight are already recorded by the subscription.
      yield return StartCoroutine(Grapnel.ExecuteFireState(GrappleTarget.TargetTransform.position));
      GrappleTarget.ExecuteFireState();
      yield return WaitOnTriggerReleased();
    }

    public void ResetGrappleState()
    {
        // The cast acts as a type test: the branch runs only for a GrappleEnemy, clearing its
        // confirmation flag in its animator.
        if(GrappleTarget as GrappleEnemy)
        {(GrappleTarget as GrappleEnemy).SetAnimationBool("GrappleConfirmed", false);}
        DisableCancelGrappleListener();
        ObjectToGrapple.ResetSpeedLines();
        ResetState();
        Grapnel.ResetPositions();
        UnfocusObject();
    }
    void ResetState()
    {
        GrappleState.GrappleCancelled = false;
        GrappleState.MoveBatmanAllowed = false;
        GrappleState.CancelGrappleTimerActive = false;
        // Clears the flags and the target but not LastTraveledObject, which carries over to the
        // next grapple.
        bIsTargeted = false;
        
        BMActor.SetGrappling(false);
        Singleton<BatmanController>.Instance.ReconstituteBatmanPrefab();
        GrappleTarget = null;
        CurrentState = GrappleStates.None;
    }
    void BeginGrapple()
    {
        // Input stays suppressed through the travel until ExecuteFinishGrapple lifts it; the
        // cancel path never reaches this call.
        InputEvents.SetInputEventSuppression(true, true);
        // Only point targets are registered with the manager; an enemy grapple clears that
        // registration in ExecuteFinishGrapple.
        if(GrappleTarget as GrapplePoint)
        {
            GrapplePointManager.SetGrappledToPoint(GrappleTarget as GrapplePoint);
        }
        BMActor.SetGrappling(true);
        
        StartCoroutine(Singleton<BatmanController>.Instance.CameraController.SwitchCamera(ObjectToGrapple.gameObject,CameraSwitchPriority.CSP_Medium, null, null));
        // Once travel begins, a trigger release no longer matters.
        UnSubscribeToTriggerReleaseEvent();
        PlayGrapnelReelInAudio();
    }

    float XZDist(Vector3 One, Vector3 Other)
    {
        Vector3 Copy = Other;
        Copy.y = One.y;
        return Vector3.Distance(One, Copy);
    }

    void UnwindGrappleGun()
    {
        StopGrapnelReelInAudio();
        Grapnel.ToDefaultOrientation();
        StartCoroutine(Grapnel.GunModel.RetrieveGrapplingLine());

    }
    /// <summary>
    /// Progress is time based: fracJourney is unpaused elapsed time over distance divided by speed.
    /// For example, 20 units at 10 per second take 2 seconds, and half a second in gives 0.25. It
    /// is not clamped, so the last update can pass slightly above 1.
    /// </summary>
    IEnumerator BeginTravelLoop()
    {
        bool LandingTriggered = false;
        bool LookTargetReset = false;
        float fracJourney = 0;
        float TotalDistance = ObjectToGrapple.GetTravelDistance();
        float GrappleTime = TotalDistance / ObjectToGrapple.GetTravelSpeed();
        float TotalTime = 0;
        // Turns the trigger distance into a fraction of the trip: a 4 unit trigger on a 20 unit
        // trip gives 0.2, so the landing fires once fracJourney passes 0.8.
        float EndAnimationTriggerPercent = TargetLandingType().EndAnimationTriggerDistance/TotalDistance;
        while(fracJourney < 1)
        {
            // While paused TotalTime stands still, so progress freezes instead of jumping ahead on
            // resume.
            if(!Singleton<BatmanStateManager>.Instance.IsGamePaused()){ TotalTime += Time.deltaTime; }
            fracJourney = TotalTime/GrappleTime;
            if(fracJourney > GrappleGunResetAtPercent && !LookTargetReset)
            {
                // The gun is wound back only if still active, since an enemy impact may already
                // have hidden it.
                if(Grapnel.gameObject.activeSelf){UnwindGrappleGun();}
                LookTargetReset = true;
            }
            ObjectToGrapple.UpdateObjectProgress(fracJourney);
            if(GrappleTarget as GrapplePoint && fracJourney  > 1-EndAnimationTriggerPercent && !LandingTriggered)
            {
                LandingTriggered=true;
            }
            if(GrappleTarget as GrappleEnemy && fracJourney  > 1-EndAnimationTriggerPercent && !LandingTriggered)
            {
                ObjectToGrapple.Model.SetActive(true);
                // The distance left goes to the enemy: a 20 unit trip at fraction 0.82 leaves 3.6
                // units.
                TriggerImpactEvent(GrappleTarget as GrappleEnemy, TotalDistance * (1-fracJourney));
                LandingTriggered=true;
            }
            // Until the wind-back the line and hook follow the target's hook point each frame;
            // afterwards RetrieveGrapplingLine owns them.
            if(!LookTargetReset)
            {
                Grapnel.GunModel.UpdateGrapnelLinePosition();
                Grapnel.HookModel.transform.position = GrappleTarget.HookPosition.transform.position;
            }
            yield return null;
        }
        // An enemy grapple ends with a rebound from the impact point before the object's movement
        // ends.
        if(GrappleTarget as GrappleEnemy){yield return StartCoroutine(ReboundOffEnemy());}
        ObjectToGrapple.EndObjectMovement(GrappleTarget is GrappleEnemy);
        SetFirstPersonActorLocation(true);
        Grapnel.GunModel.DisableGrapnelLine();
        Grapnel.HookModel.ResetHook();
    }
    IEnumerator ReboundOffEnemy()
    {
        yield return StartCoroutine(ObjectToGrapple.BeginRebound((GrappleTarget as GrappleEnemy).ImpactPosition.position,
                                                                  GrappleTarget.TargetTransform.position,2.5f));
    }
	void TriggerImpactEvent(GrappleEnemy GrappledEnemy, float DistanceRemaining)
    {
        // Hidden during the impact; ExecuteFinishGrapple reactivates it.
        Grapnel.gameObject.SetActive(false);
        GrappledEnemy.TriggerImpact(ObjectToGrapple.transform.forward,
                                     ObjectToGrapple.GetTravelSpeed(),
                                     DistanceRemaining);
        
    }
    IEnumerator LerpToFOV(float Increase, float Duration, bool Reset = false)
    {
        float GameFOV = Singleton<GameController>.Instance.GetLeadCamera().fieldOfView;
        float MaxFOV = GameFOV+Increase;
        float StartTime = Time.time;
        while(Time.time-Duration < StartTime)
        {
			Singleton<GameController>.Instance.GetLeadCamera().fieldOfView = Mathf.Lerp(GameFOV,MaxFOV,(Time.time-StartTime)/Duration);
            yield return null;
        }
        if(!Reset){StartCoroutine(LerpToFOV(-Increase,Duration/2, true));}
        yield break;
    }

    public override void SetPausedState(bool NowPaused)
    {
        base.SetPausedState(NowPaused);
        // Unpausing during Fire counts as a confirmation, so the trigger wait cannot hang if the
        // release happened while the game was paused; a cancel already asked for still stands.
        if(!NowPaused && CurrentState == GrappleStates.Fire){ SetMoveBatmanAllowed();}
    }
	public void ExecuteFinishGrapple()
	{
        UnSubscribeToTriggerReleaseEvent();
        if(!Grapnel.gameObject.activeSelf){Grapnel.gameObject.SetActive(true);}
        if(GrappleTarget as GrapplePoint)
        {
            GrappleState.LastTraveledObject = focusedobject;
        }
        if(GrappleTarget as GrappleEnemy)
        {
            GrapplePointManager.ClearGrappledToPoint();
        }
        // Landing on a ledge leaves the player on a perch and any other type clears it; the enemy
        // and ground focus rules below read this.
        Singleton<BatmanController>.Instance.SetOnPerch(GrappleTarget.GetTargetType() == GrappleTarget.Type.ledge);
        GrapplePointManager.FinishGrapple(gameObject.transform);
        ResetState();
        BMActor.SetGrappling(false);
		bIsTargeted = false;
		UnfocusObject();
		// Lifts the suppression set in BeginGrapple, after all state has been reset.
		InputEvents.SetInputEventSuppression(true, false);
	}

    public void FinishCancelGrapple()
	{
		BMActor.SetGrappling(false);
		ObjectToGrapple.FinishCancelGrapple();
		bIsTargeted = false;
		UnfocusObject();
	}

    bool IsGrappleTarget(GameObject InObject)
    {
        return InObject.GetComponent<GrappleTarget>() != null;
    }
    bool IsNotCurrentGrapplePoint(GameObject InObject)
    {
        return !(GrappleState.LastTraveledObject != null && GrappleState.LastTraveledObject == InObject);
    }
    bool IfIsEnemyThenCurrentlyOnLedge(GameObject InObject)
    {
        // True for any non-enemy, so enemies become focusable only while on a perch.
        return InObject.GetComponent<GrappleEnemy>() == null || IsOnPerch() == true;
    }
    public bool IfIsGroundThenCurrentlyOnLedge(GameObject InObject)
    {
        // False only for a ground target while on a perch.
        return !(InObject.GetComponent<GrappleTarget>().GetTargetType() == GrappleTarget.Type.ground && IsOnPerch() == true);
    }
    protected override bool CanFocusObject(GameObject InObject)
    {
        return IsGrappleTarget(InObject)
                && IfIsEnemyThenCurrentlyOnLedge(InObject);

    }
    public override void PrimaryButtonPressedListener()
    {
        // Marks the focused object as targeted and invokes its targeted event only when it can be
        // grappled.
        if(HasObjectFocused() && IsFocusedObjectGrappleable())
        {
            bIsTargeted = true;
            focuscomponent.OnTargetedEvent.Invoke();
        }
    }
    public void OnEnable()
    {
        base.OnEnable();
        InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, true, EquipmentAction);
        // Unity calls OnEnable before Start, so on the first enable the manager is set only if it
        // was registered earlier.
        if(IsGrapplePointManagerRegistered()){GrapplePointManager.TransitionToGrapple(transform);}
        Grapnel.gameObject.SetActive(true);
        if(EnableGrappleEvent != null){EnableGrappleEvent();}
    }
    public void OnDestroy()
    {
        DisableGrappleEvent = null;
    }
    public void OnDisable()
    {
        // Detaches from the pause event before the base class disables, then raises
        // DisableGrappleEvent and resets any grapple in progress before hiding the grapnel.
        if(Singleton<BatmanStateManager>.DoesExist()){Singleton<BatmanStateManager>.Instance.OnGameWasPaused -= SetPausedState;}
        base.OnDisable();
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, true, EquipmentAction);
        if(DisableGrappleEvent != null){DisableGrappleEvent();}
        //Back to normal
        ResetGrappleState();
        Grapnel.gameObject.SetActive(false);
    }
    public override bool CanDoAction()
    {
        return true; 
    }
    public override bool IsEquipmentBusy()
    {
        return IsGrappleInProgress() == true;
    }

	protected override void CheckForFocusableObjects()
	{
		// All layers but the four named can block the ray, cast from the game camera along the
		// lead camera's forward with no range limit.
		int LayerMask = PhoGameplayUtilities.OmitLayerForMask("Audio","Ignore Raycast","UI","Batarang");
		RaycastHit GrappleRaycast;
		if(Physics.Raycast(Singleton<GameController>.Instance.gameCameraTransform.transform.position,
							 Singleton<GameController>.Instance.GetLeadCamera().transform.forward, 
							 out GrappleRaycast,
							 Mathf.Infinity,
							 LayerMask))
		{
			Focusable FoundComponent = GrappleRaycast.transform.gameObject.GetComponent<Focusable>();
			// A hit without an enabled Focusable drops the current focus; a hit on the already
			// focused object changes nothing.
			if(FoundComponent != null && FoundComponent.enabled == true)
			{
				if(focusedobject != GrappleRaycast.transform.gameObject && CanFocusObject(GrappleRaycast.transform.gameObject))
				{
					UnfocusLastObject();
					// The old focus is dropped before the new target's CanFocusTarget check, so a
					// target that refuses focus leaves nothing focused.
					if(GrappleRaycast.transform.gameObject.GetComponent<GrappleTarget>() != null
						&& GrappleRaycast.transform.gameObject.GetComponent<GrappleTarget>().CanFocusTarget())
					{
						FocusObject(GrappleRaycast.transform.gameObject, GrappleRaycast.transform.gameObject.GetComponent<Focusable>());
					}
				}
			}
			else if(FocusedObject != null){UnfocusLastObject();}
		}
		else
		{
			// A miss clears focus.
			UnfocusLastObject();
		}
	}
}
