/*
 * Drives the first-person equipment in the story level through scripted input and checks the log
 * lines, component state and positions that follow. Each test starts the host, enters the level
 * with Play.ToLevel and then runs its own script. The constants are script pieces joined with
 * newlines, so the waits inside them add up to the timings a test relies on. The look angles are
 * the ones that aim at the points listed in the class summary. Tests share no state; each builds
 * its own TestWorld.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The equipment jobs in the story level, each from the start: Batman's first-person equipment
/// (scanner, grapple, batarang), the turret with its baton slot, and the sniper. Look angles aim
/// at the level's rooftop ledge (-6, 6.5, -14.8), ground point (-15, 0.5, -9), thug (-15, 0, 5),
/// batarang target (4, 1.5, -6) and sniper (14, 0, -14).
/// </summary>
public class EquipmentTests
{
    /// <summary>
    /// Secondary brings up the first-person equipment, and the 2 s wait lets it appear before the
    /// next command.
    /// </summary>
    const string FirstPerson = "choose secondary\nwait 2";
    /// <summary>
    /// A swing: primary held while the controller is tilted 90 degrees on its second axis, released
    /// 0.05 s later, and the tilt reset only after the throw has had a second.
    /// </summary>
    const string Throw = "press primary\ntilt 0 90 0\nwait 0.05\nrelease primary\nwait 1\ntilt 0 0 0\nwait 0.5";
    /// <summary>
    /// The 0.8 s hold fires the grapple and the 5 s wait covers the travel, so any following
    /// command runs after landing.
    /// </summary>
    const string Grapple = "wait 0.5\npress primary\nwait 0.8\nrelease primary\nwait 5";
    /// <summary>
    /// Held d-pad directions that walk the player to the turret, and to where the sniper can reach
    /// the player.
    /// </summary>
    const string ToTurret = "press down\nwait 1.8\nrelease down\nwait 0.5";
    const string ToSniper = "press down\nwait 3\nrelease down\npress left\nwait 4\nrelease left\nwait 4";

    /// <summary>
    /// The level script runs to its end before the test's own script, so equipment commands always
    /// reach a loaded level.
    /// </summary>
    static void ToLevel(string script)
    {
        Host.Start();
        Play.Input(Play.ToLevel);
        Play.Input(script);
    }

    [Fact]
    public void TheDPadSwitchesEquipmentAndTheGrappleRaisesTheFocusEventsOfWhatBatmanLooksAt()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                // Starting on the scanner, left, up, right, left cycles grapnel, scanner,
                // batarang, grapnel, which is the order the log must show; the final look aims at
                // the ledge.
                ToLevel(FirstPerson + "\nchoose left\nchoose up\nchoose right\nchoose left\nlook -157.9 -16.8\nwait 0.5");
                Play.InOrder("[equipment] ScannerDisplay shown", "[equipment] Grapnel shown", "[equipment] ScannerDisplay shown", "[equipment] HeldBatarang shown", "[equipment] Grapnel shown", "[grapple] Ledge reticle shown");
                CapsuleCollider ledge = GameObject.Find("LedgePoint").GetComponent<CapsuleCollider>();
                // The ledge's collider is on only while its reticle shows.
                Assert.True(ledge.enabled);

                // 38 degrees away the point leaves the 60-degree view cone.
                Play.Input("look -120 -16.8\nwait 0.5");
                // FindLast so only the latest reticle state counts, not the earlier shown line.
                Assert.Equal("[grapple] Ledge reticle hidden", Debug.Lines.FindLast(l => l.Contains("Ledge reticle")));
                Assert.False(ledge.enabled);

                Play.Input("look -157.9 -16.8\nwait 0.5\npress primary\nwait 0.1");
                GrappleController grapple = Object.FindObjectOfType<GrappleController>();
                Assert.True(grapple.bHasObjectTargeted);
                // With primary held the target is locked, and the ledge icon is no longer shown.
                Assert.False(Play.Shown("Ledge icon"));
                // Switching equipment while aiming must drop the lock.
                Play.Input("choose down");
                Assert.False(grapple.bHasObjectTargeted);
                // The wait lets any late errors surface before Engine.Errors is checked.
                Play.Input("release primary\nwait 5");
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void ASwungBatarangHitsTheTargetAndAnEnemyOnlyOncePerCooldown()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                ToLevel(FirstPerson + "\nchoose right\nlook 146.3 13.8\nwait 0.5");
                // The reticle must lie within 0.5 of the target's point before throwing.
                Assert.True(Vector3.Distance(GameObject.Find("BatarangReticle").transform.position, new Vector3(4f, 1.5f, -6f)) < 0.5f);
                // Two swings 0.05 s apart; the second falls inside the cooldown, so exactly one
                // throw sound is logged.
                Play.Input("press primary\ntilt 0 90 0\nwait 0.05\nrelease primary\ntilt 0 0 0\nwait 0.05\npress primary\ntilt 0 90 0\nwait 0.05\nrelease primary\nwait 1\ntilt 0 0 0\nwait 0.5");
                Assert.Single(Debug.Lines.FindAll(l => l == "[sound] BatarangThrow"));
                // Spawn, hit sound, board swapped for its fallen form, then a hit marker.
                Play.InOrder("[spawn] Batarang(Clone)", "[sound] BatarangTarget_Hit", "[target] TargetBoard hidden", "[target] TargetFallen shown", "[spawn] HitMarker");

                Play.Input("look -71.6 8.2\nwait 0.5\n" + Throw);
                // The thug starts at 30 health: one 10-point hit leaves 20, and a hit on its front
                // is logged as FacingUp.
                Play.InOrder("[damage] Thug(Clone) 10, 20 left", "[hit] Thug(Clone) BatarangHitDirection FacingUp");
                // The direction must also reach the Animator's integer parameter, not only the
                // log.
                Assert.Equal((int)HitDirection.FacingUp, Object.FindObjectOfType<Enemy>().GetComponent<Animator>().GetInteger("BatarangHitDirection"));
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void ABatarangStrikingAnEnemysSideGivesASideHitDirection()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                // Grappling up to the perch first changes the angle, so the batarang meets the
                // thug's side rather than its front.
                ToLevel(FirstPerson + "\nchoose left\nlook -121 3.8\n" + Grapple + "\nchoose right\nlook -2.5 9.5\nwait 0.5\n" + Throw);
                Assert.Contains("[hit] Thug(Clone) BatarangHitDirection FacingLeft", Debug.Lines);
            });
        }
    }

    [Fact]
    public void TheGrappleCancelsOnAHeldSecondaryAndTravelsToTheLedgeOntoAnEnemyAndBackDown()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                // From the ground the thug cannot be focused: enemies only from a perch.
                ToLevel(FirstPerson + "\nchoose left\nlook -71.6 3\nwait 0.5");
                GrappleController grapple = Object.FindObjectOfType<GrappleController>();
                // Looked at from the ground the thug gives no focused object.
                Assert.Null(grapple.FocusedObject);

                // Grapple pressed and released, then secondary held 0.3 s: the grapple untethers
                // once and the player never travels.
                Play.Input("look -157.9 -16.8\nwait 0.5\npress primary\nwait 0.1\nrelease primary\npress secondary\nwait 0.3\nrelease secondary\nwait 2");
                Assert.Single(Debug.Lines.FindAll(l => l == "[sound] GrapnelUntether_Start"));
                Assert.DoesNotContain("[grapple] Batman travels", Debug.Lines);

                // A pause and resume between grapples confirms nothing: the next one waits for the trigger's release.
                Play.Input("look 0 0\nchoose home\nwait 1\nchoose home\nwait 2\nlook -157.9 -16.8\nwait 0.5\npress primary\nwait 2");
                Assert.DoesNotContain("[grapple] Batman travels", Debug.Lines);
                // Only releasing the held primary sets off the travel.
                Play.Input("release primary\nwait 5");
                // Expected order: haptic, line on, haptic, fade, travel, speed lines, then a
                // perched landing at the ledge.
                Play.InOrder("[haptic] 17", "[line] GrapnelGun on", "[haptic] 16", "[fade] to black", "[grapple] Batman travels", "[equipment] SpeedLinesCapsule shown", "[grapple] Batman landed at (-6.0, 7.7, -15.2), perched");
                Play.Input("look -24 16.9\n" + Grapple);
                // Grappling onto the thug from the perch knocks it out and lands beside it.
                Play.InOrder("[enemy] KnockoutIndicator shown", "[grapple] Batman landed at (-15.5, 4.4, 4.9)");
                Assert.True(Object.FindObjectOfType<Enemy>().KnockedOut());
                Play.Input("look 177.9 15.7\n" + Grapple);
                Play.InOrder("[grapple] Ground reticle shown", "[grapple] Batman landed at (-15.0, 1.8, -8.5)");
                // A landing on the ground point leaves the perch.
                Assert.False(Singleton<BatmanController>.Instance.IsOnPerch());
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TheFistsFocusAFocusableChildOnceWhileBatmanKeepsLookingAtIt()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                ToLevel(FirstPerson);
                Transform eye = Singleton<GameController>.Instance.gameCameraTransform;
                GameObject crate = new GameObject("Crate");
                // The crate sits 3 units along the lead camera's forward from the game camera, so
                // the player is looking at it from the first frame.
                crate.transform.position = eye.position + Singleton<GameController>.Instance.GetLeadCamera().transform.forward * 3f;
                GameObject lid = new GameObject("Lid");
                // The collider is on the child, so focus has to be found through the child and not
                // the crate.
                lid.transform.SetParent(crate.transform, false);
                lid.AddComponent<BoxCollider>();
                // Counter the focus handler increments.
                int[] focused = { 0 };
                Editor.On(lid.AddComponent<Focusable>(), "OnFocusedEvent", () => focused[0]++);
                new GameObject("Fists").AddComponent<Fists>();
                Play.Input("wait 1");
                // A full second of looking still raises the focus event only once.
                Assert.Equal(1, focused[0]);
            });
        }
    }

    [Fact]
    public void TheScannerShowsTheMissionAndLightsTheObjectivesWhileItIsOn()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                ToLevel(FirstPerson);
                // Turning the scanner on logs the mission title, a radio highlight and a count of
                // 2 left.
                Play.InOrder("[ui] MissionTitle: Radio Silence", "[scan] Radio_1 highlight shown", "[ui] ObjectiveCount: 2 left");
                Assert.Contains("[scan] WeaponCrate highlight shown", Debug.Lines);
                Play.Input("choose left");
                // Switching to the grapnel hides every objective highlight.
                Assert.False(Play.Shown("Radio_1 highlight") || Play.Shown("WeaponCrate highlight") || Play.Shown("Radio_2 highlight"));
                Play.Input("choose up\nwait 1");
                // Back on the scanner the radio highlights return.
                Assert.True(Play.Shown("Radio_1 highlight") && Play.Shown("Radio_2 highlight"));
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TheTurretLocksOnAndFiresAndLoweredForTheBatonTheBatonLeavesItsSlotGoesLiveOnceAndGoesBack()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                // The tilt aims the turret at the thug so it can lock on.
                ToLevel(ToTurret + "\ntilt 0 -52.4 0\nwait 1");
                Play.InOrder("[turret] LiveTurret", "[turret] Barrel shown", "[spawn] StunBaton(Clone)", "[baton] FullyCharged", "[turret] LockLight shown");
                Assert.Equal("BatonSlot", Object.FindObjectOfType<StunBaton>().transform.parent.name);
                // The baton must sit on the slot, within 0.01, not just be parented to it.
                Assert.True(Vector3.Distance(GameObject.Find("BatonSlot").transform.position, Object.FindObjectOfType<StunBaton>().transform.position) < 0.01f);
                Play.Input("choose primary");
                // The first shot launches its shell faster than 10 units per second.
                Assert.True(GameObject.Find("TurretShell(Clone)").GetComponent<Rigidbody>().velocity.magnitude > 10f);
                Play.Input("choose primary\nwait 2");
                // Firing order: flash, ready light off, shell, misfire smoke, ready light back on.
                Play.InOrder("[particle] MuzzleFlash", "[turret] ReadyLight hidden", "[spawn] TurretShell(Clone)", "[particle] MisfireSmoke", "[turret] ReadyLight shown");
                // Aimed up at the empty sky it loses the lock.
                Play.Input("tilt -60 -52.4 0\nwait 2");
                Assert.Equal("[turret] LockLight hidden", Debug.Lines.FindLast(l => l.StartsWith("[turret] LockLight")));

                Play.Input("choose secondary\nwait 2");
                // Secondary lowers the turret and the baton leaves its slot.
                Assert.NotEqual("BatonSlot", Object.FindObjectOfType<StunBaton>().transform.parent.name);
                // Holding primary 4.5 s runs the baton through its whole activate, live, disengage
                // and recharge cycle.
                Play.Input("press primary\nwait 4.5\nrelease primary\nwait 3");
                Play.InOrder("[turret] TurretDownForBaton", "[turret] Barrel hidden", "[baton] Activating", "[baton] LiveHigh", "[baton] live", "[baton] LiveLow", "[baton] Disengaging", "[baton] RechargingLow");
                // The live state is entered once for the whole hold.
                Assert.Single(Debug.Lines.FindAll(l => l == "[baton] live"));
                Play.Input("choose secondary\nwait 1");
                // Secondary again returns the baton to its slot and raises the barrel.
                Assert.Equal("BatonSlot", Object.FindObjectOfType<StunBaton>().transform.parent.name);
                Assert.Equal("[turret] Barrel shown", Debug.Lines.FindLast(l => l.StartsWith("[turret] Barrel")));
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TheSniperFiresAtBatmanInItsRangeAndFallsToABatarang()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                ToLevel(ToSniper);
                // In range the sniper spawns, its laser searches then targets, and its shot costs
                // the player 10 health, leaving 90.
                Play.InOrder("[spawn] Sniper(Clone) at (-21.0, 0.0, -17.0)", "[line] Laser on (LaserSearching)", "[line] Laser on (LaserTargeting)", "[haptic] 10", "[damage] Batman(Clone) 10, 90 left");
                // Batman walks out of its range while it falls, and it is gone all the same.
                Play.Input(FirstPerson + "\nchoose right\nlook -137.4 18.5\nwait 0.5\n" + Throw + "\nlook 0 0\nchoose secondary\nwait 1\npress right\nwait 1.5\nrelease right\nwait 2");
                // The batarang takes the sniper's last 10 health and its laser turns off.
                Play.InOrder("[sound] BatarangThrow", "[damage] Sniper(Clone) 10, 0 left, dead", "[line] Laser off");
                // No EnemyRanged is left in the scene.
                Assert.Null(Object.FindObjectOfType<EnemyRanged>());
                Assert.Empty(Engine.Errors);
            });
        }
    }
}
