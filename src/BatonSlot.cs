/*
 * Holds a stun baton spawned from a prefab and moves it between this slot and a controller handle.
 * Setting CurrentStatus drives everything: it tells the slot receiver, then either parents the
 * baton here at zero local offset or hands it to the controller, and starts a coroutine. The
 * secondary button toggles the status, and trigger contacts with the player's look-at collider
 * raise visual-contact events. Start must spawn the baton before it applies the startup status,
 * since both status branches need the baton.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class BatonSlot : MonoBehaviour
{
    public enum Status
    {
        Slotted,
        NotSlotted
    }

    public SlotReceiver slotReceiver;

    [Tooltip("This is optional and is a way for this prefab to be reparented/moved/oriented at runtime as to not break other prefab heirarchies, ie: baton slot being integrated into turret")]
    public Transform reparentAtRuntimeStart;

    public GameObject StunBatonPrefab;
    private StunBaton stunBaton;

    public UnityEvent VisualContactMadeEvent;
    public UnityEvent VisualContactBrokenEvent;
    public UnityEvent BatonBecomesSlottedEvent;
    public UnityEvent BatonBecomesUnslottedEvent;

    public BatonSlot.Status defaultStatusOnStartup;
    private BatonSlot.Status _currentStatus;
    /// <summary>
    /// Every assignment runs the full slot or unslot path again, even when the value is unchanged;
    /// without a slotReceiver the value is stored and only an error is logged.
    /// </summary>
    public BatonSlot.Status CurrentStatus
    {
        get { return _currentStatus; }
        set
        {
            _currentStatus = value;
            if (slotReceiver != null)
            {
                slotReceiver.SetSlotReceiver(value == BatonSlot.Status.Slotted);
                if (value == BatonSlot.Status.Slotted)
                {
                    SlotBaton();
                    StartCoroutine(SetActiveSlot(this));
                }
                else
                {
                    UnslotBaton();

                    StartCoroutine(SetActiveSlot(null));
                }
            }
            else
            {
                Debug.LogError("BatonSlot must have a slotReceiver defined in it's inspector. Please fix.");
            }
        }
    }

    void RegisterEvents(bool toRegister)
    {
        if (toRegister)
        {
            InputEvents.SuscribeButtonInput(true, Buttons.B_Secondary, true, SecondaryButtonPressedListener);
        }
        else
        {
            InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, true, SecondaryButtonPressedListener);
        }
    }

    // Use this for initialization
    void Awake()
    {
        RegisterEvents(true);
    }

    void Start()
    {
        LoadStunBaton();
        // Goes through the property setter, so the startup status at once parents or releases the
        // baton and informs the receiver.
        CurrentStatus = defaultStatusOnStartup;
        // Runs after the baton may have been parented here, so moving the slot also carries a
        // slotted baton along with it.
        Reparent();
    }

    /// <summary>
    /// Toggles the status: Slotted becomes NotSlotted, and any other value becomes Slotted.
    /// </summary>
    void SecondaryButtonPressedListener()
    {
        if (CurrentStatus == Status.Slotted)
        {
            CurrentStatus = Status.NotSlotted;
        }
        else
        {
            CurrentStatus = Status.Slotted;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (LookedAtByPlayer(other))
        {

            if (VisualContactMadeEvent != null)
            {
                VisualContactMadeEvent.Invoke();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (LookedAtByPlayer(other))
        {
            if (VisualContactBrokenEvent != null)
            {
                VisualContactBrokenEvent.Invoke();
            }
        }
    }

    /// <summary>
    /// Only colliders tagged PlayerLookAtTrigger count as the player looking at the slot.
    /// </summary>
    bool LookedAtByPlayer(Collider other)
    {
        return other.gameObject.tag == "PlayerLookAtTrigger";
    }

    void Reparent()
    {
        if (reparentAtRuntimeStart != null)
        {
            this.transform.parent = reparentAtRuntimeStart;
            this.transform.ResetLocals(WadeUtils.ResetType.All);
        }
    }

    void LoadStunBaton()
    {
        // Spawns the baton at most once; later calls keep the existing baton.
        if (stunBaton == null)
        {
            GameObject batonObject = Instantiate(StunBatonPrefab, transform.position, transform.rotation) as GameObject;
            stunBaton = batonObject.GetComponent<StunBaton>();

            if (stunBaton == null) { Debug.LogError("stunBaton is null. Please fix."); }
        }
    }

    void SlotBaton()
    {
        if (BatonBecomesSlottedEvent != null)
        {
        }

        if (stunBaton != null)
        {
            stunBaton.transform.parent = this.transform;
            MoveBatonToSlot();
        }
        else
        {
            Debug.LogError("stunBaton is still null. " + Time.time);
        }
    }

    /// <summary>
    /// Zero local position and identity local rotation make the baton match the slot's pose
    /// exactly, since it has just been parented here.
    /// </summary>
    void MoveBatonToSlot()
    {
        stunBaton.transform.localPosition = Vector3.zero;
        stunBaton.transform.localRotation = Quaternion.identity;
    }

    void UnslotBaton()
    {
        if (stunBaton != null)
        {
            stunBaton.ParentToControllerHandle();
        }
        else
        {
            Debug.LogError("stunBaton is still null. " + Time.time);
        }
    }

    /// <summary>
    /// Yields one frame at a time until a GameController singleton exists, then ends.
    /// </summary>
    IEnumerator SetActiveSlot(BatonSlot batonSlot)
    {
        while (!Singleton<GameController>.DoesExist())
        {
            yield return null;
        }
    }
}
