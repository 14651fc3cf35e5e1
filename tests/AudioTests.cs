/*
 * Plays the docks mission from scripted input and checks its audio and effects through what the
 * run leaves behind. Each test opens a TestWorld in a using block, does all its work inside
 * world.Run, and calls Host.Start. It then feeds Play.Input or Host.Input scripts of press,
 * release, choose and wait steps, so each check holds only at the game time its preceding waits
 * have reached. Results come from tagged lines in Debug.Lines, from singletons and MasterAudio,
 * and most tests end by requiring Engine.Errors to be empty. ToYard and ToWarehouse run in that
 * order after Play.ToLevel, and later checks depend on where each leaves the character.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

/// <summary>
/// The mission's music, sounds, voice-over, stinger, mixer zone, whimsies and visual helpers
/// (example/Scenes/MissionAudio.cs), most of them along the quay to the right of the start.
/// </summary>
public class AudioTests
{
    /// <summary>From the start, back onto the quay and along it (the puddle, the chatter) into the yard.</summary>
    public const string ToYard = @"press down
wait 0.8
release down
wait 0.5
press right
wait 3.75
release right";

    /// <summary>Out of the yard, through the gate into the warehouse, and back out of it.</summary>
    public const string ToWarehouse = @"press right
wait 2.5
release right
wait 3
press left
wait 1.5
release left
wait 1";

    /// <summary>
    /// Keeps every logged line that begins with tag, in logged order. Because this is a prefix
    /// match, Tagged("[music] Exploration_Music") also counts longer lines that start with that
    /// text.
    /// </summary>
    static List<string> Tagged(string tag)
    {
        return Debug.Lines.FindAll(l => l.StartsWith(tag));
    }

    [Fact]
    public void TheMusicFollowsTheGameState()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Assert.Equal(new[] { "Exploration_Music", "Combat_Music", "Menu_Music", "Death_Music" }, Singleton<AudioManager>.Instance.LevelPlaylists.ConvertAll(p => p.Name));
                // Going by the expected music list below, the first choose home brings Menu_Music,
                // and the second, a second later, brings Exploration_Music back.
                Play.Input("choose home\nwait 1\nchoose home\nwait 1");
                // As BatmanAttackComponent does when a fight starts, and the walk when it ends.
                Singleton<BatmanStateManager>.Instance.EnterCombatState();
                Singleton<BatmanStateManager>.Instance.EnterExplorationState();
                AudioManager.FadeOutMusic(2f);
                Host.Input("wait 1");
                // FadeOutMusic(2f) logs a fade to 0 over 2 s, so after 1 s the master playlist
                // should be halfway, at 0.5, compared to one decimal place.
                Assert.Equal(0.5f, AudioManager.GetMasterPlaylist().PlaylistVolume, 1);
                AudioManager.FadeInMusic(1f);
                Host.Input("wait 1");
                // FadeInMusic(1f) has had its whole second here, so the volume must be back at 1,
                // now compared to three decimal places.
                Assert.Equal(1f, AudioManager.GetMasterPlaylist().PlaylistVolume, 3);
                Play.Input(Play.Die);

                // This is an exact, complete list, so any music change, fade or fade-in added
                // anywhere in this run breaks it. Death_Music must come last, after Play.Die.
                Assert.Equal(new[] { "[music] Exploration_Music", "[music] Menu_Music", "[music] Exploration_Music", "[music] Combat_Music", "[music] Exploration_Music", "[music] fade to 0 over 2 s", "[music] fade to 1 over 1 s", "[music] Death_Music" }, Tagged("[music]"));
                Assert.Equal("Death_Music", AudioManager.GetMasterPlaylist().PlaylistName);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void AlongTheQuayIntoTheWarehouseTheSoundsTheStingerTheMixerAndTheYardsWhimsyPlay()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Play.Input(ToYard);
                // Four seconds in the yard before leaving it; ToWarehouse starts from wherever
                // this leaves the character.
                Host.Input("wait 4");
                Play.Input(ToWarehouse);

                Play.InOrder("[sound] Ship_Horn", "[sound] Ship_Horn_Echo");
                Play.InOrder("[sound] Puddle_Splash volume 0.6", "[sound] Gull_Cry", "[sound] Crane_Creak", "[sound] Gate_Rattle");
                // Assert.Same passes only for the very transform of the first-person Batman, not
                // another object at the same place.
                Assert.Same(Singleton<BatmanController>.Instance.GetFirstPersonBatman().transform, GameObject.Find("Yard").GetComponent<SoundEventPlayer>().Location);

                Play.InOrder("[sound] Door_Creak", "[sound] Stinger_Discovery");
                // Only three mixer lines may appear: an outdoor setting before the warehouse, the
                // warehouse and reverb blend on going in, and outdoor again on coming back out
                // during ToWarehouse.
                Assert.Equal(new[] { "[mixer] DocksMixer: Outdoor over 0.1 s", "[mixer] DocksMixer: Warehouse 0.75, Reverb 0.25 over 0.5 s", "[mixer] DocksMixer: Outdoor 1 over 0.5 s" }, Tagged("[mixer]"));

                Play.InOrder("[sound] Door_Creak", "[particle] Dust", "[sound] FloodLight_On", "[sound] Alarm_Siren", "[music] Combat_Music", "[haptic] 2",
                    "[whimsy] OldCrate destroyed", "[whimsy] Dust shown", "[whimsy] FloodLight shown", "[whimsy] Fog hidden", "[spawn] Beacon(Clone) at (15.0, 3.0, -1.0)",
                    "[sound] Crane_Creak", "[sound] VO_Alfred_Warning", "[whimsy] Dust hidden", "[whimsy] FloodLight hidden", "[music] Exploration_Music");
                // Find gives null here only because OldCrate, logged as destroyed by the whimsy
                // above, is gone from the scene.
                Assert.Null(GameObject.Find("OldCrate"));
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void VoiceOverPlaysInOrderHoldsWhilePausedAndGivesWayToAHigherPriority()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Play.InOrder("[sound] VO_Briefing_1", "[sound] VO_Briefing_2");
                Play.Input(ToYard);
                // Here choose home comes 0.7 s into the yard, and after three paused seconds the
                // warning must still be playing.
                Play.Input("wait 0.7\nchoose home\nwait 3");
                VOManager vo = Singleton<VOManager>.Instance;
                Assert.True(vo.CurrentlyPlaying() && MasterAudio.IsSoundGroupPlaying("VO_Alfred_Warning"));
                // Choosing home again and waiting 3 s lets the warning run to its end.
                Play.Input("choose home\nwait 3");
                Assert.False(vo.CurrentlyPlaying());

                // The chatter starts at VOP_Low. The VOP_High warning stops it with this log line,
                // and only after that does the warning start.
                Play.InOrder("[sound] VO_Radio_Chatter", "[log] Stopping currently playing VO lines for new lines, Current Priority: VOP_Low New Priority: VOP_High", "[sound] VO_Radio_Chatter stopped", "[sound] VO_Alfred_Warning");
                // The warning must start exactly once, so the pause held it rather than starting
                // it again.
                Assert.Single(Debug.Lines.FindAll(l => l == "[sound] VO_Alfred_Warning"));
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TurningAtTheChatterZonesEdgeDoesNotStartItsLineAgain()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                // This is ToYard with right held for 3.18 s instead of 3.75 s, followed by 0.3 s
                // of up, which turns the character at the chatter zone's edge. The three further
                // seconds give a second start of the line time to show up.
                Play.Input("press down\nwait 0.8\nrelease down\nwait 0.5\npress right\nwait 3.18\nrelease right\nwait 0.5\npress up\nwait 0.3\nrelease up\nwait 3");
                // An exact match is required, so one start of the chatter line is all that may
                // appear.
                Assert.Single(Debug.Lines.FindAll(l => l == "[sound] VO_Radio_Chatter"));
            });
        }
    }

    [Fact]
    public void TheMissionChimesOnEachObjectiveAndEndsAfterItsClosingLine()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                // Runs Objectives up to its last "wait 8" and leaves that wait out. If "wait 8"
                // were missing, LastIndexOf would give -1 and Substring would throw.
                Play.Input(Play.Objectives.Substring(0, Play.Objectives.LastIndexOf("wait 8")));
                // By this point the shortened script must have logged exactly two objective
                // chimes.
                Assert.Equal(2, Debug.Lines.FindAll(l => l == "[sound] Objective_Update").Count);

                // Without the line the level would be gone after 3.4 s.
                Host.Input("wait 4");
                Assert.Contains("[sound] VO_Mission_Complete", Debug.Lines);
                // Four seconds on, the last scene loaded must still be the mission's art scene.
                Assert.Equal("[scene] Docks_Mission_1_Art loaded", Debug.Lines.FindLast(l => l.StartsWith("[scene]")));
                Host.Input("wait 2");
                // Two seconds more, and the last scene line must be MainMenu.
                Assert.Equal("[scene] MainMenu loaded", Debug.Lines.FindLast(l => l.StartsWith("[scene]")));
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TheTweensBeaconAndWaterMove()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Play.Input(ToYard);
                Transform bell = GameObject.Find("Bell").transform;
                Host.Input("wait 0.1");
                // Assert.Equal and Assert.NotEqual on Vector3 go through Equals, which compares
                // each float exactly rather than using the approximate ==. At 0.1 s the bell's
                // scale must differ from one.
                Assert.NotEqual(Vector3.one, bell.localScale);
                Host.Input("wait 1.9");
                // By 2 s the scale must be exactly one again.
                Assert.Equal(Vector3.one, bell.localScale);
                Transform beacon = GameObject.Find("Beacon(Clone)").transform;
                Material water = GameObject.Find("Water").GetComponent<Renderer>().material;
                float turned = beacon.eulerAngles.y;
                float scrolled = water.GetTextureOffset("_MainTex").x;
                Host.Input("wait 1");
                // DeltaAngle gives the shortest signed difference, so a turn from 300 to 30
                // degrees still reads 90. One second must turn the beacon 90 degrees, to one
                // decimal place.
                Assert.Equal(90f, Mathf.DeltaAngle(turned, beacon.eulerAngles.y), 1);
                // One second must scroll the water's main texture by 0.05 along x, to three
                // decimal places.
                Assert.Equal(0.05f, water.GetTextureOffset("_MainTex").x - scrolled, 3);
                Host.Input("wait 1");

                // The shutter is logged at 1.0, twice at 2.0, then at 1.0, and nothing else may be
                // tagged [tween].
                Assert.Equal(new[] { "[tween] Shutter at 1.0", "[tween] Shutter at 2.0", "[tween] Shutter at 2.0", "[tween] Shutter at 1.0" }, Tagged("[tween]"));
                // The shutter must also finish back at its local origin, within 0.001.
                Assert.True(GameObject.Find("Shutter").transform.localPosition.magnitude < 0.001f);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void ATweenToAMarkerEndsOnItInEitherCoordinateSpace()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                // Each pass builds its own holder, target and marker, so the two coordinate spaces
                // never share objects.
                foreach (AnimTween.CoordinateSpace space in new[] { AnimTween.CoordinateSpace.Local, AnimTween.CoordinateSpace.Global })
                {
                    // Placing the holder away from the origin keeps a mix-up between local and
                    // world coordinates from passing the check.
                    GameObject holder = Editor.Object("Holder", (Transform)null, new Vector3(5f, 0f, 0f));
                    GameObject target = Editor.Object("Target", holder);
                    GameObject marker = Editor.Object("Marker", holder, new Vector3(0f, 2f, 0f));
                    AnimTween tween = holder.AddComponent<AnimTween>();
                    Editor.Set(tween, "targetObject", target);
                    Editor.Set(tween, "goToThisPosition", marker.transform);
                    Editor.Set(tween, "timeToComplete", 1f);
                    Editor.Set(tween, "coordinateSpace", space);
                    tween._Move();
                    // 1.5 s is past the timeToComplete of 1 s, so the tween has ended before the
                    // world positions are compared.
                    Host.Input("wait 1.5");
                    Assert.True(Vector3.Distance(marker.transform.position, target.transform.position) < 0.001f);
                }
            });
        }
    }

    [Fact]
    public void RestartingFromThePauseMenuStopsTheVoiceOverAndTheLevelStartsItsMusicAgain()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                // ToLevel is cut at its last "wait 4" and "wait 2.2" is put in its place, which
                // stops the script while VO_Briefing_1 is playing.
                Play.Input(Play.ToLevel.Substring(0, Play.ToLevel.LastIndexOf("wait 4")) + "wait 2.2");
                Assert.True(MasterAudio.IsSoundGroupPlaying("VO_Briefing_1"));
                // Pause, then choose secondary a second later to restart the level.
                Play.Input("choose home\nwait 1\nchoose secondary");
                // The briefing line must already be stopped here, before the reload.
                Assert.False(MasterAudio.IsSoundGroupPlaying("VO_Briefing_1"));
                Host.Input("wait 4");

                // After the restart, the base scene loads again, exploration music starts again
                // and the briefing begins anew.
                Play.InOrder("[music] Menu_Music", "[sound] VO_Briefing_1 stopped", "[scene] Docks_Mission_1_Base loaded", "[music] Exploration_Music", "[sound] VO_Briefing_1");
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void LinesKeepTheirDelaysALowerPriorityIsRefusedAndTheSetEndsOnce()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Host.Input("wait 5");
                PlayVO briefing = GameObject.Find("Briefing").GetComponent<PlayVO>();
                int finished = 0;
                // PlayLines returns true when it accepts the set; finished counts the calls of its
                // end callback.
                Assert.True(briefing.PlayLines(() => finished++, VOPriority.VOP_Medium));
                Host.Input("wait 0.95");
                Assert.False(MasterAudio.IsSoundGroupPlaying("VO_Briefing_1"));
                Host.Input("wait 0.1");
                Assert.True(MasterAudio.IsSoundGroupPlaying("VO_Briefing_1"));
                // A VOP_Low set is refused with false while the VOP_Medium set is playing.
                Assert.False(GameObject.Find("RadioChatter").GetComponent<PlayVO>().PlayLines(null, VOPriority.VOP_Low));
                // Line 1 ends at 2.5 s; its post-delay and the next pre-delay take 0.5 s more.
                Host.Input("wait 1.85");
                Assert.False(MasterAudio.IsSoundGroupPlaying("VO_Briefing_2"));
                Host.Input("wait 0.2");
                Assert.True(MasterAudio.IsSoundGroupPlaying("VO_Briefing_2"));
                Host.Input("wait 3");
                // By 6.1 s the callback has run exactly once and the manager is idle again.
                Assert.Equal(1, finished);
                Assert.False(Singleton<VOManager>.Instance.CurrentlyPlaying());
                // The refused chatter set must not have played later either.
                Assert.DoesNotContain("[sound] VO_Radio_Chatter", Debug.Lines);
            });
        }
    }

    [Fact]
    public void DestroyingTheVoiceOverManagerStopsItsLine()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                // Starts the chatter through the high-priority call, then destroys the manager
                // half a second into the line.
                GameObject.Find("RadioChatter").GetComponent<PlayVO>().TriggerPlayHighPriority();
                Host.Input("wait 0.5");
                Object.Destroy(Singleton<VOManager>.Instance);
                Host.Input("wait 0.1");
                Assert.False(MasterAudio.IsSoundGroupPlaying("VO_Radio_Chatter"));
                Assert.Contains("[sound] VO_Radio_Chatter stopped", Debug.Lines);
            });
        }
    }

    [Fact]
    public void AWhimsyFiresOnlyItsFirstMatchingEntryAndItsCooldownBlocksTheRest()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Whimsy yard = GameObject.Find("Yard").GetComponent<Whimsy>();
                // The inserted entry matches OnTriggerExit but has TriggerChance 0. Inserting at 0
                // moves every other entry up by one, so WhimsyParams[2] is the entry that was at
                // index 1, and it gets the 2 s cooldown.
                yard.WhimsyParams.Insert(0, new WhimsyParameters { WhimsyEvent = WhimsyEventType.OnTriggerExit, SoundToPlay = "Objective_Update", TriggerChance = 0f });
                yard.WhimsyParams[2].Cooldown = 2f;
                yard.TriggerWhimsy(WhimsyEventType.OnTriggerExit);
                yard.TriggerWhimsy(WhimsyEventType.OnTriggerEnter);
                Assert.DoesNotContain("[sound] Door_Creak", Debug.Lines);
                // 2.1 s is just past that 2 s cooldown, so the next enter trigger can fire.
                Host.Input("wait 2.1");
                yard.TriggerWhimsy(WhimsyEventType.OnTriggerEnter);

                Assert.Single(Debug.Lines.FindAll(l => l == "[sound] Door_Creak"));
                // The zero-chance entry's sound must never have played.
                Assert.DoesNotContain("[sound] Objective_Update", Debug.Lines);
                Assert.Equal(2, Tagged("[music] Exploration_Music").Count);
            });
        }
    }

    [Fact]
    public void SoundsThatCannotPlayArePassedOverAndAPitchChangeEndsOnItsTarget()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Host.Input("wait 5");
                int finished = 0;
                // The first line's name is empty, so the set opens with a line that cannot play.
                List<VOLine> lines = new List<VOLine> { new VOLine { LineName = string.Empty }, new VOLine { LineName = "VO_Alfred_Warning" } };
                // The set is accepted anyway. The empty line is passed over and VO_Alfred_Warning
                // plays, with a single call of the callback.
                Assert.True(Singleton<VOManager>.Instance.PlayLines(lines, () => finished++));
                // A player whose group name was left empty, with its follow-up set.
                SoundPlayer horn = GameObject.Find("Horn").GetComponent<SoundPlayer>();
                horn.soundGroupName = string.Empty;
                horn.Play();
                Host.Input("wait 3");

                Assert.Equal(1, finished);
                Assert.False(Singleton<VOManager>.Instance.CurrentlyPlaying());
                Assert.Contains("[sound] VO_Alfred_Warning", Debug.Lines);
                // Because the group name is empty, the logged error ends right after the colon and
                // space, and it must be the run's only error.
                Assert.Equal(new[] { "Sound result was null for sound: " }, Engine.Errors);

                // From 1 to 0.4 the lerp's last step lands a bit off 0.4; the change still ends there.
                PlaySoundResult hum = AudioManager.PlaySound("Ship_Horn", horn.transform);
                AudioSource source = hum.ActingVariation.GetComponent<AudioSource>();
                horn.StartCoroutine(AudioManager.ChangePitchOverTimeCoroutine(hum, 1f, 0.4f, 0.5f));
                Host.Input("wait 1");
                // The change lasts 0.5 s and a full second has passed, so it must end exactly on
                // 0.4; this is a plain float compare with no tolerance.
                Assert.Equal(0.4f, source.pitch);
                source.pitch = 1f;
                Host.Input("wait 0.1");
                // The pitch stays where it was set, so the finished coroutine no longer writes it.
                Assert.Equal(1f, source.pitch);
            });
        }
    }

    [Fact]
    public void ThePuddleSplashesForABodyOfItsPhysicMaterialWhateverItsTag()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                // A new material goes on both the character's controller and the puddle's first
                // sound group.
                PhysicMaterial boots = new PhysicMaterial("Boots");
                GameObject.Find("ThirdPersonBatman").GetComponent<CharacterController>().sharedMaterial = boots;
                ContactEffects.ContactSoundGroup splash = GameObject.Find("Puddle").GetComponent<ContactEffects>().soundGroups[0];
                // The group's tag is set to "Dog", yet the splash must still play on the walk,
                // matched through the shared material.
                splash.incomingTag = "Dog";
                splash.incomingPhysicMaterial = boots;
                Play.Input(ToYard);

                Assert.Contains("[sound] Puddle_Splash volume 0.6", Debug.Lines);
            });
        }
    }
}
