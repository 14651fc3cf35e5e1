using UnityEngine;

/// <summary>
/// The thug an EnemySpawnComponent spawns: a melee enemy that patrols, looks for Batman with its
/// sight cone, chases him and starts a fight on touching him. ThugCombat adds its animator
/// controller data, QTE prefabs and battle camera.
/// </summary>
public static class ThugPrefab
{
    public static Enemy Build()
    {
        GameObject root = Engine.CreatePrefab("Thug");
        root.AddComponent<Animator>();
        root.AddComponent<HealthComponent>().MaxHealth = 30f;
        Enemy enemy = root.AddComponent<Enemy>();
        enemy.AttackSpeedTimeMin = 2f;
        enemy.AttackSpeedTimeMax = 4f;
        enemy.RageLimit = 3;
        enemy.AttackPower = 10;
        root.AddComponent<NavMeshAgent>();
        MoveToTarget move = root.AddComponent<MoveToTarget>();
        move.AtDestinationAcceptRadius = 0.5f;
        move.PatrolSpeed = 1.5f;
        move.SearchSpeed = 2f;
        move.ChaseSpeed = 3.5f;
        root.AddComponent<PatrolPathComponent>();
        GrappleEnemy grapple = root.AddComponent<GrappleEnemy>();
        grapple.ImpactPosition = Editor.Object("ImpactPosition", root, new Vector3(0f, 1f, 0.5f)).transform;
        grapple.TargetTransform = grapple.ImpactPosition;
        grapple.HookPosition = Editor.Object("HookPosition", root, new Vector3(0f, 1.5f, 0f)).transform;
        root.AddComponent<FollowTarget>();
        BoxCollider body = Editor.Box(root, new Vector3(1f, 2f, 1f));
        body.center = new Vector3(0f, 1f, 0f);
        body.isTrigger = true;

        Sight(root, 8f, 5f, 2f, 2f, 1f, 30f);
        ThugCombat.Build(enemy);
        BatmanEquipment.Thug(enemy);
        return enemy;
    }

    /// <summary>An enemy's eyes, 1.6 m up, looking 60 degrees either side of ahead.</summary>
    internal static void Sight(GameObject root, float max, float mid, float autoSee, float maxTime, float midTime, float upDown)
    {
        EnemySight sight = Editor.Object("Sight", root, new Vector3(0f, 1.6f, 0f)).AddComponent<EnemySight>();
        sight.SightDistanceMax = max;
        sight.SightDistanceMid = mid;
        sight.SightDistanceAutoSee = autoSee;
        sight.MaxDistTime = maxTime;
        sight.MidDistTime = midTime;
        sight.ConeAngleForward = 60f;
        sight.ConeAngleUpDown = upDown;
    }
}
