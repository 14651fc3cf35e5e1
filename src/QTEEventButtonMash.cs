/*
 * A QTE event won by repeatedly pressing the secondary button instead of waggling in one
 * direction. It starts flagged as a success, so the sequence's check always takes the success
 * path. Each press counts, shows the success widget and reports PressCount / FullPowerInputs to
 * the initiator's mash value. Success then deals DamageMultipler × PressCount to the defendant.
 */
using UnityEngine;
using UnityEngine.Events;

//QTE Event that is a button mash and not a normal input event
public class QTEEventButtonMash : QTEEvent
{
  public float DamageMultipler;
  public int FullPowerInputs; //Amount of button presses to get full attack power

  private int PressCount;

#pragma warning disable 0414
  [Tooltip("Unity Event that is fired everytime the button is pressed.")]
  [SerializeField]
  private UnityEvent ButtonPressedEvent = null;
#pragma warning restore 0414

  public override void ConstructQTEEvent(EWaggleDirection InDirection, QTESequence InOwner)
  {
    base.ConstructQTEEvent(InDirection, InOwner);
    // With zero presses the event still succeeds, and deals zero damage.
    IsQTESuccess = true;
    SequenceOwner.IntiatorUpdateMashValue(0.0f);

    // Rolled again from this event's own range, so any defendant slowdown override chosen in the
    // base call is replaced.
    QTESlowdownValue = Random.Range(QTESlowdownValueMin, QTESlowdownValueMax);
  }

  public override void SuscribeInput()
  {
    UnSuscribeInput();

    InputEvents.SuscribeButtonInput(true, Buttons.B_Secondary, true, InputPressed);
  }

  public override void UnSuscribeInput()
  {
    InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, true, InputPressed);
  }

  private void InputPressed()
  {
    UIElement.ShowSuccess();
    PressCount++;
    // Float division: with FullPowerInputs 10, four presses report 0.4. Values above 1 are not
    // clamped here.
    SequenceOwner.IntiatorUpdateMashValue((float)PressCount / FullPowerInputs);
    if (ButtonPressedEvent != null)
    {
      ButtonPressedEvent.Invoke();
    }
  }

  public override void QTESuccess()
  {
    SequenceOwner.UpdateAnimatorSpeeds(1.0f);
    // Truncated toward zero, e.g. multiplier 2.5 with 7 presses deals 17.
    SequenceOwner.DefenderTakeDamage((int)(DamageMultipler * PressCount));

    base.QTESuccess();
  }

  public override void QTEFail()
  {
    // Does not call the base method, so neither the fail widget nor IsQTESuccess changes.
    UnSuscribeInput();
  }

  public override void DisplayUIEElement(EWaggleDirection InDirection, float Time)
  {
    // Passes false for rotation, so the popup keeps its authored orientation.
    UIElement.RotateAndDisplay(InDirection, false, Time);
  }
}
