/*
 * Drives the third-person character from D-pad input. Press handlers set a direction flag and turn
 * on the animator's moving state, and release handlers clear the flag. Update turns the flags into
 * a camera-relative heading, a slerped rotation and a CharacterController move with accumulated
 * gravity. Input is subscribed on enable only if the parent's health is not dead, and it is
 * removed on disable or death. Each frame a box cast from the game camera records any PlayerCamera
 * in view, which the primary button then switches to. Touching a live, conscious enemy outside
 * combat starts combat and disables this component.
 */
using UnityEngine;

public class BatmanThirdPersonMovement : MonoBehaviour
{

    private Animator animator;
    /// <summary>
    /// The "Moving" animator bool decides whether Update moves the character; press handlers set
    /// it, and Update clears it once all four direction flags are false.
    /// </summary>
    private string MovingBoolName = "Moving";

    private CharacterController characterController;

    public float Gravity = 20f;

    /// <summary>
    /// Downward speed carried across frames while airborne and restarted from one frame's pull on
    /// each grounded frame.
    /// </summary>
    private float FallSpeed;

    BatmanAttackComponent attackComp;

    public float PlayerForwardSpeed;

    public float PlayerBackWardSpeed;
    public float EnemySearchRadius;

    public GameObject EnemyTarget;

    public float RotationSpeed;

    private bool bMoveForward;

    private bool bMoveBackward;

    private bool bMoveRight;

    private bool bMoveLeft;

    private Vector3 CurrentCameraForward;

    private Vector3 CurrentCameraRight;

    /// <summary>
    /// While true, Update keeps the stored camera axes instead of re-reading the lead camera, so
    /// the walking direction stays fixed through a camera switch until movement stops.
    /// </summary>
    private bool bLockCameraTransform = false;

    public HealthComponent ParentHealth;
    /** Used to determine if the player should return to a player camera or a exploration camera*/
    private GameObject CurrentPlayerCamera;

    private BatmanController BMController;

    private void SetAnimatorMoving(bool InMoving)
    {
        animator.SetBool(MovingBoolName, InMoving);
    }

    public void OnEnable()
    {
        bLockCameraTransform = false;
        // Looked up again on every enable, so the parent must carry a HealthComponent or the
        // bIsDead check below throws.
        ParentHealth = transform.parent.GetComponent<HealthComponent>();
        Singleton<BatmanStateManager>.Instance.EnterExplorationState();
        if (!ParentHealth.bIsDead) 
            SubscribeInput();
    }

    public void Start()
    {
        CurrentCameraForward = Singleton<GameController>.Instance.GetLeadCamera().transform.forward;
        CurrentCameraRight = Singleton<GameController>.Instance.GetLeadCamera().transform.right;
    }

    public void StopMovement()
    {
        // StopMovement also runs from OnDisable, where the animator may be missing or not yet
        // initialized; the flags are cleared either way.
        if (animator != null && animator.isInitialized)
        {
            SetAnimatorMoving(false);
        }
        bMoveForward = false;
        bMoveBackward = false;
        bMoveLeft = false;
        bMoveRight = false;
    }

    public void OnDisable()
    {
        StopMovement();
        UnsubscribeInput();
    }

    public void Die()
    {
        animator.SetTrigger("Death");
        StopMovement();
        UnsubscribeInput();
        Singleton<BatmanStateManager>.Instance.GameOver();
    }

    private void SubscribeInput()
    {
        // Clears earlier registrations before adding the set below.
        UnsubscribeInput();
        // For each D-pad button the third argument separates the Move handler from the matching
        // Stop handler registered further down.
        InputEvents.SuscribeButtonInput(true, Buttons.B_Primary, false, MoveThirdPersonCamera);
        InputEvents.SuscribeButtonInput(true, Buttons.B_DPadDown, true, MoveBackward);
        InputEvents.SuscribeButtonInput(true, Buttons.B_DPadUp, true, MoveForward);
        InputEvents.SuscribeButtonInput(true, Buttons.B_DPadLeft, true, MoveLeft);
        InputEvents.SuscribeButtonInput(true, Buttons.B_DPadRight, true, MoveRight);

        InputEvents.SuscribeButtonInput(true, Buttons.B_DPadDown, false, StopMoveBackward);
        InputEvents.SuscribeButtonInput(true, Buttons.B_DPadUp, false, StopMoveForward);
        InputEvents.SuscribeButtonInput(true, Buttons.B_DPadLeft, false, StopMoveLeft);
        InputEvents.SuscribeButtonInput(true, Buttons.B_DPadRight, false, StopMoveRight);
    }

