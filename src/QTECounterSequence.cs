/*
 * A QTESequence with the roles reversed. A successful event triggers the defendant's counter
 * animation, and after a short delay damages the initiator instead of the defendant. Each check of
 * a running event first raises OnQTEEventDetermined with the initiator. During an event, only the
 * initiator's animator is slowed. A miss goes through the base class failure coroutine.
 */
using UnityEngine;
using System.Collections;

public class QTECounterSequence : QTESequence
{
  public delegate void CheckCurrentQTEEventDelegate(CombatActor Intiator);
  public event CheckCurrentQTEEventDelegate OnQTEEventDetermined = null;

  public QTECounterSequence(CombatActor Intiator, CombatActor Defendant, QTEEvent InCharacterQTEEventPrefab, Vector3 DisplayLocation, Quaternion DisplayRotation, bool InDefensive,int QTEOverride = -1)
    : base(Intiator, Defendant, InCharacterQTEEventPrefab, DisplayLocation, DisplayRotation, InDefensive, QTEOverride)
  {

  }

  //Updates the initiator's animator to the passed in value and keeps the defendant at normal speed
  public override void UpdateAnimatorSpeeds(float Val)
  {
    IntiatorActor.SetAnimatorSpeed(Val);
    // The defendant is kept at normal speed, so only the attacker is slowed by the event.
    DefedantActor.SetAnimatorSpeed(1.0f);
  }

  /// <summary>
  /// Started on the defendant. It clears and then sets the defendant's QTE trigger with the
  /// initiator's attack value, marks success on the initiator, and then waits about 0.4 seconds of
  /// frame time.
  /// </summary>
  public IEnumerator SequenceSuccededCorotuine(int IntiatorAnimVal)
  {
    float TimeSinceSuccess = 0.0f;

    DefedantActor.ResetQTETrigger();
    DefedantActor.SetQTEEventTrigger();
    DefedantActor.SetQTEEventAnimVal(IntiatorAnimVal);
    IntiatorActor.SetQTESucceedTrigger();

    while (TimeSinceSuccess < 0.4f)
    {
      TimeSinceSuccess += Time.deltaTime;
      yield return null;
    }

    // Uses the defendant's raw AttackPower; CurrentMultipler does not scale counter damage.
    IntiatorTakeDamage(DefedantActor.AttackPower);
    // Advances because the current event is flagged as a success at this point.
    DetermineNextQTEState();
  }

  public override void CheckCurrentQTEEvent(int Val)
  {
    if (CurrentEvent != null)
    {
      if (OnQTEEventDetermined != null)
      {
        OnQTEEventDetermined(IntiatorActor);
      }

      if (CurrentEvent.IsQTESuccess == false)
      {
        CurrentEvent.QTEFail();
        CurrentEvent.EndCurrentEvent();
        UpdateAnimatorSpeeds(1.0f);
        DefedantActor.StartCoroutine(SequenceFailedCorotuine(Val));
      }
      else
      {
        CurrentEvent.QTESuccess();
        // Compounds per success, e.g. base 1.5 gives 1.5 and then 2.25, though this class never
        // reads it for damage.
        CurrentMultipler *= baseMultipler;
        DefedantActor.StartCoroutine(SequenceSuccededCorotuine(Val));
      }
    }
  }

  public void IntiatorTakeDamage(int Damage)
  {
    IntiatorActor.GetHealth().TakeDamage(Damage, EDmgType.EDmgType_Combat);
  }
}
