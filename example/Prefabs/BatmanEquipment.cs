using UnityEngine;

/// <summary>
/// The first-person Batman's grapple and batarang (the scanner is in BatmanPrefab), and what the
/// thug needs to take a batarang or a grapple.
/// </summary>
public static class BatmanEquipment
{
    /// <summary>The tag of trigger volumes a thrown batarang flies through.</summary>
    public const string VolumeTag = "Volume";

    /// <summary>Fills the actor's grapple and batarang slots; both stay off until the D-pad picks them.</summary>
    public static void FirstPerson(BatmanFirstPersonActor actor)
    {
        Editor.Set(actor, "Grapple", Grapple(actor.gameObject));
        Editor.Set(actor, "Batarang", Batarang(actor.gameObject));
    }

    /// <summary>A thug takes batarang hits on its body and shows it is knocked out after a grapple.</summary>
    public static void Thug(Enemy enemy)
    {
        Batarangable batarangable = enemy.gameObject.AddComponent<Batarangable>();
        batarangable.CombatComponent = enemy;
        batarangable.MovementComponent = enemy.GetComponent<NavMeshAgent>();
        GrappleEnemy grapple = enemy.GetComponent<GrappleEnemy>();
        Editor.Set(grapple, "TypeOf", GrappleTarget.Type.enemy);
        grapple.TriggerImpactAtDistance = 1f;
        grapple.KnockoutIndicator = Editor.Object("KnockoutIndicator", enemy.gameObject, new Vector3(0f, 2.3f, 0f));
        grapple.KnockoutIndicator.SetActive(false);
    }

    static GrappleController Grapple(GameObject body)
    {
        GrappleController grapple = body.AddComponent<GrappleController>();
        grapple.enabled = false;
        grapple.Grapnel = Grapnel(body);
        Editor.Set(grapple, "UIEquipmentPositioning", grapple.Grapnel.GetComponent<PositionUpdater>());
        grapple.ObjectToGrapple = GrappleObject(body.transform.parent.gameObject);
        return grapple;
    }

    /// <summary>The grapnel gun held at the lower right of the view, its hook at the barrel; the line runs from the gun to the hook.</summary>
    static Grapnel Grapnel(GameObject body)
    {
        GameObject held = Editor.Object("Grapnel", body);
        held.SetActive(false);
        held.AddComponent<PositionUpdater>().LocalOffset = new Vector3(0.25f, -0.3f, 0.5f);
        GameObject gunObject = Editor.Object("GrapnelGun", held);
        GrapnelGun gun = gunObject.AddComponent<GrapnelGun>();
        gun.GrapplingLine = gunObject.AddComponent<LineRenderer>();
        gun.GrapplingLine.enabled = false;
        gun.HookSpeed = 40f;
        gun.HookCancelSpeed = 40f;
        gun.ChildHook = Editor.Object("Hook", gunObject, new Vector3(0f, 0f, 0.3f)).AddComponent<GrapnelHook>();
        Grapnel grapnel = held.AddComponent<Grapnel>();
        grapnel.GunModel = gun;
        grapnel.HookModel = gun.ChildHook;
        return grapnel;
    }

