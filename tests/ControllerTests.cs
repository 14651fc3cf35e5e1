/*
 * Checks the controller link end to end, driving a simulated controller through Host commands and
 * reading the results from the game's singletons and the lines it logs. The link comes up on start
 * and carries packets. Buttons and tilt become scheme-bound input events, waggles and throws.
 * Battery and link loss open menus, recalibration waits for a live link, and game commands such as
 * haptics and schema changes reach the device. Every test waits five seconds after start so that
 * the controller is linked before anything is sent.
 */
using System.Collections.Generic;
using System.Linq;
using Devices;
using UnityEngine;
using Xunit;

public class ControllerTests
{
    [Fact]
    public void TheControllerLinksFromTheStartAndStreamsItsPackets()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 5");

                ToyBLE toy = Singleton<ToyBLE>.Instance;
                Assert.True(toy.isDeviceConnected);
                Assert.Equal("BRIDAVIK_Controller", toy.connectedName);
                // The last linked device name is stored in PlayerPrefs, so the connection is
                // remembered outside the running session.
                Assert.Equal("BRIDAVIK_Controller", PlayerPrefs.GetString("BridavikController.LastDevice"));
                int connect = Debug.Lines.IndexOf("[controller] connect");
                // Notifications must be switched on after the connect line: the IndexOf comparison
                // fails if either line is missing or they come in the wrong order.
                Assert.True(connect >= 0 && Debug.Lines.IndexOf("[controller] notifications on") > connect);
                Assert.True(toy.IsSchema6() && toy.IsCompatibleGameID());
                Assert.Equal(ToyBLE.BatteryStatus.BS_FULL, toy.GetBatteryStatus());
                // The last characteristics update lies within 0.02 seconds of now, which shows
                // that packets keep streaming and were not read just once at connect.
                Assert.InRange(Time.time - toy.GetLastCharacteristicsUpdateTime(), 0f, 0.02f);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void EachButtonBecomesPressAndReleaseOnTheActiveScheme()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 5");
                List<string> gameplay = new List<string>();
                List<string> menu = new List<string>();
                foreach (Buttons button in System.Enum.GetValues(typeof(Buttons)))
                {
                    // Substring(2) drops the first two characters of each enum name. The expected
                    // string below shows the names that remain, such as Primary and DPadUp.
                    string name = button.ToString().Substring(2);
                    // The first argument picks the scheme (true for the list named gameplay, false
                    // for menu), and the third picks press (true) or release (false).
                    InputEvents.SuscribeButtonInput(true, button, true, () => gameplay.Add(name + "+"));
                    InputEvents.SuscribeButtonInput(true, button, false, () => gameplay.Add(name + "-"));
                    // Menu gets press handlers only. It stays empty until the scheme switch at the
                    // end, which shows that only the gameplay scheme answers at first.
                    InputEvents.SuscribeButtonInput(false, button, true, () => menu.Add(name + "+"));
                }

                // A d-pad blocked and then unblocked answers again.
                InputController input = Editor.Object("InputController").AddComponent<InputController>();
                input.InputIsBlocked = true;
                input.InputIsBlocked = false;
                // Each button gets a full 0.1-second press and release, so every + is followed by
                // its - before the next button starts.
                foreach (string button in new[] { "primary", "secondary", "home", "up", "down", "left", "right" })
                {
                    Host.Input("press " + button);
                    Host.Input("wait 0.1");
                    Host.Input("release " + button);
                    Host.Input("wait 0.1");
                }
                Assert.Equal("Primary+ Primary- Secondary+ Secondary- Home+ Home- DPadUp+ DPadUp- DPadDown+ DPadDown- DPadLeft+ DPadLeft- DPadRight+ DPadRight-", string.Join(" ", gameplay));

