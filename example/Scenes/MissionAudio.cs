using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The story mission's sound: Core's sound groups and their buses; the mission manager's whimsies
/// (the briefing at the start, a chime on each objective, the closing line it waits for); and, with
/// the dock's art, the quay to the right of the start (x 6..25, z -3), which Batman walks along:
/// a puddle, a chained gate, radio chatter, the yard whose whimsy does each of its kinds of action,
/// and the warehouse with its mixer zone, shutter and bell. The level starts its own music.
/// </summary>
public static class MissionAudio
{
    const float Quay = -3f;

    /// <summary>Core's MasterAudio: the groups the level names, with their clip lengths and buses.</summary>
    public static void SoundGroups(MasterAudio master)
    {
        string[] voice = { "VO_Briefing_1", "VO_Briefing_2", "VO_Radio_Chatter", "VO_Alfred_Warning", "VO_Mission_Complete" };
        float[] voiceLength = { 1.5f, 1.5f, 5f, 2f, 3f };
        for (int i = 0; i < voice.Length; i++)
        {
            master.AddSoundGroup(voice[i], voiceLength[i], "VO");
        }
        foreach (string effect in new[] { "Puddle_Splash", "Gate_Rattle", "Door_Creak", "Crane_Creak", "Gull_Cry", "FloodLight_On", "Objective_Update" })
        {
            master.AddSoundGroup(effect, 1f, "SFX");
        }
        master.AddSoundGroup("Alarm_Siren", 3f, "SFX");
        master.AddSoundGroup("Ship_Horn", 3f, "AMB");
        master.AddSoundGroup("Ship_Horn_Echo", 2f, "AMB");
        master.AddSoundGroup("Stinger_Discovery", 2f, null);
    }

    /// <summary>The base scene: the mission manager's whimsies and the lines they play.</summary>
    public static void Build()
    {
        MissionManager manager = GameObject.Find("MissionManager").GetComponent<MissionManager>();
        Transform radio = Editor.Object("BatRadio", manager.gameObject).transform;

        PlayVO briefing = Voice("Briefing", radio, Line(1f, "VO_Briefing_1", 0.25f), Line(0.25f, "VO_Briefing_2", 0.25f));
        Whimsy start = Reaction("MissionStartWhimsy", manager.transform, WhimsyEventType.OnGameplayTrigger);
        Editor.On(start.WhimsyParams[0], "Event", briefing.TriggerPlayMediumPriority);
        Editor.Set(manager, "MissionStartWhimsy", start);

        Whimsy updated = Reaction("MissionUpdatedWhimsy", manager.transform, WhimsyEventType.OnGameplayTrigger);
        updated.WhimsyParams[0].SoundToPlay = "Objective_Update";
        Editor.Set(manager, "MissionUpdatedWhimsy", updated);

        PlayVO complete = Voice("MissionCompleteLine", radio, Line(0.5f, "VO_Mission_Complete", 0.5f));
        Whimsy end = Reaction("MissionEndWhimsy", manager.transform, WhimsyEventType.OnGameplayTrigger);
        Editor.On(end.WhimsyParams[0], "Event", complete.TriggerPlayHighPriority);
        Editor.Set(manager, "MissionEndWhimsy", end);
    }

    /// <summary>
    /// The art scene, whose scripts start once Batman stands in the level: the level's music, the
    /// ship's horn, the mixer's outdoor snapshot, the water, and the quay.
    /// </summary>
    public static void BuildArt()
    {
        // The level state starts in exploration and switches only on a change, so the level itself
        // starts the mission's exploration playlist.
        Reaction("LevelMusic", (Transform)null, WhimsyEventType.OnStart).WhimsyParams[0].PlaylistToPlay = GameState.GS_Gameplay_Exploration;

        GameObject ship = Editor.Object("Ship", (Transform)null, new Vector3(30f, 0f, 30f));
        SoundPlayer horn = Editor.Object("Horn", ship).AddComponent<SoundPlayer>();
        horn.soundGroupName = "Ship_Horn";
        horn.delay = 2f;
        horn.AutoPlayOnStart = true;
        horn.FollowUpSound = Editor.Object("HornEcho", ship).AddComponent<SoundPlayer>();
        horn.FollowUpSound.soundGroupName = "Ship_Horn_Echo";
        horn.FollowUpSound.delay = 0.5f;

        AudioMixer mixer = new AudioMixer("DocksMixer");
        AudioMixerSnapshot outdoor = new AudioMixerSnapshot(mixer, "Outdoor");
        Editor.Object("MixerDefault").AddComponent<SwitchMixerSnapshot>().Snapshot = outdoor;

        GameObject water = Editor.Object("Water", (Transform)null, new Vector3(15f, -0.4f, -8f));
        water.AddComponent<MeshRenderer>();
        Editor.Set(water.AddComponent<ScrollUVs>(), "_scrollSpeed", new Vector2(0.05f, 0.02f));

        Quayside(mixer, outdoor);
    }

