using UnityEngine;
using System.Collections;

/// <summary>
/// One prompt in a sequence: shows its popup, slows the animators, listens for a waggle and reports
/// success or failure to its owning sequence.
/// </summary>
public class QTEEvent : MonoBehaviour
{
  public QTEUIElement UIElementPrefab; //The popup version of this QTE event
  public QTEEventAnimNames IntiatorEventNames; // Event Anims for attacker
  public QTEEventAnimNames DefenderEventNames; // Event Anims for defender
  public float EventMultiplier; // Base multipler applied to damage in the event
  public bool bUseDirection = true;

  protected QTEUIElement UIElement; // Instantiated Popup QTE UI
  private EWaggleDirection SuccessDirection; // Waggle Direction for this event
  protected QTESequence SequenceOwner; // QTE Sequence which owns this Evet

  public float TransitionToQTETime;
  public float QTESlowdownValueMin;
  public float QTESlowdownValueMax;
  public bool IsQTESuccess;
  public Whimsy QTEEventStartedWhismy;
  public bool StartedByAnim;

  protected float QTESlowdownValue; // Amount of slowdown applied to event

#pragma warning disable 0414
  [SerializeField]
  private AudioStinger Stinger; //Music stinger for this event if applicable
#pragma warning restore 0414

  //Constructs a QTE Event
  public virtual void ConstructQTEEvent(EWaggleDirection InDirection, QTESequence InOwner)
  {
    UIElement = Instantiate(UIElementPrefab, this.gameObject.transform, false);
    SuccessDirection = InDirection;
    SequenceOwner = InOwner;

    // Rolled before StartQTE, whose first frame runs synchronously and reads it.
    if (SequenceOwner.GetDefendantQTEOverride())
    {
      // The defendant's override range, when enabled, replaces this event's own slowdown range.
      QTESlowdownValue = Random.Range(SequenceOwner.GetDefendantQTEOverrideMin(), SequenceOwner.GetDefendantQTEOverrideMax());
    }
    else
    {
      QTESlowdownValue = Random.Range(QTESlowdownValueMin, QTESlowdownValueMax);
    }

    // Events flagged StartedByAnim wait for the sequence's AnimStartQTEEvent call instead of
    // starting here.
    if (StartedByAnim == false)
    {
      StartQTEEvent();
    }
  }

  public bool HasStinger()
  {
    return Stinger != null;
  }

  public AudioStinger GetStinger()
  {
    return Stinger;
  }

  //Called to start an QTE event 
  public void StartQTEEvent()
  {
    StartCoroutine(StartQTE());
  }

  public IEnumerator StartQTE()
  {
    float ElapsedTime = 0.0f;
    if (QTEEventStartedWhismy != null)
    {
      QTEEventStartedWhismy.OnGameplayTrigger();
    }

    // Eases animator speed from 1 to the slowdown value over TransitionToQTETime seconds. With a
    // time of zero the loop is skipped and speed stays as it was.
    while (ElapsedTime < TransitionToQTETime)
    {
      ElapsedTime += Time.deltaTime;
      float lerpVal = Mathf.Lerp(1.0f, QTESlowdownValue, ElapsedTime / TransitionToQTETime);
      SequenceOwner.UpdateAnimatorSpeeds(lerpVal);
      yield return null;
    }

    // The input window stretches as playback slows, e.g. a 0.6 s finish time at slowdown 0.2 gives
    // 3 s. A slowdown of zero divides by zero.
    float EventLength = (SequenceOwner.GetEventFinishTime() / QTESlowdownValue);

    DisplayUIEElement(SuccessDirection, EventLength);
    SuscribeInput();
  }

  //Suscribes all input needed for this QTE event
  public virtual void SuscribeInput()
  {
    InputEvents.SuscribeToWaggle(true, WaggleDetected);
  }

  //Unsuscribes all input needed for this QTE event
  public virtual void UnSuscribeInput()
  {
    InputEvents.UnSuscribeToWaggle(true, WaggleDetected);
  }

  //Called when input is detected
  private void WaggleDetected(EWaggleDirection Direction)
  {
    // A wrong direction sets IsQTESuccess to false but keeps input subscribed, so a later correct
    // waggle can still succeed.
    IsQTESuccess = Direction == SuccessDirection;

    if (IsQTESuccess)
    {
      QTESuccess();
      SequenceOwner.UpdateAnimatorSpeeds(1.0f);
    }
  }

  //Called from sequence owner then input is detected
  public virtual void QTESuccess()
  {
    IsQTESuccess = true;
    UIElement.ShowSuccess();
    UnSuscribeInput();
  }

  //Called from sequence owner then input is detected after time has runout
  public virtual void QTEFail()
  {
    IsQTESuccess = false;
    UIElement.ShowFail();
    UnSuscribeInput();
  }

  private void OnDestroy()
  {
    Destroy(UIElement);
  }

  //Shows UI element infront of everything
  public virtual void DisplayUIEElement(EWaggleDirection InDirection, float EventLength)
  {
    UIElement.RotateAndDisplay(InDirection, true, EventLength);
  }

  //Called to end this QTE event
  public void EndCurrentEvent()
  {
    StartCoroutine(EndCurrentEventCoroutine());
  }

  //Ends the QTE event asap with no animation playback
  public void ForceEndQTE()
  {
    // The object is destroyed at frame end, so unsubscribing right after the Destroy call still
    // runs.
    Destroy(this.gameObject);
    UnSuscribeInput();
  }

  public IEnumerator EndCurrentEventCoroutine()
  {
    // Short delay so the success or fail popup stays visible before the event is removed.
    yield return new WaitForSeconds(0.2f);
    Destroy(this.gameObject);
  }
}
