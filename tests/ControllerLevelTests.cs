/*
 * Drives whole play sessions into a level and checks how controller events behave there. A
 * disconnect, a low battery and a recalibration each pause game time behind their own menu. The
 * saber keeps following tilt packets that arrive while the game is paused. Each test starts the
 * host, plays the shared route into a level, and then sends host commands while it checks menus,
 * Time.timeScale and the engine's error list.
 */
using UnityEngine;
using Xunit;

public class ControllerLevelTests
{
    [Fact]
    public void InALevelADisconnectPausesBehindItsMenuAReconnectReturnsToThePreviousMenuAndALowBatteryShowsItsOwn()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                // Two disconnects on the main menu leave no handler on it to be called from the level.
                Play.Input("wait 5\ndisconnect\nwait 1\nconnect\nwait 5\ndisconnect\nwait 1\nconnect\nwait 5");
                // Play.ToLevel leaves the session inside a level, so every Host command after this
                // point acts on level code and not on the main menu.
                Play.Input(Play.ToLevel);

                // The disconnect happens mid-level, where the handlers left over from the main
                // menu's two disconnects would otherwise fire alongside the level's own handlers.
                Host.Input("disconnect");
                Host.Input("wait 1");
                Assert.True(Play.Shown("DisconnectMenu"));
                Assert.True(Singleton<BatmanStateManager>.Instance.IsGamePaused());
                Assert.Equal(0f, Time.timeScale);
                Host.Input("connect");
                // Six seconds leaves room for the reconnect before the menu swap is checked.
                Host.Input("wait 6");
                Assert.False(Play.Shown("DisconnectMenu"));
                // The reconnect does not simply resume play: the disconnect menu gives way to the
                // pause menu, and game time stays stopped until the player acts.
                Assert.True(Play.Shown("PauseMenu"));

                // Choosing home on the pause menu resumes play, which sets timeScale back to 1
                // before the battery check.
                Play.Input("choose home\nwait 2");
                Assert.Equal(1f, Time.timeScale);
                // A battery level of zero pauses play again, this time behind the battery menu
                // instead of the disconnect menu.
                Host.Input("battery 0");
                Host.Input("wait 1");
                Assert.True(Play.Shown("BatteryMenu"));
                Assert.Equal(0f, Time.timeScale);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void WithInterpolationOnTheSaberFollowsTheTiltRightAfterAPause()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                ControlSaber saber = Singleton<ControlSaber>.Instance;
                // Interpolation is switched on only after the level has loaded, so the level's own
                // setup cannot reset it.
                Editor.Set(saber, "UseInterpolation", true);

                // Packets go on while the pause stops game time.
                Play.Input("choose home\nwait 3\nchoose home\ntilt -30 0 0\nwait 1");
                Assert.Equal(1f, Time.timeScale);
                // (0, 0.5, 0.866) is the unit vector that forward reaches after a 30° upward
                // pitch: it is (0, sin 30°, cos 30°). The test allows less than one degree of
                // error one second after the pause ends.
                Assert.True(Vector3.Angle(saber.GetGyroRotation() * Vector3.up, new Vector3(0f, 0.5f, 0.866f)) < 1f);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void InALevelTheRecalibrateMenuLeadsToCalibrationAfterFiveSecondsOfRealTime()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                // The decalibration waits ten seconds of game time before it shows its menu, so
                // the test waits 10.1 seconds.
                Singleton<BatmanStateManager>.Instance.WaitThenTriggerDecalibration();
                Host.Input("wait 10.1");
                Assert.True(Play.Shown("RecalibrateMenu"));
                // With timeScale at 0, the five-second countdown that follows can only advance in
                // real time.
                Assert.Equal(0f, Time.timeScale);
                Host.Input("wait 4.5");
                // At 4.5 seconds the countdown has not yet run out; one more second, 5.5 in all,
                // is past five and loads the calibration scene.
                Assert.DoesNotContain("[scene] 3DCalibration loaded", Debug.Lines);
                Host.Input("wait 1");
                Assert.Contains("[scene] 3DCalibration loaded", Debug.Lines);
                Assert.Equal(1f, Time.timeScale);
                Assert.Empty(Engine.Errors);
            });
        }
    }
}
