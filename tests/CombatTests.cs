/*
 * Plays whole fights and enemy behaviours through scripted input and checks them by the order of
 * log lines, animator flags and states, positions and Engine.Errors. The route constants move
 * Batman from the start point to a place where a fight, patrol, vent or crane is reached. Some
 * tests seed Unity's Random so the fight's choices repeat from run to run. Others call
 * combat-state, QTE, spawn and hit methods directly between waits.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>From the start point south, then east into the warehouse, where the two thugs see Batman and come at him.</summary>
    const string ToWarehouse = "press down\nwait 4.4\nrelease down\npress right\nwait 3\nrelease right\nwait 3";

    /// <summary>South-east, stopping short of the warehouse, where the lookout sees Batman and comes at him.</summary>
    const string ToWarehouseEdge = "press down\nwait 1\nrelease down\npress right\nwait 2.6\nrelease right\npress down\nwait 1.8\nrelease down";

    /// <summary>North, east past the cable and north again, into the patrolling thug's way.</summary>
    const string ToPatrol = "press up\nwait 0.75\nrelease up\npress right\nwait 3\nrelease right\npress up\nwait 0.5\nrelease up";

    /// <summary>South and west through the steam vent.</summary>
    const string ToVent = "press down\nwait 2.2\nrelease down\npress left\nwait 1.5\nrelease left";

    /// <summary>From the vent north and west to the crane's switch, which is pulled.</summary>
    const string VentToCrane = "press up\nwait 6\nrelease up\npress left\nwait 0.8\nrelease left\nwait 0.5\nchoose primary\nwait 6";

    [Fact]
    public void AFightRunsFromTheThugsTriggerThroughPunchesQTEsACounterARageAndFinishersToItsEnd()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                // Seeding Unity's Random makes the fight's random choices the same on each run, so
                // fixed log lines can be expected.
                Random.InitState(3);
                Play.Input(Play.ToLevel);
                // Batman has been in the warehouse and out again, and a yard volume overlaps the
                // warehouse's west side: in both, he fights on the nearer spot, the warehouse's.
                CombatVolume warehouse = GameObject.Find("WarehouseFight").GetComponent<CombatVolume>();
                Singleton<CombatManager>.Instance.AddCombatLocation(warehouse);
                Singleton<CombatManager>.Instance.RemoveCombatLocation(warehouse);
                // The yard box is 10 by 2 by 5 around (11, 1, -17.5), so it reaches from x 6 to
                // 16, and its spot is offset (-3, -1, 0.5) from it. The spot asserted below, (12,
                // 0, -17), is therefore the warehouse's.
                GameObject yard = Editor.Object("Yard", (Transform)null, new Vector3(11f, 1f, -17.5f));
                Editor.Box(yard, new Vector3(10f, 2f, 5f)).isTrigger = true;
                yard.AddComponent<CombatVolume>().VolumeData.BatmanTransform = Editor.Object("YardSpot", yard, new Vector3(-3f, -1f, 0.5f)).transform;
                Play.Input(ToWarehouse);
                // Batman at the volume's spot, the thugs on theirs 2 m from him.
                Vector3 spot = Singleton<BatmanController>.Instance.GetThirdPersonBatman().transform.position;
                // Within 1 cm of the warehouse spot.
                Assert.True(Vector3.Distance(spot, new Vector3(12f, 0f, -17f)) < 0.01f);
                // To two decimal places, each thug stands 2 m from Batman.
                Assert.Equal(2f, Vector3.Distance(GameObject.Find("Brawler(Clone)").transform.position, spot), 2);
                Assert.Equal(2f, Vector3.Distance(GameObject.Find("Lookout(Clone)").transform.position, spot), 2);
                // The player holds back until the thug out of focus attacks.
                Fight.Until("[qte] ThugCounterQTE success", 10f, false);
                Fight.Until("[sound] CombatEndStinger", 150f, true);
                // Four more seconds let the return to the start camera and the hidden thug's
                // reappearance print.
                Host.Input("wait 4");

                // The fight's main beats in order: start, battle camera with the third thug
                // hidden, punch, QTE, finisher, end, start camera, thug shown again.
                Play.InOrder("[anim] Brawler(Clone) Chase", "[sound] CombatStartStinger", "[camera] on BattleCamera", "[enemy] Thug(Clone) hidden",
                    "[anim] ThirdPersonBatman Punch", "[sound] QTEStinger", "[qte] BatmanQTE success", "[anim] ThirdPersonBatman FinisherKill", "[sound] CombatEndStinger",
                    "[camera] on StartCamera", "[enemy] Thug(Clone) shown");
                Assert.Contains("[anim] Brawler(Clone) HitReact", Debug.Lines);
                Assert.Contains("[anim] Lookout(Clone) HitReact", Debug.Lines);
                Play.InOrder("[qte] ThugCounterQTE success", "[anim] ThirdPersonBatman Counter");
                Play.InOrder("Raged", "[qte] ThugQTE success", "[qte] BatmanMashQTE mash");
                // Exactly two finisher deaths, one per thug.
                Assert.Equal(2, Debug.Lines.Count(l => l.EndsWith("FinisherDeath")));
                // Sorted by text, so the check does not depend on which thug was removed first.
                Assert.Equal(new[] { "[enemy] Brawler(Clone) removed", "[enemy] Lookout(Clone) removed" }, Debug.Lines.Where(l => l.EndsWith("removed")).OrderBy(l => l));
                Assert.False(Singleton<CombatManager>.Instance.IsCombatInProgess());
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void AFightBatmanLosesEndsInGameOver()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Play.Input(ToWarehouseEdge);
                // Sixty seconds with no input lets the lookout's fight run until Batman loses.
                Host.Input("wait 60");

                // Health goes from 90 to 0, then death animation, death music, the failed-mission
                // analytics event and the death menu follow in that order.
                Play.InOrder("[camera] on BattleCamera", "[health] Batman(Clone) 90/100", "[health] Batman(Clone) 0/100", "[anim] ThirdPersonBatman FinisherDeath",
                    "[music] Death_Music", "[analytics] MissionFailed {MissionName: Docks_Mission_1}", "[menu] DeathMenu shown");
                Assert.True(Play.Shown("DeathMenu"));
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void AThugPatrolsAnotherSearchesWhereABatarangCameFromAndThePatrolChasesFirstPersonBatmanOnceItSeesHim()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Enemy patrol = GameObject.Find("PatrolThug(Clone)").GetComponent<Enemy>();
                // The turn at the north node ends facing back south, before he walks on.
                float turned = 0f;
                // 120 steps of 0.05 s watch six seconds of patrol. Each time IsRotating drops from
                // true to false, forward.z is read, so turned holds the facing at the end of the
                // last turn seen.
                for (int step = 0; step < 120; step++)
                {
                    bool turning = patrol.GetComponent<Animator>().GetBool("IsRotating");
                    Host.Input("wait 0.05");
                    if (turning && !patrol.GetComponent<Animator>().GetBool("IsRotating"))
                    {
                        turned = patrol.transform.forward.z;
                    }
                }
                // Below -0.99 puts the facing within about 8 degrees of due south, since the
                // arccosine of 0.99 is about 8.1 degrees.
                Assert.True(turned < -0.99f);
                Play.InOrder("[anim] PatrolThug(Clone) Patrol", "[anim] PatrolThug(Clone) Idle", "[anim] PatrolThug(Clone) Turn", "[anim] PatrolThug(Clone) Patrol");
                // He then walks on south, below z 18, still facing that way.
                Assert.True(patrol.transform.position.z < 18f && patrol.transform.forward.z < -0.9f);

                Enemy guard = GameObject.Find("Thug(Clone)").GetComponent<Enemy>();
                // A ranged hit from the front sends the guard off to search.
                guard.OnRangedHit(HitDirection.front, null);
                Host.Input("wait 3");
                Assert.True(guard.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Search"));
                // He has moved east of x -13 and stays exactly at ground height.
                Assert.True(guard.transform.position.x > -13f && guard.transform.position.y == 0f);

                // In first person, as his body is what the thug sees and touches; two batarangs
                // in a row only hold the chase up.
                Play.Input(ToPatrol + "\nchoose secondary");
                // Waits at most 100 times 0.1 s, 10 s in all, and stops early once the chase
                // begins.
                for (int wait = 0; wait < 100 && !patrol.IsEnemyChasingBatman(); wait++)
                {
                    Host.Input("wait 0.1");
                }
                patrol.OnRangedHit(HitDirection.front, null);
                Host.Input("wait 0.5");
                // The second hit lands half a second after the first. The 20 s wait then lets the
                // chase reach the battle camera.
                patrol.OnRangedHit(HitDirection.front, null);
                Host.Input("wait 20");
                Play.InOrder("[anim] PatrolThug(Clone) Turn", "[anim] PatrolThug(Clone) Chase", "[camera] on BattleCamera");
                Assert.True(patrol.InCombat());
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void AThugShownOnlyAfterItsSpawnPatrolsOnceAndOneOnAOnePointPathStaysThere()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                EnemySpawnComponent spawn = GameObject.Find("PatrolThugSpawn").GetComponent<EnemySpawnComponent>();
                // Hidden, as the enemy manager hides idle enemies, before its first frame.
                CombatActor late = spawn.SpawnAI();
                // Disabled at once and re-enabled half a second later, so its first frame comes
                // well after the spawn.
                late.gameObject.SetActive(false);
                Host.Input("wait 0.5");
                late.gameObject.SetActive(true);
                Host.Input("wait 1.5");
                // Past z 10.5 after 1.5 s, so the late start still patrols.
                Assert.True(late.transform.position.z > 10.5f);

                PatrolPath post = new GameObject("Post").AddComponent<PatrolPath>();
                // A bidirectional path with a single node, the case checked below.
                post.BiDirectionalPath = true;
                post.PatrolPoints.Add(GameObject.Find("PatrolNode").GetComponent<PatrolNode>());
                spawn.Path = post;
                CombatActor guard = spawn.SpawnAI();
                Host.Input("wait 8");
                // Eight seconds later he is within half a metre of that one node.
                Assert.InRange(Vector3.Distance(guard.transform.position, post.PatrolPoints[0].transform.position), 0f, 0.5f);
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void ACombatRowWithNoEnemyLeftGivesNone()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                // A new row of 3 with no enemy added returns null.
                Assert.Null(new CombatRow(3, EEnemyStateCombat.EESC_Patrol).FindRandomEnemy());
            });
        }
    }

    [Fact]
    public void HealthFallsToASteamVentRegeneratesOutsideFightsAndTheCraneKillsTheThugUnderIt()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Play.Input(ToVent);
                // The true argument includes inactive children, so the bar is found even while
                // hidden.
                Renderer bar = GameObject.Find("Batman(Clone)").GetComponentInChildren<Renderer>(true);
                // After the vent, the bar's material cutoff reads 0.25 to three decimals.
                Assert.Equal(0.25f, bar.sharedMaterial.GetFloat("_Cutoff"), 3);
                // Eight seconds outside any fight, for health to regenerate.
                Host.Input("wait 8");
                Play.Input(VentToCrane);

                // Health rises 75, 85 and 95, then stops at 100 instead of 105, before the
                // non-combat bar hides.
                Play.InOrder("[health] NoncombatHealthBar shown", "[health] Batman(Clone) 75/100", "[health] Batman(Clone) 85/100", "[health] Batman(Clone) 95/100",
                    "[health] Batman(Clone) 100/100", "[health] NoncombatHealthBar hidden");
                Play.InOrder("[prompt] CraneSwitch prompt shown", "[anim] Sentry(Clone) KnockoutHit", "[enemy] Sentry(Clone) removed");
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void TheAttackReminderShowsAfterIdlingAndHidesOnlyForPressesComingFastEnough()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Play.Input(Play.ToLevel);
                Play.Input(ToPatrol);
                Host.Input("wait 8");
                // The patrol thug's fight has started.
                Assert.Contains(Debug.Lines, l => l.StartsWith("[camera] on BattleCamera"));
                Host.Input("wait 3.5");
                // After 3.5 s more without attacking, the reminder is shown.
                Assert.True(Play.Shown("AttackReminder"));

                // Two presses a second apart leave it shown.
                Play.Input("press secondary\nwait 0.1\nrelease secondary\nwait 0.9\npress secondary\nwait 0.1\nrelease secondary\nwait 1.5");
                Assert.True(Play.Shown("AttackReminder"));
                // Two presses 0.15 s apart hide it.
                Play.Input("press secondary\nwait 0.05\nrelease secondary\nwait 0.1\npress secondary\nwait 0.05\nrelease secondary\nwait 1.5");
                Assert.False(Play.Shown("AttackReminder"));
                Assert.Empty(Engine.Errors);
            });
        }
    }

    [Fact]
    public void AnOffensiveQTEComesAfterMinToMaxHitsAWrongWaggleFailsItAndEachForcedBreakWaitsForTheSequence()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Random.InitState(4);
                Play.Input(Play.ToLevel);
                Play.Input(ToPatrol);
                Host.Input("wait 8");
                BatmanAttackComponent batman = Singleton<BatmanController>.Instance.BatmanAttackComp;
                // With a minimum of 0 and a maximum of 1, each round counts hits until
                // CanStartAQTE allows a QTE.
                batman.MinHitsBeforeQTE = 0;
                batman.MaxHitsBeforeQTE = 1;
                bool[] needed = new bool[3];
                for (int round = 0; round < 40; round++)
                {
                    // Every round passes through the QTE state and back to normal combat before
                    // counting.
                    batman.CombatStateStarted(ECombatState.ECS_QTECombat);
                    batman.CombatStateStarted(ECombatState.ECS_Combat);
                    int hits = 0;
                    while (!batman.CanStartAQTE())
                    {
                        batman.IncreaseHitCounter();
                        hits++;
                    }
                    // needed has three slots, so a round that took three or more hits would throw
                    // IndexOutOfRangeException.
                    needed[hits] = true;
                }
                // Across 40 seeded rounds, zero hits never sufficed, while rounds needing one and
                // two hits both occurred.
                Assert.Equal(new[] { false, true, true }, needed);

                // A wrong waggle fails the strike, and the thug's defence QTE follows; unanswered, it hurts Batman.
                Fight.Until("[qte] BatmanQTE waggle", 20f, true);
                // The newest waggle prompt; its last word is the direction asked for.
                string shown = Debug.Lines.FindLast(l => l.StartsWith("[qte] BatmanQTE waggle"));
                // Swings the opposite way: up gets down, down gets up, left gets right, anything
                // else gets left.
                Play.Input(Fight.Swing(shown.EndsWith("up") ? "down" : shown.EndsWith("down") ? "up" : shown.EndsWith("left") ? "right" : "left"));
                Host.Input("wait 6");
                // Fight.answered takes the index of the newest line after the six-second wait.
                Fight.answered = Debug.Lines.Count - 1;
                Play.InOrder(shown, "[qte] BatmanQTE fail", "[anim] ThirdPersonBatman QTEFailed", "[qte] ThugQTE waggle", "[qte] ThugQTE fail", "[health] Batman(Clone)");
                Assert.True(Singleton<CombatManager>.Instance.InNormalCombat());

                CombatManager manager = Singleton<CombatManager>.Instance;
                for (int qte = 0; qte < 2; qte++)
                {
                    Fight.Until("[qte] BatmanQTE waggle", 20f, true);
                    // The coroutine is stepped by hand with MoveNext rather than started.
                    IEnumerator forcedBreak = manager.ForceBreakQTE(ECombatState.ECS_Combat, false);
                    // A first true means it is still waiting on the running QTE.
                    Assert.True(forcedBreak.MoveNext());
                    Fight.Until("[qte] BatmanQTE success", 5f, true);
                    Host.Input("wait 1");
                    // It finishes only after the QTE succeeds and a further second passes, which
                    // holds for both rounds.
                    Assert.False(forcedBreak.MoveNext());
                    Assert.True(manager.InNormalCombat());
                }

                // A forced change, as a dying enemy makes it, waits for the QTE to break; a break that
                // ends the current QTE at once, or finds none running, is over at once.
                Fight.Until("[qte] BatmanQTE waggle", 20f, true);
                // With true, the change does not end the QTE at once, so IsPlayerQTE still holds
                // until success.
                manager.SetCombatState(ECombatState.ECS_Combat, true);
                Assert.True(manager.IsPlayerQTE());
                Fight.Until("[qte] BatmanQTE success", 5f, true);
                Host.Input("wait 1");
                Assert.True(manager.InNormalCombat());
                Fight.Until("[qte] BatmanQTE waggle", 20f, true);
                // With true, ForceBreakQTE ends the running QTE at once, so its first MoveNext is
                // already false.
                Assert.False(manager.ForceBreakQTE(ECombatState.ECS_Combat, true).MoveNext());
                Assert.True(manager.InNormalCombat());
                // With no QTE running, a break is also over on its first step.
                Assert.False(manager.ForceBreakQTE(ECombatState.ECS_Combat, false).MoveNext());

                // With no strike QTEs to make, an earned QTE ends at once.
                batman.NumOfQTEsPerDefenseMin = 0;
                batman.NumOfQTEsPerDefenseMax = 0;
                // Three quick secondary choices with zero strike QTEs allowed; the test then
                // checks only that Engine.Errors stayed empty.
                Play.Input("choose secondary\nchoose secondary\nchoose secondary\nwait 1");
                Assert.Empty(Engine.Errors);
            });
        }
    }
}
