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
        core.AddComponent<Cheats>();
        Editor.Object("ToyBLE", core).AddComponent<ToyBLE>();
        Editor.Object("InputEvents", core).AddComponent<InputEvents>();
        Editor.Object("AudioManager", core).AddComponent<AudioManager>();
        Editor.Object("VOManager", core).AddComponent<VOManager>();
        MasterAudio masterAudio = Editor.Object("MasterAudio", core).AddComponent<MasterAudio>();
        Editor.Object("PlaylistController", core).AddComponent<PlaylistController>();
        foreach (string playlist in Playlists)
        {
            masterAudio.AddPlaylist(playlist);
        }

        GameObject testCamera = Editor.Object("CoreTestCamera");
        testCamera.AddComponent<Camera>();
        testCamera.AddComponent<AudioListener>();
        coreManager.CoreTestElements = new[] { testCamera };

        Editor.Object("PeristantManager").AddComponent<PeristantManager>().ProgressionUnlockTable = UnlockTable();
        Editor.Object("SaveManager").AddComponent<SaveManager>();
        Editor.Set(Editor.Object("GameManager").AddComponent<GameManager>(), "MissionData", Missions.Data());

        BuildGameController(coreManager);
    }

    static void BuildGameController(CoreManager coreManager)
    {
        GameObject root = Editor.Object("GameController", coreManager.gameObject);
        GameController gc = root.AddComponent<GameController>();

        GameObject rig = Editor.Object("GameCamera", root);
        rig.AddComponent<FollowDummy>();
        ALPSController alps = rig.AddComponent<ALPSController>();
        GameObject head = Editor.Object("Head", rig, new Vector3(0f, 1.6f, 0f));
        alps.head = head.transform;
        coreManager.masterAudioListener = head.AddComponent<AudioListener>();
        Camera left = Editor.Object("LeftEye", head, new Vector3(-0.03f, 0f, 0f)).AddComponent<Camera>();
        Camera right = Editor.Object("RightEye", head, new Vector3(0.03f, 0f, 0f)).AddComponent<Camera>();
        Camera editor = Editor.Object("EditorCamera", head).AddComponent<Camera>();
        GameObject saber = Editor.Object("ControlSaber", rig, new Vector3(0.3f, 1.2f, 0.5f));
        Editor.Set(saber.AddComponent<ControlSaber>(), "MinAngle", 10f).TimeUntilNextWaggleCanBeDetected = 0.3f;

        gc.gameCameraTransform = rig.transform;
        gc.alpsHead = head.transform;
        gc.alpsEyeCameras = new[] { left, right };
        gc.editorRiftCamera = editor;
        gc.visualHeadingNode = Editor.Object("VisualHeading", head, Vector3.forward).transform;
        gc.controllerNode = saber.transform;
        gc.controllerHeadingNode = Editor.Object("ControllerHeading", saber, Vector3.up).transform;
        gc.followPoint = Editor.Object("FollowPoint", rig, new Vector3(0f, 1.2f, 0.5f)).transform;
        gc.debugWeaponHandle = new Renderer[] { saber.AddComponent<MeshRenderer>() };
        gc.blackFader = BlackFader(head);
        Editor.Set(gc, "AlpsController", alps);
        Editor.Set(gc, "CameraGameObject", Editor.Object("MenuCamera", root, new Vector3(0f, 100f, 0f)));

        // The menus stay hidden under the persistent root until the game shows one.
        GameObject menus = Editor.Object("Menus", root, new Vector3(0f, 101.6f, 2f));
        Editor.Set(gc, "PauseMenu", Menu<PauseMenu>("PauseMenu", menus));
        Editor.Set(gc, "DeathScreen", Menu<GameOverMenu>("DeathMenu", menus));
        Editor.Set(gc, "LeaderboardMenu", Menu<InGameMenu>("LeaderboardMenu", menus));
        Editor.Set(gc, "DisconnectMenu", Menu<InGameMenu>("DisconnectMenu", menus));
        Editor.Set(gc, "RecalibrateMenu", Menu<InGameMenu>("RecalibrateMenu", menus));
        Editor.Set(gc, "BatteryMenu", Menu<InGameMenu>("BatteryMenu", menus));
        Editor.Set(gc, "CreditsMenu", Menu<InGameMenu>("CreditsMenu", menus));
    }

    static T Menu<T>(string name, GameObject parent) where T : InGameMenu
    {
        GameObject menu = Editor.Object(name, parent);
        menu.SetActive(false);
        Host.Watch(menu, "menu");
        return menu.AddComponent<T>();
    }

    static BlackFader BlackFader(GameObject head)
    {
        GameObject overlay = Editor.Object("BlackFader", head);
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
                table.UnlockTable.Add(new UnlockTableEntry { LevelName = area + "_Mission_" + mission + "_Base", LevelUpgrade = upgrades[mission - 1], UpgradeAmount = 10 });
            }
        }
        return table;
    }
}