    static void Quayside(AudioMixer mixer, AudioMixerSnapshot outdoor)
    {
        ContactEffects puddle = Volume("Puddle", 7f, new Vector3(1f, 1f, 3f)).AddComponent<ContactEffects>();
        puddle.soundGroups = new[] { new ContactEffects.ContactSoundGroup { type = ContactEffects.CollisionType.OnTriggerEnter, sound = "Puddle_Splash", incomingTag = string.Empty, volumeOverride = 0.6f } };

        PlayVO chatter = Voice("RadioChatter", null, Line(0f, "VO_Radio_Chatter", 0f));
        chatter.transform.position = new Vector3(11f, 2f, Quay);
        Whimsy chatterZone = Reaction("ChatterZone", Volume("ChatterZone", 11f, new Vector3(1f, 3f, 3f)), WhimsyEventType.OnTriggerEnter);
        Editor.On(chatterZone.WhimsyParams[0], "Event", chatter.TriggerPlayLowPriority);

        Yard();

        // Past the start's camera volume: the gate's kinematic body meets every collider it
        // overlaps.
        GameObject gate = Volume("Gate", 21f, new Vector3(1f, 3f, 3f));
        Editor.Set(gate.AddComponent<SoundTrigger>(), "TriggerSound", "Gate_Rattle");
        gate.GetComponent<Rigidbody>().isKinematic = true;

        GameObject warehouse = Editor.Object("Warehouse", (Transform)null, new Vector3(24.5f, 0f, Quay));
        AudioSnapshotManager zone = warehouse.AddComponent<AudioSnapshotManager>();
        zone.SnapshotRadius = 2.5f;
        zone.Mixer = mixer;
        zone.OnEnterSnapshotProfiles = new[] { Profile(new AudioMixerSnapshot(mixer, "Warehouse"), 0.6f), Profile(new AudioMixerSnapshot(mixer, "Reverb"), 0.2f) };
        zone.OnExitSnapshotProfiles = new[] { Profile(outdoor, 1f) };
    }

    /// <summary>
    /// The yard: walking in creaks its door, puffs dust, spawns a turning beacon, swings the crane
    /// (whose clip creaks), lights the flood light, clears the fog, breaks the old crate, buzzes the
    /// controller, plays the discovery stinger, a gull, Alfred's warning, slides the warehouse
    /// shutter, rings the bell and sets off the alarm; walking out brings the exploration music back.
    /// </summary>
    static void Yard()
    {
        GameObject yard = Volume("Yard", 15f, new Vector3(2f, 3f, 4f));
        Whimsy whimsy = Reaction("Yard", yard, WhimsyEventType.OnTriggerEnter, WhimsyEventType.OnTriggerExit);
        WhimsyParameters enter = whimsy.WhimsyParams[0];
        whimsy.WhimsyParams[1].PlaylistToPlay = GameState.GS_Gameplay_Exploration;

        enter.SoundToPlay = "Door_Creak";
        GameObject dust = Editor.Object("Dust", yard, new Vector3(0f, 0.5f, 1f));
        enter.ParticleToPlay = dust.AddComponent<ParticleSystem>();
        enter.ParticleToPlay.startLifetime = 1.5f;
        dust.SetActive(false);
        Host.Watch(dust, "whimsy");

        GameObject beacon = Engine.CreatePrefab("Beacon");
        beacon.AddComponent<ParticleFX01.Rotating>().rotationSpeed = new Vector3(0f, 90f, 0f);
        Host.WatchSpawns(typeof(ParticleFX01.Rotating));
        enter.SpawnObject = beacon;
        enter.SpawnObjectTransform = Editor.Object("BeaconMount", yard, new Vector3(0f, 3f, 2f)).transform;

        enter.AnimatorToTrigger = Crane(yard);
        enter.TriggerName = "Swing";

        GameObject floodLight = Editor.Object("FloodLight", yard, new Vector3(0f, 4f, 2f));
        floodLight.SetActive(false);
        Host.Watch(floodLight, "whimsy");
        Whimsy light = Reaction("FloodLight", floodLight, WhimsyEventType.OnEnable, WhimsyEventType.WhimsyTrigger);
        light.WhimsyParams[0].SoundToPlay = "FloodLight_On";
        light.TimerLength = 3f;
        light.WhimsyParams[1].ObjectToDisable = floodLight;
        enter.ObjectToEnable = floodLight;

        GameObject fog = Editor.Object("Fog", yard);
        Host.Watch(fog, "whimsy");
        enter.ObjectToDisable = fog;
        GameObject crate = Editor.Object("OldCrate", yard, new Vector3(1f, 0f, -1.5f));
        crate.AddComponent<DestroyWatch>().Tag = "whimsy";
        enter.ObjectToDestroy = crate;
        enter.HapticID = HapticFeedbackID.Haptic2;

        AudioStinger stinger = yard.AddComponent<AudioStinger>();
        Editor.Set(stinger, "StingerIdentifier", "Stinger_Discovery");
        Editor.Set(stinger, "StartStingerDelay", 0.5f);
        Editor.On(enter, "Event", () => stinger.PlayQTEStinger(yard.transform));
        SoundEventPlayer gulls = yard.AddComponent<SoundEventPlayer>();
        Editor.On(enter, "Event", () => gulls.RuntimePlaySoundEvent("Gull_Cry"));
        PlayVO warning = Voice("AlfredWarning", null, Line(0.5f, "VO_Alfred_Warning", 0.5f));
        Editor.On(enter, "Event", warning.TriggerPlayHighPriority);
        AnimTween shutter = Tween("Shutter", new Vector3(26f, 0f, Quay), new Vector3(0f, 2f, 0f), 1f, iTween.EaseType.easeInOutSine);
        Host.WatchScroll(((GameObject)Editor.Get(shutter, "targetObject")).transform, "tween", 1f);
        Editor.On(enter, "Event", shutter._Move);
        AnimTween bell = Tween("Bell", new Vector3(15f, 3f, Quay + 2f), new Vector3(0.5f, 0.5f, 0.5f), 1f, iTween.EaseType.linear);
        Editor.On(enter, "Event", bell._PunchScale);

        Whimsy alarm = Reaction("Alarm", yard.transform, WhimsyEventType.WhimsyTrigger);
        alarm.WhimsyParams[0].SoundToPlay = "Alarm_Siren";
        alarm.WhimsyParams[0].PlaylistToPlay = GameState.GS_Gameplay_Combat;
        enter.OtherWhimsyToTrigger.Add(alarm);
    }

