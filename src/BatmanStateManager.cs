/*
 * Singleton that holds the level's game state, switches the audio playlist on each change and
 * drives pausing. A pause sets Time.timeScale to 0, pauses the listed MasterAudio buses and moves
 * the player camera to the menu camera. Start spawns the enemy and combat managers, loads saves
 * and subscribes to the ToyBLE disconnect, battery and magnetometer events. StartCurrentLevel runs
 * when MultiSceneLoader reports the level started: it loads mission data, spawns the player and
 * enemies and caches BMController. Scene exits pass through TranstionLevelCoroutine, which calls
 * EndCurrentLevel before fading out and loading.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BatmanStateManager : Singleton<BatmanStateManager>
{
    /// <summary>
    /// The argument is true when a pause state has just been entered and false when one has just
    /// been left.
    /// </summary>
    public delegate void GameWasPaused(bool bGamePaused);

    public EnemyManager EnemyManagerPrefab;
    public CombatManager CombatManagerPrefab;
    private EnemyManager CurrentEnemyManager;
    private BatmanController BMController;
    [SerializeField]
    private MainMenuMissionData LevelData;
    private string CurrentLevelBaseName;
    /// <summary>
    /// Stamped every frame while paused, so GetPauseDeltaTime measures real time from the latest
    /// paused frame.
    /// </summary>
    private float LastFrameTime;
    /// <summary>
    /// Overwritten on every state change; a toggled resume returns to this state.
    /// </summary>
    private GameState LastGameState;
    public GameWasPaused OnGameWasPaused;
    private GameObject PreviousCameraGO;
    private GameController GCRef;
    private GameState CurrentGameState = GameState.GS_Gameplay_Exploration;
    /// <summary>
    /// The last playlist actually sent to AudioManager, so entering the same state again does not
    /// restart the music.
    /// </summary>
    private GameState CurrentAudioPlaylist = GameState.GS_Gameplay_Exploration;
    /// <summary>
    /// Only these buses are paused; any other bus keeps playing during a pause.
    /// </summary>
    private string[] PauseAudioBuses = new string[] { "THUGS", "BATMAN", "HOSTAGES", "VO", "SFX", "AMB" };

    [SerializeField]
    [Tooltip("Time before the game over screen is shown")]
    private float GameOverTimer = 1f;
    [Tooltip("Time before the game over screen is shown")]
    [SerializeField]
    private float LeaderboardTimer = 10f;

    public bool IsGamePaused()
    {
        // Only these three states count as paused. Game over and mission complete do not, so
        // EndCurrentLevel does not resume time or audio for them.
        return CurrentGameState == GameState.GS_Paused_Menu || CurrentGameState == GameState.GS_Paused_Disconnect || CurrentGameState == GameState.GS_Paused_Recalibrate;
    }

    private void ChangeGameStateTo(GameState InState)
    {
        LastGameState = CurrentGameState;
        CurrentGameState = InState;
        TriggerPlaylistChange(InState);
    }

    public void TriggerPlaylistChange(GameState Playlist)
    {
        // CurrentAudioPlaylist changes only when the switch is sent. A state entered while no
        // AudioManager exists is therefore still sent on a later change.
        if (Singleton<AudioManager>.DoesExist() && Playlist != CurrentAudioPlaylist)
        {
            Singleton<AudioManager>.Instance.SwitchToGameStateAudio(Playlist);
            CurrentAudioPlaylist = Playlist;
        }
    }

    public void EnterCombatState()
    {
        ChangeGameStateTo(GameState.GS_Gameplay_Combat);
        // Entering combat also notifies the grapple point manager; entering exploration has no
        // matching call.
        Singleton<GameManager>.Instance.GetGrapplePointManager().TransitionToCombat();
    }

    public void EnterExplorationState()
    {
        ChangeGameStateTo(GameState.GS_Gameplay_Exploration);
    }

    private void LateUpdate()
    {
        // LateUpdate still runs while timeScale is 0, which is why the stamp can be taken here.
        if (IsGamePaused())
        {
            LastFrameTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Example: paused, the last stamp at 20.00 s and the call at 20.02 s gives 0.02. After a
    /// resume the stamp stops, so the value keeps growing.
    /// </summary>
    public float GetPauseDeltaTime()
    {
        return Time.realtimeSinceStartup - LastFrameTime;
    }

    private void PauseExecution()
    {
        Time.timeScale = 0f;
    }

    private void ResumeExecution()
    {
        // Resuming also hides every menu and clears the remembered menu.
        GCRef.HideAllMenus(true);
        Time.timeScale = 1f;
    }

    private void PauseAllAudioBuses()
    {
        for (int i = 0; i < PauseAudioBuses.Length; i++)
        {
            MasterAudio.PauseBus(PauseAudioBuses[i]);
        }
    }

    private void UnPauseAllAudioBuses()
    {
        for (int i = 0; i < PauseAudioBuses.Length; i++)
        {
            MasterAudio.UnpauseBus(PauseAudioBuses[i]);
        }
    }

    public void InvokePauseGame()
    {
        // The resume is nested inside the listener check, so it depends on the
        // ToggleControlSchemes subscription added in Start.
        if (OnGameWasPaused != null)
        {
            OnGameWasPaused(IsGamePaused());
            if (!IsGamePaused())
            {
                UnPauseAllAudioBuses();
                ResumeExecution();
            }
        }
    }

    public void ToggleGamePaused()
    {
        // The state is set first so that listeners see true. The current camera is saved before
        // the switch to the menu camera so the resume can return to it.
        if (!IsGamePaused())
        {
            ChangeGameStateTo(GameState.GS_Paused_Menu);
            InvokePauseGame();
            PauseAllAudioBuses();
            PreviousCameraGO = BMController.GetCurrentCamera();
            PauseExecution();
            GCRef.ShowMenu(MenuType.Pause);
            BMController.SwitchCamera(GCRef.GetMenuCamera(), false, true, false, null, null);
        }
        else
        {
            // The prior state is restored now. Audio and timeScale stay frozen because
            // InvokePauseGame is handed to SwitchCamera instead of being called here; once invoked
            // it sees an unpaused state and resumes both.
            ChangeGameStateTo(LastGameState);
            BMController.SwitchCamera(PreviousCameraGO, false, true, false, null, InvokePauseGame);
        }
    }

    private void Start()
    {
        GCRef = Singleton<GameController>.Instance;
        // A scene loaded while time was frozen still starts running.
        Time.timeScale = 1f;
        CurrentEnemyManager = Instantiate<EnemyManager>(EnemyManagerPrefab);
        Instantiate<CombatManager>(CombatManagerPrefab);
        Singleton<SaveManager>.Instance.Load();
        if (MultiSceneLoader.DoesExist())
        {
            // Without a MultiSceneLoader, nothing here calls StartCurrentLevel.
            MultiSceneLoader.Instance.SuscribeToOnLevelStarted(StartCurrentLevel);
        }
        SetCurrentLevelName();
        OnGameWasPaused += InputEvents.ToggleControlSchemes;
        Singleton<ToyBLE>.Instance.OnControllerDisconnected += ShowDisconnectMenu;
        Singleton<ToyBLE>.Instance.OnControllerBatteryIsDying += ShowBatteryMenu;
        Singleton<ToyBLE>.Instance.OnMagnetometerSaturated += ShowRecalibrationMenu;
    }

    public void ShowRecalibrationMenu()
    {
        // It removes itself, so repeated saturation events open this screen once until
        // EnableMagnetometerCalibrationCheck adds it again.
        Singleton<ToyBLE>.Instance.OnMagnetometerSaturated -= ShowRecalibrationMenu;
        // False keeps CurrentInGameMenu so that ShowLastMenu can still return to it.
        GCRef.HideAllMenus(false);
        if (!IsGamePaused())
        {
            ChangeGameStateTo(GameState.GS_Paused_Recalibrate);
            InvokePauseGame();
            PauseAllAudioBuses();
            PauseExecution();
            GCRef.ShowMenu(MenuType.Recalibrate);
            BMController.SwitchCamera(GCRef.GetMenuCamera(), false, true, false, null, null);
            // The disconnect and battery paths record PreviousCameraGO; this path does not, and
            // ends by loading the calibration scene.
            StartCoroutine(WaitThenLoadControllerCalibrationMenu(5f));
        }
        else
        {
            GCRef.ShowMenu(MenuType.Recalibrate);
            StartCoroutine(WaitThenLoadControllerCalibrationMenu(5f));
        }
    }

    public void EnableMagnetometerCalibrationCheck()
    {
        Singleton<ToyBLE>.Instance.OnMagnetometerSaturated += ShowRecalibrationMenu;
    }

    private bool CanSwitchToCalibrationMenu(float WaitUntilTime)
    {
        // Real time is used because timeScale is 0. Example: WaitUntil 15 and a call at 12 gives
        // false; at 15.1 it gives true only if the device is connected, otherwise the loop keeps
        // waiting.
        bool canSwitch = WaitUntilTime < Time.realtimeSinceStartup;
        canSwitch = canSwitch && Singleton<ToyBLE>.Instance.isDeviceConnected;
        return canSwitch;
    }

    public IEnumerator WaitThenLoadControllerCalibrationMenu(float WaitForSeconds)
    {
        float WaitUntil = Time.realtimeSinceStartup + WaitForSeconds;
        // Sets the state again because the already-paused branch reaches this coroutine without
        // changing it.
        ChangeGameStateTo(GameState.GS_Paused_Recalibrate);
        while (!CanSwitchToCalibrationMenu(WaitUntil))
        {
            yield return null;
        }
        GCRef.HideAllMenus(true);
        EndCurrentLevel();
        // TranstionLevelCoroutine calls EndCurrentLevel itself as its first step.
        StartCoroutine(TranstionLevelCoroutine("3DCalibration"));
    }

    private void ShowDisconnectMenu()
    {
        // Each disconnect adds one subscription and each GoToPreviousMenu call removes one, so the
        // menu is left once the controller can be calibrated again.
        Singleton<ToyBLE>.Instance.OnControllerCanBeCalibrated += GoToPreviousMenu;
        GCRef.HideAllMenus(false);
        if (!IsGamePaused())
        {
            ChangeGameStateTo(GameState.GS_Paused_Disconnect);
            InvokePauseGame();
            PauseAllAudioBuses();
            PreviousCameraGO = BMController.GetCurrentCamera();
            PauseExecution();
            GCRef.ShowMenu(MenuType.Disconnect);
            BMController.SwitchCamera(GCRef.GetMenuCamera(), false, true, false, null, null);
        }
        else
        {
            GCRef.ShowMenu(MenuType.Disconnect);
        }
    }

    private void ShowBatteryMenu()
    {
        GCRef.HideAllMenus(false);
        if (!IsGamePaused())
        {
            // The battery warning reuses the disconnect pause state, so IsGamePaused treats it as
            // paused.
            ChangeGameStateTo(GameState.GS_Paused_Disconnect);
            InvokePauseGame();
            PauseAllAudioBuses();
            PreviousCameraGO = BMController.GetCurrentCamera();
            PauseExecution();
            GCRef.ShowMenu(MenuType.Battery);
            BMController.SwitchCamera(GCRef.GetMenuCamera(), false, true, false, null, null);
        }
        else
        {
            GCRef.ShowMenu(MenuType.Battery);
        }
    }

    private void GoToPreviousMenu()
    {
        Singleton<ToyBLE>.Instance.OnControllerCanBeCalibrated -= GoToPreviousMenu;
        // Warning menus are never remembered. If the game was paused, the earlier menu returns; if
        // not, the resume had cleared the menu and the Pause menu is shown instead.
        GCRef.ShowLastMenu();
    }

    public void SetCurrentLevelName()
    {
        // The first loaded scene whose name contains "Base" wins. If none matches, the previous
        // value stays, which is null on the first call; RestartLevel reloads this name.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name.Contains("Base"))
            {
                CurrentLevelBaseName = SceneManager.GetSceneAt(i).name;
                break;
            }
        }
    }

    public string GetLevelBaseName()
    {
        return CurrentLevelBaseName;
    }

    public IEnumerator _WaitThenTriggerDecalibration()
    {
        // Scaled time, so this wait stops while the game is paused.
        yield return new WaitForSeconds(10f);
        // Raises OnMagnetometerSaturated through GameController, which reaches
        // ShowRecalibrationMenu only while that handler is subscribed.
        Singleton<GameController>.Instance.TriggerControllerDecalibrate();
    }

    public void WaitThenTriggerDecalibration()
    {
        StartCoroutine(_WaitThenTriggerDecalibration());
    }

    public void StartCurrentLevel()
    {
        // Falls back to the "Main_Menu" mission data when there is no MissionManager or its
        // identifier is unknown.
        if (Singleton<MissionManager>.DoesExist() && Singleton<GameManager>.Instance.MissionExists(Singleton<MissionManager>.Instance.GetMissionIdentifier()))
        {
            LoadLevelData(Singleton<MissionManager>.Instance.GetMissionIdentifier());
        }
        else
        {
            LoadLevelData("Main_Menu");
        }
        // If LoadLevelData found no match, LevelData keeps its serialized value.
        Singleton<AudioManager>.Instance.SetPlaylists(LevelData.ExplorationPlaylist, LevelData.CombatPlaylist, null, null);
        // The Home button toggles pause until OnDestroy or UnSuscribeHomeButton removes it.
        InputEvents.SuscribeButtonInput(true, Buttons.B_Home, true, OnHomeButtonPressed);
        ToysAnalytics.SendEnterLevelEvent(Singleton<MissionManager>.Instance.GetMissionIdentifier());
        Singleton<GameController>.Instance.blackFader.DisableLoadText();
        ChangeGameStateTo(GameState.GS_Gameplay_Exploration);
        // Every PlayerStartComponent found in the loaded scenes spawns. Enemies are registered
        // with CurrentEnemyManager so that ToggleEnemies can reach them later.
        PlayerStartComponent[] playerStarts = FindObjectsOfType(typeof(PlayerStartComponent)) as PlayerStartComponent[];
        foreach (PlayerStartComponent playerStart in playerStarts)
        {
            playerStart.SpawnBatman();
        }
        EnemySpawnComponent[] enemySpawns = FindObjectsOfType(typeof(EnemySpawnComponent)) as EnemySpawnComponent[];
        foreach (EnemySpawnComponent enemySpawn in enemySpawns)
        {
            if (enemySpawn.EnemySpawnPrefab != null)
            {
                CurrentEnemyManager.AddEnemy(enemySpawn.SpawnAI());
            }
            else
            {
                Debug.LogWarning("The enemy spawn component enemy prefab was sent to null " + enemySpawn.name);
            }
        }
        // Pause, camera and cinematic calls use BMController, so they need this step to have run
        // first.
        BMController = Singleton<BatmanController>.Instance;
    }

    private void LoadLevelData(string MissionIdentifier)
    {
        if (Singleton<GameManager>.DoesExist())
        {
            // With no GameManager, or with an unknown identifier, LevelData is left unchanged.
            if (Singleton<GameManager>.Instance.MissionExists(MissionIdentifier))
            {
                LevelData = Singleton<GameManager>.Instance.GetMissionData(MissionIdentifier);
            }
            else
            {
                Debug.LogWarning("Mission Identifier: " + MissionIdentifier + " does not exist.\nPlease set it to a proper value in the MissionManager");
            }
        }
    }

    public void AddEnemySpawn(EnemySpawnComponent SpawnComp)
    {
        if (SpawnComp.EnemySpawnPrefab != null)
        {
            CurrentEnemyManager.AddEnemy(SpawnComp.SpawnAI());
        }
    }

    public void OnHomeButtonPressed()
    {
        ToggleGamePaused();
    }

    /// <summary>
    /// Time and the paused buses are restored before teardown so the level is not left frozen
    /// during the fade and load that follow.
    /// </summary>
    public void EndCurrentLevel()
    {
        if (IsGamePaused())
        {
            UnPauseAllAudioBuses();
            ResumeExecution();
        }
        // Any combat still running is ended before the level is torn down.
        if (Singleton<CombatManager>.DoesExist() && Singleton<CombatManager>.Instance.IsCombatInProgess())
        {
            Singleton<CombatManager>.Instance.EndCombat();
        }
        // Keeps the scene name up to the first '_'. Example: "Gotham_Base" is stored as "Gotham".
        GCRef.SetLastLevelString(GetCurrentSceneName());
        Singleton<MissionManager>.Instance.CancelMission();
        InputEvents.SetInputEventSuppression(true, false);
        Singleton<VOManager>.Instance.StopVO();
        InputEvents.ToggleControlSchemes(false);
    }

    public void RestartLevel()
    {
        StartCoroutine(TranstionLevelCoroutine(CurrentLevelBaseName));
    }

    public void LoadMainMenu()
    {
        StartCoroutine(TranstionLevelCoroutine("MainMenu"));
    }

    public void FinishedLevel()
    {
        Singleton<GameController>.Instance.SetLastLevelString(SceneManager.GetActiveScene().name.Split('_')[0]);
        string levelBaseName = Singleton<BatmanStateManager>.Instance.GetLevelBaseName();
        // The unlock check runs before LevelFinished, so it reflects the state before this
        // completion is recorded.
        BatmanAnalytics.SendMissionCompleteEvent(levelBaseName, !Singleton<PeristantManager>.Instance.CheckIfItemIsUnlocked(levelBaseName));
        Singleton<PeristantManager>.Instance.LevelFinished(levelBaseName);
        // The game-complete event is sent only when the game goes from not completed to completed.
        if (!Singleton<PeristantManager>.Instance.HasGameBeenCompleted() && Singleton<PeristantManager>.Instance.CheckIfGameCompleted())
        {
            ToysAnalytics.SendGameCompleteEvent();
        }
        StartCoroutine(TranstionLevelCoroutine("MainMenu"));
    }

    public IEnumerator TranstionLevelCoroutine(string LevelName)
    {
        EndCurrentLevel();
        // EndCurrentLevel has already restored timeScale, so the 0.4 s fade is not frozen.
        yield return GCRef.blackFader.FadeToBlack(true, 0.4f);
        GCRef.blackFader.EnableLoadText(Color.white);
        // Waits one frame so the load text can render before the scene load starts.
        yield return 0;
        // Single mode replaces every loaded scene, including this manager's.
        SceneManager.LoadScene(LevelName, LoadSceneMode.Single);
    }

    public string GetCurrentSceneName()
    {
        return SceneManager.GetActiveScene().name.Split('_')[0];
    }

    public void OnDestroy()
    {
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_Home, true, OnHomeButtonPressed);
        Singleton<ToyBLE>.Instance.OnControllerDisconnected -= ShowDisconnectMenu;
        Singleton<ToyBLE>.Instance.OnControllerBatteryIsDying -= ShowBatteryMenu;
        Singleton<ToyBLE>.Instance.OnMagnetometerSaturated -= ShowRecalibrationMenu;
        Singleton<ToyBLE>.Instance.OnControllerCanBeCalibrated -= GoToPreviousMenu;
    }

    public void SetInCinematicMode(bool bInCinematic)
    {
        BMController.SetInCinematicMode(bInCinematic);
        CurrentEnemyManager.ToggleEnemies(bInCinematic);
    }

    public void GameOver()
    {
        StartCoroutine(GameOverCoroutine());
    }

    public void UnSuscribeHomeButton()
    {
        InputEvents.UnSuscribeButtonInput(true, Buttons.B_Home, true, OnHomeButtonPressed);
    }

    public IEnumerator GameOverCoroutine()
    {
        // Game over is not a paused state, so time keeps running and the WaitForSeconds calls
        // below finish.
        ChangeGameStateTo(GameState.GS_GameOver);
        // An endless mission shows the leaderboard for LeaderboardTimer seconds and then counts as
        // finished, which returns to the main menu. Any other mission reports a failure and shows
        // the death menu after GameOverTimer.
        if (Singleton<MissionManager>.Instance.IsEndlessMission())
        {
            BMController.SwitchCamera(GCRef.GetMenuCamera(), false, true, false, null, null);
            GCRef.ShowMenu(MenuType.Leaderboard);
            yield return new WaitForSeconds(LeaderboardTimer);
            FinishedLevel();
            GCRef.HideAllMenus(true);
        }
        else
        {
            BatmanAnalytics.SendMissionFailureEvent(Singleton<MissionManager>.Instance.GetMissionIdentifier());
            yield return new WaitForSeconds(GameOverTimer);
            BMController.SwitchCamera(GCRef.GetMenuCamera(), false, true, false, null, null);
            GCRef.ShowMenu(MenuType.Death);
        }
    }

    public void MissionComplete()
    {
        CurrentEnemyManager.ToggleEnemies(false);
        ChangeGameStateTo(GameState.GS_Mission_Complete);
        Singleton<BatmanController>.Instance.SwitchCamera(Singleton<GameController>.Instance.GetMenuCamera(), false, true, false, null, null);
        Singleton<BatmanController>.Instance.BatmanAttackComp.gameObject.SetActive(false);
        // All input events are cleared, the Home pause toggle included.
        InputEvents.ClearInputEvents();
    }
}
