using UnityEngine;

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
        GameObject endlessStart = MainMenuScene.StartButton("StartEndless", storyStart.transform.parent.gameObject, storyStart.transform.localPosition, mainMenu, EndlessScene.Name);
        GameObject tutorialStart = MainMenuScene.StartButton("StartTutorial", storyStart.transform.parent.gameObject, storyStart.transform.localPosition, mainMenu, TutorialScene.Name);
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
        SelectableUIObject selectable = MainMenuScene.MissionItem(mission, menu, localPosition, display, start, true).GetComponent<SelectableUIObject>();
        foreach (GameObject other in starts)
        {
            Editor.On(selectable, "OnSecondaryInputPressedEvent", () => other.SetActive(other == start));
        }
    }
}
