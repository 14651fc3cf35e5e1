/*
 * Moves the game camera rig onto a chosen camera object. The move can be hidden behind a fade to
 * black, and callbacks fire at the dark point and on completion. SwitchCamera is the coroutine
 * that does the work, and the public switch methods start it. They share CurrentCamera, Switching,
 * CurrentSwitchPriority and the two events. A request replaces the pending callbacks only when its
 * priority is above the current one. A switch only runs when the target differs from
 * CurrentCamera, the BatmanController cached in Awake is present and no other switch is in
 * progress. Input events are suppressed for the whole switch.
 */
using UnityEngine;
using System.Collections;

public delegate void CameraSwitchDelegate();
public enum CameraSwitchPriority
{
        CSP_None = 0, 
        CSP_Low = 1, 
        CSP_Medium = 2, 
        CSP_High = 3, 
        CSP_VeryHigh = 4, 
        CSP_Max = 5
}

public class CameraController : MonoBehaviour
{
	private GameObject CurrentCamera = null;
	private GameObject CurrentThirdPersonCamera = null;
	private BatmanController BMController = null;
    private CameraSwitchPriority CurrentSwitchPriority = CameraSwitchPriority.CSP_None;
	private bool switching = false;
    public event CameraSwitchDelegate OnCameraSwitchedFadeToBlack;
    public event CameraSwitchDelegate OnCameraSwitchedCompleted;

    public bool Switching
    {
        get { return switching; }
        private set { switching = value; }
    }
	
	public GameObject GetCurrentCamera()
	{
		return CurrentCamera;	
	}
	
	public GameObject GetCurrentThirdPersonCamer()
	{
		return CurrentThirdPersonCamera;
	}
	
	public void SetThirdPersonCamera( GameObject InCamera )
	{
		CurrentThirdPersonCamera = InCamera;
	}
	
	public void SwitchToThirdPersonCamera( CameraSwitchDelegate InFuncFadeToBlack, CameraSwitchDelegate InFuncCompleted, CameraSwitchPriority InPriority)
	{
		// Returning to the third-person camera always turns it to look at Batman first, with fade
		// and rotation change on.
		StartCameraSwitchCoroutine( CurrentThirdPersonCamera, InPriority, InFuncFadeToBlack, InFuncCompleted,  true, true, true);
	}
	
	public bool IsNewCamera( GameObject InCamera )
	{
		// Returns false when no third-person camera has been set, even for a non-null argument,
		// and otherwise true for anything but that camera.
		return InCamera != CurrentThirdPersonCamera && CurrentThirdPersonCamera != null;	
	}
	
	public void AdjustThirdPersonRotation( Quaternion Rotation )
	{
		 CurrentThirdPersonCamera.transform.rotation = Rotation;
	}

    public void StartCameraSwitchCoroutine( GameObject CameraObject, CameraSwitchPriority InPriority, CameraSwitchDelegate InFuncFadeToBlack, CameraSwitchDelegate InFuncCompleted, bool bLookAtBatman = false, bool bFadeToBlack = true,  bool bChangeRotation = true)
    {
        // Switches started this way always keep only the yaw of the target camera, because
        // bOnlyKeepYaw is passed as true.
        StartCoroutine(SwitchCamera(CameraObject, InPriority, InFuncFadeToBlack, InFuncCompleted, bLookAtBatman, bFadeToBlack, bChangeRotation, true));
    }

