/*
 * Drives the combat tutorial through scripted look, press and wait input, then checks the debug
 * log for prompts, QTE results and scene loads in the expected order. Each test runs in its own
 * TestWorld and starts the game first. The tests cover the full tutorial run, when a single prompt
 * appears and hides, and how finishing one prompt of a tutorial ends its other prompts. They also
 * check that a prompt created in the same frame as its TutorialManager still registers with it.
 * Prompt builds timed prompts for the "Extra" tutorial.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests
{
    /// <summary>From the start: New Game, the Docks' tutorial chosen, its start button held.</summary>
    public const string ToTutorial = "wait 3\nchoose secondary\nlook -18.43 14.2\nwait 0.5\nchoose secondary\nlook 33.69 0\nwait 0.5\npress secondary\nwait 1.5\nrelease secondary\nlook 0 0\nwait 4";

    /// <summary>Looks down at the thug ahead, then walks up to him.</summary>
    const string ToThug = "look 0 16\nwait 1.5\nlook 0 0\npress up\nwait 1.5\nrelease up\nwait 5";

    [Fact]
    public void TheCombatTutorialsStagesRunInOrderToTheMissionsCompletion()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                // Seeding UnityEngine.Random makes the fight's random choices the same on every
                // run, so the exact QTE order below holds.
                Random.InitState(2);
                Play.Input(ToTutorial + "\n" + ToThug);
                // The first offensive QTE is answered the wrong way: it comes again.
                Assert.True(Fight.Until("[qte] BatmanQTE waggle", 30f, true));
                Fight.Wrong();
                Assert.True(Fight.Until("[enemy] LeftThug(Clone) shown", 60f, true));
                // The MainMenu load is the last entry in the InOrder list below, so everything
                // before it must already be logged.
                Assert.True(Fight.Until("[scene] MainMenu loaded", 60f, false));

                Play.InOrder("[tutorial] PunchPromptText shown", "[tutorial] SwingPromptText shown", "[qte] BatmanQTE fail", "[qte] BatmanQTE waggle",
                    "[qte] BatmanQTE success", "[tutorial] BlockPromptText shown", "[qte] ThugQTE success", "[qte] BatmanMashQTE success",
                    "[anim] TrainingThug(Clone) Death", "[qte] ThugCounterQTE success", "[analytics] MissionComplete {MissionName: Tutorial_Base", "[scene] MainMenu loaded");
                // If no BatmanQTE line exists, FindIndex returns -1 and Take(-1) yields nothing,
                // so the count is 0 and the check fails instead of throwing.
                int offense = Debug.Lines.FindIndex(l => l.StartsWith("[qte] BatmanQTE"));
                // Exactly three Punch animations must come before the first offensive QTE entry,
                // for example three punch lines and then "[qte] BatmanQTE waggle".
                Assert.Equal(3, Debug.Lines.Take(offense).Count(l => l == "[anim] ThirdPersonBatman Punch"));
                Assert.Equal(2, Debug.Lines.Count(l => l == "[qte] ThugCounterQTE success"));
                // Swing prompts finish twice at most: the counter stage's does not start.
                Assert.DoesNotContain("[tutorial] CounterPromptText shown", Debug.Lines);
                // ReferenceEquals skips Unity's overloaded == operator, so this passes only when
                // the Instance reference itself has been cleared, not merely pointed at a
                // destroyed object.
                Assert.True(ReferenceEquals(TutorialManager.Instance, null));
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void APromptShowsItsTextAndFinishesOnceEveryTrackerHasHappened()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(ToTutorial + "\nwait 2");
                // Its time to read is over, but the thug has not been looked at.
                Assert.True(Play.Shown("LookPromptText"));
                Play.Input("look 0 16\nwait 0.5\nlook 0 0");
                Assert.False(Play.Shown("LookPromptText"));
                // Ending "Look" starts "Walk", whose prompt waits for up and for the fight.
                Play.Input("press up\nwait 0.2\nrelease up\nwait 2");
                Assert.True(Play.Shown("WalkPromptText"));
                // A longer walk of 1.5 seconds reaches the thug, which starts the fight music
                // before the Walk prompt hides.
                Play.Input("press up\nwait 1.5\nrelease up\nwait 5");
                Assert.False(Play.Shown("WalkPromptText"));

                // Each prompt's text is logged before it is shown, and Walk is shown only after
                // Look is hidden.
                Play.InOrder("[ui] LookPromptText: A thug waits ahead: look at him.", "[tutorial] LookPromptText shown", "[ui] WalkPromptText: Press up to walk to him.",
                    "[tutorial] LookPromptText hidden", "[tutorial] WalkPromptText shown", "[music] Combat_Music", "[tutorial] WalkPromptText hidden");
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void AFinishedTutorialStopsAllItsOtherPromptsAndADestroyedPromptLeavesItsTutorial()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(ToTutorial);
                // Two prompts with 100-second timers start first, then a 0.5-second one. After one
                // second only the quick timer has run out, so all three being inactive shows that
                // its finish ended the slow ones too.
                TutorialPrompt[] slow = { Prompt(100f), Prompt(100f) };
                Host.Input("wait 0.1");
                TutorialPrompt quick = Prompt(0.5f);
                Host.Input("wait 1");
                Assert.False(quick.IsActive() || slow[0].IsActive() || slow[1].IsActive());

                // Destroying the Walk prompt before Look ends means ending Look must neither show
                // Walk nor log an error.
                Object.Destroy(GameObject.Find("WalkPrompt"));
                Play.Input("wait 0.1\nlook 0 16\nwait 1.5");
                Assert.Contains("[tutorial] LookPromptText hidden", Debug.Lines);
                Assert.DoesNotContain("[tutorial] WalkPromptText shown", Debug.Lines);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void APromptStartedInTheSameFrameAsItsManagerRegistersWithIt()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                // Within one scene load, a prompt is created before the manager and another after
                // it, so both orders of creation are tested.
                SceneManager.Register("Prompts", () =>
                {
                    Prompt(100f);
                    new GameObject("TutorialManager").AddComponent<TutorialManager>();
                    Prompt(0.5f);
                });
                Host.Input("wait 1");
                SceneManager.LoadScene("Prompts");
                // One second is past the quick prompt's 0.5-second timer but far short of the slow
                // one's 100 seconds.
                Host.Input("wait 1");

                // The quick prompt's finish ends "Extra", which stops the slow one.
                Assert.DoesNotContain(Object.FindObjectsOfType<TutorialPrompt>(), p => p.IsActive());
                Assert.Empty(Engine.Errors);
            });
        }
    }

    /// <summary>A prompt of the tutorial "Extra" that starts itself and finishes after the given time.</summary>
    static TutorialPrompt Prompt(float seconds)
    {
        TutorialPrompt prompt = new GameObject("ExtraPrompt").AddComponent<TutorialPrompt>();
        prompt.GlobalTutorialName = "Extra";
        prompt.AutoStartTutorial = true;
        // Each call makes its own TimerTracker, so prompts never share a timer. The timer is the
        // prompt's only trigger event, so the prompt finishes once it has elapsed.
        TimerTracker timer = ScriptableObject.CreateInstance<TimerTracker>();
        timer.WaitTime = seconds;
        prompt.TutorialTriggerEvents.Add(timer);
        return prompt;
    }
}
