/*
 * Covers the game's core services, mostly inside a TestWorld whose Run calls act as separate
 * launches sharing one save. It checks boot and the once-only Core scene, device-based quality,
 * save progress, unlocks and leaderboard, balloon collection, on-screen debug and log text, and
 * analytics output. A few tests also check helpers that need no running world: unlock icon lookup,
 * LAB colour conversion, lookup strips, debug lines and the LOD material swap. Tests with several
 * Run calls depend on what the earlier run saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CoreTests
{
    [Fact]
    public void BootLoadsCoreOnceAndStripsWhatCoreDoesNotKeep()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 2");
                // After boot, the main menu camera is turned off and Core's master listener is the
                // only AudioListener left.
                Assert.False(GameObject.Find("MainMenuCamera").GetComponent<Camera>().enabled);
                AudioListener listener = Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioListener>());
                Assert.Same(CoreManager.Instance.masterAudioListener, listener);
                Assert.True(Singleton<CoreLoader>.Instance.GetCoreIsLoaded());
                // Reloading MainMenu tests that returning to a scene containing a CoreLoader does
                // not load Core a second time.
                SceneManager.LoadScene("MainMenu");
                Host.Input("wait 2");

                Assert.Single(Debug.Lines, line => line == "[scene] _Scenes/Core loaded");
                // Both loaders are still present, yet the log shows Core loaded exactly once.
                Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<CoreLoader>().Length);
                Assert.Null(GameObject.Find("CoreTestCamera"));
                Camera lead = Singleton<GameController>.Instance.GetLeadCamera();
                // The lead camera is the first eye camera, and it is enabled, while the editor
                // camera stays off.
                Assert.True(lead.enabled && lead == Singleton<GameController>.Instance.alpsEyeCameras[0]);
                Assert.False(Singleton<GameController>.Instance.editorRiftCamera.enabled);
                Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
                Assert.False(Screen.autorotateToPortrait || Screen.autorotateToPortraitUpsideDown);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Theory]
    [InlineData("SM-G920F", 0, "[screen] resolution 576x324")]
    [InlineData("Pixel 9", 2, "[screen] resolution 1344x756")]
    public void DetailFollowsTheDeviceModel(string model, int level, string resolution)
    {
        using (TestWorld world = new TestWorld())
        {
            // The model is set before Run so that startup reads it. The finally block clears it so
            // later tests don't start with this model.
            Environment.SetEnvironmentVariable("DEVICE_MODEL", model);
            try
            {
                world.Run(() =>
                {
                    Host.Start();
                    Host.Input("wait 1");
                    // Both resolutions have a 16:9 shape: 576x324 goes with level 0 and 1344x756
                    // with level 2.
                    Assert.Contains(resolution, Debug.Lines);
                    Assert.Contains("[quality] level " + level, Debug.Lines);
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("DEVICE_MODEL", null);
            }
        }
    }

    [Fact]
    public void ProgressUnlocksBonusesAndTheLeaderboardFollowTheSave()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 1");
                PeristantManager progress = Singleton<PeristantManager>.Instance;
                Assert.False(progress.HasGameStarted());

                progress.LevelFinished("Docks_Mission_2_Base");
                Assert.True(progress.HasGameStarted());
                // Finishing Mission_2 grants no upgrade of its own, while Mission_1's Armor
                // upgrade is read from the same table.
                Assert.Equal(UpgradeType.None, progress.GetMissionUpgrade("Docks_Mission_2_Base").Type);
                Assert.Equal(UpgradeType.Armor, progress.GetMissionUpgrade("Docks_Mission_1_Base").Type);

                progress.AddNewHighScore(35000);
                // 35000 lands at index 2, between 40000 and 30000, and the board holds six scores.
                Assert.Equal(new List<int> { 50000, 40000, 35000, 30000, 20000, 10000 }, progress.GetLeaderboards());
                Assert.Equal(2, progress.GetCurrentScoreIndex());
                progress.AddNewHighScore(5000);
                // 5000 falls below every score on the board, so it gets index -1 and the count
                // stays at six.
                Assert.Equal(-1, progress.GetCurrentScoreIndex());
                Assert.Equal(6, progress.GetLeaderboards().Count);

                progress.SetControllerType(BluetoothInterfaceCodes.GAME_CODE);
                Assert.False(progress.CheckIfGameCompleted());
            });
            // A second Run restarts the game on the same save, so everything the first Run
            // recorded must be read back from storage.
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 1");
                PeristantManager progress = Singleton<PeristantManager>.Instance;
                Assert.Equal(BluetoothInterfaceCodes.GAME_CODE, progress.GetControllerType());
                // The melee bonus of 10 comes from progress saved in the first Run.
                Assert.Equal(10, progress.GetEquipmentBonus().MeleeAttackPower);
                Assert.Equal(35000, progress.GetLeaderboards()[2]);

                Singleton<SaveManager>.Instance.UnlockAllLevels();
                Assert.True(progress.CheckIfGameCompleted());
                Assert.True(progress.HasGameBeenCompleted());
                // Completing every level raises the health bonus to 60 and marks the game
                // completed.
                Assert.Equal(60, progress.GetEquipmentBonus().Health);

                Singleton<SaveManager>.Instance.ClearSaveData();
                // ClearSaveData takes progress back to the not-started state the first Run began
                // with.
                Assert.False(Singleton<PeristantManager>.Instance.HasGameStarted());
            });
        }
    }

    [Fact]
    public void UnlockIconsFallBackToTheDefault()
    {
        BatmanUnlockIcons icons = ScriptableObject.CreateInstance<BatmanUnlockIcons>();
        icons.DefaultIcon = new GameObject("Default");
        GameObject armor = new GameObject("Armor");
        icons.UnlockIcons.Add(new UnlockIcon { Icon = armor, Type = UpgradeType.Armor });
        Assert.Same(armor, icons.GetIcon(UpgradeType.Armor));
        // Ranged_Attack has no entry in UnlockIcons, so the lookup falls back to DefaultIcon.
        Assert.Same(icons.DefaultIcon, icons.GetIcon(UpgradeType.Ranged_Attack));
    }

    [Fact]
    public void OnlyBalloonsDestroyedInPlayAreCollected()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                // The registered scene builds two collectibles when it loads. Only one is
                // destroyed during play; the other goes away with the scene unload.
                SceneManager.Register("Balloons", () =>
                {
                    new GameObject("Popped").AddComponent<BallonCollectible>();
                    new GameObject("Kept").AddComponent<BallonCollectible>();
                });
                Host.Input("wait 1");
                SceneManager.LoadScene("Balloons");
                Host.Input("wait 1");
                UnityEngine.Object.Destroy(GameObject.Find("Popped"));
                Host.Input("wait 1");
                SceneManager.LoadScene("MainMenu");
                Host.Input("wait 1");

                // The saved key is the scene name, an underscore and the object's name, so
                // "Popped" in "Balloons" is recorded as "Balloons_Popped".
                Assert.True(Singleton<PeristantManager>.Instance.IsBallonDestroyed("Balloons_Popped"));
                Assert.False(Singleton<PeristantManager>.Instance.IsBallonDestroyed("Balloons_Kept"));
            });
        }
    }

    [Fact]
    public void DebugOutputAndTheLoggerShowOnTheirTexts()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 1");
                Singleton<GameController>.Instance.debugOutputType = GameController.DebugOutputType.ControllerOrientation;
                Host.Input("disconnect");
                Host.Input("wait 1");
                // With orientation output selected, the debug text shows controller angles, which
                // begin with "X: ", even after the controller disconnects.
                Assert.StartsWith("X: ", GameObject.Find("DebugText").GetComponent<UnityEngine.UI.Text>().text);

                Debug.LogException(new InvalidOperationException("first"));
                Debug.LogException(new InvalidOperationException("second"));
                Debug.Log("not shown");
                // Only exceptions reach the log text, newest first, which is why "not shown" is
                // missing and "second" is listed above "first".
                Assert.Equal("Exception: InvalidOperationException: second\nException: InvalidOperationException: first\n", GameObject.Find("LogText").GetComponent<UnityEngine.UI.Text>().text);

                // Full at 25 lines, the oldest line goes, not the newest of its repeats.
                for (int i = 0; i < 22; i++)
                {
                    Debug.LogException(new InvalidOperationException("second"));
                }
                Debug.LogException(new InvalidOperationException("first"));
                Debug.LogException(new InvalidOperationException("third"));
                Assert.StartsWith("Exception: InvalidOperationException: third\nException: InvalidOperationException: first\nException: InvalidOperationException: second\n", GameObject.Find("LogText").GetComponent<UnityEngine.UI.Text>().text);
            });
        }
    }

    [Fact]
    public void AnalyticsEventsAreRecordedAndPrinted()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 1");
                // The first Run finishes every level except MissionScene.Name, so finishing that
                // one level in the next Run completes the game.
                foreach (string level in Singleton<SaveManager>.Instance.GetAllLevelNames())
                {
                    if (level != MissionScene.Name)
                    {
                        Singleton<PeristantManager>.Instance.LevelFinished(level);
                    }
                }
            });
            world.Run(() =>
            {
                Host.Start();
                // Continue, not New Game, which would erase the save.
                Play.Input("wait 3\nlook -26.57 0\nwait 0.5\n" + Play.ToLevel.Substring(Play.ToLevel.IndexOf("choose")));
                // Finishing the one remaining mission logs MissionComplete exactly once, marked
                // first-time, and then GameComplete.
                Play.Input(Play.Objectives);
                Assert.Contains("[analytics] LoadScene {SceneName: Docks_Mission_1}", Debug.Lines);
                Assert.Equal(new[] { "[analytics] MissionComplete {MissionName: Docks_Mission_1_Base, FirstTime: True}" }, Debug.Lines.FindAll(l => l.StartsWith("[analytics] MissionComplete")));
                Assert.Contains("[analytics] GameComplete {}", Debug.Lines);

                // Taking Play.ToLevel from "look" replays the level without the opening wait, and
                // Play.Die then fails it.
                Play.Input(Play.ToLevel.Substring(Play.ToLevel.IndexOf("look")));
                Play.Input(Play.Die);
                Assert.Contains("[analytics] MissionFailed {MissionName: Docks_Mission_1}", Debug.Lines);

                ToysAnalytics.SendLevelCompleteEvent("Docks_Mission_1", false, 2);
                ToysAnalytics.SendIncompatibleControllerEvent(7);
                Assert.Contains("[analytics] LevelComplete {SceneName: Docks_Mission_1, FirstTime: False, PlayThrough: 2}", Debug.Lines);
                Assert.Contains("[analytics] IncompatibleController {ControllerID: 7}", Debug.Lines);
            });
        }
    }

    [Fact]
    public void APoppedBalloonStaysGoneOnceTheGameIsSavedUntilANewGame()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                // The sequence swings the saber with a mid-swing release to pop the level's
                // balloon, then saves. Its key is the level's scene name plus "_Balloon".
                Play.Input("choose secondary\nwait 2\nchoose right\nlook -146.3 6.1\nwait 0.5\npress primary\ntilt 0 90 0\nwait 0.05\nrelease primary\nwait 1\ntilt 0 0 0\nlook 0 0\nwait 1\nchoose secondary\nwait 2");
                Assert.Contains("[sound] Balloon_Pop", Debug.Lines);
                Assert.True(Singleton<PeristantManager>.Instance.IsBallonDestroyed("Docks_Mission_1_Base_Balloon"));
                // Completing the objectives saves progress and returns to the main menu, so the
                // last scene line is the MainMenu load.
                Play.Input(Play.Objectives);
                Assert.Equal("[scene] MainMenu loaded", Debug.Lines.FindLast(l => l.StartsWith("[scene]")));
            });
            world.Run(() =>
            {
                Host.Start();
                // The route goes by Continue, so the saved pop still applies and the balloon
                // starts hidden.
                Play.Input("wait 3\nlook -26.57 0\nwait 0.5\n" + Play.ToLevel.Substring(Play.ToLevel.IndexOf("choose")));
                Assert.Contains("[balloon] Balloon hidden", Debug.Lines);
                Assert.Empty(Engine.Errors);
            });
            world.Run(() =>
            {
                Host.Start();
                // The full Play.ToLevel starts a New Game, which erases the save, so the balloon
                // is back.
                Play.Input(Play.ToLevel);
                Assert.Contains("[scene] Docks_Mission_1_Base loaded", Debug.Lines);
                Assert.DoesNotContain("[balloon] Balloon hidden", Debug.Lines);
            });
        }
    }

    [Fact]
    public void ColoursComeBackFromLABAndALookupStripIsEvenlySpaced()
    {
        Color colour = new Color(0.2f, 0.6f, 0.4f);
        Color back = new LABColor(colour).ToColor();
        // The round trip through LAB may drift by at most 0.002 in each channel.
        Assert.Equal(colour.r, back.r, 0.002);
        Assert.Equal(colour.g, back.g, 0.002);
        Assert.Equal(colour.b, back.b, 0.002);

        AnimationCurve rise = new AnimationCurve { keys = new[] { new Keyframe(0f, 0f), new Keyframe(1f, 1f) } };
        Texture2D strip = null;
        BrateLor.Scripting.Effects.CreateLUT.fromAnimationCurve(5, rise, ref strip);
        for (int i = 0; i < 5; i++)
        {
            // A straight curve sampled at 5 pixels gives alphas of i/4: 0, 0.25, 0.5, 0.75, 1.
            Assert.Equal(i / 4f, strip.GetPixel(i, 0).a, 0.001);
        }
    }

    [Fact]
    public void ADebugLineTakesItsMaterialAlongAndASwapWithNoLODGroupChangesNothing()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 1");
                PhoGameplayUtilities.DrawLine(Vector3.zero, Vector3.up, Color.red);
                Material line = GameObject.Find("New Game Object").GetComponent<LineRenderer>().material;
                Host.Input("wait 0.1");
                // Unity's == null is true for a destroyed object, so the line took its material
                // with it when it was removed within 0.1 seconds.
                Assert.True(line == null);

                LODMaterialSwapper swapper = new GameObject("Statue").AddComponent<LODMaterialSwapper>();
                Host.Input("wait 0.1");
                // The swapper's object has no LODGroup, so the swap and the restore must both pass
                // without logging an error.
                swapper.SwapMat(new Material((Shader)null));
                swapper.RestoreOriginalMaterial();
                Assert.Empty(Engine.Errors);
            });
        }
    }
}
