/*
 * Plays the story mission from the menu to its end and checks the pause menu, the death menu, the
 * objective rules and a mission scene built in code. Tests use the shared Play scripts ToLevel,
 * Objectives and Die, and check the log, Time.timeScale and saved progress. A second Run on the
 * same TestWorld acts as a restart and reads the progress back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MissionTests
{
    [Fact]
    public void TheStoryMissionIsPlayedFromTheMenuToItsEndAndStaysFinished()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);

                Assert.Contains("[scene] Docks_Mission_1_Art loaded", Debug.Lines);
                Assert.Contains("[spawn] Batman(Clone) at (0.0, 0.0, 0.0)", Debug.Lines);
                Assert.Contains("[spawn] Thug(Clone) at (-15.0, 0.0, 5.0)", Debug.Lines);
                Play.Input(Play.Objectives);

                // Only lines ending in a colon or " left", joined with "|", so each objective name
                // sits beside its count and one substring check covers both counters at a step.
                string counts = string.Join("|", Debug.Lines.FindAll(l => l.EndsWith(":") || l.EndsWith(" left")));
                Assert.Contains("[ui] MissionTitle: Radio Silence", Debug.Lines);
                // Uplinks drop from 2 to 1 while crates stay at 1, and later crates reach 0.
                Assert.Contains("Uplinks:|[ui] ObjectiveCount: 2 left|[ui] ObjectiveName: Crates:|[ui] ObjectiveCount: 1 left", counts);
                Assert.Contains("Uplinks:|[ui] ObjectiveCount: 1 left|[ui] ObjectiveName: Crates:|[ui] ObjectiveCount: 1 left", counts);
                Assert.Contains("Crates:|[ui] ObjectiveCount: 0 left", counts);
                Assert.Contains("[ui] UpgradeAmount: + 10", Debug.Lines);
                Assert.Contains("[analytics] MissionComplete {MissionName: Docks_Mission_1_Base, FirstTime: True}", Debug.Lines);
                // The last scene loaded must be the main menu.
                Assert.Equal("[scene] MainMenu loaded", Debug.Lines.FindLast(l => l.StartsWith("[scene]")));
                // Back at the Docks' missions, where the next one is unlocked.
                Assert.True(Play.Shown("DocksMenu"));
                // Finishing the first mission unlocks the second.
                Assert.True(GameObject.Find("Docks_Mission_2").GetComponent<UILockScript>().CheckIfItemIsUnlocked());
                Assert.Empty(Engine.Errors);
            });
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 3");
                // In the restarted Run the finished level is still recorded.
                Assert.True(Singleton<PeristantManager>.Instance.CheckIfItemIsUnlocked("Docks_Mission_1_Base"));
                Assert.True(Play.Shown("Continue") && Play.Shown("NewGameOverwrite") && !Play.Shown("NewGameClean"));
            });
        }
    }

    [Fact]
    public void HomePausesAndTheMenuResumesRestartsAndAborts()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Play.Input("choose home\nwait 1");
                // Home freezes time and pauses the SFX bus.
                Assert.Equal(0f, Time.timeScale);
                Assert.True(Play.Shown("PauseMenu"));
                Assert.Contains("[bus] SFX paused", Debug.Lines);

                // Looking at -21.8 and choosing resumes.
                Play.Input("look -21.8 0\nwait 0.5\nchoose secondary\nlook 0 0\nwait 2");
                Assert.Equal(1f, Time.timeScale);
                Assert.False(Play.Shown("PauseMenu"));
                Assert.Contains("[bus] SFX resumed", Debug.Lines);

                // Home twice pauses and resumes straight away.
                Play.Input("choose home\nwait 1\nchoose home\nwait 2");
                Assert.Equal(1f, Time.timeScale);
                Assert.False(Play.Shown("PauseMenu"));

                // Secondary on the pause menu restarts: the base scene loads a second time and
                // time runs again.
                Play.Input("choose home\nwait 1\nchoose secondary\nwait 4");
                Assert.Equal(2, Debug.Lines.FindAll(l => l == "[scene] Docks_Mission_1_Base loaded").Count);
                Assert.Equal(1f, Time.timeScale);
                Play.Input("choose home\nwait 1\nchoose home\nwait 2");
                // Four pauses: the first, the home-home toggle, the one before the restart and
                // this one; four resumes means the restart resumed the bus as well.
                Assert.Equal(4, Debug.Lines.FindAll(l => l == "[bus] SFX paused").Count);
                Assert.Equal(4, Debug.Lines.FindAll(l => l == "[bus] SFX resumed").Count);

                // Looking at 21.8 and choosing aborts to the main menu, back on the Docks menu
                // with time running.
                Play.Input("choose home\nwait 1\nlook 21.8 0\nwait 0.5\nchoose secondary\nlook 0 0\nwait 4");
                Assert.Equal("[scene] MainMenu loaded", Debug.Lines.FindLast(l => l.StartsWith("[scene]")));
                Assert.True(Play.Shown("DocksMenu"));
                Assert.Equal(1f, Time.timeScale);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void BatmansDeathShowsTheDeathMenuWithoutRegeneratingAndItsChoicesRetryOrReturnToTheMenu()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Play.Input(Play.Die);
                Assert.True(Play.Shown("DeathMenu"));
                // A death reports the mission as failed.
                Assert.Contains("[analytics] MissionFailed {MissionName: Docks_Mission_1}", Debug.Lines);
                Host.Input("wait 6");
                // Six seconds later health is still at or below zero and the health bar was last
                // hidden, so nothing regenerated.
                Assert.True(Singleton<BatmanController>.Instance.HealthComp.GetCurrentHealth() <= 0f);
                Assert.Equal("[health] NoncombatHealthBar hidden", Debug.Lines.FindLast(l => l.Contains("HealthBar")));

                // Retry at -14.04 reloads the base scene, its second load.
                Play.Input("look -14.04 0\nwait 0.5\nchoose secondary\nlook 0 0\nwait 5");
                Assert.Equal(2, Debug.Lines.FindAll(l => l == "[scene] Docks_Mission_1_Base loaded").Count);
                Assert.False(Play.Shown("DeathMenu"));

                Play.Input(Play.Die);
                // After a second death, the choice at 14.04 returns to the main menu.
                Play.Input("look 14.04 0\nwait 0.5\nchoose secondary\nlook 0 0\nwait 4");
                Assert.Equal("[scene] MainMenu loaded", Debug.Lines.FindLast(l => l.StartsWith("[scene]")));
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TheMissionCompletesOnlyWhenEveryRequiredObjectiveTypeIsDone()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                MissionManager mission = Singleton<MissionManager>.Instance;
                // Objectives completed by direct calls rather than by play.
                GameObject.Find("Radio_1").GetComponent<MissionObjective>().OnObjectiveComplete();
                GameObject.Find("Radio_2").GetComponent<MissionObjective>().OnObjectiveComplete();
                Assert.Equal(0, mission.GetCurrentMission().Parameters[0].GetNumRemaining());
                // Uplinks reach zero, but the crate objective type is still open.
                Assert.False(mission.IsMissionComplete());

                // Deactivating the crate is enough to count it as done.
                GameObject.Find("WeaponCrate").SetActive(false);
                Assert.True(mission.IsMissionComplete());
                // The completed mission ends by itself and returns to the main menu within 5 s.
                Host.Input("wait 5");
                Assert.Equal("[scene] MainMenu loaded", Debug.Lines.FindLast(l => l.StartsWith("[scene]")));
            });
        }
    }

    [Fact]
    public void ObjectivesAreCountedInALevelWithNoBatmanYet()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                // The scene is registered before LoadScene and built when it loads; it creates no
                // player.
                SceneManager.Register("Objectives", () =>
                {
                    // One uplink parameter, the mission's only requirement.
                    MissionParameter uplinks = Editor.Set(new MissionParameter(), "EOT_ObjectiveType", EObjectiveType.EOT_Uplink);
                    Editor.Set(new GameObject("MissionManager").AddComponent<MissionManager>(), "CurrentMission", new Mission { Parameters = new[] { uplinks } });
                    Editor.Set(new GameObject("Radio_1").AddComponent<MissionObjective>(), "EOT_ObjectiveType", EObjectiveType.EOT_Uplink);
                    Editor.Set(new GameObject("Radio_2").AddComponent<MissionObjective>(), "EOT_ObjectiveType", EObjectiveType.EOT_Uplink);
                });
                Host.Input("wait 1");
                SceneManager.LoadScene("Objectives");
                Host.Input("wait 1");
                // Both radios are counted though the level has no player yet.
                Assert.Equal(2, Singleton<MissionManager>.Instance.GetCurrentMission().Parameters[0].GetNumRemaining());
                Assert.Empty(Engine.Errors);
            });
        }
    }
}
