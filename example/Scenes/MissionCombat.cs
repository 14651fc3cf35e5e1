using UnityEngine;

/// <summary>
/// The mission level's fights and enemy AI, east and west of the objective path: the combat
/// manager's stingers; a thug patrolling two nodes north-east (x 12, z 10..18); a warehouse fight
/// south-east, a combat volume (x 3..23, z -27..-7, the ground its thugs see) with two linked
/// thugs; a steam vent south-west (-6, -9) that scalds Batman; and a crane north-west whose switch
/// (-9, 16) drops its load on the thug standing under it (-12, 16).
/// </summary>
public static class MissionCombat
{
    public static void Build(BatmanStateManager state)
    {
        CombatWatch.Start();
        Editor.Set(state.CombatManagerPrefab, "StartCombatStinger", Stinger(state.CombatManagerPrefab, "CombatStartStinger"));
        Editor.Set(state.CombatManagerPrefab, "EndCombatStinger", Stinger(state.CombatManagerPrefab, "CombatEndStinger"));
        Patrol();
        Warehouse();
        SteamVent();
        Crane();
    }

    static AudioStinger Stinger(CombatManager manager, string sound)
    {
        AudioStinger stinger = Editor.Object(sound, manager.gameObject).AddComponent<AudioStinger>();
        Editor.Set(stinger, "StingerIdentifier", sound);
        return stinger;
    }

    /// <summary>A thug prefab of its own name and health that rages after six hits.</summary>
    static Enemy Thug(string name, float health)
    {
        Enemy thug = ThugPrefab.Build();
        thug.name = name;
        thug.GetComponent<HealthComponent>().MaxHealth = health;
        thug.RageLimit = 5;
        return thug;
    }

    static EnemySpawnComponent Spawn(Enemy prefab, Vector3 position, float yaw)
    {
        GameObject spawn = Editor.Object(prefab.name + "Spawn", (Transform)null, position);
        spawn.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        EnemySpawnComponent component = spawn.AddComponent<EnemySpawnComponent>();
        component.EnemySpawnPrefab = prefab;
        return component;
    }

    /// <summary>Walks north to (12, 18), waits a second, turns and walks back to (12, 10), and so on.</summary>
    static void Patrol()
    {
        PatrolPath path = Editor.Object("DockPatrol").AddComponent<PatrolPath>();
        foreach (float z in new[] { 10f, 18f })
        {
            PatrolNode node = Editor.Object("PatrolNode", path.gameObject, new Vector3(12f, 0f, z)).AddComponent<PatrolNode>();
            node.WaitTimeAtPatrolNode = 1f;
            path.PatrolPoints.Add(node);
        }
        Spawn(Thug("PatrolThug", 150f), new Vector3(12f, 0f, 10f), 0f).Path = path;
    }

    /// <summary>
    /// Batman fights at (12, -17) facing east, the enemies 2 m from him at 0 and 45 degrees either
    /// side. Each thug brings the other into its fight.
    /// </summary>
    static void Warehouse()
    {
        GameObject volume = Editor.Object("WarehouseFight", (Transform)null, new Vector3(13f, 1f, -17f));
        Editor.Box(volume, new Vector3(20f, 2f, 20f)).isTrigger = true;
        CombatVolume combat = volume.AddComponent<CombatVolume>();
        GameObject spot = Editor.Object("BatmanSpot", volume, new Vector3(-1f, -1f, 0f));
        spot.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        combat.VolumeData.BatmanTransform = spot.transform;
        combat.CombatDistance = 2f;
        combat.CombatAngle = 45f;

        EnemySpawnComponent brawler = Spawn(Thug("Brawler", 120f), new Vector3(16f, 0f, -18f), -90f);
        EnemySpawnComponent lookout = Spawn(Thug("Lookout", 120f), new Vector3(16f, 0f, -16f), -90f);
        brawler.LinkedSpawnedEnemies.Add(lookout);
        lookout.LinkedSpawnedEnemies.Add(brawler);
    }

    /// <summary>A jet of steam that scalds whoever walks into it for 25.</summary>
    static void SteamVent()
    {
        GameObject vent = Editor.Object("SteamVent", (Transform)null, new Vector3(-6f, 1f, -9f));
        Projectile steam = vent.AddComponent<Projectile>();
        steam.UpdateMovement = false;
        steam.Damage = 25;
        vent.GetComponent<Rigidbody>().isKinematic = true;
        vent.GetComponent<Rigidbody>().useGravity = false;
        vent.GetComponent<SphereCollider>().isTrigger = true;
    }

    /// <summary>Primary at the switch drops the crane's load: 100 damage to every enemy in the drop zone.</summary>
    static void Crane()
    {
        Spawn(Thug("Sentry", 30f), new Vector3(-12f, 0f, 16f), -90f);
        GameObject zone = Editor.Object("CraneDropZone", (Transform)null, new Vector3(-12f, 1f, 16f));
        Editor.Box(zone, new Vector3(3f, 2f, 3f)).isTrigger = true;
        zone.AddComponent<Rigidbody>().isKinematic = true;
        zone.GetComponent<Rigidbody>().useGravity = false;
        DamageVolume drop = zone.AddComponent<DamageVolume>();
        Editor.Set(drop, "DamageType", EDmgType.EDmgType_Explosive);
        Editor.Set(drop, "DmgAmount", 100f);

        GameObject craneSwitch = Editor.Object("CraneSwitch", (Transform)null, new Vector3(-9f, 0f, 16f));
        Editor.On(MissionScene.Interact(craneSwitch, zone), "OnInteractUsed", drop.CauseDamage);
    }
}
