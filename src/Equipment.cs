/*
 * Base for first-person gadgets that track which Focusable object the game camera is aimed at. On
 * each Update without a target lock, a box cast from the game camera along the lead camera's
 * forward takes the first hit. A Focusable hit that the subclass accepts replaces the previous
 * focus, firing the old object's unfocused event and the new one's focused event, while any other
 * hit or a miss clears focus. While enabled it listens to pause events and to the primary and
 * D-pad-down buttons. Subclasses supply the action coroutine, the primary button response and the
 * busy and readiness checks.
 */
using UnityEngine;
using System.Collections;

public abstract class Equipment : MonoBehaviour
{
    protected string EquipmentName;
    public Vector3 BoxCheckExtants;
    [SerializeField]
    private PositionUpdater UIEquipmentPositioning;
    /// <summary>
    /// The setter only stores the object; focus events fire only through FocusObject and
    /// UnfocusObject.
    /// </summary>
    public GameObject FocusedObject
    {
        get { return focusedobject; }
        set
        {
            focusedobject = value;
        }

    }
    public Focusable FocusComponent
    {
        get { return focuscomponent;}
        set { focuscomponent = value;  }
    }

    protected GameObject focusedobject;
    protected Focusable focuscomponent;
    protected bool bIsTargeted = false;
    protected BatmanFirstPersonActor BMActor;
    protected bool IsBusy;

    public bool HasObjectFocused()
    {
        // Both must be set; an object without its component does not count as focused.
        return (focuscomponent != null && focusedobject != null);
    }

    public virtual void SetPausedState(bool NowPaused)
    {
        // Pausing disables the UI positioning and resuming re-enables it.
        UIEquipmentPositioning.enabled = !NowPaused;
    }

    public abstract bool CanDoAction();

    public void UnfocusObject()
    {
        if (this.focuscomponent != null)
        {
            if (this.focuscomponent.OnUnfocusedEvent != null)
                this.focuscomponent.OnUnfocusedEvent.Invoke();    
        }
        focusedobject = null;
        focuscomponent = null;
    }
    public void FocusObject(GameObject InFocusedObject, Focusable InFocusComponent)
    {
        focusedobject = InFocusedObject;
        // A null object is stored as null and leaves focuscomponent and its events untouched.
        if(focusedobject != null)
        {
            focuscomponent = InFocusComponent;
            if (focuscomponent != null)
            {
                if (focuscomponent.OnFocusedEvent!= null)
                    focuscomponent.OnFocusedEvent.Invoke();
            }
        }
    }

    public bool IsFocusedObjectGrappleable()
    {
        return focuscomponent is GrappleTarget;
    }

    public bool bHasObjectTargeted
    {
        get { return bIsTargeted; }
    }

    void Start()
    {
        BMActor = gameObject.GetComponent<BatmanFirstPersonActor>();
    }

    
    public abstract System.Collections.IEnumerator StartActionCoroutine();
    
    public void EquipmentAction()
    {
        // The coroutine runs on this component, so deactivating the GameObject stops it.
        StartCoroutine(StartActionCoroutine());
    }
    public abstract void PrimaryButtonPressedListener();

    void DPadDownPressedListener()
    {
        // Clears the target lock and fires the focused event again for the object still in focus;
        // focuscomponent must be set while targeted.
        if (bIsTargeted)
        {
            bIsTargeted = false;
            if (focuscomponent.OnFocusedEvent != null)
                focuscomponent.OnFocusedEvent.Invoke();
        }
    }
    public void OnEnable()
    {
        Singleton<BatmanStateManager>.Instance.OnGameWasPaused += SetPausedState;
        InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, true, PrimaryButtonPressedListener);
        InputEvents.SuscribeButtonInput(true, Buttons.B_DPadDown, true, DPadDownPressedListener);
        
    }

    public void OnDisable()
    { 
        // The pause event is left only when the state manager still exists.
        if(Singleton<BatmanStateManager>.DoesExist())
            Singleton<BatmanStateManager>.Instance.OnGameWasPaused -= SetPausedState;

        InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, true, PrimaryButtonPressedListener);
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadDown, true, DPadDownPressedListener);

        // Disabling clears focus, firing the unfocused event, and drops any target lock.
        UnfocusObject();
        bIsTargeted = false;
    }

    protected abstract bool CanFocusObject(GameObject InObject);
    protected void Update()
    {
        // While targeted, scanning stops so focus stays on the targeted object.
        if(!bHasObjectTargeted)
        {
            CheckForFocusableObjects();
        }
     if(bIsTargeted)
        {
            // The lock is dropped once focus is lost or the object is deactivated in the
            // hierarchy.
            if (!HasObjectFocused() || !focusedobject.activeInHierarchy)
            {
                 bIsTargeted = false;
            }
        }
    }
    protected void UnfocusLastObject()
    {
        if(HasObjectFocused())
        {
            UnfocusObject();
        }

    }

    protected virtual void CheckForFocusableObjects()
    {
        RaycastHit outHitInfo;
        // Unlike the third-person camera check, the Batman layer is not left out here.
        int maskValue = PhoGameplayUtilities.OmitLayerForMask("Audio", "Ignore Raycast");
        bool objectHit = Physics.BoxCast(Singleton<GameController>.Instance.gameCameraTransform.transform.position, BoxCheckExtants, Singleton<GameController>.Instance.GetLeadCamera().transform.forward, out outHitInfo, Quaternion.identity, float.PositiveInfinity, maskValue);
        if (objectHit)
        {
            if (outHitInfo.transform.gameObject.GetComponent<Focusable>() != null)
            { 
                // Hitting the already focused object again does nothing, so focus events fire only
                // on a change; CanFocusObject lets a subclass reject a hit.
                if ((this.FocusedObject != outHitInfo.transform.gameObject) && CanFocusObject(outHitInfo.transform.gameObject))
                {
                    UnfocusLastObject();
                    FocusObject(outHitInfo.transform.gameObject, outHitInfo.transform.gameObject.GetComponent<Focusable>());
                }
            }
            else
            {
                // A non-Focusable hit blocks whatever is behind it and clears focus.
                if(this.FocusedObject != null)
                    UnfocusLastObject();
            }
        }
        else
        {
            UnfocusLastObject();
        }
    }

    public abstract bool IsEquipmentBusy();


}
