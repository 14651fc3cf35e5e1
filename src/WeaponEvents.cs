/*
 * Static hub of weapon events: debug output, controller angles, baton press engage and disengage,
 * state transitions, the live, ready, engage-fail and activation-exit moments, charge values and
 * turret status. Each Fire method raises its event only when there are subscribers, so firing with
 * none does nothing. Timed events carry a float time; some Fire methods stamp it with Time.time
 * themselves, while others pass on the caller's value.
 */
using UnityEngine;

public class WeaponEvents : MonoBehaviour {

    /// <summary>
    /// These events are separate from the same-named ones in GameEvents, so subscribers of one
    /// never receive the other.
    /// </summary>
    public delegate void SendDebugOutputDelegate(string debugText);
    public static event SendDebugOutputDelegate SendDebugOutput;

    public delegate void SendControllerEulerAnglesDelegate(Vector2 value);
    public static event SendControllerEulerAnglesDelegate SendControllerEulerAngles;

    public delegate void WeaponPressEngagedDelegate(float eventTime);
    public static event WeaponPressEngagedDelegate WeaponPressEngaged;

    public delegate void WeaponPressDisengagedDelegate(float eventTime);
    public static event WeaponPressDisengagedDelegate WeaponPressDisengaged;

    public delegate void WeaponStateTransitionDelegate(StunBaton.BatonState newState, StunBaton.BatonState previousState, float eventTime);
    public static event WeaponStateTransitionDelegate WeaponStateTransition;

    public delegate void WeaponLiveDelegate(float eventTime);
    public static event WeaponLiveDelegate WeaponLive;

    public delegate void WeaponNewChargeValueDelegate(float newChargeValue);
    public static event WeaponNewChargeValueDelegate WeaponNewChargeValue;

    public delegate void WeaponReadyDelegate(float eventTime);
    public static event WeaponReadyDelegate WeaponReady;

    public delegate void WeaponEngageFailDelegate(float eventTime);
    public static event WeaponEngageFailDelegate WeaponEngageFail;

    public delegate void WeaponActivationExitDelegate(float eventTime);
    public static event WeaponActivationExitDelegate WeaponActivationExit;

    public delegate void SetTurretStatusDelegate(TurretController.Status status);
    public static event SetTurretStatusDelegate SetTurretStatus;

    public static void FireSendDebugOutput(string debugText)
    {
        if (SendDebugOutput != null)
        {
            SendDebugOutput(debugText);
        }
    }

    public static void FireSendControllerEulerAngles(Vector2 value)
    {
        if (SendControllerEulerAngles != null)
        {
            SendControllerEulerAngles(value);
        }
    }

    /// <summary>
    /// Press engage and disengage, live and state transitions are stamped with Time.time at the
    /// moment of firing.
    /// </summary>
    public static void FireWeaponPressEngaged()
    {
        if (WeaponPressEngaged != null)
        {
            WeaponPressEngaged(Time.time);
        }
    }

    public static void FireWeaponPressDisengaged()
    {
        if (WeaponPressDisengaged != null)
        {
            WeaponPressDisengaged(Time.time);
        }
    }

    public static void FireWeaponLive()
    {
        if (WeaponLive != null)
        {
            WeaponLive(Time.time);
        }
    }


    /// <summary>
    /// The new state comes first and the previous one second, matching the delegate's parameter
    /// order.
    /// </summary>
    public static void FireWeaponStateTransition(StunBaton.BatonState newState, StunBaton.BatonState previousState)
    {
        if (WeaponStateTransition != null)
        {
            WeaponStateTransition(newState, previousState, Time.time);
        }
    }

    /// <summary>
    /// The charge value is forwarded as given, with no range applied here.
    /// </summary>
    public static void FireWeaponNewChargeValue(float newChargeValue)
    {
        if (WeaponNewChargeValue != null)
        {
            WeaponNewChargeValue(newChargeValue);
        }
    }

    /// <summary>
    /// Ready, engage-fail and activation-exit take their time from the caller, so listeners see
    /// whatever clock the caller used.
    /// </summary>
    public static void FireWeaponReady(float eventTime)
    {
        if (WeaponReady != null)
        {
            WeaponReady(eventTime);
        }
    }

    public static void FireWeaponEngageFail(float eventTime)
    {
        if (WeaponEngageFail != null)
        {
            WeaponEngageFail(eventTime);
        }
    }

    public static void FireWeaponActivationExit(float eventTime)
    {
        if (WeaponActivationExit != null)
        {
            WeaponActivationExit(eventTime);
        }
    }

    public static void FireSetTurretStatus(TurretController.Status status)
    {
        if (SetTurretStatus != null)
        {
            SetTurretStatus(status);
        }
    }
}
