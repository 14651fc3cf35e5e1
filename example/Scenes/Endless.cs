using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Endless_Base", endless mode: the level's managers with an EndlessCombatManager as the combat
/// manager, its wave dialog and its three thugs with their stats, Batman's start at the origin and,
/// north of it, the arena: a combat volume (z 1..11) with Batman's spot (0, 0, 6) facing north and,
/// inside it, the endless combat volume (z 4..6) that starts the waves. Also the leaderboards: the
/// in-game Leaderboard menu shown when Batman dies, and the main menu panel's board.
/// </summary>
public static class EndlessScene
{
    public const string Name = "Endless_Base";
    const int Places = 6;

    public static void Build()
    {
        Host.WatchSpawns(typeof(BatmanController));
        Host.WatchSpawns(typeof(Enemy));
        CombatWatch.Start();
        MultiSceneLoader loader = Editor.Object("MultiSceneLoader").AddComponent<MultiSceneLoader>();
        loader.SceneList = Editor.Asset<BriveLor.BuildSceneList>("Endless_Scenes");
        loader.SceneList.SceneNames = new List<string> { MissionScene.Art };

        BatmanStateManager state = Editor.Object("BatmanStateManager").AddComponent<BatmanStateManager>();
        state.EnemyManagerPrefab = Engine.CreatePrefab("EnemyManager").AddComponent<EnemyManager>();
        state.CombatManagerPrefab = CombatManager();
        Level(Missions.Endless, EMissionType.EMT_ENDLESS);

        GameObject arena = Editor.Object("Arena", (Transform)null, new Vector3(0f, 1f, 6f));
        Editor.Box(arena, new Vector3(10f, 2f, 10f)).isTrigger = true;
        CombatVolume combat = arena.AddComponent<CombatVolume>();
        combat.VolumeData.BatmanTransform = Editor.Object("BatmanSpot", arena, new Vector3(0f, -1f, 0f)).transform;
        combat.CombatDistance = 2f;
        combat.CombatAngle = 45f;
        // Inside the arena, so Batman has entered the combat volume, and the fight has its spots, first.
        GameObject waves = Editor.Object("EndlessCombatVolume", (Transform)null, new Vector3(0f, 1f, 5f));
        Editor.Box(waves, new Vector3(4f, 2f, 2f)).isTrigger = true;
        waves.AddComponent<EndlessCombatVolume>();
    }

    /// <summary>
    /// What a level needs around its fights: the mission (no objectives), the grapple manager,
    /// Batman's start at the origin facing north (his idle reminder is his UserFeedback) and the
    /// camera he starts under. The level stands on the docks' ground (the mission's art scene).
    /// </summary>
    public static BatmanController Level(string mission, EMissionType type)
    {
        MissionManager manager = Editor.Object("MissionManager").AddComponent<MissionManager>();
        Editor.Set(manager, "MissionIdentifier", mission);
        Editor.Set(manager, "CurrentMission", new Mission { NameKey = mission + "_Title", EMT_Type = type, Parameters = new MissionParameter[0] });
        Editor.Object("GrapplePointStateManager").AddComponent<GrapplePointStateManager>();

        BatmanController batman = BatmanPrefab.Build();
        batman.UserFeedback = batman.GetComponent<UserFeedbackEventSystem>();
        Editor.Object("PlayerStart").AddComponent<PlayerStartComponent>().BatmanPrefab = batman;
        GameObject startCamera = Editor.Object("StartCamera", (Transform)null, new Vector3(0f, 3f, -6f));
        GameObject cameraVolume = Editor.Object("StartCameraVolume", (Transform)null, new Vector3(0f, 3f, 5f));
        Editor.Box(cameraVolume, new Vector3(30f, 6f, 30f)).isTrigger = true;
        cameraVolume.AddComponent<CameraVolume>().Camera = startCamera;
        return batman;
    }

    /// <summary>
    /// Waves of 1-3 thugs after a 3 s countdown, 3 s apart. Each wave the thugs' health and attack
    /// grow by a half; every second wave they take one QTE more (up to 3) and every third they rage
    /// one hit sooner (down to 3). A light, medium and heavy thug's kill is worth 400, 600 and 800.
    /// </summary>
    static EndlessCombatManager CombatManager()
    {
        EndlessCombatManager manager = Engine.CreatePrefab("EndlessCombatManager").AddComponent<EndlessCombatManager>();
        manager.WaveDialogObject = WaveDialog();
        manager.WaveStartEndTime = 3f;
        manager.MaxQTE = 3;
        manager.NumberRoundsPerQTEIncrease = 2;
        manager.MinRageCount = 3;
        manager.NumberRoundsPerRageDecrease = 3;
        manager.HPPerWaveIncrease = 0.5f;
        manager.AttackPwerPerWaveIncrease = 0.5f;
        manager.BasePrefabs = new List<EndlessEnemiesStats>
        {
            Thug("LightThug", 30, 4, 6, 400),
            Thug("MediumThug", 40, 6, 6, 600),
            Thug("HeavyThug", 50, 8, 5, 800),
        };
        return manager;
    }

