using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The area submenu's endless and tutorial missions, a row below the story missions (Endless under
/// the first, Tutorial under the second). Each has its own start button where the story mission's
/// is, shown only while it is the chosen mission; the endless mission's panel shows the leaderboard.
/// </summary>
public static class ModeItems
{
    internal static void Build(GameObject menu, MissionDisplay display, GameObject storyStart, MainMenu mainMenu)
    {
        EndlessScene.Board(display.EndlessLeaderboard);
        GameObject endlessStart = Start("StartEndless", storyStart, mainMenu, EndlessScene.Name);
        GameObject tutorialStart = Start("StartTutorial", storyStart, mainMenu, TutorialScene.Name);
        GameObject[] starts = { storyStart, endlessStart, tutorialStart };
        // The story missions' items hide these starts.
        foreach (SelectableUIObject story in menu.GetComponentsInChildren<SelectableUIObject>(true))
        {
            Editor.On(story, "OnSecondaryInputPressedEvent", () => endlessStart.SetActive(false));
            Editor.On(story, "OnSecondaryInputPressedEvent", () => tutorialStart.SetActive(false));
        }
        Item(Missions.Endless, menu, new Vector3(-2f, -0.8f, 0f), display, endlessStart, starts);
        Item(Missions.Tutorial, menu, new Vector3(-1f, -0.8f, 0f), display, tutorialStart, starts);
    }

    static void Item(string mission, GameObject menu, Vector3 localPosition, MissionDisplay display, GameObject start, GameObject[] starts)
    {
        SelectableUIObject selectable = MainMenuScene.Item(mission, menu, localPosition).GetComponent<SelectableUIObject>();
        GameObject panel = display.gameObject;
        Editor.On(selectable, "OnSecondaryInputPressedEvent", () => panel.SetActive(true));
        Editor.On(selectable, "OnSecondaryInputPressedEvent", () => display.DisplayNewMissionData(Missions.Get(mission)));
        foreach (GameObject other in starts)
        {
            Editor.On(selectable, "OnSecondaryInputPressedEvent", () => other.SetActive(other == start));
        }
    }

    /// <summary>Looked at and held, it loads the level.</summary>
    static GameObject Start(string name, GameObject storyStart, MainMenu mainMenu, string level)
    {
        GameObject start = Editor.Object(name, storyStart.transform.parent, storyStart.transform.localPosition);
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
}