    private void UnsubscribeInput()
    {
        // Lists the same button, flag and handler combinations as SubscribeInput so each
        // registration is matched.
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_Primary, false, MoveThirdPersonCamera);
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadDown, true, MoveBackward);
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadUp, true, MoveForward);
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadLeft, true, MoveLeft);
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadRight, true, MoveRight);

        InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadDown, false, StopMoveBackward);
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadUp, false, StopMoveForward);
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadLeft, false, StopMoveLeft);
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_DPadRight, false, StopMoveRight);
    }

    private void MoveThirdPersonCamera()
    {
        // Switches to a PlayerCamera found by this frame's box cast, otherwise returns to the
        // non-player camera; both paths first lock the movement axes.
        if(CurrentPlayerCamera)
        {
            LockCameraTransform();
            BMController.SwitchCamera(CurrentPlayerCamera, true, true, true, null, null);
        }
        else
        {
            LockCameraTransform();
            BMController.ReturnToNonPlayerCamera();
        }
    }
    /** Locks the current camera transform.  ReturnToNonCameraState() will unlock. */
    public void LockCameraTransform()
    {
        // Locks only while moving, so a held direction keeps its heading across a camera change,
        // while a standing character keeps following the camera.
        if(animator.GetBool(MovingBoolName))
        {
            bLockCameraTransform = true;
        }
    }

    private void MovePlayer()
    {
        LockCameraTransform();
        SetAnimatorMoving(true);
    }

    private void MovementStopped()
    {
        // Unlocking lets the next Update read the lead camera's current axes.
        bLockCameraTransform = false;
        SetAnimatorMoving(false);
    }

    private void MoveBackward()
    {
        MovePlayer();

        bMoveBackward = true;
    }

    private void MoveForward()
    {
        MovePlayer();
        bMoveForward = true;
    }

    private void MoveLeft()
    {
        MovePlayer();
        bMoveLeft = true;
    }

    private void MoveRight()
    {
        MovePlayer();
        bMoveRight = true;
    }


    /// <summary>
    /// Release handlers only clear a flag; the animator stays in Moving until Update sees all four
    /// flags false.
    /// </summary>
    private void StopMoveBackward() { bMoveBackward = false; }

    private void StopMoveForward() { bMoveForward = false; }

    private void StopMoveLeft() { bMoveLeft = false; }

    private void StopMoveRight() { bMoveRight = false; }


    private void Awake()
    {
        animator = GetComponent<Animator>();
        characterController = GetComponent<CharacterController>();
        attackComp = GetComponent<BatmanAttackComponent>();
        BMController = this.transform.parent.GetComponent<BatmanController>();
    }

    public bool IsAlive()
    {
        return attackComp.IsAlive();
    }

    public Animator GetThirdPersonAnimator()
    {
        return animator;
    }

    void OnTriggerEnter(Collider other)
    {
        Enemy Target = other.gameObject.GetComponent<Enemy>();
        // Combat starts only when both sides are alive, the enemy is not knocked out and no combat
        // is already running.
        if (Target != null && Target.IsAlive() && this.IsAlive() && !Singleton<CombatManager>.Instance.IsCombatInProgess() && !(Target.KnockedOut()))
        {
            Vector3 Direction = (Vector3.Normalize(Target.transform.position - this.transform.position));
            // Positive when the enemy faces away from the character; e.g. enemy at (0,0,5) facing
            // +z, character at the origin gives direction (0,0,1), dot 1, so StartCombat gets
            // true.
            float Dot = Vector3.Dot(Direction, Target.transform.forward);
            if(Dot > 0f)
                Singleton<CombatManager>.Instance.StartCombat(Target, true, attackComp);
            else
                Singleton<CombatManager>.Instance.StartCombat(Target, false, attackComp);
            // Disabling runs OnDisable, which stops movement and drops all movement input.
            this.enabled = false;
        }
    }

    void LookForPlayerCameras()
    {
        RaycastHit outHitInfo;
        int maskValue;
        // Leaves out the Audio, Ignore Raycast and Batman layers so the character's own colliders
        // do not stop the cast.
        maskValue = PhoGameplayUtilities.OmitLayerForMask("Audio", "Ignore Raycast", "Batman");
        // A box of half-extents 0.3 swept from the game camera along the lead camera's forward
        // with unlimited range; only the first hit counts, so anything in front of a PlayerCamera
        // hides it.
        if (Physics.BoxCast(Singleton<GameController>.Instance.gameCameraTransform.transform.position, new Vector3(0.3f, 0.3f, 0.3f), Singleton<GameController>.Instance.GetLeadCamera().transform.forward, out outHitInfo, Quaternion.identity, float.PositiveInfinity, maskValue))
        {
            if (outHitInfo.transform.gameObject.GetComponent<PlayerCamera>() != null)
            {
                CurrentPlayerCamera = outHitInfo.transform.gameObject;
                return;
            }
        }
        // Cleared on a miss or a non-camera hit, which sends the primary button to
        // ReturnToNonPlayerCamera.
        CurrentPlayerCamera = null;
    }

    void Update()
    {
        Vector3 Velocity = Vector3.zero;

        LookForPlayerCameras();
        if (!bLockCameraTransform)
        {
            CurrentCameraForward = Singleton<GameController>.Instance.GetLeadCamera().transform.forward;
            CurrentCameraRight = Singleton<GameController>.Instance.GetLeadCamera().transform.right;
        }


        // When airborne or not in Moving, horizontal velocity stays zero and only gravity applies.
        if (animator.GetBool(MovingBoolName) && characterController.isGrounded)
        {
             if(!bMoveForward && !bMoveLeft && !bMoveRight && !bMoveBackward)
            {
                MovementStopped();
                return;
            }
            Vector3 VerticalVector = new Vector3();

            Vector3 HorizontalVector = new Vector3();

            // Forward wins over backward, and since left is checked after right, left wins when
            // both are held.
            if (bMoveForward)
            {
                VerticalVector = CurrentCameraForward;
            }
            else if(bMoveBackward)
            {
                VerticalVector = CurrentCameraForward * -1;
            }
            if(bMoveRight)
            {
                HorizontalVector = CurrentCameraRight;
            }
            if(bMoveLeft)
            {
                HorizontalVector = CurrentCameraRight * -1;
            }
            

            // Diagonals are normalized; e.g. forward (0,0,1) plus right (1,0,0) gives
            // (0.707,0,0.707), a 45 degree heading.
            Vector3 VectorToMove = (VerticalVector + HorizontalVector).normalized;
            Quaternion LookDirection = Quaternion.LookRotation(VectorToMove, transform.up);
            // Only the yaw is kept, so a pitched camera does not tilt the character.
            Vector3 GoalEuler = new Vector3(0, LookDirection.eulerAngles.y, 0);
            // The slerp factor scales with the frame's time, so turn speed does not follow the
            // frame rate.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(GoalEuler), RotationSpeed* Time.deltaTime);
            // Speed is applied along the current facing rather than the goal heading, so the
            // character curves while it turns.
            Velocity = gameObject.transform.forward * PlayerForwardSpeed;
        }
        // The fall speed builds up in the air; on the ground it is one frame's pull, which keeps
        // the character grounded.
        FallSpeed = (characterController.isGrounded ? 0f : FallSpeed) + Gravity * Time.deltaTime;
        // Move scales by deltaTime again; e.g. Gravity 20 at 60 fps on the ground gives FallSpeed
        // 0.333 and a downward step of about 0.0056 per frame.
        Velocity.y -= FallSpeed;
        characterController.Move(Velocity * Time.deltaTime);
    }
}