                // A secondary press begun while primary is held is dropped; its release is not.
                gameplay.Clear();
                // The two releases arrive with no wait between them. The expected order puts
                // Primary- ahead of Secondary-, and there is no Secondary+ because that press
                // began while primary was down.
                foreach (string line in new[] { "press primary", "wait 0.1", "press secondary", "wait 0.1", "release secondary", "release primary", "wait 0.1" })
                {
                    Host.Input(line);
                }
                Assert.Equal("Primary+ Primary- Secondary-", string.Join(" ", gameplay));

                // Suppressing the gameplay scheme leaves the menu scheme answering.
                gameplay.Clear();
                // After these two calls, a home press reaches only the menu handlers: gameplay
                // stays empty and menu records exactly one press.
                InputEvents.SetInputEventSuppression(true, true);
                InputEvents.ToggleControlSchemes(true);
                Host.Input("press home");
                Host.Input("wait 0.1");
                Assert.Empty(gameplay);
                Assert.Equal(new[] { "Home+" }, menu);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TiltPosesTheSaberWagglesFollowTheSwingAndAReleaseMidSwingThrows()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 5");
                ControlSaber saber = Singleton<ControlSaber>.Instance;
                // Right after linking, the saber's up axis points forward, and every later tilt
                // angle is measured against that pose.
                Assert.True(Vector3.Angle(saber.GetGyroRotation() * Vector3.up, Vector3.forward) < 1f);

                List<EWaggleDirection> waggles = new List<EWaggleDirection>();
                int throws = 0;
                InputEvents.SuscribeToWaggle(true, direction => waggles.Add(direction));
                InputEvents.SuscribeToThrowAndRelease(true, () => throws++);

                // Pitching by -30 should turn up into (0, sin 30°, cos 30°) = (0, 0.5, 0.866). The
                // yaw case below gives (0.5, 0, 0.866).
                Host.Input("tilt -30 0 0");
                Host.Input("wait 1");
                Assert.True(Vector3.Angle(saber.GetGyroRotation() * Vector3.up, new Vector3(0f, 0.5f, 0.866f)) < 1f);
                Host.Input("tilt 0 0 0");
                Host.Input("wait 1");
                Host.Input("tilt 0 30 0");
                Host.Input("wait 1");
                Assert.True(Vector3.Angle(saber.GetGyroRotation() * Vector3.up, new Vector3(0.5f, 0f, 0.866f)) < 1f);
                Host.Input("tilt 0 0 0");
                Host.Input("wait 1");
                // Each move away from rest and each return yields one waggle, in the order sent:
                // pitch out Up, back Down, yaw out Right, back Left.
                Assert.Equal(new[] { EWaggleDirection.EWD_Up, EWaggleDirection.EWD_Down, EWaggleDirection.EWD_Right, EWaggleDirection.EWD_Left }, waggles);

                // A primary release with the saber still is no throw; one during a swing is.
                foreach (string line in new[] { "press primary", "wait 0.2", "release primary", "wait 0.2", "press primary", "wait 0.2", "tilt 0 90 0", "wait 0.05", "release primary", "wait 0.2" })
                {
                    Host.Input(line);
                }
                Assert.Equal(1, throws);
                // A throw logs this line as well as firing the subscribed event.
                Assert.Contains("[log] FIRE AND RELEASE", Debug.Lines);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void ABatteryAtZeroAndADisconnectShowTheirMenusAndAReconnectHidesThem()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 5");
                int disconnects = 0;
                int calibratable = 0;
                float calibratableFrom = 0f;
                Singleton<ToyBLE>.Instance.OnControllerDisconnected += () => disconnects++;
                Singleton<ToyBLE>.Instance.OnControllerCanBeCalibrated += () => { calibratable++; calibratableFrom = Singleton<ToyBLE>.Instance.GetLastCharacteristicsUpdateTime(); };

