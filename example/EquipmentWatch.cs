/*
 * Start subscribes Frame to Engine.FrameEnded and four WeaponEvents handlers that print each baton
 * or turret event as it fires. Frame polls the scene each frame: it registers equipment parts with
 * Host.Watch once per Batman or enemy root, then compares health, a hit-direction parameter and
 * line renderers with the values stored in static dictionaries. Only changes are printed, never
 * the first value seen. The roots set is shared: it marks both scanned roots and turret shells
 * already reported.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prints what the player sees and feels of the equipment that the host's watchers cannot reach:
/// the parts of a spawned Batman or enemy shown or hidden, health lost, the hit direction an
/// enemy's animator is given, lines (grapnel line, sniper laser) switched, Batman's grapple
/// travel and landing, and the stun baton's and turret's weapon events.
/// </summary>
public static class EquipmentWatch
{
    /// <summary>
    /// Child object names matched exactly by WatchParts.
    /// </summary>
    static readonly string[] Parts = { "HeldBatarang", "BatarangReticle", "Grapnel", "ScannerDisplay", "SpeedLinesCapsule", "KnockoutIndicator" };
    /// <summary>
    /// Each object is handled once. A root is never rescanned, so parts added to it later are not
    /// watched.
    /// </summary>
    static readonly HashSet<Object> roots = new HashSet<Object>();
    static readonly Dictionary<HealthComponent, float> health = new Dictionary<HealthComponent, float>();
    static readonly Dictionary<Animator, int> directions = new Dictionary<Animator, int>();
    static readonly Dictionary<LineRenderer, string> lines = new Dictionary<LineRenderer, string>();
    /// <summary>
    /// One flag for every BatmanController found. It starts false, so the first grapple prints
    /// "travels".
    /// </summary>
    static bool grappling;

    public static void Start()
    {
        // Each handler is removed before being added, so repeated Start calls never subscribe
        // twice.
        Engine.FrameEnded -= Frame;
        Engine.FrameEnded += Frame;
        WeaponEvents.WeaponStateTransition -= BatonState;
        WeaponEvents.WeaponStateTransition += BatonState;
        WeaponEvents.WeaponLive -= BatonLive;
        WeaponEvents.WeaponLive += BatonLive;
        WeaponEvents.WeaponEngageFail -= BatonFail;
        WeaponEvents.WeaponEngageFail += BatonFail;
        WeaponEvents.SetTurretStatus -= TurretStatus;
        WeaponEvents.SetTurretStatus += TurretStatus;
    }

    static void BatonState(StunBaton.BatonState newState, StunBaton.BatonState previousState, float eventTime)
    {
        // Only the new state's name is printed; the previous state and the event time are ignored.
        Engine.Print("baton", newState.ToString());
    }

    static void BatonLive(float eventTime)
    {
        Engine.Print("baton", "live");
    }

    static void BatonFail(float eventTime)
    {
        Engine.Print("baton", "engage failed");
    }

    static void TurretStatus(TurretController.Status status)
    {
        Engine.Print("turret", status.ToString());
    }

    static void Frame()
    {
        foreach (BatmanController batman in Object.FindObjectsOfType<BatmanController>())
        {
            WatchParts(batman);
            bool now = batman.BatmanFirstPersonComp.IsGrappling();
            if (now != grappling)
            {
                Transform at = batman.BatmanFirstPersonComp.transform;
                // On landing, prints the first-person component's position, adding ", perched"
                // when IsOnPerch is true.
                Engine.Print("grapple", now ? "Batman travels" : "Batman landed at " + at.position + (batman.IsOnPerch() ? ", perched" : ""));
                grappling = now;
            }
        }
        foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
        {
            // Only instantiated shells match the name. roots.Add returns false for one already
            // reported, so each shell is printed once.
            if (body.name == "TurretShell(Clone)" && roots.Add(body))
            {
                Engine.Print("spawn", body.name + " at " + body.transform.position);
            }
        }
        foreach (CombatActor actor in Object.FindObjectsOfType<CombatActor>())
        {
            // Parts under CombatActor roots are watched with the "enemy" tag, as chosen in
            // WatchParts.
            WatchParts(actor);
        }
        foreach (HealthComponent component in Object.FindObjectsOfType<HealthComponent>())
        {
            float before;
            float now = component.GetCurrentHealth();
            // Prints only drops, and only after a first sighting. A heal updates the stored value
            // silently. For example, 100 then 75 prints "name 25, 75 left".
            if (health.TryGetValue(component, out before) && now < before)
            {
                Engine.Print("damage", component.name + " " + (before - now) + ", " + now + " left" + (component.bIsDead ? ", dead" : ""));
            }
            health[component] = now;
        }
        foreach (Animator animator in Object.FindObjectsOfType<Animator>())
        {
            int before;
            int now = animator.GetInteger("BatarangHitDirection");
            if (directions.TryGetValue(animator, out before) && now != before)
            {
                // The integer is printed as its HitDirection name, or as the bare number if no
                // member has that value.
                Engine.Print("hit", animator.name + " BatarangHitDirection " + (HitDirection)now);
            }
            directions[animator] = now;
        }
        foreach (LineRenderer line in Object.FindObjectsOfType<LineRenderer>())
        {
            string before;
            // The state is "off", "on" or "on (material)", so a material swap on an enabled line
            // also counts as a change.
            string now = line.enabled ? "on" + (line.sharedMaterial != null ? " (" + line.sharedMaterial.name + ")" : "") : "off";
            if (lines.TryGetValue(line, out before) && now != before)
            {
                Engine.Print("line", line.name + " " + now);
            }
            lines[line] = now;
        }
    }

    static void WatchParts(Component root)
    {
        if (!roots.Add(root))
        {
            return;
        }
        // Passing true includes inactive children, so parts that start hidden are watched too.
        foreach (Transform part in root.GetComponentsInChildren<Transform>(true))
        {
            if (System.Array.IndexOf(Parts, part.name) >= 0)
            {
                Host.Watch(part.gameObject, root is BatmanController ? "equipment" : "enemy");
            }
        }
    }
}
