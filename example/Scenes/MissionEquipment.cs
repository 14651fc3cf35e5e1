using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What "Docks_Mission_1_Base" holds for the equipment, behind the start (z below -4): a rooftop
/// with a ledge grapple point, a ground grapple point, a batarang target, a turret with its baton
/// slot (live once Batman walks up to it) and a sniper; the objectives light up while scanned.
/// </summary>
public static class MissionEquipment
{
    public static void Build()
    {
        // Trigger volumes are on Ignore Raycast and tagged so a batarang flies through them.
        GameObject startVolume = GameObject.Find("StartCameraVolume");
        startVolume.tag = BatmanEquipment.VolumeTag;
        startVolume.layer = LayerMask.NameToLayer("Ignore Raycast");
        foreach (MissionObjective objective in Object.FindObjectsOfType<MissionObjective>())
        {
            ScanHighlight(objective);
        }

        GameObject rooftop = Editor.Object("Rooftop", (Transform)null, new Vector3(-6f, 3f, -18f));
        Editor.Box(rooftop, new Vector3(6f, 6f, 6f));
        Point("Ledge", GrappleTarget.Type.ledge, new Vector3(-6f, 6.5f, -14.8f), new Vector3(-6f, 6f, -15.3f));
        Point("Ground", GrappleTarget.Type.ground, new Vector3(-15f, 0.5f, -9f), new Vector3(-15f, 0f, -9f));
        Target(new Vector3(4f, 1.5f, -6f));
        Turret(new Vector3(-2f, 0f, -5f), new Vector3(-0.5f, 1f, -7f));
        Sniper(new Vector3(-21f, 0f, -17f), 45f);
        Host.WatchSpawns(typeof(BatarangMovement));
        Host.WatchSpawns(typeof(ImpactParticle));
        Host.WatchSpawns(typeof(StunBaton));
        Host.WatchSpawns(typeof(EnemyRanged));
        EquipmentWatch.Start();
    }

    /// <summary>
    /// The grapple point manager is in the art sub-scene: it starts after the base scene's player
    /// start has spawned Batman, so it finds his grapple and registers the level's points.
    /// </summary>
    public static void BuildArt()
    {
        Editor.Object("GrapplePointStateManager").AddComponent<GrapplePointStateManager>().FocusAtOnStartObject = GameObject.Find("StartCamera").transform;
    }

    /// <summary>While the scanner shows the mission, each objective it lists lights up.</summary>
    static void ScanHighlight(MissionObjective objective)
    {
        GameObject highlight = Editor.Object(objective.name + " highlight", objective.gameObject);
        highlight.SetActive(false);
        Host.Watch(highlight, "scan");
        Editor.On(objective, "OnScanned", () => highlight.SetActive(true));
        Editor.On(objective, "OnScanOff", () => highlight.SetActive(false));
    }

    /// <summary>
    /// A grapple point: its targeting collider, the hook's spot (the point itself), where Batman
    /// lands, and its icons (first-person default and reticle, third-person), its Focusable events
    /// wired to OnFocus, OnUnfocus and OnGrapple.
    /// </summary>
    static GrapplePoint Point(string name, GrappleTarget.Type type, Vector3 position, Vector3 landing)
    {
        GameObject go = Editor.Object(name + "Point", (Transform)null, position);
        CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
        GrapplePoint point = go.AddComponent<GrapplePoint>();
        Editor.Set(point, "TypeOf", type);
        Editor.Set(point, "TargetingCollider", capsule);
        point.HookPosition = go.transform;
        point.TargetTransform = Editor.Object(name + "Landing", (Transform)null, landing).transform;
        point.FirstPersonDefaultIcon = Icon(name + " icon", go);
        point.FirstPersonReticleIcon = Icon(name + " reticle", go);
        point.ThirdPersonIcon = Icon(name + " 3P icon", go);
        Editor.On(point, "OnFocusedEvent", point.OnFocus);
        Editor.On(point, "OnUnfocusedEvent", point.OnUnfocus);
        Editor.On(point, "OnTargetedEvent", point.OnGrapple);
        return point;
    }

    static GameObject Icon(string name, GameObject point)
    {
        GameObject icon = Editor.Object(name, point);
        icon.SetActive(false);
        Host.Watch(icon, "grapple");
        return icon;
    }

