using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Tutorial_Base", the combat tutorial: a TutorialCombatManager as the combat manager, a thug 10 m
/// north of Batman's start with the two thugs its fight brings for the counters, the arena (a combat
/// volume, Batman's spot (0, 0, 8) facing north), and the tutorial prompts with their manager:
/// look at the thug, walk to him, then one prompt for each of the fight's stages, started by
/// Batman's tutorial whimsies. Swing prompts count together and finish twice at most.
/// </summary>
public static class TutorialScene
{
    public const string Name = "Tutorial_Base";

    public static void Build()
    {
        Host.WatchSpawns(typeof(BatmanController));
        Host.WatchSpawns(typeof(Enemy));
        CombatWatch.Start();
        MultiSceneLoader loader = Editor.Object("MultiSceneLoader").AddComponent<MultiSceneLoader>();
        loader.SceneList = Editor.Asset<BriveLor.BuildSceneList>("Tutorial_Scenes");
        loader.SceneList.SceneNames = new List<string> { MissionScene.Art };

        BatmanStateManager state = Editor.Object("BatmanStateManager").AddComponent<BatmanStateManager>();
        state.EnemyManagerPrefab = Engine.CreatePrefab("EnemyManager").AddComponent<EnemyManager>();
        TutorialCombatManager combat = Engine.CreatePrefab("TutorialCombatManager").AddComponent<TutorialCombatManager>();
        combat.TutorialTime = 1f;
        combat.NumPunchesForAttackTutorial = 3;
        combat.NumOfCountersForTutorial = 2;
        state.CombatManagerPrefab = combat;
        BatmanController batman = EndlessScene.Level(Missions.Tutorial, EMissionType.EMT_DEFEAT_THE_GUARDS);

        GameObject arena = Editor.Object("Arena", (Transform)null, new Vector3(0f, 1f, 8f));
        Editor.Box(arena, new Vector3(10f, 2f, 8f)).isTrigger = true;
        CombatVolume volume = arena.AddComponent<CombatVolume>();
        volume.VolumeData.BatmanTransform = Editor.Object("BatmanSpot", arena, new Vector3(0f, -1f, 0f)).transform;
        volume.CombatDistance = 2f;
        volume.CombatAngle = 45f;

        // A dummy the punches cannot hurt; the counter thugs come in for the last stage.
        GameObject spawn = Editor.Object("ThugSpawn", (Transform)null, new Vector3(0f, 0f, 10f));
        spawn.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        EnemySpawnComponent thug = spawn.AddComponent<EnemySpawnComponent>();
        thug.EnemySpawnPrefab = Thug("TrainingThug", 1000f);
        thug.BattleOnlyPrefabEnemies = new List<Enemy> { Thug("LeftThug", 100f), Thug("RightThug", 100f) };

        Prompts(batman.BatmanAttackComp, spawn);
    }

    /// <summary>A thug that never rages and falls down for good on the tutorial's Death trigger.</summary>
    static Enemy Thug(string name, float health)
    {
        Enemy thug = ThugPrefab.Build();
        thug.name = name;
        thug.GetComponent<HealthComponent>().MaxHealth = health;
        thug.RageLimit = 100;
        AnimatorState death = BatmanCombat.Triggered((AnimatorController)thug.GetComponent<Animator>().runtimeAnimatorController, "Death", 1.5f, null);
        death.nextState = death;
        return thug;
    }