                // A zero battery opens both the battery menu and the display, and the display
                // takes the critically low sprite.
                Host.Input("battery 0");
                Host.Input("wait 0.5");
                Assert.Contains("[menu] BatteryMenu shown", Debug.Lines);
                Assert.Contains("[menu] BatteryDisplay shown", Debug.Lines);
                Assert.Equal("CriticallyLowBatterySprite", Object.FindObjectOfType<BatteryDisplay>().GetComponent<SpriteRenderer>().sprite.name);

                Host.Input("disconnect");
                Host.Input("wait 1");
                Assert.False(Singleton<ToyBLE>.Instance.isDeviceConnected);
                Assert.Equal(1, disconnects);
                Assert.Contains("[menu] DisconnectMenu shown", Debug.Lines);
                // The disconnect menu takes over from the battery menu, so only one of the two is
                // shown at a time.
                Assert.Contains("[menu] BatteryMenu hidden", Debug.Lines);

                // The time is noted before reconnecting, so the next calibratable event can be
                // tied to a packet from the new link.
                float connectedAt = Time.time;
                Host.Input("connect");
                Host.Input("wait 6");
                Assert.True(Singleton<ToyBLE>.Instance.isDeviceConnected);
                Assert.Equal(1, calibratable);
                // Called on the new link's first packet, not the one from before the disconnect.
                Assert.True(calibratableFrom > connectedAt);
                Assert.Contains("[menu] DisconnectMenu hidden", Debug.Lines);
                // Two "notifications on" lines means one from the initial link and one from this
                // reconnect, with no duplicate subscription in between.
                Assert.Equal(2, Debug.Lines.Count(line => line == "[controller] notifications on"));
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void RecalibrationWaitsFiveSecondsAndTheLinkAndDisconnectsOnTheMenuLeaveNoHandlerBehind()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 5");
                // Two disconnect-connect cycles on the main menu, ending with the controller off,
                // set up both checks: recalibration with no link, and no stale handlers left on
                // the menu.
                foreach (string line in new[] { "disconnect", "wait 1", "connect", "wait 5", "disconnect", "wait 1" })
                {
                    Host.Input(line);
                }

                // What BatmanStateManager.WaitThenTriggerDecalibration ends in, here while the controller is off.
                Singleton<GameController>.Instance.TriggerControllerDecalibrate();
                Host.Input("wait 6");
                Assert.Contains("[menu] RecalibrateMenu shown", Debug.Lines);
                // Six seconds pass with the menu shown but no calibration scene, because the
                // controller is still off.
                Assert.DoesNotContain("[scene] 3DCalibration loaded", Debug.Lines);
                Host.Input("connect");
                Host.Input("wait 5");
                // Once the link returns, five seconds are enough to load calibration, and that
                // load destroys the MainMenu.
                Assert.Contains("[scene] 3DCalibration loaded", Debug.Lines);
                Assert.Null(Object.FindObjectOfType<MainMenu>());

                // Off the main menu, a reconnect calls nothing left on the destroyed MainMenu.
                foreach (string line in new[] { "disconnect", "wait 1", "connect", "wait 5" })
                {
                    Host.Input(line);
                }
                // If a reconnect reached a handler left on the destroyed MainMenu, Engine.Errors
                // would not stay empty.
                Assert.True(Singleton<ToyBLE>.Instance.isDeviceConnected);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TheGamesCommandsReachTheController()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 5");
                ToyBLE toy = Singleton<ToyBLE>.Instance;

                // Each command gets half a second so that the controller has answered before the
                // next one is sent or its state is read.
                Haptics.PlayHaptic(HapticFeedbackID.Haptic2);
                Host.Input("wait 0.5");
                toy.SwitchToSchema3();
                Host.Input("wait 0.5");
                Assert.True(toy.IsSchema3());
                toy.DisableMag();
                Host.Input("wait 0.5");
                Assert.False(toy.IsMagnetometerOn());
                toy.StartMagCal();
                Host.Input("wait 0.5");
                // Between StartMagCal and EndMagCal the magnetometer reads as uncalibrated;
                // EndMagCal turns that to calibrated.
                Assert.False(toy.IsMagnetometerCalibrated());
                toy.EndMagCal();
                Host.Input("wait 0.5");
                Assert.True(toy.IsMagnetometerCalibrated());
                toy.SwitchControllerToBootMode();
                Host.Input("wait 0.5");