    /// <summary>
    /// A board on a post: a batarang striking its solid body plays its whimsy (a clang, the board
    /// falls); its hit zone takes batarangs as a thing to hit, not an enemy, under the hit marker.
    /// </summary>
    static void Target(Vector3 position)
    {
        GameObject target = Editor.Object("BatarangTarget", (Transform)null, position);
        Editor.Box(target, new Vector3(1f, 1f, 0.2f));
        GameObject zone = Editor.Object("HitZone", target);
        Editor.Box(zone, new Vector3(1f, 1f, 0.2f)).isTrigger = true;
        zone.AddComponent<Batarangable>();
        GameObject board = Editor.Object("TargetBoard", target);
        GameObject fallen = Editor.Object("TargetFallen", target, new Vector3(0f, -1f, 0f));
        fallen.SetActive(false);
        Host.Watch(board, "target");
        Host.Watch(fallen, "target");
        Whimsy whimsy = target.AddComponent<Whimsy>();
        whimsy.WhimsyParams.Add(new WhimsyParameters { SoundToPlay = "BatarangTarget_Hit", ObjectToDisable = board, ObjectToEnable = fallen });
        target.AddComponent<BatarangTarget>().OnHitWhimsy = whimsy;
    }

    /// <summary>
    /// The turret and its baton slot, switched on when Batman first walks up to it. It turns to
    /// where the controller points (its heading is the controller's up axis), locks on an enemy
    /// its barrel's ray meets and fires shells that fall and are gone after a few seconds.
    /// </summary>
    static void Turret(Vector3 position, Vector3 mountPosition)
    {
        GameObject go = Editor.Object("Turret", (Transform)null, position);
        go.SetActive(false);
        TurretController turret = go.AddComponent<TurretController>();
        turret.controlMethod = TurretController.ControlMethod.ControllerRotation;
        turret.turretRotationHorizontal = Editor.Object("Yaw", go, new Vector3(0f, 1f, 0f)).transform;
        turret.turretRotationVertical = Editor.Object("Pitch", turret.turretRotationHorizontal).transform;
        turret.turretAxisXLocal = turret.turretRotationVertical;
        turret.barrelHeading = Editor.Object("BarrelHeading", turret.turretRotationVertical, new Vector3(0f, 0f, 2f)).transform;
        turret.turretHeadingRotation = Editor.Object("Heading", go, new Vector3(0f, 1f, 0f)).transform;
        turret.turretHeading = Editor.Object("HeadingPoint", turret.turretHeadingRotation, new Vector3(0f, 10f, 0f)).transform;
        turret.turretBody = turret.turretRotationHorizontal;
        turret.verticalRotationRestriction = new Vector2(300f, 60f);
        turret.rotationSpeed = 5f;
        turret.firingRate = 2f;
        turret.projectileForceMultiplier = 1000f;
        turret.projectilePrefab = Shell();

        GameObject barrel = Editor.Object("Barrel", turret.turretRotationVertical);
        barrel.SetActive(false);
        GameObject ready = Editor.Object("ReadyLight", go);
        GameObject locked = Editor.Object("LockLight", go);
        locked.SetActive(false);
        ParticleSystem flash = Editor.Object("MuzzleFlash", barrel).AddComponent<ParticleSystem>();
        ParticleSystem misfire = Editor.Object("MisfireSmoke", barrel).AddComponent<ParticleSystem>();
        Host.Watch(barrel, "turret");
        Host.Watch(ready, "turret");
        Host.Watch(locked, "turret");
        Editor.On(turret, "FireTurretEvent", flash.Play);
        Editor.On(turret, "FireTurretEvent", () => ready.SetActive(false));
        Editor.On(turret, "TurretMisfireEvent", misfire.Play);
        Editor.On(turret, "TurretReadyToFireEvent", () => ready.SetActive(true));
        Editor.On(turret, "TargetLockEvent", () => locked.SetActive(true));
        Editor.On(turret, "TargetUnlockEvent", () => locked.SetActive(false));
        Editor.On(turret, "TurretToUpPositionEvent", () => barrel.SetActive(true));
        Editor.On(turret, "TurretToDownPositionEvent", () => barrel.SetActive(false));

        BatonSlot slot = Editor.Object("BatonSlot", go, new Vector3(0f, 0.8f, -0.5f)).AddComponent<BatonSlot>();
        slot.slotReceiver = turret;
        slot.defaultStatusOnStartup = BatonSlot.Status.Slotted;
        slot.StunBatonPrefab = StunBaton();

        GameObject area = Editor.Object("TurretArea", (Transform)null, mountPosition);
        Volume(Editor.Box(area, new Vector3(3f, 2f, 3f)));
        Whimsy mount = area.AddComponent<Whimsy>();
        mount.WhimsyParams.Add(new WhimsyParameters { WhimsyEvent = WhimsyEventType.OnTriggerEnter, ObjectToEnable = go });
    }

