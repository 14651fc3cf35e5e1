using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// "MainMenu", the first scene: CoreLoader (which adds Core), the MultiSceneLoader that fades the
/// menu in, and the menu the player chooses from by looking and pressing.
/// </summary>
public static class MainMenuScene
{
    public const string Name = "MainMenu";

    public static void Build()
    {
        Editor.Object("CoreLoader").AddComponent<CoreLoader>();
        MultiSceneLoader loader = Editor.Object("MultiSceneLoader").AddComponent<MultiSceneLoader>();
        loader.SceneList = Editor.Asset<BriveLor.BuildSceneList>("MainMenuScenes");
        Editor.Object("MenuNavigation").AddComponent<MenuNavigation>().minLookAtDot = 0.98f;

        GameObject camera = Editor.Object("MainMenuCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        GameObject menu = Editor.Object("MainMenu");
        Editor.Set(menu.AddComponent<MainMenu>(), "MainMenuCamera", camera);

        GameObject screen = Editor.Object("MainMenuScreen", (Transform)null, new Vector3(0f, 1.6f, 3f));
        Host.Watch(screen, "menu");
        MainMenuScreen mainScreen = screen.AddComponent<MainMenuScreen>();
        Editor.Set(mainScreen, "MenuShortcuts", new List<MainMenuShortuts>());
        Editor.Set(mainScreen, "ContinueButton", Item("Continue", screen, -1.5f));
        Editor.Set(mainScreen, "NewGameClean", Item("NewGameClean", screen, 0f));
        Editor.Set(mainScreen, "NewGameOverwrite", Item("NewGameOverwrite", screen, 0f));
        Editor.Set(mainScreen, "UnlockLevels", Item("UnlockLevels", screen, 3f));
        Editor.Set(mainScreen, "EraseSave", Item("EraseSave", screen, 3f));
        FirmwareScene.MenuItem(screen, menu.GetComponent<MainMenu>());
    }

    /// <summary>A menu item: looked at (its collider), highlighted, chosen with secondary.</summary>
    static GameObject Item(string name, GameObject screen, float x)
    {
        GameObject item = Editor.Object(name, screen, new Vector3(x, 0f, 0f));
        Editor.Box(item, new Vector3(1f, 0.5f, 0.1f));
        GameObject highlight = Editor.Object("Highlight", item);
        highlight.SetActive(false);
        item.AddComponent<SelectableUIObject>().HighLightGameObjectSuccess = highlight;
        Host.Watch(item, "menu");
        return item;
    }
}
