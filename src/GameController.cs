/*
 * Scene-wide singleton that holds the VR camera rig, the controller transforms, the black fader
 * and the in-game menus. Awake takes the two eye cameras from alpsEyeCameras and sets CameraSetup,
 * whose setter enables one camera system and records the lead camera. Menus open through ShowMenu,
 * which routes to ShowNewMenu. Only menus shown with bDontIgnore become CurrentInGameMenu, which
 * ShowLastMenu restores and HideAllMenus(true) clears. It also copies the controller game ID
 * between PeristantManager and ToyBLE.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : Singleton<GameController>
{
    public enum CameraSystem
    {
        EditorRift = 0,
        AlpsMobile = 1,
    }

    public enum DebugOutputType
    {
        None = 0,
        ControllerOrientation = 1,
    }

    public static bool EditorVRDevicePresent = false;

    public CameraSystem cameraSystem;
    public DebugOutputType debugOutputType;
    public Transform visualHeadingNode;
    public Transform controllerNode;
    public Transform controllerHeadingNode;
    public Transform followPoint;
    private bool showDebugWeaponHandle;
    public Renderer[] debugWeaponHandle;
    public BlackFader blackFader;
    public Camera editorRiftCamera;
    public Transform alpsHead;
    public Camera[] alpsEyeCameras;
    public Transform gameCameraTransform;

    [SerializeField]
    private ALPSController AlpsController;
    private Camera leadCamera;
    [SerializeField]
    private Camera AlpsLeftEyeCamera;
    [SerializeField]
    private Camera AlpsRightEyeCamera;
    [SerializeField]
    private PauseMenu PauseMenu;
    [SerializeField]
    private GameOverMenu DeathScreen;
    [SerializeField]
    private InGameMenu LeaderboardMenu;
    [SerializeField]
    private InGameMenu DisconnectMenu;
    [SerializeField]
    private InGameMenu RecalibrateMenu;
    [SerializeField]
    private InGameMenu BatteryMenu;
    [SerializeField]
    private InGameMenu CreditsMenu;
    [SerializeField]
    private GameObject CameraGameObject;

    private InGameMenu CurrentInGameMenu;
    private CameraSystem _cameraSetup = CameraSystem.AlpsMobile;
    private bool allowArtificalHandPosition = true;
    private string LastFinishedLevel = string.Empty;

    /// <summary>
    /// Assigning the property applies the camera change at once; writing _cameraSetup directly
    /// would not.
    /// </summary>
    public CameraSystem CameraSetup
    {
        get
        {
            return _cameraSetup;
        }
        set
        {
            _cameraSetup = value;
            ChangeCameraSetup(value);
        }
    }

    public bool IsVRCamera(Camera InCamera)
    {
        return editorRiftCamera == InCamera || AlpsLeftEyeCamera == InCamera || AlpsRightEyeCamera == InCamera;
    }

    public void TriggerControllerDecalibrate()
    {
        // Raises the saturation event by hand. ShowRecalibrationMenu removes itself, so later
        // calls do nothing until it is added again.
        if (Singleton<ToyBLE>.Instance.OnMagnetometerSaturated != null)
        {
            Singleton<ToyBLE>.Instance.OnMagnetometerSaturated();
        }
    }

    private void Awake()
    {
        // alpsEyeCameras needs at least two entries, with the left eye first.
        AlpsLeftEyeCamera = alpsEyeCameras[0];
        AlpsRightEyeCamera = alpsEyeCameras[1];
        // Goes through the property, so the eye cameras are enabled and the left eye becomes the
        // lead camera; the cameraSystem field is not read.
        CameraSetup = CameraSystem.AlpsMobile;
    }

    protected virtual void Start()
    {
        PhosphorDetailManager.SetupDetail();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (debugOutputType == DebugOutputType.None)
        {
            GameEvents.FireSendDebugOutput(string.Empty);
        }
        ToggleDebugWeaponHandleVisibility(showDebugWeaponHandle);
        // Restores the saved controller game ID into ToyBLE at startup.
        LoadCachedGameID();
    }

    private void ScaleResolution()
    {
        // Example: 1920x1080 becomes 1344x756 in full screen. The int casts truncate any fraction.
        float scale = 0.7f;
        Resolution resolution = new Resolution();
        resolution.width = Screen.currentResolution.width;
        resolution.height = Screen.currentResolution.height;
        resolution.refreshRate = Screen.currentResolution.refreshRate;
        Screen.SetResolution((int)(resolution.width * scale), (int)(resolution.height * scale), true);
    }

    public static BlackFader GetBlackFader()
    {
        return Singleton<GameController>.Instance.blackFader;
    }

    private void ChangeCameraSetup(CameraSystem cameraSystem)
    {
        // Only EditorRift selects the editor camera; any other value enables the eye cameras.
        if (cameraSystem == CameraSystem.EditorRift)
        {
            editorRiftCamera.enabled = true;
            for (int i = 0; i < alpsEyeCameras.Length; i++)
            {
                alpsEyeCameras[i].enabled = false;
            }
            leadCamera = editorRiftCamera;
        }
        else
        {
            editorRiftCamera.enabled = false;
            for (int i = 0; i < alpsEyeCameras.Length; i++)
            {
                alpsEyeCameras[i].enabled = true;
            }
            leadCamera = AlpsLeftEyeCamera;
        }
    }

    public Camera GetLeadCamera()
    {
        return leadCamera;
    }

    public bool GetAllowArtificalHandPosition()
    {
        return allowArtificalHandPosition;
    }

    private void ToggleDebugWeaponHandleVisibility(bool value)
    {
        for (int i = 0; i < debugWeaponHandle.Length; i++)
        {
            debugWeaponHandle[i].enabled = value;
        }
    }

    public Transform HeadTransform()
    {
        return alpsHead;
    }

    public Vector3 GetVisualHeading()
    {
        // Unit vector from the camera to the heading node. Unity returns a zero vector when the
        // two points coincide.
        return (visualHeadingNode.position - gameCameraTransform.position).normalized;
    }

    public Vector3 GetVisualHeadingHorizontal()
    {
        // The target is lowered or raised to the camera's height, so the result has no vertical
        // part. Example: camera (0,1,0) and node (3,5,4) give (3,0,4), which normalizes to
        // (0.6,0,0.8).
        return (new Vector3(visualHeadingNode.position.x, gameCameraTransform.position.y, visualHeadingNode.position.z) - gameCameraTransform.position).normalized;
    }

    public Vector3 GetControllerHeading()
    {
        return (controllerHeadingNode.position - controllerNode.position).normalized;
    }

    public Vector3 GetControllerHeadingHorizontal()
    {
        // Same flattening as GetVisualHeadingHorizontal, measured from the controller node.
        return (new Vector3(controllerHeadingNode.position.x, controllerNode.position.y, controllerHeadingNode.position.z) - controllerNode.position).normalized;
    }

    private void ForceRiftToNoPositionTracking()
    {
        float scale = 1000f;
        // Dividing the rig scale by 1000 shrinks the world-space effect of every child's local
        // position by that factor. The editor camera's own scale is multiplied back so its world
        // scale is unchanged.
        gameCameraTransform.localScale /= scale;
        editorRiftCamera.transform.localScale *= scale;
    }

    public void UnparentFollowPoint()
    {
        // Setting Transform.parent keeps the world pose, so followPoint does not move when
        // reparented.
        followPoint.parent = gameCameraTransform;
    }

    public void ToggleDebugGUI()
    {
        ToyBLE toyBle = Singleton<ToyBLE>.Instance;
        toyBle.showgui = !toyBle.showgui;
    }

    public void SetScreenDebug(bool InScreenDebugEnabled)
    {
        AlpsController.DebugScreen = InScreenDebugEnabled;
    }

    public void ToggleLevel()
    {
        // Toggles between build indices 0 and 1: from 0 it loads 1, and from any other index it
        // loads 0. The new scene is added only after the current one is unloaded, and extra
        // cameras and listeners are then disabled.
        int levelToLoad = SceneManager.GetActiveScene().buildIndex == 0 ? 1 : 0;
        SceneManager.UnloadScene(SceneManager.GetActiveScene().buildIndex);
        SceneManager.LoadScene(levelToLoad, LoadSceneMode.Additive);
        Singleton<CoreLoader>.Instance.DisableExtraCameras();
        Singleton<CoreLoader>.Instance.DisableExtraListeners();
    }

    public void ParentToControllerHandle(Transform trans)
    {
        trans.parent = controllerNode;
        // Resetting the local transform places the object exactly on the controller handle.
        WadeUtils.ResetLocals(trans, WadeUtils.ResetType.All);
    }

    private bool VRDevicePresent()
    {
        return UnityEngine.VR.VRDevice.isPresent;
    }

    public void SetLastLevelString(string Name)
    {
        LastFinishedLevel = Name;
    }

    public string GetLastLevelString()
    {
        return LastFinishedLevel;
    }

    public GameObject GetMenuCamera()
    {
        return CameraGameObject;
    }

    public void RawLoadScene(string LevelToLoad)
    {
        SceneManager.LoadScene(LevelToLoad);
    }

    public void HideAllMenus(bool bClearMenu = true)
    {
        // Hides all seven menus. Passing false keeps the remembered menu for ShowLastMenu.
        PauseMenu.gameObject.SetActive(false);
        DeathScreen.gameObject.SetActive(false);
        LeaderboardMenu.gameObject.SetActive(false);
        RecalibrateMenu.gameObject.SetActive(false);
        DisconnectMenu.gameObject.SetActive(false);
        BatteryMenu.gameObject.SetActive(false);
        CreditsMenu.gameObject.SetActive(false);
        if (bClearMenu)
        {
            CurrentInGameMenu = null;
        }
    }

    public void ShowLastMenu()
    {
        // Without a BatmanStateManager, the main menu is shown instead; this needs a MainMenu in
        // the scene.
        if (Singleton<BatmanStateManager>.DoesExist())
        {
            HideAllMenus(false);
            // Uses Unity's object test, so a destroyed menu counts as none and the Pause menu is
            // shown.
            if (CurrentInGameMenu)
            {
                CurrentInGameMenu.gameObject.SetActive(true);
            }
            else
            {
                ShowMenu(MenuType.Pause);
            }
        }
        else
        {
            MainMenu mainMenu = FindObjectOfType<MainMenu>();
            mainMenu.ShowMainMenu();
        }
    }

    public void ShowNewMenu(InGameMenu Current, bool bDontIgnore = true)
    {
        Current.gameObject.SetActive(true);
        // Warning menus pass false so they never replace the menu to return to.
        if (bDontIgnore)
        {
            CurrentInGameMenu = Current;
        }
    }

    public void CreateFollowDummyAtTransform(Transform NewDummy)
    {
        FollowDummy followDummy = gameCameraTransform.GetComponent<FollowDummy>();
        followDummy.dummy = NewDummy;
        // Also moves the camera to the dummy's position right away.
        Singleton<GameController>.Instance.gameCameraTransform.position = NewDummy.position;
    }

    public void ShowMenu(MenuType InMenuType)
    {
        switch (InMenuType)
        {
            case MenuType.None:
                break;
            case MenuType.Pause:
                ShowNewMenu(PauseMenu, true);
                break;
            case MenuType.Death:
                // Death and leaderboard make the same ToggleControlSchemes(true) call that a pause
                // sends, because game over fires no pause event.
                InputEvents.ToggleControlSchemes(true);
                ShowNewMenu(DeathScreen, true);
                break;
            case MenuType.Leaderboard:
                InputEvents.ToggleControlSchemes(true);
                ShowNewMenu(LeaderboardMenu, true);
                break;
            case MenuType.Disconnect:
                ShowNewMenu(DisconnectMenu, false);
                break;
            case MenuType.Recalibrate:
                ShowNewMenu(RecalibrateMenu, false);
                break;
            case MenuType.Battery:
                ShowNewMenu(BatteryMenu, false);
                break;
            case MenuType.Credits:
                ShowNewMenu(CreditsMenu, true);
                break;
        }
    }

    public void LoadCachedGameID()
    {
        byte gameId = Singleton<PeristantManager>.Instance.GetControllerType();
        // Copies the stored controller type into ToyBLE's cache.
        Singleton<ToyBLE>.Instance.SetCachedGameID(gameId);
    }

    public void SaveCachedGameID()
    {
        byte gameId = Singleton<ToyBLE>.Instance.GetGameID();
        // Saves the current ID and caches it again, so the stored and cached values match.
        Singleton<PeristantManager>.Instance.SetControllerType(gameId);
        Singleton<ToyBLE>.Instance.SetCachedGameID(gameId);
    }
}
