using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Batman prefab PlayerStartComponent spawns: the controller with its health, health bars and
/// camera controller on the root, the third-person body (movement, character controller, animator,
/// melee attack component) and the first-person body (its equipment, the scanner that shows the
/// mission's objectives).
/// </summary>
public static class BatmanPrefab
{
    public static BatmanController Build()
    {
        GameObject root = Engine.CreatePrefab("Batman");
        BatmanController controller = root.AddComponent<BatmanController>();
        controller.IntialStats = Editor.Asset<BatmanStats>("BatmanStats");
        controller.IntialStats.Health = 100;
        controller.IntialStats.MeleeAttackPower = 10;
        controller.IntialStats.RangedAttackPower = 10;
        RegenerativeHealthComponent health = root.AddComponent<RegenerativeHealthComponent>();
        Editor.Set(health, "PercentHealthRegen", 10f);
        Editor.Set(health, "RegenTime", 2f);
        controller.HealthComp = health;
        controller.CameraController = root.AddComponent<CameraController>();
        HealthBars(root, controller);

        controller.BatmanMoveComp = ThirdPerson(root);
        controller.BatmanAttackComp = controller.BatmanMoveComp.GetComponent<BatmanAttackComponent>();
        controller.BatmanFirstPersonComp = FirstPerson(root);
        BatmanCombat.Build(controller);
        return controller;
    }

    /// <summary>The combat bar shows in a fight, the other outside; each shows for a while after a health change.</summary>
    static void HealthBars(GameObject root, BatmanController controller)
    {
        GameObject combatBar = Editor.Object("CombatHealthBar", root, new Vector3(0f, 2.2f, 0f));
        GameObject noncombatBar = Editor.Object("NoncombatHealthBar", root, new Vector3(0f, 2.2f, 0f));
        combatBar.SetActive(false);
        noncombatBar.SetActive(false);
        Editor.Set(controller, "CombatHealthBar", combatBar);
        Editor.Set(controller, "NoncombatHealthBar", noncombatBar);
        Editor.Set(controller, "HealthbarDisplayTime", 3f);
        HealthBar bar = root.AddComponent<HealthBar>();
        Editor.Set(bar, "HealthBarRendererMaterial", new Material(Shader.Find("HealthBar")));
        Editor.Set(bar, "HealthBarRenderer", new Renderer[] { combatBar.AddComponent<MeshRenderer>(), noncombatBar.AddComponent<MeshRenderer>() });
        Editor.Set(bar, "FullHealthColor", Color.green);
        Editor.Set(bar, "NoHealthColor", Color.red);
    }

    /// <summary>
    /// The body that walks. Its attack component stays off until CombatManager starts a fight;
    /// BatmanCombat adds the combat animator controller data, QTE prefabs and attack reminder.
    /// </summary>
    static BatmanThirdPersonMovement ThirdPerson(GameObject root)
    {
        GameObject body = Editor.Object("ThirdPersonBatman", root);
        body.AddComponent<Animator>();
        CharacterController character = body.AddComponent<CharacterController>();
        character.center = new Vector3(0f, 1f, 0f);
        BatmanThirdPersonMovement movement = body.AddComponent<BatmanThirdPersonMovement>();
        movement.PlayerForwardSpeed = 4f;
        movement.PlayerBackWardSpeed = 2f;
        movement.RotationSpeed = 10f;
        movement.EnemyTarget = Editor.Object("EnemyTarget", body, new Vector3(0f, 1.2f, 0f));
        BatmanAttackComponent attack = body.AddComponent<BatmanAttackComponent>();
        attack.MeshGameObject = Editor.Object("Mesh", body);
        attack.CombatLocation = Editor.Object("CombatLocation", body);
        attack.enabled = false;
        return movement;
    }

    /// <summary>
    /// The first-person body, shown when the player switches view (secondary). The scanner is its
    /// equipment from the start; BatmanEquipment adds the grapple and the batarang.
    /// </summary>
    static BatmanFirstPersonActor FirstPerson(GameObject root)
    {
        GameObject body = Editor.Object("FirstPersonBatman", root, new Vector3(0f, 1.67f, 0f));
        body.SetActive(false);
        // The body from the ground up, as the third-person one; the eyes' rays start inside it and miss it.
        body.AddComponent<CharacterController>().center = new Vector3(0f, -0.67f, 0f);
        BatmanFirstPersonActor actor = body.AddComponent<BatmanFirstPersonActor>();
        actor.GunTarget = Editor.Object("GunTarget", body, new Vector3(0f, -0.47f, 0f));
        BatScanner scanner = body.AddComponent<BatScanner>();
        Editor.Set(scanner, "ScannerObject", ScannerDisplay(body, scanner));
        body.AddComponent<Batarang>().enabled = false;
        Editor.Set(actor, "Scanner", scanner);
        Editor.Set(actor, "CurrentEquipment", scanner);
        BatmanEquipment.FirstPerson(actor);
        return actor;
    }

    /// <summary>The scanner's display, held in front of the eyes: the mission's title and one objective row at a time.</summary>
    static ScannerDisplay ScannerDisplay(GameObject body, BatScanner scanner)
    {
        GameObject hud = Editor.Object("ScannerDisplay", body);
        hud.SetActive(false);
        PositionUpdater position = hud.AddComponent<PositionUpdater>();
        position.LocalOffset = new Vector3(0f, 0f, 1f);
        Editor.Set(scanner, "UIEquipmentPositioning", position);
        ScannerDisplay display = hud.AddComponent<ScannerDisplay>();
        display.ParameterWaitLength = 2f;
        Editor.Set(display, "Background", Editor.Object("Background", hud).AddComponent<Image>());
        Editor.Set(display, "MissionDisplayText", Editor.Object("MissionTitle", hud).AddComponent<Text>());
        Editor.Set(display, "ParameterContainer", Editor.Object("Objectives", hud).AddComponent<VerticalLayoutGroup>());

        GameObject row = Engine.CreatePrefab("ObjectiveRow");
        row.SetActive(false);
        UIMissionParameter parameter = row.AddComponent<UIMissionParameter>();
        Editor.Set(parameter, "ParameterIntroField", Editor.Object("ObjectiveName", row).AddComponent<Text>());
        Editor.Set(parameter, "NumRemainingField", Editor.Object("ObjectiveCount", row).AddComponent<Text>());
        Editor.Set(display, "ParameterPrototype", row);
        return display;
    }
}
