using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// "Docks_Mission_1_Base", the story mission: the level's managers (BatmanStateManager,
/// MissionManager), the player start, the camera Batman starts under, an
/// enemy spawn, the objectives (two radio uplinks to establish and a weapon crate to smash, each by
/// walking up to it and pressing primary) and a live cable that kills Batman. Its MultiSceneLoader
/// adds the art sub-scene, "Docks_Mission_1_Art", with the ground (and the grapple point manager,
/// MissionEquipment.BuildArt). MissionEquipment adds what the equipment needs.
/// </summary>
public static class MissionScene
{
    public const string Name = "Docks_Mission_1_Base";
    public const string Art = "Docks_Mission_1_Art";

    public static void Build()
    {
        Host.WatchSpawns(typeof(BatmanController));
        Host.WatchSpawns(typeof(Enemy));
        MultiSceneLoader loader = Editor.Object("MultiSceneLoader").AddComponent<MultiSceneLoader>();
        loader.SceneList = Editor.Asset<BriveLor.BuildSceneList>("Docks_Mission_1_Scenes");
        loader.SceneList.SceneNames = new List<string> { Art };

        BatmanStateManager state = Editor.Object("BatmanStateManager").AddComponent<BatmanStateManager>();
        state.EnemyManagerPrefab = Engine.CreatePrefab("EnemyManager").AddComponent<EnemyManager>();
        // MissionCombat gives the combat manager its stingers.
        state.CombatManagerPrefab = Engine.CreatePrefab("CombatManager").AddComponent<CombatManager>();
        MissionManager();

        Editor.Object("PlayerStart").AddComponent<PlayerStartComponent>().BatmanPrefab = BatmanPrefab.Build();
        // The camera Batman starts under; the camera issue adds the level's other cameras.
        GameObject startCamera = Editor.Object("StartCamera", (Transform)null, new Vector3(0f, 3f, -6f));
        GameObject cameraVolume = Editor.Object("StartCameraVolume", (Transform)null, new Vector3(0f, 3f, 8f));
        Editor.Box(cameraVolume, new Vector3(40f, 6f, 40f)).isTrigger = true;
        cameraVolume.AddComponent<CameraVolume>().Camera = startCamera;
        MissionCameras.Build();

        GameObject spawn = Editor.Object("EnemySpawn", (Transform)null, new Vector3(-15f, 0f, 5f));
        spawn.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        spawn.AddComponent<EnemySpawnComponent>().EnemySpawnPrefab = ThugPrefab.Build();

        MissionObjective radio = Objective("Radio_1", EObjectiveType.EOT_Uplink, new Vector3(0f, 0f, 5f));
        Editor.On(radio.GetComponent<InteractVolume>(), "OnInteractUsed", radio.OnObjectiveComplete);
        MissionObjective crate = Objective("WeaponCrate", EObjectiveType.EOT_WeaponCrate, new Vector3(0f, 0f, 10f));
        crate.bTriggerOnDisable = true;
        Host.Watch(crate.gameObject, "objective");
        Editor.On(crate.GetComponent<InteractVolume>(), "OnInteractUsed", () => crate.gameObject.SetActive(false));
        MissionObjective radio2 = Objective("Radio_2", EObjectiveType.EOT_Uplink, new Vector3(0f, 0f, 15f));
        Editor.On(radio2.GetComponent<InteractVolume>(), "OnInteractUsed", radio2.OnObjectiveComplete);

        // A live cable to the right of the start: a projectile that never moves.
        GameObject cable = Editor.Object("LiveCable", (Transform)null, new Vector3(4f, 1f, 0.5f));
        Projectile shock = cable.AddComponent<Projectile>();
        shock.UpdateMovement = false;
        shock.Damage = 1000;
        cable.GetComponent<Rigidbody>().isKinematic = true;
        cable.GetComponent<Rigidbody>().useGravity = false;
        SphereCollider reach = cable.GetComponent<SphereCollider>();
        reach.radius = 1.5f;
        reach.isTrigger = true;
        Balloon(new Vector3(-4f, 2.5f, -6f));
        MissionCombat.Build(state);
        MissionAudio.Build();
        MissionEquipment.Build();
    }

