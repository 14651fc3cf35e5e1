/*
 * Runs a charge-based baton as a state machine polled in Update. Pressing moves a ready baton
 * through Activating into a live state that drains charge. Releasing moves it through Disengaging
 * back to a recharging state chosen by the remaining charge. Thresholds step the state down while
 * live and up while recharging, and reaching deadChargeValue makes the baton Dead for
 * DeadWaitTimer seconds. TransitionState switches states, raises WeaponEvents notifications and
 * toggles the hit collider. Input handlers are subscribed only while the turret reports
 * TurretDownForBaton.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Events;

public class StunBaton : MonoBehaviour
{
    public enum BatonState { LiveHigh, LiveLow, LiveDeadLow, Activating, FullyCharged, RechargingHigh, RechargingLow, RechargingDeadLow, Dead, Disengaging }

    public Renderer[] renderPieces;
    public GameObject hitCollider;
    public bool debugShowHitCollider;

    [NonSerialized] public BatonState batonState = BatonState.FullyCharged;
    /// <summary>
    /// Set by TransitionState to the state being left. It persists until the next transition, so
    /// checks against it hold for every frame spent in the new state.
    /// </summary>
    private BatonState previousState;

    public float useUpChargeMultiplier;
    public float gainChargeMultiplier;

    [NonSerialized] public bool buttonDown;

    public float activatingTimer = 0.8f;
    public float disengagingTimer = 1.5f;
    public float DeadWaitTimer = 2.0f;

    public float lowThreshold = 0.3f;
    public float deadLowThreshold = 0.15f;

    private float fullCharge = 1.0f;
    private float currentCharge = 1.0f;

    private float timer;
    private float timerStartTime;

    /// <summary>
    /// Never assigned, so it stays 0. The live drain ends at a charge of 0 or just below, since one
    /// frame's loss can overshoot.
    /// </summary>
    float deadChargeValue;

    public static bool ShowWeapon = false;

    public UnityEvent ShockMeleeEvent;

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void RegisterEvents(bool doRegister)
    {
        if (doRegister)
        {
            WeaponEvents.WeaponPressEngaged += WeaponEngagedListener;
            WeaponEvents.WeaponPressDisengaged += WeaponDisengagedListener;
            InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, true, PrimaryButtonPressedListener);
            InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, false, PrimaryButtonReleasedListener);
        }
        else
        {
            WeaponEvents.WeaponPressEngaged -= WeaponEngagedListener;
            WeaponEvents.WeaponPressDisengaged -= WeaponDisengagedListener;
            InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, true, PrimaryButtonPressedListener);
            InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, false, PrimaryButtonReleasedListener);
        }
    }

    void Awake()
    {
        ToggleRenderPieces(true);
        // Subscribed for the object's lifetime and removed in OnDestroy; the input handlers are
        // added separately by SetTurretStatusListener.
        WeaponEvents.SetTurretStatus += SetTurretStatusListener;
    }

    void OnDestroy()
    {
        // Also unsubscribes the input handlers; removing a handler that was never added has no
        // effect on a C# event.
        RegisterEvents(false);
        WeaponEvents.SetTurretStatus -= SetTurretStatusListener;
    }


    void Start()
    {
        StartCoroutine(WaitThenSetFull());
    }

    void WeaponEngagedListener(float eventTime)
    {
        buttonDown = true;

        // Only a baton that is full, or recharging in RechargingHigh or RechargingLow, can
        // activate; in every other state the press becomes EngageFail.
        if (batonState == BatonState.FullyCharged || batonState == BatonState.RechargingHigh || batonState == BatonState.RechargingLow)
        {
            timerStartTime = Time.time;
            TransitionState(BatonState.Activating);
        }
        else
        {
            EngageFail();
        }
    }

    void WeaponDisengagedListener(float eventTime)
    {
        buttonDown = false;

        // Releasing during Activating cancels before going live and returns to a charging state
        // picked by the current charge.
        if (batonState == BatonState.LiveHigh || batonState == BatonState.LiveLow || batonState == BatonState.LiveDeadLow)
        {
            timerStartTime = Time.time;
            TransitionState(BatonState.Disengaging);
        }
        else if (batonState == BatonState.Activating)
        {
            SetNewChargingState();
        }
    }

    void PrimaryButtonPressedListener()
    {
        WeaponEvents.FireWeaponPressEngaged();
    }

    void PrimaryButtonReleasedListener()
    {
        WeaponEvents.FireWeaponPressDisengaged();
    }

    void SetTurretStatusListener(TurretController.Status turretStatus)
    {
        // Any status other than TurretDownForBaton removes the input handlers.
        if(turretStatus == TurretController.Status.TurretDownForBaton)
        {
            RegisterEvents(true);
        }
        else
        {
            RegisterEvents(false);
        }
    }

    IEnumerator WaitThenSetFull()
    {
        // After a half-second delay the baton reports itself fully charged; TransitionState also
        // raises WeaponReady for FullyCharged.
        yield return new WaitForSeconds(0.5f);
        TransitionState(BatonState.FullyCharged);
        WeaponEvents.FireWeaponReady(Time.time);
    }

    void TransitionState(BatonState newState)
    {
        previousState = batonState;
        // The transition event is raised before batonState changes, so handlers that read
        // batonState still see the old state.
        WeaponEvents.FireWeaponStateTransition(newState, previousState);

        batonState = newState;

        if (newState == BatonState.LiveHigh || newState == BatonState.LiveLow || newState == BatonState.LiveDeadLow)
        {
            // The collider and WeaponLive fire only when entering live from outside LiveHigh and
            // LiveLow, so a drop from LiveLow to LiveDeadLow does not repeat them.
            if (previousState != BatonState.LiveHigh && previousState != BatonState.LiveLow)
            {
                SetHitCollider(true);
                WeaponEvents.FireWeaponLive();
            }
        }
        else if (newState == BatonState.Dead)
        {
            SetHitCollider(false);
            timerStartTime = Time.time;
            Died();
        }
        else
        {
            // RechargingDeadLow, Activating and Disengaging turn the collider off without
            // announcing the weapon as ready.
            if (newState == BatonState.RechargingHigh || newState == BatonState.RechargingLow || newState == BatonState.FullyCharged)
            {
                WeaponEvents.FireWeaponReady(Time.time);
            }
            SetHitCollider(false);
        }
    }

    void Update()
    {
        switch (batonState)
        {
            case BatonState.Activating:
                // Timed states measure elapsed time from timerStartTime, which the handler or
                // transition that entered them sets.
                timer = Time.time - timerStartTime;
                if (timer >= activatingTimer)
                {
                    SetNewActiveState();
                }
                break;
            case BatonState.Disengaging:
                timer = Time.time - timerStartTime;
                if (timer >= disengagingTimer)
                {
                    SetNewChargingState();
                }
                break;
            case BatonState.RechargingHigh:
                CheckForQuickActivationReturn(previousState);

                // Example: with gainChargeMultiplier 0.1, going from 0.3 to full takes about 7
                // seconds, and the overshoot is clamped back to fullCharge.
                AddCharge();

                if (currentCharge >= fullCharge)
                {
                    currentCharge = fullCharge;
                    TransitionState(BatonState.FullyCharged);
                }
                break;
            case BatonState.RechargingLow:
                CheckForQuickActivationReturn(previousState);
                
                AddCharge();
                
                if (currentCharge >= lowThreshold)
                {
                    TransitionState(BatonState.RechargingHigh);
                }
                break;
            case BatonState.RechargingDeadLow:
                AddCharge();
                
                if (currentCharge >= deadLowThreshold)
                {
                    TransitionState(BatonState.RechargingLow);
                }
                break;
            // With default thresholds, draining steps LiveHigh to LiveLow at 0.3 and LiveLow to
            // LiveDeadLow at 0.15. Example: useUpChargeMultiplier 0.2 drains a full baton to 0.3
            // in 3.5 seconds.
            case BatonState.LiveHigh:
                LoseCharge();
                
                if (currentCharge <= lowThreshold)
                {
                    TransitionState(BatonState.LiveLow);
                }

                break;
            case BatonState.LiveLow:
                LoseCharge();

                if (currentCharge <= deadLowThreshold)
                {
                    TransitionState(BatonState.LiveDeadLow);
                }
                break;
            case BatonState.LiveDeadLow:
                LoseCharge();
                
                if (currentCharge <= deadChargeValue)
                {
                    TransitionState(BatonState.Dead);
                }
                break;
            case BatonState.Dead:
                timer = Time.time - timerStartTime;
                // After DeadWaitTimer the charge is at or below 0, so SetNewChargingState lands in
                // RechargingDeadLow.
                if (timer >= DeadWaitTimer)
                {
                    SetNewChargingState();
                }
                break;
            case BatonState.FullyCharged:
                CheckForQuickActivationReturn(previousState);
                break;
        }
    }

    void SetNewActiveState()
    {
        // Example: a charge of 0.2 goes live as LiveLow, and 0.3 or more goes live as LiveHigh.
        if(currentCharge < lowThreshold)
        {
            TransitionState(BatonState.LiveLow);
        }
        else
        {
            TransitionState(BatonState.LiveHigh);
        }
    }

    void SetNewChargingState()
    {
        // Example: 1.0 gives FullyCharged, 0.5 gives RechargingHigh, exactly 0.3 gives
        // RechargingLow, and 0.15 or less gives RechargingDeadLow.
        if (currentCharge >= fullCharge)
        {
            TransitionState(BatonState.FullyCharged);
        }
        else if (currentCharge > lowThreshold)
        {
            TransitionState(BatonState.RechargingHigh);
        }
        else if (currentCharge <= lowThreshold && currentCharge > deadLowThreshold)
        {
            TransitionState(BatonState.RechargingLow);
        }
        else
        {
            TransitionState(BatonState.RechargingDeadLow);
        }
    }

    void AddCharge()
    {
        // Scaled by deltaTime so the rate is per second; each change is broadcast through
        // FireWeaponNewChargeValue.
        currentCharge += Time.deltaTime * gainChargeMultiplier;
        WeaponEvents.FireWeaponNewChargeValue(currentCharge);
    }

    void LoseCharge()
    {
        currentCharge -= Time.deltaTime * useUpChargeMultiplier;
        WeaponEvents.FireWeaponNewChargeValue(currentCharge);
    }


    void EngageFail()
    {
        WeaponEvents.FireWeaponEngageFail(Time.time);
        // Outside Dead, the press restarts timerStartTime. During Disengaging that restarts the
        // disengage countdown, while Dead's wait is left alone.
        if (batonState != BatonState.Dead)
        {
            timerStartTime = Time.time;
        }
    }

    void Died()
    {
    }

    void SetHitCollider(bool on)
    {
        // hitCollider must carry a BoxCollider, and also a Renderer when debugShowHitCollider is
        // on.
        BoxCollider batonBoxCollider = hitCollider.GetComponent<BoxCollider>();
        batonBoxCollider.enabled = on;
        if (debugShowHitCollider)
        {
            hitCollider.GetComponent<Renderer>().enabled = on;
        }
    }

    void ToggleRenderPieces(bool on)
    {
        for (int r = 0; r < renderPieces.Length; r++)
        {
            renderPieces[r].enabled = on;
        }
    }

    /// <summary>
    /// The parameter shadows the previousState field and receives its value. After a released
    /// activation lands in FullyCharged or a recharging state, the event repeats on every frame in
    /// that state until the next transition.
    /// </summary>
    void CheckForQuickActivationReturn(BatonState previousState)
    {
        if (previousState == BatonState.Activating)
        {
            WeaponEvents.FireWeaponActivationExit(Time.time);
        }
    }

	public void ParentToControllerHandle() {
		StartCoroutine( ParentToControllerHandle_Coroutine() );
	}

	IEnumerator ParentToControllerHandle_Coroutine() {
		// Polls each frame until the GameController singleton exists, then parents this transform
		// through it.
		while ( Singleton<GameController>.Instance == null ) {
			yield return null;
		}

		Singleton<GameController>.Instance.ParentToControllerHandle( transform );
	}

    public void ShockMelee()
    {
        if(ShockMeleeEvent != null)
        {
            ShockMeleeEvent.Invoke();
        }
    }
}
