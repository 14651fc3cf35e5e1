/*
 * Checks the main menu: starting a new game and a mission by look-and-hold, overwriting a save,
 * and the credits. Several world.Run calls on one TestWorld act as restarts that keep the save, so
 * a later Run sees what an earlier one stored.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void ANewGameOpensTheAreaWhoseMissionShowsItsPanelAndStartsWhenHeld()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 3");
                // An item with no highlight object is never chosen, and pressing does it no harm.
                new GameObject("Unlit").AddComponent<SelectableUIObject>();
                // Without a save only the clean New Game item is highlighted.
                Assert.Contains("[menu] Continue hidden", Debug.Lines);
                Assert.Contains("[menu] NewGameOverwrite hidden", Debug.Lines);
                Assert.Contains("[look] NewGameClean highlight shown", Debug.Lines);

                // New Game chosen, then the look turns to the second mission.
                Play.Input("choose secondary\nlook -18.43 0\nwait 0.5");
                Assert.True(Play.Shown("DocksMenu") && !Play.Shown("MainMenuScreen"));
                // The second mission is locked until the first is finished: it neither highlights nor opens.
                Assert.False(Play.Shown("Docks_Mission_2 highlight"));
                // Choosing the locked mission opens no panel.
                Play.Input("choose secondary");
                Assert.False(Play.Shown("MissionPanel"));

                // Looking at the first mission and choosing it fills its panel with these texts.
                Play.Input("look -33.69 0\nwait 0.5\nchoose secondary");
                Assert.Contains("[ui] MissionName: Radio Silence", Debug.Lines);
                Assert.Contains("[ui] MissionStory: The gang has cut the harbour's radio to move weapons unseen tonight.", Debug.Lines);
                Assert.Contains("[ui] MissionObjectives: Establish both radio uplinks and smash the weapon crate.", Debug.Lines);
                Assert.Contains("[ui] MissionType: Establish comm radio", Debug.Lines);

                // Held for less than MenuNavigation.lookFillTime, or while looking away, it does not start.
                int fades = Debug.Lines.FindAll(l => l == "[fade] to black").Count;
                Play.Input("look 33.69 0\nwait 0.5\npress secondary\nwait 0.5\nrelease secondary\nwait 0.5");
                Play.Input("look 0 0\nwait 0.5\npress secondary\nwait 1.5\nrelease secondary\nwait 2");
                Assert.Equal(fades, Debug.Lines.FindAll(l => l == "[fade] to black").Count);
                // A 1.5 s hold while looking at the start button starts the mission.
                Play.Input("look 33.69 0\nwait 0.5\npress secondary\nwait 1.5\nrelease secondary\nwait 4");
                Assert.Contains("[scene] Docks_Mission_1_Base loaded", Debug.Lines);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void ANewGameOverASaveErasesIt()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 3");
                // This first Run only records the finished level in the save.
                Singleton<PeristantManager>.Instance.LevelFinished("Docks_Mission_1_Base");
            });
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 3");
                // With a save, Continue and the overwriting New Game appear in place of the clean
                // one.
                Assert.True(Play.Shown("Continue") && Play.Shown("NewGameOverwrite") && !Play.Shown("NewGameClean"));

                Play.Input("choose secondary\nlook -18.43 0\nwait 0.5");
                // Choosing New Game cleared the completed levels, so the second mission is locked
                // again.
                Assert.Empty(((BatmanSaveData)Singleton<SaveManager>.Instance.SaveData).CompletedLevels);
                Assert.True(Play.Shown("DocksMenu"));
                Assert.False(Play.Shown("Docks_Mission_2 highlight"));
            });
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 3");
                // The third Run finds no save left at all.
                Assert.True(Play.Shown("NewGameClean") && !Play.Shown("Continue"));
            });
        }
    }

    [Fact]
    public void TheCreditsScrollAndCloseOnPrimaryOrAtTheirEnd()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                // Looking at 26.57 degrees opens the credits, then the look is turned away while
                // they play.
                Play.Input("wait 3\nlook 26.57 0\nwait 0.5\nchoose secondary\nlook 0 0\nwait 5");
                Assert.True(Play.Shown("CreditsMenu"));
                Assert.Contains("[ui] Header: Placeholder Studio", Debug.Lines);
                Assert.Contains("[ui] Header: Design", Debug.Lines);
                Assert.Contains("[ui] Person(Clone): Designer One-Lead", Debug.Lines);
                // After 5 s the roll is logged at 1.0.
                Assert.Contains("[scroll] CreditsRoll at 1.0", Debug.Lines);

                // Primary closes the credits and returns to the main menu.
                Play.Input("choose primary");
                Assert.False(Play.Shown("CreditsMenu"));
                Assert.True(Play.Shown("MainMenuScreen"));

                Play.Input("look 26.57 0\nwait 0.5\nchoose secondary\nlook 0 0\nwait 11");
                Assert.True(Play.Shown("CreditsMenu"));
                // Left alone, the credits are still open after 11 s and close themselves within 2
                // more, with the roll logged at 2.0.
                Host.Input("wait 2");
                Assert.False(Play.Shown("CreditsMenu"));
                Assert.Contains("[scroll] CreditsRoll at 2.0", Debug.Lines);
                Assert.Empty(Engine.Errors);
            });
        }
    }
}