    static EndlessEnemiesStats Thug(string name, int health, int attack, int rage, int points)
    {
        Enemy thug = ThugPrefab.Build();
        thug.name = name;
        return new EndlessEnemiesStats { EnemyPrefab = thug, HP = health, Attack = attack, RageCount = rage, QTEMin = 1, QTEMax = 1, PointsEarnedPerKill = points };
    }

    static GameObject WaveDialog()
    {
        GameObject dialog = Engine.CreatePrefab("WaveDialog");
        EndlessUI ui = dialog.AddComponent<EndlessUI>();
        ui.WaveNumberText = Editor.Object("WaveNumber", dialog).AddComponent<Text>();
        ui.WaveCountdownText = Editor.Object("WaveCountdown", dialog).AddComponent<Text>();
        ui.WaveStartText = Editor.Text("WaveStart", dialog.transform, "Wave start!");
        ui.WaveEndText = Editor.Text("WaveEnd", dialog.transform, "Wave cleared!");
        ui.HideText();
        return dialog;
    }

    /// <summary>The in-game board: six places, top to bottom, the run's score and its place marker beside them.</summary>
    public static InGameMenu LeaderboardMenu(InGameMenu menu)
    {
        IngameLeaderboard board = menu.gameObject.AddComponent<IngameLeaderboard>();
        Board(board);
        board.PlayerScore = Editor.Object("PlayerScore", menu.gameObject, new Vector3(0.8f, 0f, 0f)).AddComponent<Text>();
        board.YourScoreIndicator = Editor.Object("YourScoreIndicator", menu.gameObject, new Vector3(-0.6f, 0f, 0f));
        board.YourScoreIndicator.SetActive(false);
        Host.Watch(board.YourScoreIndicator, "menu");
        Watch.Start(board);
        return menu;
    }

    /// <summary>A board's six places, top to bottom.</summary>
    public static void Board(Leaderboard board)
    {
        board.LeaderboardEntries = new Text[Places];
        for (int i = 0; i < Places; i++)
        {
            board.LeaderboardEntries[i] = Editor.Object("Place" + (i + 1), board.gameObject, new Vector3(0f, 0.5f - 0.2f * i, 0f)).AddComponent<Text>();
        }
    }

    /// <summary>Prints the wave dialog's start and end messages shown or hidden, and the place the score's marker stands at.</summary>
    static class Watch
    {
        static readonly Dictionary<int, bool> shown = new Dictionary<int, bool>();
        static readonly List<EndlessUI> dialogs = new List<EndlessUI>();
        static IngameLeaderboard leaderboard;
        static float marker;

        public static void Start(IngameLeaderboard board)
        {
            leaderboard = board;
            marker = float.NaN;
            Engine.FrameEnded -= Print;
            Engine.FrameEnded += Print;
        }

        static void Print()
        {
            // Found while shown, watched while hidden too.
            foreach (EndlessUI found in Object.FindObjectsOfType<EndlessUI>())
            {
                if (!dialogs.Contains(found))
                {
                    dialogs.Add(found);
                }
            }
            dialogs.RemoveAll(ui => ui == null);
            foreach (EndlessUI ui in dialogs)
            {
                Message(ui.WaveStartText.gameObject);
                Message(ui.WaveEndText.gameObject);
            }
            if (leaderboard == null)
            {
                return;
            }
            GameObject indicator = leaderboard.YourScoreIndicator;
            if (!indicator.activeInHierarchy)
            {
                marker = float.NaN;
                return;
            }
            if (indicator.transform.position.y == marker)
            {
                return;
            }
            marker = indicator.transform.position.y;
            foreach (Text place in leaderboard.LeaderboardEntries)
            {
                if (Mathf.Approximately(place.transform.position.y, marker))
                {
                    Engine.Print("menu", indicator.name + " at " + place.name);
                }
            }
        }

        static void Message(GameObject text)
        {
            bool before;
            shown.TryGetValue(text.GetInstanceID(), out before);
            if (text.activeInHierarchy != before)
            {
                shown[text.GetInstanceID()] = !before;
                Engine.Print("wave", text.name + (before ? " hidden" : " shown"));
            }
        }
    }
}