    static GameObject Shell()
    {
        GameObject prefab = Engine.CreatePrefab("TurretShell");
        prefab.layer = LayerMask.NameToLayer("Ignore Raycast");
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<SphereCollider>().radius = 0.1f;
        Whimsy expire = prefab.AddComponent<Whimsy>();
        expire.TimerLength = 3f;
        expire.WhimsyParams.Add(new WhimsyParameters { ObjectToDestroy = prefab });
        return prefab;
    }

    /// <summary>The stun baton: its charge runs down while it is live and fills again after.</summary>
    static GameObject StunBaton()
    {
        GameObject prefab = Engine.CreatePrefab("StunBaton");
        StunBaton baton = prefab.AddComponent<StunBaton>();
        baton.renderPieces = new Renderer[] { prefab.AddComponent<MeshRenderer>() };
        baton.hitCollider = Editor.Object("HitCollider", prefab, new Vector3(0f, 0.5f, 0f));
        BoxCollider hit = Editor.Box(baton.hitCollider, new Vector3(0.1f, 0.6f, 0.1f));
        hit.isTrigger = true;
        hit.enabled = false;
        baton.useUpChargeMultiplier = 0.25f;
        baton.gainChargeMultiplier = 0.5f;
        return prefab;
    }

    /// <summary>
    /// A sniper spawned on the ground: Batman walking into its range starts its search between two
    /// points; once its sight fills it follows him with its laser and fires. Its body takes
    /// batarangs.
    /// </summary>
    static void Sniper(Vector3 position, float yaw)
    {
        GameObject spawn = Editor.Object("SniperSpawn", (Transform)null, position);
        spawn.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        EnemySpawnComponent spawner = spawn.AddComponent<EnemySpawnComponent>();
        spawner.EnemySpawnPrefab = SniperPrefab();
        spawner.SearchPoints = new List<GameObject>
        {
            Editor.Object("SniperSearch_1", (Transform)null, position + spawn.transform.rotation * new Vector3(-4f, 1f, 6f)),
            Editor.Object("SniperSearch_2", (Transform)null, position + spawn.transform.rotation * new Vector3(4f, 1f, 6f)),
        };
    }

    static EnemyRanged SniperPrefab()
    {
        GameObject root = Engine.CreatePrefab("Sniper");
        root.AddComponent<Animator>();
        root.AddComponent<HealthComponent>().MaxHealth = 10f;
        EnemyRanged sniper = root.AddComponent<EnemyRanged>();
        sniper.TurnRateSearch = 1f;
        sniper.TurnRateTargeting = 3f;
        sniper.TimeWaitingAtEachSearchPoint = 1f;
        sniper.FiringTime = 1.5f;
        sniper.RecoilTime = 1f;
        sniper.RangeDamage = 10;
        sniper.SearchingMaterial = new Material(Shader.Find("LaserSearching"));
        sniper.TargetingMaterial = new Material(Shader.Find("LaserTargeting"));
        sniper.SpineBone = Editor.Object("Spine", root, new Vector3(0f, 1.5f, 0f));
        sniper.LaserLineStartGO = Editor.Object("Muzzle", sniper.SpineBone, new Vector3(0.2f, 0f, 0.6f));
        sniper.LaserLine = Editor.Object("Laser", root).AddComponent<LineRenderer>();
        sniper.LaserLine.enabled = false;
        Volume(root.AddComponent<SphereCollider>()).radius = 9f;

        GameObject body = Editor.Object("Body", root);
        Editor.Box(body, new Vector3(1f, 2f, 1f)).center = new Vector3(0f, 1f, 0f);
        body.GetComponent<BoxCollider>().isTrigger = true;
        body.AddComponent<Batarangable>().CombatComponent = sniper;

        ThugPrefab.Sight(root, 20f, 10f, 3f, 1f, 0.5f, 45f);
        return sniper;
    }

    /// <summary>A trigger volume that neither raycasts nor thrown batarangs stop at.</summary>
    static T Volume<T>(T collider) where T : Collider
    {
        collider.isTrigger = true;
        collider.tag = BatmanEquipment.VolumeTag;
        collider.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        return collider;
    }
}
