/*
 * The batarang is a throwable piece of equipment that controls its reticle and held-batarang UI.
 * OnEnable shows that UI and subscribes EquipmentAction to the throw input, and OnDisable undoes
 * both. Each action calls ThrowBatarang, which spawns a BatarangMovement copy from the held UI's
 * transform, and then starts a cooldown. During the cooldown IsBusy blocks further throws and the
 * held batarang stays hidden.
 */
using UnityEngine;
using System.Collections;

public class Batarang : Equipment
{
    [SerializeField] GameObject UIBatarang;
    [SerializeField] GameObject UIReticle;
    /// <summary>
    /// This is 0 until SetBatarangDamge is called, and each thrown copy receives the value current
    /// at the time of the throw.
    /// </summary>
    int BatarangDamage;
    [SerializeField] BatarangMovement ThrownBatarangPrototype;

    /// <summary>
    /// The cooldown length in seconds. A value of 0.5 keeps IsBusy true and the held batarang
    /// hidden for half a second after each throw.
    /// </summary>
    public float BatarangThrowCooldown;
    public bool IsActive;

    public string OnThrownSound = "BatarangThrow";

    // Use this for initialization
    void Awake()
    {
        EquipmentName = "Batarang";
    }

    /// <summary>
    /// Only the UI is toggled here. IsBusy and the input subscription stay as they are while
    /// paused.
    /// </summary>
    public override void SetPausedState(bool NowPaused)
    {
        if (NowPaused)
        {
            DeactivateBatarangUI();
        }
        else
        {
            ActivateBatarangUI();
        }
    }

    void ActivateBatarangUI()
    {
        UIReticle.SetActive(true);
        UIReticle.GetComponent<BatarangReticle>().Activate();
        UIBatarang.SetActive(true);
    }

    void DeactivateBatarangUI()
    {
        UIReticle.SetActive(false);
        UIBatarang.SetActive(false);
    }

    protected override bool CanFocusObject(GameObject InObject)
    {
        return false;
    }

    public override bool CanDoAction()
    {
        return (!IsEquipmentBusy());
    }

    void ThrowBatarang()
    {
        AudioManager.PlaySound(OnThrownSound, gameObject.transform);
        BatarangMovement ThrownBatarang = Instantiate(ThrownBatarangPrototype).GetComponent<BatarangMovement>();
        // The copy starts at the held batarang's position and rotation, so the throw appears to
        // leave from the on-screen model.
        ThrownBatarang.StartBatarangMovement(BatarangDamage,UIBatarang.transform);

        UIBatarang.SetActive(false);
    }

    IEnumerator StartCooldown()
    {
        IsBusy = true;

        yield return new WaitForSeconds(BatarangThrowCooldown);
        
        UIBatarang.SetActive(true);
        IsBusy = false;
    }

    public override IEnumerator StartActionCoroutine()
    {
        if (CanDoAction())
        {
            ThrowBatarang();
            // The cooldown runs as a separate coroutine, so this action coroutine ends after one
            // frame instead of waiting out BatarangThrowCooldown.
            StartCoroutine(StartCooldown());
            yield return null;
        }
    }

	public void OnEnable()
    {
        base.OnEnable();
        Singleton<GameManager>.Instance.GetGrapplePointManager().TransitionToBatarang();

        ActivateBatarangUI();
        // This must match the arguments of the unsubscribe call in OnDisable, or the handler stays
        // attached after the equipment is disabled.
        InputEvents.SuscribeToThrowAndRelease(true, EquipmentAction);

        IsActive = true;
    }

	public void OnDisable()
    {
        base.OnDisable();
        // Clearing IsBusy here means a cooldown cut short by disabling does not block the first
        // throw after the next enable.
        IsBusy = false;

        DeactivateBatarangUI();
        InputEvents.UnSuscribeToThrowAndRelease(true, EquipmentAction);

        IsActive = false;
    }

    public override void PrimaryButtonPressedListener() {}

    public override bool IsEquipmentBusy()
    {
        return IsBusy;
    }

    public void SetBatarangDamge(int InDamage)
    {
        BatarangDamage = InDamage;
    }
}
