/*
 * Build makes the persistent scene. It puts the manager components under a CoreManager object,
 * declares the audio playlists and sound groups, and adds a test camera plus the progression, save
 * and game managers. Last, BuildGameController hangs the camera rig, eyes, saber, black fader and
 * every in-game menu under that CoreManager. Private fields are filled by name through Editor.Set,
 * and menu buttons are wired through Editor.On. The menus, the battery display, the credits scroll
 * and the fade material are registered with Host so that their changes are printed.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// "_Scenes/Core": the managers that live for the whole game, the camera rig with the VR eyes, the
/// controller's saber, the black fader and the in-game menus.
/// </summary>
public static class Core
{
    public const string Name = "_Scenes/Core";

    /// <summary>Playlists the game names; MasterAudio needs each declared.</summary>
    static readonly string[] Playlists = { "Exploration_Music", "Combat_Music", "Menu_Music", "Death_Music" };

    public static void Build()
    {
        GameObject core = Editor.Object("CoreManager");
        CoreManager coreManager = core.AddComponent<CoreManager>();
        // Cheats sits on the CoreManager object itself; the other managers are children.
        core.AddComponent<Cheats>();
        Editor.Object("ToyBLE", core).AddComponent<ToyBLE>();
        Editor.Object("InputEvents", core).AddComponent<InputEvents>();
        Editor.Object("AudioManager", core).AddComponent<AudioManager>();
        Editor.Object("VOManager", core).AddComponent<VOManager>();
        MasterAudio masterAudio = Editor.Object("MasterAudio", core).AddComponent<MasterAudio>();
        Editor.Object("PlaylistController", core).AddComponent<PlaylistController>();
        // Every playlist is declared before MissionAudio adds its sound groups.
        foreach (string playlist in Playlists)
        {
            masterAudio.AddPlaylist(playlist);
        }
        MissionAudio.SoundGroups(masterAudio);

        GameObject testCamera = Editor.Object("CoreTestCamera");
        testCamera.AddComponent<Camera>();
        testCamera.AddComponent<AudioListener>();
        // The test camera has its own AudioListener and is handed to CoreManager as its only test
        // element.
        coreManager.CoreTestElements = new[] { testCamera };

        // The table built by UnlockTable gives each story level its upgrade.
        Editor.Object("PeristantManager").AddComponent<PeristantManager>().ProgressionUnlockTable = UnlockTable();
        Editor.Object("SaveManager").AddComponent<SaveManager>();
        Editor.Set(Editor.Object("GameManager").AddComponent<GameManager>(), "MissionData", Missions.Data());

        // Built last, under the CoreManager object made above.
        BuildGameController(coreManager);
    }

    static void BuildGameController(CoreManager coreManager)
    {
        // Under the persistent CoreManager, so the camera rig and the menus outlive level loads.
        GameObject root = Editor.Object("GameController", coreManager.gameObject);
        GameController gc = root.AddComponent<GameController>();

        GameObject rig = Editor.Object("GameCamera", root);
        rig.AddComponent<FollowDummy>();
        ALPSController alps = rig.AddComponent<ALPSController>();
        // The head sits 1.6 above the rig, and the eyes are 0.03 to either side, 0.06 apart.
        GameObject head = Editor.Object("Head", rig, new Vector3(0f, 1.6f, 0f));
        alps.head = head.transform;
        // The head's listener is handed to CoreManager as the master listener.
        coreManager.masterAudioListener = head.AddComponent<AudioListener>();
        Camera left = Editor.Object("LeftEye", head, new Vector3(-0.03f, 0f, 0f)).AddComponent<Camera>();
        // Only the left eye is tagged MainCamera, so Unity's Camera.main finds it.
        left.tag = "MainCamera";
        Camera right = Editor.Object("RightEye", head, new Vector3(0.03f, 0f, 0f)).AddComponent<Camera>();
        Camera editor = Editor.Object("EditorCamera", head).AddComponent<Camera>();
        GameObject saber = Editor.Object("ControlSaber", rig, new Vector3(0.3f, 1.2f, 0.5f));
        // Editor.Set returns the ControlSaber, so the chained assignment sets the waggle delay on
        // the same component after MinAngle is set to 10.
        Editor.Set(saber.AddComponent<ControlSaber>(), "MinAngle", 10f).TimeUntilNextWaggleCanBeDetected = 0.3f;

        gc.gameCameraTransform = rig.transform;
        gc.alpsHead = head.transform;
        gc.alpsEyeCameras = new[] { left, right };
        gc.editorRiftCamera = editor;
        // Heading nodes are one unit ahead of the head and one unit above the saber.
        gc.visualHeadingNode = Editor.Object("VisualHeading", head, Vector3.forward).transform;
        gc.controllerNode = saber.transform;
        gc.controllerHeadingNode = Editor.Object("ControllerHeading", saber, Vector3.up).transform;
        // The follow point has the saber's height and depth but sits on the rig's centre line, 0.3
        // to the saber's left.
        gc.followPoint = Editor.Object("FollowPoint", rig, new Vector3(0f, 1.2f, 0.5f)).transform;
        gc.debugWeaponHandle = new Renderer[] { saber.AddComponent<MeshRenderer>() };
        gc.blackFader = BlackFader(head);
        gc.cameraSystem = GameController.CameraSystem.AlpsMobile;
        // The debug text gets the same camera system as the GameController.
        Editor.Text("DebugText", head.transform).gameObject.AddComponent<DebugOutput>().cameraSystem = GameController.CameraSystem.AlpsMobile;
        Editor.Text("LogText", head.transform).gameObject.AddComponent<MobileLogger>();
        Editor.Set(gc, "AlpsController", alps);
        // The menu camera is 100 above the rig; the menus below sit at 101.6, its height plus the
        // eye height of 1.6, and 2 in front.
        Editor.Set(gc, "CameraGameObject", Editor.Object("MenuCamera", root, new Vector3(0f, 100f, 0f)));

        // The menus stay hidden under the persistent root until the game shows one.
        GameObject menus = Editor.Object("Menus", root, new Vector3(0f, 101.6f, 2f));
        Editor.Set(gc, "PauseMenu", PauseMenu(menus));
        Editor.Set(gc, "DeathScreen", DeathMenu(menus));
        // The leaderboard's content is added by EndlessScene to a menu made here.
        Editor.Set(gc, "LeaderboardMenu", EndlessScene.LeaderboardMenu(Menu<InGameMenu>("LeaderboardMenu", menus)));
        Editor.Set(gc, "DisconnectMenu", Menu<InGameMenu>("DisconnectMenu", menus));
        Editor.Set(gc, "RecalibrateMenu", Menu<InGameMenu>("RecalibrateMenu", menus));
        // BatteryDisplay adds its sprite object and returns the same menu.
        Editor.Set(gc, "BatteryMenu", BatteryDisplay(Menu<InGameMenu>("BatteryMenu", menus)));
        Editor.Set(gc, "CreditsMenu", CreditsMenu(menus));
    }

    /// <summary>Home or Resume resumes; Restart reloads the level; Abort returns to the main menu.</summary>
    static PauseMenu PauseMenu(GameObject menus)
    {
        PauseMenu pause = Menu<PauseMenu>("PauseMenu", menus);
        // The items sit 0.8 apart along x, each firing its handler on the secondary input event.
        Editor.On(MenuItem("Resume", pause, -0.8f), "OnSecondaryInputPressedEvent", pause.OnMissionResume);
        Editor.On(MenuItem("Restart", pause, 0f), "OnSecondaryInputPressedEvent", pause.OnMissionRestart);
        Editor.On(MenuItem("Abort", pause, 0.8f), "OnSecondaryInputPressedEvent", pause.OnMissionAbort);
        return pause;
    }

    static GameOverMenu DeathMenu(GameObject menus)
    {
        GameOverMenu death = Menu<GameOverMenu>("DeathMenu", menus);
        // Two buttons, 1 apart: Retry and return to the main menu.
        Editor.On(MenuItem("Retry", death, -0.5f), "OnSecondaryInputPressedEvent", death.RetryMission);
        Editor.On(MenuItem("MainMenuButton", death, 0.5f), "OnSecondaryInputPressedEvent", death.ReturnToMainMenu);
        return death;
    }

    /// <summary>An in-game menu's item, on the menu control scheme.</summary>
    static SelectableUIObject MenuItem(string name, InGameMenu menu, float x)
    {
        return MainMenuScene.Item(name, menu.gameObject, new Vector3(x, 0f, 0f), false).GetComponent<SelectableUIObject>();
    }

    /// <summary>
    /// The credits roll: CreditsDisplay builds the companies, groups and names from the credits
    /// asset when first shown, and scrolls them up over CreditsTimeLength.
    /// </summary>
    static CreditsMenu CreditsMenu(GameObject menus)
    {
        CreditsMenu credits = Menu<CreditsMenu>("CreditsMenu", menus);
        GameObject roll = Editor.Object("CreditsRoll", credits.gameObject);
        RectTransform viewport = roll.AddComponent<RectTransform>();
        viewport.sizeDelta = new Vector2(2f, 3f);
        // Watched with step 1, so the scroll prints each time the roll's local height crosses a
        // whole unit.
        Host.WatchScroll(viewport, "scroll", 1f);
        CreditsDisplay display = roll.AddComponent<CreditsDisplay>();
        display.CreditsData = Credits();
        display.CompanyPrefab = Header("CompanyHeader");
        display.GroupPrefab = Header("GroupHeader");
        // Each name entry is an empty prefab carrying only a Text.
        display.EmployeePrefab = Engine.CreatePrefab("Person");
        display.EmployeePrefab.AddComponent<UnityEngine.UI.Text>();
        display.Viewport = roll;
        // The roll's length in CreditsTimeLength is 12.
        display.CreditsTimeLength = 12f;
        credits.Display = display;
        return credits;
    }

    static CreditHeader Header(string name)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        CreditHeader header = prefab.AddComponent<CreditHeader>();
        header.HeaderName = Editor.Object("Header", prefab).AddComponent<UnityEngine.UI.Text>();
        // The child holder sits 0.2 below the header text.
        header.ChildrenGameObject = Editor.Object("Children", prefab, new Vector3(0f, -0.2f, 0f));
        return header;
    }

    static CreditsScriptableObject Credits()
    {
        // One company with two groups; groups and titles carry text keys, while people carry plain
        // names.
        CreditsScriptableObject credits = Editor.Asset<CreditsScriptableObject>("Credits");
        credits.Credits = new[]
        {
            new CompanyCredits
            {
                CompanyName = "Placeholder Studio",
                Groups = new[]
                {
                    Group("CREDITS_DESIGN", Person("Designer One", "CREDITS_LEAD"), Person("Designer Two", "CREDITS_LEVELS")),
                    Group("CREDITS_ENGINEERING", Person("Engineer One", "CREDITS_LEAD")),
                },
            },
        };
        return credits;
    }

    static GroupCredits Group(string nameKey, params PersonCredit[] people)
    {
        // The params array becomes the group's PersonCredit array as given.
        return new GroupCredits { GroupNameKey = nameKey, PersonCredit = people };
    }

    static PersonCredit Person(string name, string titleKey)
    {
        return new PersonCredit { PersonName = name, PersonTitleKey = titleKey };
    }

    static T Menu<T>(string name, GameObject parent) where T : InGameMenu
    {
        GameObject menu = Editor.Object(name, parent);
        // Deactivated before AddComponent, so Unity holds back the menu's Awake and OnEnable until
        // the game first shows it. The hidden baseline given to Watch makes that first show print
        // "shown".
        menu.SetActive(false);
        Host.Watch(menu, "menu");
        return menu.AddComponent<T>();
    }

    /// <summary>The Battery menu's battery level sprite, shown while the battery is critically low.</summary>
    static InGameMenu BatteryDisplay(InGameMenu menu)
    {
        GameObject display = Editor.Object("BatteryDisplay", menu.gameObject);
        display.AddComponent<SpriteRenderer>();
        BatteryDisplay battery = display.AddComponent<BatteryDisplay>();
        foreach (string sprite in new[] { "FullBatterySprite", "CriticallyLowBatterySprite", "OneThirdFullBatterySprite", "TwoThirdFullBatterySprite" })
        {
            // Each sprite field gets a new Sprite named after the field, so the sprite set is
            // identifiable.
            Editor.Set(battery, sprite, new Sprite { name = sprite });
        }
        // The display is watched too, so its own visibility changes print under "menu".
        Host.Watch(display, "menu");
        return menu;
    }

    static BlackFader BlackFader(GameObject head)
    {
        GameObject overlay = Editor.Object("BlackFader", head);
        // Each eye gets its own material; fade printing reads only the right eye's.
        Material leftEye = new Material(Shader.Find("Distortion"));
        Material rightEye = new Material(Shader.Find("Distortion"));
        BlackFader fader = overlay.AddComponent<BlackFader>();
        Editor.Set(fader, "LeftDistortionMaterial", leftEye);
        Editor.Set(fader, "RightDistortionMaterial", rightEye);
        Editor.Set(fader, "LeftLoadingText", Editor.Text("LoadingText", overlay.transform, "Loading..."));
        Editor.Set(fader, "RightLoadingText", Editor.Text("LoadingText", overlay.transform, "Loading..."));
        Host.WatchFade(rightEye);
        return fader;
    }

    /// <summary>The upgrade each story level grants when first finished.</summary>
    static BatmanUnlockTable UnlockTable()
    {
        BatmanUnlockTable table = Editor.Asset<BatmanUnlockTable>("BatmanUnlockTable");
        table.UnlockTable = new List<UnlockTableEntry>();
        string[] areas = { "Docks", "Museum", "AM" };
        UpgradeType[] upgrades = { UpgradeType.Armor, UpgradeType.Melee_Attack, UpgradeType.Ranged_Attack, UpgradeType.Armor };
        foreach (string area in areas)
        {
            for (int mission = 1; mission <= 4; mission++)
            {
                // Three areas times four missions give 12 entries. Mission n takes upgrades[n -
                // 1], so "Docks_Mission_2_Base" grants Melee_Attack 10, and missions 1 and 4 both
                // grant Armor.
                table.UnlockTable.Add(new UnlockTableEntry { LevelName = area + "_Mission_" + mission + "_Base", LevelUpgrade = upgrades[mission - 1], UpgradeAmount = 10 });
            }
        }
        return table;
    }
}