                // Skip(2) drops the first two haptic or controller lines, which were logged before
                // these commands ran. Take(6) keeps exactly the six lines these commands produced,
                // in order.
                string[] said = Debug.Lines.Where(line => line.StartsWith("[haptic]") || line.StartsWith("[controller]")).Skip(2).Take(6).ToArray();
                Assert.Equal(new[] { "[haptic] 2", "[controller] schema 3", "[controller] magnetometer off", "[controller] magnetometer calibration start", "[controller] magnetometer calibration end", "[controller] boot mode" }, said);
                Assert.True(BridavikController.Instance.inBootloader);
                // Boot mode leaves the controller in its bootloader, which the game handles as a
                // lost link by showing the disconnect menu.
                Assert.Contains("[menu] DisconnectMenu shown", Debug.Lines);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TryReconnectUnsubscribesTheLinkedControllerAndLinksAgain()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 5");
                Singleton<ToyBLE>.Instance.TryReconnect();
                Host.Input("wait 6");

                int off = Debug.Lines.IndexOf("[controller] notifications off");
                // The last "notifications on" must come after "notifications off": the linked
                // controller is unsubscribed first and then linked again, not just subscribed
                // twice.
                Assert.True(off > 0 && Debug.Lines.LastIndexOf("[controller] notifications on") > off);
                Assert.True(Singleton<ToyBLE>.Instance.isDeviceConnected);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TutorialTrackersCompleteOnTheMonitoredButtonAndWaggleOnly()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 5");
                // The tutorial manager is added before the prompt, since a prompt with
                // AutoStartTutorial begins as soon as it is created.
                Editor.Object("TutorialManager").AddComponent<TutorialManager>();
                ButtonPressTracker press = ScriptableObject.CreateInstance<ButtonPressTracker>();
                press.MonitorDPadLeft = true;
                press.MonitorTriggerButton = true;
                WaggleTracker waggle = ScriptableObject.CreateInstance<WaggleTracker>();
                waggle.TrackedDirection = EWaggleDirection.EWD_Down;
                TutorialPrompt prompt = Editor.Object("Prompt").AddComponent<TutorialPrompt>();
                prompt.AutoStartTutorial = true;
                // The prompt ends only when every tracker in this list has seen its event.
                prompt.TutorialTriggerEvents = new List<GameEventTracker> { press, waggle };
                prompt.TutorialEndWhimsy = new List<WhimsyParameters> { new WhimsyParameters { HapticID = HapticFeedbackID.Haptic1 } };

                // Up is not a monitored d-pad button, and a -30 pitch waggles Up rather than Down,
                // so neither tracker may complete.
                foreach (string line in new[] { "wait 0.1", "press up", "wait 0.1", "release up", "tilt -30 0 0", "wait 0.5" })
                {
                    Host.Input(line);
                }
                Assert.False(press.DidEventHappen() || waggle.DidEventHappen());

                Host.Input("press left");
                Host.Input("wait 0.1");
                // The prompt stays active here: the button tracker is done, but the Down waggle
                // tracker is not.
                Assert.True(press.DidEventHappen() && prompt.IsActive());
                // Returning from -30 to rest waggles Down, which completes the last tracker. The
                // prompt ends and plays the Haptic1 from its end whimsy.
                Host.Input("tilt 0 0 0");
                Host.Input("wait 0.5");
                Assert.False(prompt.IsActive());
                Assert.Contains("[haptic] 1", Debug.Lines);
                Assert.Empty(Engine.Errors);
            });
        }
    }
}
