/*
 * A popup for one quick-time event, with base, success and fail child widgets and an optional
 * timer image. RotateAndDisplay shows the base widget, starts filling the timer over the event
 * length, and can turn all three widgets to match the waggle direction. ShowSuccess stops the
 * timer and swaps to the success widget, and ShowFail swaps to the fail widget. Disabling hides
 * all three widgets, and destroying the popup destroys them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class QTEUIElement : MonoBehaviour
{
  public GameObject BaseElementPrefab;
  public GameObject SuccessElementPrefab;
  public GameObject FailElementPrefab;
  public Image QTETimer;

  public bool bTurnOffBase = true;

  private Coroutine TimerCoroutine;

  void Awake()
  {
  }

  //Destorys Child State Widgets
  void OnDestroy()
  {
    Destroy(BaseElementPrefab);
    Destroy(SuccessElementPrefab);
    Destroy(FailElementPrefab);
  }

  //Hides Child State Widgets
  void OnDisable()
  {
    BaseElementPrefab.SetActive(false);
    SuccessElementPrefab.SetActive(false);
    FailElementPrefab.SetActive(false);
  }

  //Shows success UI and hides base UI
  public void ShowSuccess()
  {
    // Repeated calls, such as each button-mash press, only perform the swap once.
    if (SuccessElementPrefab.activeSelf == false)
    {
      if(TimerCoroutine != null)
      {
        StopCoroutine(TimerCoroutine);
      }

      if(bTurnOffBase)
      {
        BaseElementPrefab.SetActive(false);
      }

      SuccessElementPrefab.SetActive(true);
    }
  }

  //Shows fail UI and hides base UI
  public void ShowFail()
  {
    // Unlike ShowSuccess, this leaves the timer coroutine running.
    BaseElementPrefab.SetActive(false);
    FailElementPrefab.SetActive(true);
  }

  public IEnumerator UpdateTimer(float Length)
  {
    // The fill is set before the time advances, so it climbs from 0 toward, but never exactly
    // reaches, 1. A Length of zero or less leaves it at 0.
    QTETimer.fillAmount = 0.0f;
    float CurrentTime = 0.0f;
    while (CurrentTime < Length)
    {
      QTETimer.fillAmount = CurrentTime/Length;
      CurrentTime += Time.deltaTime;
      yield return null;
    }
  }

  //Sets rotation of the popup and sets it visible
  public void RotateAndDisplay(EWaggleDirection Direction, bool bRotate, float Length)
  {
    BaseElementPrefab.SetActive(true);
    // Unity's implicit bool check makes the timer image optional.
    if(QTETimer)
    {
      TimerCoroutine = StartCoroutine(UpdateTimer(Length));
    }

    if (bRotate == true)
    {
      Quaternion Rotation = BaseElementPrefab.GetComponent<Transform>().localRotation;
      switch (Direction)
      {
        case EWaggleDirection.EWD_Any:
          break;
        case EWaggleDirection.EWD_Up:
          // Z angles: Up 0, Down 180, Right 270, Left 90. Any keeps the current angle.
          Rotation.eulerAngles = Rotation.eulerAngles.SetZ(0.0f);
          break;
        case EWaggleDirection.EWD_Down:
          Rotation.eulerAngles = Rotation.eulerAngles.SetZ(180.0f);
          break;
        case EWaggleDirection.EWD_Right:
          Rotation.eulerAngles = Rotation.eulerAngles.SetZ(270.0f);
          break;
        case EWaggleDirection.EWD_Left:
          Rotation.eulerAngles = Rotation.eulerAngles.SetZ(90.0f);
          break;
        default:
          break;
      }
      // The Quaternion is a value copy, so the edited rotation must be assigned back, and all
      // three widgets share it.
      BaseElementPrefab.GetComponent<Transform>().localRotation = Rotation;
      SuccessElementPrefab.GetComponent<Transform>().localRotation = Rotation;
      FailElementPrefab.GetComponent<Transform>().localRotation = Rotation;
    }
  }
}
