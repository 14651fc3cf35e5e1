using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "MainMenu", the first scene: CoreLoader (which adds Core), the MultiSceneLoader that fades the
/// menu in, and the menu the player chooses from by looking and pressing: the main screen (continue
/// or a new game, credits), the Docks area's missions, and the chosen mission's panel, whose start
/// button is held while looked at.
/// </summary>
public static class MainMenuScene
{
    public const string Name = "MainMenu";
    public const string Area = "Docks";

    public static void Build()
    {
        Editor.Object("CoreLoader").AddComponent<CoreLoader>();
        MultiSceneLoader loader = Editor.Object("MultiSceneLoader").AddComponent<MultiSceneLoader>();
        loader.SceneList = Editor.Asset<BriveLor.BuildSceneList>("MainMenuScenes");
        Editor.Object("MenuNavigation").AddComponent<MenuNavigation>().minLookAtDot = 0.98f;

        // The camera rig follows this camera whenever the menu loads.
        GameObject camera = Editor.Object("MainMenuCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        camera.AddComponent<GameObjectFollowerIntializer>();
        MainMenu mainMenu = Editor.Object("MainMenu").AddComponent<MainMenu>();
        Editor.Set(mainMenu, "MainMenuCamera", camera);

        GameObject screen = Editor.Object("MainMenuScreen", (Transform)null, new Vector3(0f, 1.6f, 3f));
        Host.Watch(screen, "menu");
        GameObject area = AreaMenu(Area, screen, mainMenu);
        MainMenuScreen mainScreen = screen.AddComponent<MainMenuScreen>();
        Editor.Set(mainScreen, "MenuShortcuts", new List<MainMenuShortuts> { new MainMenuShortuts { LevelName = Area, MenuToEnable = area } });
        GameObject continueItem = Item("Continue", screen, new Vector3(-1.5f, 0f, 0f), true, true);
        OpenOnChoice(continueItem, screen, area);
        GameObject clean = Item("NewGameClean", screen, Vector3.zero, true, true);
        OpenOnChoice(clean, screen, area);
        GameObject overwrite = Item("NewGameOverwrite", screen, Vector3.zero, true, true);
        Editor.On(overwrite.GetComponent<SelectableUIObject>(), "OnSecondaryInputPressedEvent", SaveManager.OnNewGame);
        OpenOnChoice(overwrite, screen, area);
        Editor.On(Item("Credits", screen, new Vector3(1.5f, 0f, 0f), true, true).GetComponent<SelectableUIObject>(), "OnSecondaryInputPressedEvent", mainMenu.ShowCredits);
        Editor.Set(mainScreen, "ContinueButton", continueItem);
        Editor.Set(mainScreen, "NewGameClean", clean);
        Editor.Set(mainScreen, "NewGameOverwrite", overwrite);
        Editor.Set(mainScreen, "UnlockLevels", Item("UnlockLevels", screen, new Vector3(3f, 0f, 0f), true, true));
        Editor.Set(mainScreen, "EraseSave", Item("EraseSave", screen, new Vector3(3f, 0f, 0f), true, true));
        FirmwareScene.MenuItem(screen, mainMenu);
    }

    /// <summary>
    /// An area's submenu, hidden until chosen: its missions on the left, the chosen mission's panel
    /// on the right; primary goes back to the main screen.
    /// </summary>
    static GameObject AreaMenu(string area, GameObject mainScreen, MainMenu mainMenu)
    {
        GameObject menu = Editor.Object(area + "Menu", (Transform)null, new Vector3(0f, 1.6f, 3f));
        menu.SetActive(false);
        Host.Watch(menu, "menu");
        MenuScreen screen = menu.AddComponent<MenuScreen>();
        Editor.On(screen, "OnPrimaryInputPressedEvent", () => menu.SetActive(false));
        Editor.On(screen, "OnPrimaryInputPressedEvent", () => mainScreen.SetActive(true));

        GameObject panel = Editor.Object("MissionPanel", menu, new Vector3(1f, 0f, 0f));
        panel.SetActive(false);
        Host.Watch(panel, "menu");
        MissionDisplay display = panel.AddComponent<MissionDisplay>();
        display.MissionName = Editor.Text("MissionName", panel.transform);
        display.MissionStory = Editor.Text("MissionStory", panel.transform);
        display.MissionTypeString = Editor.Text("MissionType", panel.transform);
        display.MissionObjectiveString = Editor.Text("MissionObjectives", panel.transform);
        GameObject leaderboard = Editor.Object("Leaderboard", panel);
        leaderboard.SetActive(false);
        display.EndlessLeaderboard = leaderboard.AddComponent<Leaderboard>();

        GameObject start = StartButton("StartMission", panel, new Vector3(1f, 0f, 0f), mainMenu, MissionScene.Name);

        MissionItem(Missions.Story, menu, new Vector3(-2f, 0f, 0f), display, start, true);
        // Locked until the area's first mission is finished; it has no level to start yet.
        GameObject locked = MissionItem(Missions.Locked, menu, new Vector3(-1f, 0f, 0f), display, start, false);
        locked.AddComponent<UILockScript>().LevelFinsihedToUnlock.Add(MissionScene.Name);
        ModeItems.Build(menu, display, start, mainMenu);
        return menu;
    }

    /// <summary>A mission's start button: looked at and held, it loads the mission's level.</summary>
    internal static GameObject StartButton(string name, GameObject parent, Vector3 localPosition, MainMenu mainMenu, string level)
    {
        GameObject start = Editor.Object(name, parent, localPosition);
        start.SetActive(false);
        Host.Watch(start, "menu");
        start.AddComponent<Outline>();
        GameObject fill = Editor.Object("Fill", start);
        fill.AddComponent<RectTransform>().sizeDelta = new Vector2(1f, 0.5f);
        LookEventPanel hold = start.AddComponent<LookEventPanel>();
        Editor.Set(hold, "FillImage", fill.AddComponent<Image>());
        Editor.On(hold, "OnFinishedLookEvent", () => mainMenu.LoadScene(level));
        return start;
    }

    /// <summary>Choosing a mission shows its panel with its data, and its start button if it has a level.</summary>
    internal static GameObject MissionItem(string mission, GameObject menu, Vector3 localPosition, MissionDisplay display, GameObject start, bool startable)
    {
        GameObject item = Item(mission, menu, localPosition);
        SelectableUIObject selectable = item.GetComponent<SelectableUIObject>();
        GameObject panel = display.gameObject;
        Editor.On(selectable, "OnSecondaryInputPressedEvent", () => panel.SetActive(true));
        Editor.On(selectable, "OnSecondaryInputPressedEvent", () => display.DisplayNewMissionData(Missions.Get(mission)));
        Editor.On(selectable, "OnSecondaryInputPressedEvent", () => start.SetActive(startable));
        return item;
    }

    static void OpenOnChoice(GameObject item, GameObject screen, GameObject menu)
    {
        SelectableUIObject selectable = item.GetComponent<SelectableUIObject>();
        Editor.On(selectable, "OnSecondaryInputPressedEvent", () => screen.SetActive(false));
        Editor.On(selectable, "OnSecondaryInputPressedEvent", () => menu.SetActive(true));
    }

    /// <summary>
    /// A menu item: looked at (its collider), highlighted, chosen with secondary. Items of the
    /// in-game menus take the menu control scheme (gameplay false).
    /// </summary>
    internal static GameObject Item(string name, GameObject parent, Vector3 localPosition, bool gameplay = true, bool watch = false)
    {
        GameObject item = Editor.Object(name, parent, localPosition);
        Editor.Box(item, new Vector3(0.8f, 0.4f, 0.1f));
        GameObject highlight = Editor.Object(name + " highlight", item);
        highlight.SetActive(false);
        Host.Watch(highlight, "look");
        SelectableUIObject selectable = item.AddComponent<SelectableUIObject>();
        selectable.HighLightGameObjectSuccess = highlight;
        selectable.GameplayObject = gameplay;
        if (watch)
        {
            Host.Watch(item, "menu");
        }
        return item;
    }
}