    /// <summary>A collectible balloon a batarang pops; once popped it stays gone in later visits.</summary>
    static void Balloon(Vector3 position)
    {
        GameObject balloon = Editor.Object("Balloon", (Transform)null, position);
        Host.Watch(balloon, "balloon");
        balloon.AddComponent<BallonCollectible>();
        Editor.Box(balloon, new Vector3(0.6f, 0.8f, 0.6f));
        Whimsy pop = balloon.AddComponent<Whimsy>();
        pop.WhimsyParams.Add(new WhimsyParameters { SoundToPlay = "Balloon_Pop", ObjectToDestroy = balloon });
        balloon.AddComponent<BatarangTarget>().OnHitWhimsy = pop;
    }

    /// <summary>The art sub-scene: the dock's ground.</summary>
    public static void BuildArt()
    {
        GameObject ground = Editor.Object("Ground", (Transform)null, new Vector3(0f, -0.5f, 5f));
        Editor.Box(ground, new Vector3(60f, 1f, 60f));
        MissionAudio.BuildArt();
        MissionEquipment.BuildArt();
    }

    /// <summary>
    /// The mission the scanner shows: both objective types are required; their counts start at zero
    /// and the level's objectives add to them.
    /// </summary>
    static void MissionManager()
    {
        MissionManager manager = Editor.Object("MissionManager").AddComponent<MissionManager>();
        Editor.Set(manager, "MissionIdentifier", Missions.Story);
        Editor.Set(manager, "CurrentMission", new Mission
        {
            NameKey = Missions.Story + "_Title",
            EMT_Type = EMissionType.EMT_ESTABLISH_COMM_RADIO,
            Parameters = new[] { Parameter(EObjectiveType.EOT_Uplink, "OBJECTIVE_UPLINKS"), Parameter(EObjectiveType.EOT_WeaponCrate, "OBJECTIVE_CRATES") },
        });
        BatmanUnlockIcons icons = Editor.Asset<BatmanUnlockIcons>("MissionCompleteIcons");
        GameObject stamp = Engine.CreatePrefab("MissionCompleteStamp");
        Editor.Set(stamp.AddComponent<MissionUpgrade>(), "UIText", Editor.Object("UpgradeAmount", stamp).AddComponent<UnityEngine.UI.Text>());
        icons.DefaultIcon = stamp;
        Editor.Set(manager, "MissionCompleteIcons", icons);
    }

    static MissionParameter Parameter(EObjectiveType type, string nameKey)
    {
        MissionParameter parameter = new MissionParameter();
        Editor.Set(parameter, "EOT_ObjectiveType", type);
        Editor.Set(parameter, "bIsRequiredForMissionComplete", true);
        Editor.Set(parameter, "NameKey", nameKey);
        return parameter;
    }

    /// <summary>An objective Batman walks up to and uses.</summary>
    static MissionObjective Objective(string name, EObjectiveType type, Vector3 position)
    {
        GameObject go = Editor.Object(name, (Transform)null, position);
        MissionObjective objective = go.AddComponent<MissionObjective>();
        Editor.Set(objective, "EOT_ObjectiveType", type);
        Interact(go, go);
        return objective;
    }

    /// <summary>
    /// A volume Batman walks up to: entering it shows the prompt, primary uses it (the caller wires
    /// what using it does).
    /// </summary>
    internal static InteractVolume Interact(GameObject go, GameObject triggerObject)
    {
        BoxCollider volume = Editor.Box(go, new Vector3(2f, 2f, 2f));
        volume.center = new Vector3(0f, 1f, 0f);
        volume.isTrigger = true;
        InteractVolume interact = go.AddComponent<InteractVolume>();
        interact.TriggerObject = triggerObject;
        interact.InteractAnimTrigger = string.Empty;
        GameObject prompt = Editor.Object(go.name + " prompt", go, new Vector3(0f, 2f, 0f));
        prompt.SetActive(false);
        Host.Watch(prompt, "prompt");
        Editor.On(interact, "OnInteractVolumeEntered", () => prompt.SetActive(true));
        Editor.On(interact, "OnInteractVolumeExited", () => prompt.SetActive(false));
        Editor.On(interact, "OnInteractUsed", () => prompt.SetActive(false));
        return interact;
    }
}
