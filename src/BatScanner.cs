/*
 * The scanner is a piece of equipment that shows the current mission's name and its objective
 * parameters on a ScannerDisplay. Awake saves the current mission if a MissionManager exists.
 * OnEnable shows the display, switches grapple points to scanner mode and starts
 * StartActionCoroutine. That coroutine calls InitializeScanner to rebuild the display's text and
 * then runs the display's parameter cycle. OnDisable stops the cycle and hides the display.
 * Unpausing calls InitializeScanner again, which rebuilds the parameter rows.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BatScanner : Equipment
{
    /// <summary>
    /// This stays null when no MissionManager exists at Awake, and InitializeScanner then throws on
    /// the NameKey read.
    /// </summary>
    private Mission CurrentMission;
    [SerializeField]
    private ScannerDisplay ScannerObject;

    // Use this for initialization
    void Awake ()
    {
        EquipmentName = "Scanner";

        if (Singleton<MissionManager>.DoesExist())
        {
            CurrentMission = Singleton<MissionManager>.Instance.GetCurrentMission();
        }
    }

    public ScannerDisplay GetDisplay()
    {
        return ScannerObject;
    }
    
    public override void SetPausedState(bool NowPaused)
    {
        base.SetPausedState(NowPaused);

        // The display is hidden while paused and shown again on unpause.
        ScannerObject.gameObject.SetActive(!NowPaused);

        if (NowPaused == false)
        {
            InitializeScanner();
        }
    }

    void Start ()
    {
        BMActor = gameObject.GetComponent<BatmanFirstPersonActor>();
    }

    public override bool CanDoAction()
    {
        return true;
    }

    /// <summary>
    /// The old parameter rows must be cleared first, because SetMissionDisplayParameters only
    /// appends rows to the display's list.
    /// </summary>
    public void InitializeScanner()
    {
        ScannerObject.ClearUIText();
        ScannerObject.SetMissionDisplayName(CurrentMission.NameKey);
        ScannerObject.SetMissionDisplayParameters(CurrentMission.Parameters);

        Singleton<MissionManager>.Instance.RegisterBackloggedObjectivesWithScanner();
    }

    public override IEnumerator StartActionCoroutine()
    {
        if (CanDoAction())
        {
            InitializeScanner();

            // This does not finish until ScannerDisplay.Disable stops the cycle, which OnDisable
            // does.
            yield return StartCoroutine(ScannerObject.DisplayScreen());
        }
    }

    public override void PrimaryButtonPressedListener() { }

    void OnEnable()
    {
        base.OnEnable();

        ScannerObject.gameObject.SetActive(true);
        // The display is made active before the coroutine starts so that its rows are built on an
        // active object.
        Singleton<GameManager>.Instance.GetGrapplePointManager().TransitionToBatScanner();
        StartCoroutine(StartActionCoroutine());

    }

    void OnDisable()
    {
        base.OnDisable();
        ScannerObject.Disable();
        ScannerObject.gameObject.SetActive(false);
    }

    protected override bool CanFocusObject(GameObject InObject)
    {
        return false;
    }

    public override bool IsEquipmentBusy()
    {
        return false;
    }
}