    /// <summary>
    /// What Batman rides along the line: the camera follows it there; its model (Batman's legs)
    /// shows when he kicks an enemy, its speed lines on the way.
    /// </summary>
    static GrappleObject GrappleObject(GameObject root)
    {
        GameObject go = Editor.Object("GrappleObject", root);
        go.SetActive(false);
        GrappleObject travel = go.AddComponent<GrappleObject>();
        Editor.Set(travel, "ObjectSpeed", 15f);
        Editor.Set(travel, "GrappleToEnemySpeed", 20f);
        travel.ReboundTime = 0.5f;
        travel.Model = Editor.Object("Model", go);
        travel.Model.SetActive(false);
        Editor.Set(travel, "ModelPositioningTransform", travel.Model.transform);

        GameObject lines = Editor.Object("SpeedLines", go, new Vector3(0f, 0f, 0.5f));
        lines.SetActive(false);
        lines.AddComponent<PositionUpdater>();
        travel.Speedlines = lines.AddComponent<SpeedLines>();
        travel.Speedlines.Renderer = lines.AddComponent<MeshRenderer>();
        travel.Speedlines.Renderer.sharedMaterial = new Material(Shader.Find("SpeedLines"));
        travel.Speedlines.Renderer.sharedMaterial.SetFloat("_SpeedLinesSpeed", 1f);
        travel.Speedlines.SpeedLinesActivationDistance = 3f;
        travel.Speedlines.VignetteActivationDistance = 2f;
        travel.Speedlines.SpeedLinesCapsule = Editor.Object("SpeedLinesCapsule", lines);
        travel.Speedlines.SpeedLinesCapsule.SetActive(false);
        travel.Speedlines.VignetteCapsule = Editor.Object("VignetteCapsule", lines);
        travel.Speedlines.VignetteCapsule.SetActive(false);
        return travel;
    }

    /// <summary>The batarang held at the lower right of the view and the reticle where the eyes' ray meets a surface.</summary>
    static Batarang Batarang(GameObject body)
    {
        Batarang batarang = body.GetComponent<Batarang>();
        batarang.BatarangThrowCooldown = 1f;
        GameObject held = Editor.Object("HeldBatarang", body);
        held.SetActive(false);
        PositionUpdater position = held.AddComponent<PositionUpdater>();
        position.LocalOffset = new Vector3(0.2f, -0.2f, 0.6f);
        Editor.Set(batarang, "UIEquipmentPositioning", position);
        Editor.Set(batarang, "UIBatarang", held);

        GameObject reticle = Editor.Object("BatarangReticle", body);
        reticle.SetActive(false);
        reticle.AddComponent<SpriteRenderer>();
        BatarangReticle aim = reticle.AddComponent<BatarangReticle>();
        aim.ParentTransform = body.transform;
        aim.DistanceAboveSurface = 0.1f;
        aim.MinDistanceFromBatman = 2f;
        Editor.Set(batarang, "UIReticle", reticle);
        Editor.Set(batarang, "ThrownBatarangPrototype", ThrownBatarang());
        return batarang;
    }

    /// <summary>
    /// The thrown batarang: it flies straight, spinning; its collider is solid, so it reaches
    /// enemies' and targets' trigger volumes as triggers and targets' solid bodies as collisions.
    /// </summary>
    static BatarangMovement ThrownBatarang()
    {
        GameObject prefab = Engine.CreatePrefab("Batarang");
        prefab.AddComponent<Rigidbody>().useGravity = false;
        BoxCollider collider = Editor.Box(prefab, new Vector3(0.3f, 0.1f, 0.3f));
        collider.enabled = false;
        BatarangMovement movement = prefab.AddComponent<BatarangMovement>();
        movement.BatarangSpeed = 25f;
        movement.BatarangRotation = 5f;
        movement.CollisionIgnoreTags = new[] { VolumeTag };
        movement.BatarangObject = Editor.Object("Model", prefab);
        Editor.Set(movement, "BatarangCollider", collider);
        Editor.Set(movement, "BatarangTrail", prefab.AddComponent<MeleeWeaponTrail>());
        Editor.Set(movement, "BatarangeSpin", movement.BatarangObject.AddComponent<Animator>());

        GameObject marker = Editor.Object("HitMarker", prefab);
        marker.SetActive(false);
        marker.AddComponent<SpriteRenderer>();
        movement.HitIndicator = marker.AddComponent<ImpactParticle>();
        movement.HitIndicator.EnemyHitParticleColor = Color.red;
        movement.HitIndicator.InteractableHitParticleColor = Color.yellow;
        movement.HitIndicator.NeutralHitParticleColor = Color.white;
        return movement;
    }
}