	//Move to next camera position, Camera angle adjusted to point in direction from current camera position to next.
	public IEnumerator SwitchCamera(GameObject CameraObject, CameraSwitchPriority InPriority, CameraSwitchDelegate InFuncFadeToBlack, CameraSwitchDelegate InFuncCompleted, bool bLookAtBatman = false, bool bFadeToBlack = true, bool bChangeRotation = true, bool bOnlyKeepYaw = true)
    {
        // The comparison is strict, and the priority drops back to CSP_None after each switch. So
        // a CSP_None request never installs callbacks, and a request of equal priority keeps the
        // earlier callbacks. A higher one also clears Switching, which lets this call begin its
        // own switch even while an earlier coroutine is still mid-fade.
        if (InPriority > CurrentSwitchPriority)
        {
            CurrentSwitchPriority = InPriority;
            Switching = false;

            OnCameraSwitchedFadeToBlack = null;
            if (InFuncFadeToBlack != null)
            {
                OnCameraSwitchedFadeToBlack += InFuncFadeToBlack;
            }

            OnCameraSwitchedCompleted = null;
            if (InFuncCompleted != null)
            {
                OnCameraSwitchedCompleted += InFuncCompleted;
            }
        }

        // A request for the camera already current, or one made while another switch runs, falls
        // through here and the coroutine ends without moving anything.
        if (CameraObject != CurrentCamera && BMController && !Switching)
        {
            Switching = true;
            // Suppression is turned on for both values of the first argument, and is turned off
            // for both at the end of the switch.
            InputEvents.SetInputEventSuppression(false, true);
            InputEvents.SetInputEventSuppression(true, true);
            // CurrentCamera is updated before the fade, so a repeat request for the same target
            // during the fade is rejected by the check above.
            CurrentCamera = CameraObject;
            if (bFadeToBlack)
            {
                // Waits until the screen is black, so the jump of the rig is hidden.
                yield return Singleton<GameController>.Instance.blackFader.FadeToBlack(true, 0.4f);
            }

            if (OnCameraSwitchedFadeToBlack != null)
            {
                // The fade-to-black callback runs at the dark point, or straight away when no fade
                // is used, and is cleared so it fires once.
                OnCameraSwitchedFadeToBlack();
                OnCameraSwitchedFadeToBlack = null;
            }  

	        FollowDummy NewFollowDummy = Singleton<GameController>.Instance.gameCameraTransform.gameObject.GetComponent<FollowDummy>();
            // The rig's FollowDummy is pointed at the new camera and the rig is snapped to its
            // position, so following starts from the right place.
            NewFollowDummy.dummy = CameraObject.transform;
            Singleton<GameController>.Instance.gameCameraTransform.position = CameraObject.transform.position;
            Quaternion NewAngle = new Quaternion();
            if (bChangeRotation)
            {
                if (bLookAtBatman)
                {
                    CameraObject.transform.LookAt(BMController.GetBatmanLocation());
                }
                if (bOnlyKeepYaw)
                {
                    // Subtracts the head's local yaw so that rig yaw plus head yaw equals the
                    // camera's yaw; pitch and roll are dropped. For example, a camera yaw of 90
                    // with a head yaw of 30 gives a rig yaw of 60.
                    NewAngle.eulerAngles = new Vector3(0, CameraObject.transform.rotation.eulerAngles.y - Singleton<GameController>.Instance.HeadTransform().localRotation.eulerAngles.y, 0);
                }
                else
                {
                    // The rig rotation is the camera rotation times the inverse of the head's
                    // local rotation, so the rig rotation combined with the head rotation
                    // reproduces the full camera rotation.
                    NewAngle = CameraObject.transform.rotation * Quaternion.Inverse(Singleton<GameController>.Instance.HeadTransform().localRotation);
                }
                
                Singleton<GameController>.Instance.gameCameraTransform.rotation = NewAngle;
            }
            if (bFadeToBlack)
            {
                yield return Singleton<GameController>.Instance.blackFader.FadeToBlack(false, 0.4f);
            }

            Switching = false;
            // Resetting to CSP_None lets the next request of any priority above CSP_None take over
            // the callbacks.
            CurrentSwitchPriority = CameraSwitchPriority.CSP_None;
            if (OnCameraSwitchedCompleted != null)
            {
                // The completed callback runs after the fade back in and before input suppression
                // is lifted.
                OnCameraSwitchedCompleted();
                OnCameraSwitchedCompleted = null;
            }
            InputEvents.SetInputEventSuppression(false, false);
            InputEvents.SetInputEventSuppression(true, false);
        }
    }
	
	public Transform GetThirdPersonCameraLocation()
	{
		// Falls back to the current camera's transform when no third-person camera has been set.
		return (CurrentThirdPersonCamera != null ) ? CurrentThirdPersonCamera.transform : CurrentCamera.transform;
	}
	
	//Switch to the battle cam
	public void SwitchToBattleCamera( GameObject BattleCamera, CameraSwitchDelegate InFuncFadeToBlack, CameraSwitchDelegate InFuncCompleted)
	{
		// Stops any running switch mid-fade. Its completed callback never fires and input stays
		// suppressed until this switch finishes; its priority goes too, so this one's callbacks
		// replace its own.
		StopAllCoroutines();
        // Clearing these lets the CSP_High request pass both the priority check and the Switching
        // check straight away.
        Switching = false;
        CurrentSwitchPriority = CameraSwitchPriority.CSP_None;
		StartCoroutine( SwitchCamera( BattleCamera, CameraSwitchPriority.CSP_High, InFuncFadeToBlack,InFuncCompleted,false ) );
	}
	
	public void EndBattleCamera( CameraSwitchDelegate InFuncFadeToBlack, CameraSwitchDelegate InFuncCompleted)
	{
		// Like SwitchToBattleCamera, this drops any running switch so that the return to third
		// person cannot be blocked.
		StopAllCoroutines();
        Switching = false;
        CurrentSwitchPriority = CameraSwitchPriority.CSP_None;
		// Goes back to the stored third-person camera and turns it to look at Batman.
		StartCoroutine( SwitchCamera( CurrentThirdPersonCamera, CameraSwitchPriority.CSP_High, InFuncFadeToBlack,InFuncCompleted,true ) );	
	}
	
	void Start()
	{
		// The screen starts fully black.
		Singleton<GameController>.Instance.blackFader.SetBlack(true);
	}
	
	void Awake()
	{
		// Cached in Awake because SwitchCamera refuses to switch while this is null.
		BMController = Singleton<BatmanController>.Instance;
	}
}
