/*
 * Runs one round of quick-time events between an initiator and a defendant. The constructor
 * subscribes to three initiator callbacks and picks the event count. It then pre-builds matching
 * queues of waggle directions, attack directions and instantiated event objects, and plays the
 * first event's stinger unless this is a counter sequence. The QTEManager calls
 * MoveToNextSequenceItem to start each event; the initiator's callbacks then check the result and
 * advance. A miss plays fail reactions and ends the sequence through the manager, while exhausting
 * the directions raises success. FinishSequence unsubscribes and nulls both actors, so the
 * sequence is not usable afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Keeps track of Battle State and handles communication between the QTE controler, QTE Events, and Characters.
public class QTESequence
{
  public delegate void CurrentQTESequenceFailedDelegate(bool bForce);
  public event CurrentQTESequenceFailedDelegate OnQTESequencedFailed = null;

  public delegate void CurrentQTESequenceSuccessDelegate();
  public event CurrentQTESequenceSuccessDelegate OnQTESequencedSucceded = null;

  protected QTEEvent CurrentEvent;
  private Queue<QTEEvent> QTEEvents = new Queue<QTEEvent>();
  private Queue<EWaggleDirection> DirectionList = new Queue<EWaggleDirection>();
  private Queue<EAttackDirection> AttackList = new Queue<EAttackDirection>();
  /// <summary>
  /// Whether the last generated attack came from the left. BuildQTESequence uses it to alternate
  /// sides.
  /// </summary>
  private bool LastAttackLeftStrike;

  /// <summary>
  /// Taken from the first event only, and multiplied into CurrentMultipler once per success.
  /// </summary>
  protected float baseMultipler;
  protected float CurrentMultipler = 1.0f;

  private QTEManager QTECombatManager;
  protected CombatActor IntiatorActor;
  protected CombatActor DefedantActor;

  public bool bDefensive;

  public QTESequence(CombatActor Intiator, CombatActor Defendant, QTEEvent InCharacterQTEEventPrefab, Vector3 DisplayLocation, Quaternion DisplayRotation, bool InDefensive,int QTEOverride = -1)
  {
    IntiatorActor = Intiator;
    DefedantActor = Defendant;

    IntiatorActor.OnMoveToNextEvent += DetermineNextQTEState;
    IntiatorActor.OnQTEChecked += CheckCurrentQTEEvent;
    IntiatorActor.OnAnimBasedQTEStart += AnimStartQTEEvent;
    int NumOfQTEs = 0;
    if (QTEOverride == -1)
    {
      // Integer Random.Range excludes its maximum, hence +1. For example, min 2 and max 4 can give
      // 2, 3 or 4.
      NumOfQTEs = Random.Range(Intiator.NumOfQTEsPerDefenseMin, Intiator.NumOfQTEsPerDefenseMax + 1);
    }
    else
    {
      NumOfQTEs = QTEOverride;
    }

    BuildQTESequence(NumOfQTEs);

    // One event object per generated direction, so the three queues have equal length.
    for (int i = 0; i < NumOfQTEs; ++i)
    {
      QTEEvents.Enqueue(Intiator.InstianiateCharacterQTEEventPrefab(InCharacterQTEEventPrefab, DisplayLocation, DisplayRotation));
    }

    if (QTEEvents.Count > 0)
    {
      // Only the first event's multiplier and animation names are used for the whole sequence.
      baseMultipler = QTEEvents.Peek().EventMultiplier;
      IntiatorActor.SetCurretEventAnimNames(QTEEvents.Peek().IntiatorEventNames);
      DefedantActor.SetCurretEventAnimNames(QTEEvents.Peek().DefenderEventNames);
    }

    bDefensive = InDefensive;

    // A sequence with no events, e.g. from a QTEOverride of 0, has no stinger to play.
    if (this is QTECounterSequence == false && QTEEvents.Count > 0)
    {
      QTEEvent qte = QTEEvents.Peek();
      if (qte.HasStinger()) qte.GetStinger().PlayQTEStinger(Intiator.transform);
    }
  }


  //Updates both of the animators in this sequence to the passed in value
  public virtual void UpdateAnimatorSpeeds(float Val)
  {
    IntiatorActor.SetAnimatorSpeed(Val);
    DefedantActor.SetAnimatorSpeed(Val);
  }

  //Returns first Event's finish time since each Event plays the same animation but at different times.
  public float GetEventFinishTime()
  {
    return (IntiatorActor.GetCurrentEventFinishedTime());
  }

  //Frees memory and unsubscribes from delegates.
  public void FinishSequence()
  {
    IntiatorActor.OnMoveToNextEvent -= DetermineNextQTEState;
    IntiatorActor.OnQTEChecked -= CheckCurrentQTEEvent;
    IntiatorActor.OnAnimBasedQTEStart -= AnimStartQTEEvent;
    IntiatorActor = null;
    DefedantActor = null;

    ClearOutOtherEvents();
  }

  //Called by the QTE Controler that owns this object which allows direct communication to the overall gameplay manager
  public void SetQTEManager(QTEManager InManager)
  {
    QTECombatManager = InManager;
  }

  //Called after the current QTE has been passed to move on to the next sequence item
  protected void DetermineNextQTEState()
  {
    // A failed event does nothing here; the failure path is driven from CheckCurrentQTEEvent.
    if (CurrentEvent.IsQTESuccess == true)
    {
      CurrentEvent.EndCurrentEvent();

      MoveToNextSequenceItem();
    }
  }

  //Enemy has failed current QTE, play failed animations 
  public IEnumerator SequenceFailedCorotuine(int IntiatorAnimVal)
  {
    float SequenceFailSafe = 0.0f;

    DefedantActor.ResetQTETrigger();

    // The animation value is read back as an attack direction to pick a left- or right-handed fail
    // reaction.
    EAttackDirection LastAttackDirection = (EAttackDirection)IntiatorAnimVal;

    bool bLeftHandAttack = ((LastAttackDirection == EAttackDirection.EAD_Left)
      || (LastAttackDirection == EAttackDirection.EAD_UpLeft)
      || (LastAttackDirection == EAttackDirection.EAD_DownLeft));

    DefedantActor.QTEFailedTrigger(bLeftHandAttack, CurrentEvent.bUseDirection, IntiatorAnimVal);
    IntiatorActor.QTEFailedTrigger(bLeftHandAttack, CurrentEvent.bUseDirection, IntiatorAnimVal);

    // The loop stops once either actor reports its fail return, or after 2 seconds as a fallback.
    while ((DefedantActor.HasReturnedQTEFail() == false && IntiatorActor.HasReturnedQTEFail() == false)
      && SequenceFailSafe < 2.0f)
    {
      SequenceFailSafe += Time.deltaTime;
      yield return null;
    }

    // Defensive sequences damage the defendant only on a miss; offensive ones damage only on a
    // hit.
    if (bDefensive) DefenderTakeDamage(IntiatorActor.AttackPower);

    if(OnQTESequencedFailed != null)
    {
      OnQTESequencedFailed(false);
    }

    // The manager calls FinishSequence on this sequence, clearing the queues and actors, and then
    // may start the next sequence.
    QTECombatManager.QTESeqeuenceFinished();
    ClearOutOtherEvents();
  }

  //Called by QTE Manager to ManuallyEnd the QTE Sequence
  public void ForceEndCurrentQTEEvent()
  {
    // Requires an event to have been started by MoveToNextSequenceItem, since CurrentEvent is used
    // directly.
    IntiatorActor.ForceCancelQTE();
    CurrentEvent.ForceEndQTE();
    QTECombatManager.QTESeqeuenceFinished();
  }

  public void ClearOutOtherEvents()
  {
    DirectionList.Clear();
    AttackList.Clear();

    while (QTEEvents.Count > 0)
    {
      // Events that never started are destroyed after their own 0.2 second delay.
      QTEEvents.Dequeue().EndCurrentEvent();
    }
  }

  //Called when UI is clicked on
  public virtual void CheckCurrentQTEEvent(int Val)
  {
    if (CurrentEvent != null)
    {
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
        CurrentMultipler *= baseMultipler;

        // Example with base 1.5 and AttackPower 10: successive hits deal 15, 22 (22.5 truncated)
        // and 33 (33.75 truncated).
        if (!bDefensive) DefenderTakeDamage((int)(IntiatorActor.AttackPower * CurrentMultipler));
        DefedantActor.SetQTEEventTrigger();
        DefedantActor.SetQTEEventAnimVal(Val);
      }
    }
  }

  public void DefenderTakeDamage(int Damage)
  {
    DefedantActor.GetHealth().TakeDamage(Damage, EDmgType.EDmgType_Combat);
  }

  public void AnimStartQTEEvent()
  {
    if (CurrentEvent.StartedByAnim)
    {
      CurrentEvent.StartQTEEvent();
    }
  }

  public virtual void MoveToNextSequenceItem()
  {
    // Stops early if the defendant has died. Success is raised only when every direction was
    // consumed, so a kill that leaves directions unused ends without it.
    if (DirectionList.Count > 0 && DefedantActor.IsAlive())
    {
      EWaggleDirection DirectionToCheck = DirectionList.Dequeue();
      EAttackDirection AttackDirection = AttackList.Dequeue();

      // Only the first event of the sequence fires the initiator's QTE trigger.
      if (CurrentEvent == null)
      {
        IntiatorActor.SetQTEEventTrigger();
      }

      CurrentEvent = QTEEvents.Dequeue();
      CurrentEvent.ConstructQTEEvent(DirectionToCheck, this);
      IntiatorActor.SetQTEEventAnimVal((int)AttackDirection);
    }
    else
    {
      DefedantActor.ResetQTETrigger();

      if (DirectionList.Count == 0 && OnQTESequencedSucceded != null)
      {
        OnQTESequencedSucceded();
      }

      QTECombatManager.QTESeqeuenceFinished();
    }
  }

  //Builds a list of Waggle Directions to use everytime the Sequence pops an event.
  private void BuildQTESequence(int NumOfQTEs)
  {
    EWaggleDirection LastDirection = EWaggleDirection.EWD_Any;

    for (int i = 0; i < NumOfQTEs; ++i)
    {
      List<EWaggleDirection> PossibleDirectionList = new List<EWaggleDirection>();

      // Right is offered only after a right-hand attack and Left only after a left-hand one, so
      // attacks tend to alternate hands.
      if (LastDirection != EWaggleDirection.EWD_Right && !LastAttackLeftStrike)
        PossibleDirectionList.AddUnique(EWaggleDirection.EWD_Right);
      if (LastDirection != EWaggleDirection.EWD_Left && LastAttackLeftStrike)
        PossibleDirectionList.AddUnique(EWaggleDirection.EWD_Left);

      PossibleDirectionList.AddUnique(EWaggleDirection.EWD_Down);
      PossibleDirectionList.AddUnique(EWaggleDirection.EWD_Up);

      // Drops the previous pick so a direction never repeats back to back. Down or Up always
      // survives, so the random index below is valid.
      PossibleDirectionList.Remove(LastDirection);

      LastDirection = PossibleDirectionList[Random.Range(0, PossibleDirectionList.Count)];

      DirectionList.Enqueue(LastDirection);
      // The first entry passes false, so Up or Down picks its hand at random instead of
      // alternating.
      FindNextAttackDirection(LastDirection, (i != 0));
    }
  }

  //Updates counter attack strike count
  public void IntiatorUpdateMashValue(float Val)
  {
    IntiatorActor.UpdateMashValue(Val);
  }

  //Util function based on Waggle Direction to determine which attack to call based on last attack
  private void FindNextAttackDirection(EWaggleDirection CurrentDirection, bool UseLastAttack)
  {
    // Defaults to Right. Left and Any waggles keep this default, and a Right waggle maps to a left
    // attack.
    EAttackDirection ReturnDirection = EAttackDirection.EAD_Right;
    switch (CurrentDirection)
    {
      case EWaggleDirection.EWD_Any:
        break;
      case EWaggleDirection.EWD_Up:
        if (UseLastAttack == false)
        {
          ReturnDirection = (Random.Range(0, 2) == 0) ? EAttackDirection.EAD_UpLeft : EAttackDirection.EAD_UpRight;
        }
        else
        {
          // Alternates hands: after a left strike the next upward attack comes from the right.
          ReturnDirection = (LastAttackLeftStrike) ? EAttackDirection.EAD_UpRight : EAttackDirection.EAD_UpLeft;
        }
        break;
      case EWaggleDirection.EWD_Down:
        if (UseLastAttack == false)
        {
          ReturnDirection = (Random.Range(0, 2) == 0) ? EAttackDirection.EAD_DownLeft : EAttackDirection.EAD_DownRight;
        }
        else
        {
          ReturnDirection = (LastAttackLeftStrike) ? EAttackDirection.EAD_DownRight : EAttackDirection.EAD_DownLeft;
        }
        break;
      case EWaggleDirection.EWD_Right:
        ReturnDirection = EAttackDirection.EAD_Left;
        break;
      case EWaggleDirection.EWD_Left:
        break;
      default:
        break;
    }

    // Only a left-side result sets the flag; for example a Right waggle gives EAD_Left and sets it
    // to true.
    LastAttackLeftStrike = ((ReturnDirection == EAttackDirection.EAD_Left) || (ReturnDirection == EAttackDirection.EAD_UpLeft)
      || (ReturnDirection == EAttackDirection.EAD_DownLeft));

    AttackList.Enqueue(ReturnDirection);
  }

  //Determine Actor QTE Values
  public bool GetDefendantQTEOverride()
  {
    return DefedantActor.bOverrideQTESlowdownValues;
  }

  public float GetDefendantQTEOverrideMin()
  {
    return (DefedantActor.QTESlowdownValueMin);
  }

  public float GetDefendantQTEOverrideMax()
  {
    return (DefedantActor.QTESlowdownValueMax);
  }
}