    /// <summary>The dock crane: "Swing" plays its 2 s clip, whose event creaks through its SoundPlayer.</summary>
    static Animator Crane(GameObject yard)
    {
        GameObject crane = Editor.Object("Crane", yard, new Vector3(1.5f, 0f, 2f));
        crane.AddComponent<SoundPlayer>();
        AnimatorController controller = new AnimatorController { name = "Crane" };
        controller.AddState("Idle");
        AnimatorState swing = controller.AddState("Swing", 2f);
        swing.motion.AddEvent(new AnimationEvent { time = 0.5f, functionName = "PlayAnimEvent", stringParameter = "Crane_Creak" });
        controller.AddAnyStateTransition(swing).AddCondition(AnimatorConditionMode.If, 0f, "Swing");
        Animator animator = crane.AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        return animator;
    }

    /// <summary>An AnimTween on a holder with its target as a child, eased as the inspector chose.</summary>
    static AnimTween Tween(string name, Vector3 position, Vector3 amount, float time, iTween.EaseType ease)
    {
        GameObject holder = Editor.Object(name + "Tween", (Transform)null, position);
        GameObject target = Editor.Object(name, holder);
        AnimTween tween = holder.AddComponent<AnimTween>();
        Editor.Set(tween, "targetObject", target);
        Editor.Set(tween, "amount", amount);
        Editor.Set(tween, "timeToComplete", time);
        Editor.Set(tween, "easeType", ease);
        Editor.Set(tween, "delayBeforeStartingReturn", 2f);
        Editor.Set(tween, "returnTimeToComplete", time);
        Editor.Set(tween, "returnEaseType", ease);
        return tween;
    }

    /// <summary>A trigger box across the quay at x.</summary>
    static GameObject Volume(string name, float x, Vector3 size)
    {
        GameObject go = Editor.Object(name, (Transform)null, new Vector3(x, 0f, Quay));
        BoxCollider box = Editor.Box(go, size);
        // Clear of the ground.
        box.center = new Vector3(0f, size.y / 2f + 0.1f, 0f);
        box.isTrigger = true;
        return go;
    }

    /// <summary>A Whimsy with one entry for each event given, in that order.</summary>
    static Whimsy Reaction(string name, GameObject on, params WhimsyEventType[] events)
    {
        Whimsy whimsy = on.AddComponent<Whimsy>();
        foreach (WhimsyEventType type in events)
        {
            whimsy.WhimsyParams.Add(new WhimsyParameters { WhimsyEvent = type, WhimsyName = name });
        }
        return whimsy;
    }

    static Whimsy Reaction(string name, Transform parent, params WhimsyEventType[] events)
    {
        return Reaction(name, Editor.Object(name, parent), events);
    }

    static PlayVO Voice(string name, Transform at, params VOLine[] lines)
    {
        PlayVO voice = Editor.Object(name).AddComponent<PlayVO>();
        voice.PlayVOTransform = at != null ? at : voice.transform;
        voice.Lines = new List<VOLine>(lines);
        return voice;
    }

    static VOLine Line(float preDelay, string name, float postDelay)
    {
        return new VOLine { PreDelayTime = preDelay, LineName = name, PostDelayTime = postDelay };
    }

    static SnapshotTransitionProfile Profile(AudioMixerSnapshot snapshot, float weight)
    {
        return new SnapshotTransitionProfile { Snapshot = snapshot, Weight = weight };
    }
}

/// <summary>Host side: prints "[tag] name destroyed" when the game destroys the object, not when its scene unloads.</summary>
public class DestroyWatch : MonoBehaviour
{
    public string Tag;

    void OnDestroy()
    {
        if (gameObject.scene.isLoaded)
        {
            Engine.Print(Tag, name + " destroyed");
        }
    }
}
