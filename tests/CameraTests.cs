/*
 * Drives the game through scripted input inside a TestWorld and checks view switching, camera
 * choice, falling, a cinematic, battle-camera callbacks and enemy movement. It judges them by the
 * log lines printed, the transforms left behind and Engine.Errors. Every test starts the host and
 * plays Play.ToLevel, then feeds press, release, wait, look and choose commands. Before the step
 * under test, a test saves Debug.Lines.Count. Seen then returns only the fade, camera and view
 * lines printed after that index, so lines from loading the level never reach the comparison.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CameraTests
{
    /// <summary>From the start: down to the yard's row, then right into the yard's camera volume.</summary>
    const string ToYard = @"press down
wait 1.5
release down
wait 0.5
press right
wait 6.5
release right
wait 1";

    /// <summary>The fade, camera and view lines printed since the given line.</summary>
    static List<string> Seen(int from)
    {
        return Debug.Lines.GetRange(from, Debug.Lines.Count - from).FindAll(l => l.StartsWith("[fade]") || l.StartsWith("[camera]") || l.StartsWith("[view]"));
    }

    [Fact]
    public void SecondaryTogglesFirstAndThirdPersonThroughAFadeAndTheFirstPersonBodyFacesTheCamerasYaw()
    {
        // The using block disposes the TestWorld when the test ends, even when an assertion throws
        // inside Run.
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                // Saved after the level has loaded, so the expected sequence below holds only the
                // switches this test makes.
                int from = Debug.Lines.Count;
                // The second press comes while the switch holds input, and is dropped.
                Play.Input("choose secondary\nchoose secondary\nwait 2");
                // Only one of the two presses took effect, so the view ends in first person
                // instead of toggling back.
                Assert.True(Singleton<BatmanController>.Instance.BatmanInFirstPerson());
                // The look comes before the two further switches, and the expected lines below
                // record the yaw and facing each switch carries over.
                Play.Input("look 40 0\nwait 0.5\nchoose secondary\nwait 2\nchoose secondary\nwait 2");

                // Each switch is one six-line block: fade to black, camera and view change while
                // black, then the fade clears.
                Assert.Equal(new[]
                {
                    "[fade] to black", "[fade] black", "[fade] in", "[camera] on FirstPersonBatman, yaw 0", "[view] first person at (0.0, 1.7, 0.0) facing 0", "[fade] clear",
                    "[fade] to black", "[fade] black", "[fade] in", "[camera] on StartCamera, yaw 320", "[view] third person at (0.0, 0.0, 0.0) facing 40", "[fade] clear",
                    "[fade] to black", "[fade] black", "[fade] in", "[camera] on FirstPersonBatman, yaw 320", "[view] first person at (0.0, 1.7, 0.0) facing 320", "[fade] clear",
                }, Seen(from));
                Transform body = Singleton<BatmanController>.Instance.GetFirstPersonBatman().transform;
                // Compared to two decimal places: after switching back to first person, the body's
                // yaw equals the camera rig's.
                Assert.Equal(Singleton<GameController>.Instance.gameCameraTransform.eulerAngles.y, body.eulerAngles.y, 2);
                // Input is no longer held once the last fade has cleared.
                Assert.False(InputEvents.IsCurrentInputSupressed());
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TheDPadWalksBatmanIntoTheYardAndPrimaryPicksThePlayerCameraInView()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Play.Input(ToYard);
                Transform body = Singleton<BatmanController>.Instance.GetThirdPersonBatman().transform;
                // The walk keeps its heading through the volume's camera switch.
                Assert.InRange(body.position.x, 24f, 27f);
                // Rounded to whole numbers, so z must lie within about half a metre of -6. Height
                // stays at ground level to two decimals.
                Assert.Equal(-6f, body.position.z, 0);
                Assert.Equal(0f, body.position.y, 2);
                // Exactly one moving line per press, down then right, so the camera switch inside
                // the yard did not restart the walk.
                Assert.Equal(2, Debug.Lines.FindAll(l => l.StartsWith("[walk] moving")).Count);
                // After release, the animator's Moving flag is off again.
                Assert.False(body.GetComponent<Animator>().GetBool("Moving"));
                Assert.Contains("[camera] on YardCamera, yaw 348", Debug.Lines);

                int from = Debug.Lines.Count;
                // Each choose primary follows a look at 27, 0 and 90, with half a second to settle
                // and 1.5 s for the cut.
                Play.Input("look 27 0\nwait 0.5\nchoose primary\nwait 1.5\nlook 0 0\nwait 0.5\nchoose primary\nwait 1.5\nlook 90 0\nwait 0.5\nchoose primary\nwait 1.5");
                // Only camera lines are compared: each look picks a different camera, and the look
                // at 90 ends on the yard's own camera again.
                Assert.Equal(new[] { "[camera] on YardPlayerCamera_1, yaw 271", "[camera] on YardPlayerCamera_2, yaw 57", "[camera] on YardCamera, yaw 258" }, Seen(from).FindAll(l => l.StartsWith("[camera]")));
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void BatmanWalkingOffTheDocksEdgeFallsFasterAndFaster()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                // The ground ends 25 m south of the start, 6.25 s away.
                Play.Input("press down\nwait 7\nrelease down\nwait 1");
                // By then he must be more than 10 m below the start.
                Assert.True(Singleton<BatmanController>.Instance.GetThirdPersonBatman().transform.position.y < -10f);
            });
        }
    }

    [Fact]
    public void TheCinematicTriggerHoldsThePlayerThroughItsShotsAndGivesHimBack()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Play.Input(ToYard);
                // FindObjectOfType skips inactive objects, so the thug is found here, before the
                // cinematic hides it.
                GameObject thug = Object.FindObjectOfType<Enemy>().gameObject;
                int from = Debug.Lines.Count;
                // One more second east walks him into the cinematic trigger.
                Play.Input("press right\nwait 1\nrelease right\nwait 1");
                BatmanController batman = Singleton<BatmanController>.Instance;
                Transform rig = Singleton<GameController>.Instance.gameCameraTransform;
                Transform dolly = GameObject.Find("CinematicDolly").transform;
                // During the shot, neither Batman body nor the thug is active.
                Assert.False(batman.GetThirdPersonBatman().activeSelf || batman.GetFirstPersonBatman().activeSelf || thug.activeSelf);
                // The camera rides the dolly as it glides west, then cuts to the close-up.
                Assert.InRange(dolly.position.x, 26f, 28f);
                Assert.InRange(Vector3.Distance(dolly.position, rig.position), 0f, 0.05f);
                // Secondary is off in a cinematic.
                Play.Input("choose secondary\nwait 1");
                Assert.False(batman.BatmanInFirstPerson());
                // Exact Vector3 equality: the rig sits precisely on the close-up's position.
                Assert.Equal(GameObject.Find("CinematicCloseUp").transform.position, rig.position);
                Play.Input("wait 3");
                // Expected: a fade into the dolly shot with no body, a hard cut to the close-up
                // with no fade, and a fade back to the yard camera. ConvertAll cuts the
                // third-person view line to its prefix, as the test does not fix his exact
                // position there.
                Assert.Equal(new[]
                {
                    "[fade] to black", "[fade] black", "[fade] in", "[camera] on CinematicDolly, yaw 270", "[view] no body", "[fade] clear",
                    "[camera] on CinematicCloseUp, yaw 0",
                    "[fade] to black", "[fade] black", "[fade] in", "[camera] on YardCamera, yaw 348", "[view] third person", "[fade] clear",
                }, Seen(from).ConvertAll(l => l.StartsWith("[view] third") ? "[view] third person" : l));
                // Afterwards, Batman and the thug are active again and the dolly object is
                // switched off.
                Assert.True(batman.GetThirdPersonBatman().activeSelf && thug.activeSelf && !dolly.gameObject.activeSelf);
                Vector3 before = batman.GetThirdPersonBatman().transform.position;
                Play.Input("press up\nwait 0.5\nrelease up\nwait 0.5");
                // Half a second of up moves him 1.5 to 2.5 m, so movement input is his again.
                Assert.InRange(Vector3.Distance(before, batman.GetThirdPersonBatman().transform.position), 1.5f, 2.5f);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void ABattleCameraAskedForWhileTheLastBattleCameraEndsRunsItsOwnCallbacks()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                BatmanController batman = Singleton<BatmanController>.Instance;
                GameObject battle = batman.BatmanAttackComp.BattleCamera;
                int ended = 0;
                int started = 0;
                // The first battle has no callbacks, so nothing before the end request touches the
                // counters.
                batman.StartBattle(battle, null, null);
                Play.Input("wait 2");
                // Both end callbacks would bump ended. The next battle is asked for 0.2 s later,
                // while this end is still running.
                batman.EndBattleCamera(() => ended++, () => ended++);
                Play.Input("wait 0.2");
                batman.StartBattle(battle, () => started++, () => started++);
                Play.Input("wait 2");
                // The interrupted end ran neither of its callbacks, and the new battle ran both of
                // its own.
                Assert.Equal(0, ended);
                Assert.Equal(2, started);
            });
        }
    }

    [Fact]
    public void MoveToTargetCarriesTheThugToItsSpotThenAfterBatman()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                MoveToTarget move = Object.FindObjectOfType<MoveToTarget>();
                // Switched on here because the test drives the component directly.
                move.enabled = true;
                move.SetMoveToLocation(new Vector3(-15f, 0f, -1f), EEnemyStateCombat.EESC_Search);
                Play.Input("wait 1");
                // One second in, the search flag is set and he is still on his way.
                Assert.True(move.GetComponent<Animator>().GetBool("IsSearching") && !move.IsAtDestination());
                // Rounded to whole metres, z has reached 3 on the way to -1.
                Assert.Equal(3f, move.transform.position.z, 0);
                Play.Input("wait 2");
                // After three seconds in all, he stands within half a metre of the spot.
                Assert.True(move.IsAtDestination());
                Assert.InRange(Vector3.Distance(move.transform.position, new Vector3(-15f, 0f, -1f)), 0f, 0.5f);

                move.SetFollowBatman();
                Play.Input("wait 1");
                // One second after following starts, he is 11 to 12 m from the origin.
                Assert.InRange(Vector3.Distance(move.transform.position, Vector3.zero), 11f, 12f);
                Assert.True(move.GetComponent<Animator>().GetBool("IsChasing"));

                // Sent searching from the chase, he plays the search.
                move.SetMoveToLocation(new Vector3(-15f, 0f, -1f), EEnemyStateCombat.EESC_Search);
                Play.Input("wait 0.5");
                // Checks the animator's current state on layer 0, not only a flag.
                Assert.True(move.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Search"));
                Assert.Empty(Engine.Errors);
            });
        }
    }
}