    /// <summary>
    /// The prompts, each showing its text on the panel ahead until its trackers have all happened. Ending
    /// "Look" starts "Walk"; the stage whimsies turn on the fight's prompts, which start themselves.
    /// </summary>
    static void Prompts(BatmanAttackComponent attack, GameObject thug)
    {
        // Made before the prompts, the manager starts first; placed after their panel in the scene,
        // it is destroyed after them when the level unloads (they unregister through it).
        GameObject panel = Editor.Object("TutorialPanel", (Transform)null, new Vector3(0f, 2f, 4f));
        TutorialManager manager = Editor.Object("TutorialManager").AddComponent<TutorialManager>();
        manager.TutorialLimits.Add(new GlobalTutorialLimit { TutorialName = "Swing", MaxFinishes = 2 });
        manager.TutorialTriggers.Add(new GlobalTutorialTrigger { EndingTutorialName = "Look", StartingTutorialName = "Walk" });

        LookAtTracker look = Editor.Asset<LookAtTracker>("LookAtThug");
        look.ObjectToTrack = thug;
        look.MaxViewingAngle = 5f;
        TimerTracker read = Editor.Asset<TimerTracker>("ReadTime");
        read.WaitTime = 1f;
        Prompt("LookPrompt", "Look", panel, "A thug waits ahead: look at him.", true, read, look);

        ButtonPressTracker up = Editor.Asset<ButtonPressTracker>("PressUp");
        up.MonitorDPadUp = true;
        CombatEventTracker fight = Editor.Asset<CombatEventTracker>("FightStarted");
        fight.TrackCombatStart = true;
        Prompt("WalkPrompt", "Walk", panel, "Press up to walk to him.", false, up, fight);

        ButtonPressTracker trigger = Editor.Asset<ButtonPressTracker>("PressTrigger");
        trigger.MonitorTriggerButton = true;
        attack.AttackTutorialWhimsy = Stage("AttackStage", attack, Prompt("PunchPrompt", "Punch", panel, "Press the trigger to punch.", true, trigger));
        attack.OffenseQTETutorialWhimsy = Stage("OffenseStage", attack, Prompt("SwingPrompt", "Swing", panel, "Swing the controller the way the arrow points.", true, Editor.Asset<WaggleTracker>("Swing")));
        attack.DefensiveQTETutorialWhimsy = Stage("DefenseStage", attack, Prompt("BlockPrompt", "Swing", panel, "Swing the way the arrow points to block, then mash the trigger.", true, Editor.Asset<WaggleTracker>("Block")));
        attack.CounterQTETutorialWhimsy = Stage("CounterStage", attack, Prompt("CounterPrompt", "Swing", panel, "Swing the way the arrow points when a thug strikes.", true, Editor.Asset<WaggleTracker>("Counter")));
    }

    /// <summary>A prompt and its text, hidden until the prompt starts.</summary>
    static TutorialPrompt Prompt(string name, string tutorial, GameObject panel, string text, bool autoStart, params GameEventTracker[] trackers)
    {
        GameObject go = Editor.Object(name, panel);
        GameObject shown = Editor.Object(name + "Text", panel);
        shown.SetActive(false);
        Host.Watch(shown, "tutorial");
        shown.AddComponent<Text>().text = text;
        TutorialPrompt prompt = go.AddComponent<TutorialPrompt>();
        prompt.GlobalTutorialName = tutorial;
        prompt.AutoStartTutorial = autoStart;
        prompt.TutorialTriggerEvents = new List<GameEventTracker>(trackers);
        prompt.TutorialStartWhimsy.Add(new WhimsyParameters { ObjectToEnable = shown });
        prompt.TutorialEndWhimsy.Add(new WhimsyParameters { ObjectToDisable = shown });
        return prompt;
    }

    /// <summary>The whimsy a stage of the fight triggers: it turns on the stage's prompt, off until then.</summary>
    static Whimsy Stage(string name, BatmanAttackComponent attack, TutorialPrompt prompt)
    {
        prompt.gameObject.SetActive(false);
        Whimsy whimsy = Editor.Object(name, attack.gameObject).AddComponent<Whimsy>();
        whimsy.WhimsyParams.Add(new WhimsyParameters { WhimsyEvent = WhimsyEventType.OnGameplayTrigger, ObjectToEnable = prompt.gameObject });
        return whimsy;
    }
}
