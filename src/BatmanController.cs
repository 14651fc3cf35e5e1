/*
 * Owns the player's two Batman variants, a third-person body and a first-person rig, and switches
 * between them through the camera controller. Intialize must run first: it applies stats, caches
 * both variant objects and binds the perspective toggle to the secondary button. StartBattle and
 * EndBattleCamera unbind and rebind that toggle, because the attack component uses the same button
 * in combat. Health changes briefly show the health bar that fits the current mode. On death, the
 * third-person move component's Die runs directly or after a camera switch back to third person.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LinqTools;


public class BatmanController : Singleton<BatmanController>
{
    public BatmanAttackComponent BatmanAttackComp;              // Reference to attack component for melee combat
    public BatmanThirdPersonMovement BatmanMoveComp;            // Reference to move component on game controller (holds character controller)
    public BatmanFirstPersonActor BatmanFirstPersonComp;	    // Reference to first person comp
    public RegenerativeHealthComponent HealthComp;              // Reference to health component 
    public CameraController CameraController;                   // Reference to the camera controller
    public UserFeedbackEventSystem UserFeedback = null;

    [SerializeField]
    private GameObject CombatHealthBar = null;
    [SerializeField]
    private GameObject NoncombatHealthBar = null;
    [SerializeField]
    private float HealthbarDisplayTime = 0;

    /// <summary>
    /// Points at NoncombatHealthBar or CombatHealthBar; StartBattle and EndBattleCamera swap it,
    /// and DisplayHealthBar shows whichever is current.
    /// </summary>
    GameObject CurrentHealthBar;

    /// <summary>
    /// Kept so a new health change can restart the timer.
    /// </summary>
    Coroutine DisplayHealthCoroutine = null;

    private GameObject ThirdPersonBatman;                       // Hold reference to the GameObjects so they can be enabled/disabled during perspective shifts 
    private GameObject FirstPersonBatman;

    /// <summary>
    /// Camera remembered by SwitchCamera so ReturnToNonPlayerCamera can go back to it; null when
    /// nothing is remembered.
    /// </summary>
    private GameObject CurrentNonPlayerCamera = null;

    private bool bOnPerch = false;                               // Whether or not batman is currently on a perch
    private bool InFirstPerson  = false;                        // boolean determining whether or not Batman is in first person
    private bool bStartInFirstPerson = false;
    private bool bIntialized = false;

    /// <summary>
    /// Vertical offset between the body's position and the rig's; every swap adds or subtracts it.
    /// </summary>
    private float BatmanHeadHeight = 1.67f;

    public BatmanStats IntialStats;

    public void Intialize(BatmanStats BonusStats, bool InStartInFirstPerson, bool bStartInPerch)
    {

        // Missing bonus stats count as zero; otherwise each stat is base plus bonus, so base
        // health 100 with bonus 20 gives a maximum of 120.
        int BonusHealth = BonusStats != null? BonusStats.Health : 0;
        int BonusMeleeAttack = BonusStats != null? BonusStats.MeleeAttackPower : 0;
        int BonusRangedAttack = BonusStats != null ? BonusStats.RangedAttackPower : 0;

        
        HealthComp.SetMaxHealh(IntialStats.Health + BonusHealth);
        BatmanAttackComp.SetAttackPower(IntialStats.MeleeAttackPower + BonusMeleeAttack);
        BatmanFirstPersonComp.SetBatarangDamage(IntialStats.RangedAttackPower + BonusRangedAttack);

        RegisterEvents(true);

        // save references to batman game objects so they can be manipulated later
        ThirdPersonBatman = BatmanMoveComp.gameObject;
        FirstPersonBatman = BatmanFirstPersonComp.gameObject;
        
        Singleton<GameController>.Instance.blackFader.SetBlack(true);

       // Binds Die to the health component's death event, removing it first so it is bound once.
       RegistarNonCombatDeath();

        bStartInFirstPerson = InStartInFirstPerson;

        // A perch also locks first person, which blocks switching back to third person.
        SetOnPerch(bStartInPerch);

        InputEvents.ToggleControlSchemes(false);
        HealthComp.OnHealthChanged += DisplayHealthBar;

        BatmanAttackComp.OnPlayerDeath += TriggerDeathMusic;

        // Play starts outside combat, so the non-combat bar is the one shown.
        CurrentHealthBar = NoncombatHealthBar;
    }

    public UserFeedbackEventSystem GetFeedbackSystem()
    {
        return UserFeedback;
    }

    private void DisplayHealthBar()
    {
        // Restarting means each health change shows the bar for the full HealthbarDisplayTime,
        // counted from the latest change.
        if (DisplayHealthCoroutine != null)
        {
            StopCoroutine(DisplayHealthCoroutine);
        }

        DisplayHealthCoroutine = StartCoroutine(DisplayHealthBarCoroutine());
    }

    public IEnumerator DisplayHealthBarCoroutine()
    {
        CurrentHealthBar.SetActive(true);
        yield return new WaitForSeconds(HealthbarDisplayTime);
        CurrentHealthBar.SetActive(false);
    }

    public void TriggerDeathMusic()
    {
        Singleton<BatmanStateManager>.Instance.TriggerPlaylistChange(GameState.GS_GameOver);
    }

    void RegisterEvents(bool InRegister)
    {
        if (InRegister)
        {
            InputEvents.SuscribeButtonInput(true, Buttons.B_Secondary, true, ToggleBatmanPerspective);
        }
        else
        {
            InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, true, ToggleBatmanPerspective);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Relies on Intialize having cached FirstPersonBatman and set bStartInFirstPerson before
        // this Start runs.
        bIntialized = true;
        if (bStartInFirstPerson)
        {
           StartInFirstPerson();
        }

   }
    // Update is called once per frame
    void Update()
    {
        // Health regenerates only while the attack component reports no combat, and not after death.
        if (!BatmanAttackComp.InCombat() && IsAlive())
        {
            HealthComp.TickHealthRegen();
        }
    }

    public bool Intialized()
    {
        return bIntialized;
    }

    /// Batman Helpers ///

    public void SetOnPerch(bool IsNowOnPerch)
    {
        bOnPerch = IsNowOnPerch;
        BatmanFirstPersonComp.SetFirstPersonLocked(IsNowOnPerch);
    }

    public bool CanFight()
    {
        return (!HealthComp.bIsDead && !(InFirstPerson && BatmanFirstPersonComp.IsGrappling()));  // Returns whether or not Batman can fight, which is determined by if he's dead or not 
    }

    public bool IsOnPerch()
    {
        return bOnPerch;
    }

    void ResetGrapplePoints()
    {
        Singleton<GameManager>.Instance.GetGrapplePointManager().UpdateGrapplePointPermisions();
    }

    public void StartInFirstPerson()
    {

        // The rig takes the controller's rotation. SwitchPerspective goes in as the fade-to-black
        // callback, so the variants swap while the screen is black, and ResetGrapplePoints goes in
        // as the completion callback.
        FirstPersonBatman.transform.rotation = gameObject.transform.rotation;

        CameraController.StartCameraSwitchCoroutine(FirstPersonBatman, CameraSwitchPriority.CSP_Medium, SwitchPerspective, ResetGrapplePoints, false, true, true);
    }

    // This funciton is just to pass into a button suscription, thus all arguments are not needed
    public void ToggleBatmanPerspective()
    {

        if (!HealthComp.bIsDead)                                         // Make sure Batman is not dead
        {
            // While in first person, busy equipment or a first-person lock, as set on perches,
            // cancels the switch.
            if (InFirstPerson && FirstPersonBatman) 
            {
                if (BatmanFirstPersonComp.IsBusy() || !BatmanFirstPersonComp.CanSwitchToThird())
                    return;
            }                                               


            if (InFirstPerson)                                              // switch from first to thirf
            {
                Singleton<GameManager>.Instance.GetGrapplePointManager().TransitionToThirdPerson();

                // Example: the rig at height 5 puts the body at 3.33; yaw comes from the head,
                // while pitch and roll are dropped.
                ThirdPersonBatman.transform.position = new Vector3(FirstPersonBatman.transform.position.x, FirstPersonBatman.transform.position.y - BatmanHeadHeight, FirstPersonBatman.transform.position.z);
                ThirdPersonBatman.transform.eulerAngles = new Vector3(0, Singleton<GameController>.Instance.HeadTransform().rotation.eulerAngles.y, 0 );

                CameraController.SwitchToThirdPersonCamera(SwitchPerspective, null, CameraSwitchPriority.CSP_Medium);

                
            }
            else                                                            // switch from third to first
            {
                // Reverse of the offset above: a body at height 3.33 puts the rig at 5.
                FirstPersonBatman.gameObject.transform.position = new Vector3(ThirdPersonBatman.transform.position.x, ThirdPersonBatman.transform.position.y + BatmanHeadHeight, ThirdPersonBatman.transform.position.z);

                Quaternion CameraRotation = Singleton<GameController>.Instance.gameCameraTransform.rotation;


                // The body turns to the camera's yaw, as the opposite switch turns to the head's.
                FirstPersonBatman.transform.eulerAngles = new Vector3 (0, CameraRotation.eulerAngles.y, 0);
                CameraController.StartCameraSwitchCoroutine(FirstPersonBatman, CameraSwitchPriority.CSP_Medium, SwitchPerspective, null, false, true, false);
            }
        }
    }

    public void SwitchCamera(GameObject CameraObject, bool bLookAtBatman = false, bool bFadeToBlack = true, bool bPlayerCamera = false, CameraSwitchDelegate InFuncFadeToBlack = null, CameraSwitchDelegate InFuncCompleted = null)
    {
        // While a camera is already remembered, it is kept, so a chain of switches still returns
        // to the camera that was active before the first of them.
        if (bPlayerCamera && CurrentNonPlayerCamera == null)
        {
            CurrentNonPlayerCamera = CameraController.GetCurrentCamera();
        }

        CameraController.StartCameraSwitchCoroutine(CameraObject, CameraSwitchPriority.CSP_Medium, InFuncFadeToBlack, InFuncCompleted, bLookAtBatman, bFadeToBlack, true);
    }

    public void ReturnToNonPlayerCamera()
    {
        if (CurrentNonPlayerCamera)
        {
            CameraController.StartCameraSwitchCoroutine(CurrentNonPlayerCamera, CameraSwitchPriority.CSP_Medium, null, null, false, true, true);
            // Clearing lets the next SwitchCamera remember a new camera.
            CurrentNonPlayerCamera = null;
        }
    }

    private void OnDisable()
    {
        RegisterEvents(false);
    }

    /// <summary>
    /// Bound to the health component's death event. In first person the variants swap back at once,
    /// and the move component's Die runs as the camera switch's fade callback at high priority. In
    /// third person, Die runs here only when no combat is in progress.
    /// </summary>
    private void Die(EDmgType InType)
    {
        Singleton<BatmanStateManager>.Instance.UnSuscribeHomeButton();

        if (InFirstPerson)
        {
            SwitchPerspective();
            CameraController.SwitchToThirdPersonCamera(GetBatmanMoveComp().Die, null, CameraSwitchPriority.CSP_High);
        }
        else
        {
            if (!Singleton<CombatManager>.Instance.IsCombatInProgess())
            {
                GetBatmanMoveComp().Die();
            }
        }

        CurrentHealthBar.SetActive(false);

    }

    /// <summary>
    /// Flips the flag and shows only the matching variant. It also removes itself from the camera
    /// controller's fade event, so a binding made for one switch does not fire again on later ones.
    /// </summary>
    public void SwitchPerspective()
    {
        // Flag first person variable
        InFirstPerson = !InFirstPerson;

        // Enable/disable game objects
        ThirdPersonBatman.SetActive(!InFirstPerson);
        FirstPersonBatman.SetActive(InFirstPerson);

        CameraController.OnCameraSwitchedFadeToBlack -= SwitchPerspective;

    }

    public bool BatmanInFirstPerson()
    {
        return InFirstPerson;
    }

    public BatmanFirstPersonActor GetFirstPersonBatmanComp()
    {
        return BatmanFirstPersonComp;
    }

    // set the game camera to similute being on the third person batman
    public void SetThirdPersonCamera(GameObject InCamera)
    {
        // The body's camera transform is locked only when the body is active and the camera
        // differs from the current one.
        if (ThirdPersonBatman.activeInHierarchy && CameraController.IsNewCamera(InCamera))
        {
            BatmanMoveComp.LockCameraTransform();
        }

        CameraController.SetThirdPersonCamera(InCamera);

        // In third person the new camera is applied at once at low priority, and any remembered
        // non-player camera is forgotten.
        if (!InFirstPerson)
        {
            CameraController.SwitchToThirdPersonCamera(null, null, CameraSwitchPriority.CSP_Low);
            CurrentNonPlayerCamera = null;
        }
    }
    public GameObject GetFirstPersonBatman()
    {
        return FirstPersonBatman;
    }

    public GameObject GetThirdPersonBatman()
    {
        return ThirdPersonBatman;
    }

    public GameObject GetBatman()
    {
        // Whether the body is active decides which variant counts; an inactive body means the rig
        // is returned.
        return ThirdPersonBatman.activeInHierarchy ? ThirdPersonBatman : FirstPersonBatman;
    }

    public Vector3 GetRangedTargetLocation()
    {
        // Same rule: the body's enemy target in third person, otherwise the rig's gun target.
        return ThirdPersonBatman.activeInHierarchy ? BatmanMoveComp.EnemyTarget.transform.position : BatmanFirstPersonComp.GunTarget.gameObject.transform.position;
    }

    public Vector3 GetBatmanLocation()
    {
        return ThirdPersonBatman.activeInHierarchy ? BatmanMoveComp.transform.position : BatmanFirstPersonComp.transform.position;
    }

    public BatmanAttackComponent GetBatmanAttackComponent()
    {
        return BatmanAttackComp;
    }

    public BatmanThirdPersonMovement GetBatmanMoveComp()
    {
        return BatmanMoveComp;
    }

    public void StartBattle(GameObject BattleCamera, CameraSwitchDelegate InFuncFadeToBlack, CameraSwitchDelegate InFuncCompleted)
    {
        // Combat takes the secondary button for attacks, so the toggle stays unbound until
        // EndBattleCamera binds it again.
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_Secondary, true, ToggleBatmanPerspective);

        CurrentHealthBar = CombatHealthBar;
        CameraController.SwitchToBattleCamera(BattleCamera, InFuncFadeToBlack, InFuncCompleted);

    }

    public void RangedHit(int Damage)
    {
        HealthComp.TakeDamage(Damage, EDmgType.EDmgType_Ranged);
        BatmanMoveComp.GetThirdPersonAnimator().SetTrigger("SniperHit");
    }

    /// this function should be used when something manualy switches which variant of batman should be used
    /// MAKE SURE TO CALL THIS FUNCTION BEFORE SETTING THE NEW VARIANT OF BATMAN
    public void ReconstituteBatmanPrefab()
    {
        
        // Moves the variant not in use onto the one in use, offset by head height, so activating
        // it later places it at the same spot.
        if (BatmanInFirstPerson())
        {
            GetThirdPersonBatman().transform.position = GetFirstPersonBatman().transform.position - new Vector3(0, BatmanHeadHeight, 0);
        }
        else
        {
            GetFirstPersonBatman().transform.position = GetThirdPersonBatman().transform.position + new Vector3(0, BatmanHeadHeight, 0);
        }
    }

    public void EndBattleCamera(CameraSwitchDelegate InFuncFadeToBlack, CameraSwitchDelegate InFuncCompleted)
    {
        InputEvents.SuscribeButtonInput(true, Buttons.B_Secondary, true, ToggleBatmanPerspective);

        CurrentHealthBar = NoncombatHealthBar;
        CameraController.EndBattleCamera(InFuncFadeToBlack, InFuncCompleted);
    }

    public void RegistarNonCombatDeath()
    {
        // Remove then add keeps Die bound once; the attack component's StopCombat calls this to
        // restore it after combat.
        HealthComp.OnActorDied -= Die;
        HealthComp.OnActorDied += Die;
    }

    public bool IsBatmanGrappling()
    {
        return InFirstPerson && GetFirstPersonBatmanComp().IsGrappling();
    }

    public CameraController GetCameraController()
    {
        return CameraController;
    }

    public GameObject GetCurrentCamera()
    {
        return CameraController.GetCurrentCamera();
    }

    public GameObject GetCurrentThirdPersonCamera()
    {
        return CameraController.GetCurrentThirdPersonCamer();
    }

    public void SetInCinematicMode(bool InCinematic)
    {
        // Cinematics unbind the toggle and hide both variants; leaving one shows only the variant
        // InFirstPerson names.
        RegisterEvents(!InCinematic);

        if (InCinematic)
        {
            FirstPersonBatman.SetActive(false);
            ThirdPersonBatman.SetActive(false);

        }
        else
        {
            if (InFirstPerson)
            {
                FirstPersonBatman.SetActive(true);
            }
            else
            {
                ThirdPersonBatman.SetActive(true);
            }
        }
    }

    public bool IsAlive()
    {
        return !HealthComp.bIsDead;
    }

    public bool CanBeChased()
    {
        // Grappling in first person or being dead stops Batman from being chased.
        return !IsBatmanGrappling() && IsAlive();
    }
}
