/*
 * Drives an enemy's side of a grapple. When the player starts pulling toward it, the enemy stops
 * moving. At a timed distance it turns and plays the impact reaction, then stays knocked out for a
 * while before it stands up and patrols again. TriggerImpact starts two coroutines at once: a
 * short rotation and a delayed impact. The impact picks a hit direction from the player's heading
 * and then hands off to the knockout coroutine. Movement is switched as a group through
 * SetPathingActiveState, which toggles the patrol, move and follow components together with every
 * BoxCollider on the object. Most animator writes go through helpers that skip and log when the
 * Animator isn't initialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class GrappleEnemy : GrappleTarget
{
    /// <summary>
    /// These numeric values are what WaitThenTriggerImpact writes to the animator integer
    /// GrappledFromDirection, so zero never appears as a direction.
    /// </summary>
    private enum GrappleDirection
    {
        front = 1,
        left = 2,
        right = 3,
        back = 4
    }

    /// <summary>
    /// Distance short of the end of travel at which the impact fires; TriggerImpact turns the
    /// remaining gap into a delay.
    /// </summary>
    public float TriggerImpactAtDistance;
    /// <summary>
    /// Total seconds knocked out, of which the last 3 are the stand-up phase in _WaitThenStandUp.
    /// </summary>
    public float KnockoutTimer = 10f;

    public GameObject KnockoutIndicator;

    public Transform ImpactPosition;

    private Animator GrappleAnimator;

    public void Awake()
    {
        // Cached once; the animation helpers and the knockout coroutine all use this reference.
        GrappleAnimator = gameObject.GetComponent<Animator>();
    }

    public void StartGrapplingTo()
    {
        // Halts the NavMeshAgent before the pathing components and colliders are switched off.
        GetComponent<NavMeshAgent>().speed = 0;
        SetPathingActiveState(false);
    }

    public void CancelGrapplingTo()
    {
        SetPathingActiveState(true);
    }

    public IEnumerator BeginRotationToFinalOrientation(float TravelTime, Quaternion FinalOrientation)
    {
        Quaternion StartingOrientation = gameObject.transform.rotation;
        // StartingTime holds the negated start time, so StartingTime + Time.time is the seconds
        // elapsed. Lerp clamps the fraction, and after the loop the rotation snaps exactly to
        // FinalOrientation. A TravelTime of zero skips the loop and snaps at once.
        float StartingTime = -Time.time;
        float EndingTime = TravelTime;
        float CurrentTime = 0.0f;
        while (CurrentTime < EndingTime)
        {
            CurrentTime = StartingTime + Time.time;
            gameObject.transform.rotation =
                Quaternion.Lerp(StartingOrientation, FinalOrientation, (CurrentTime / EndingTime));
            yield return null;
        }

        gameObject.transform.rotation = FinalOrientation;
    }

    private float TestDirection(Vector3 Vec, Vector3 Direction)
    {
        // Turns a local axis into world space so the dot product measures how far Vec points along
        // the enemy's own axis.
        Vector3 WorldDir =
            transform.localToWorldMatrix.MultiplyVector(Direction);
        return Vector3.Dot(Vec, WorldDir);
    }

    private GrappleDirection GrappledFromDirection(Vector3 PlayerForward)
    {
        Vector2 TestResult;
        TestResult.x = TestDirection(PlayerForward, Vector3.left);
        TestResult.y = TestDirection(PlayerForward, Vector3.forward);
        // Keeps whichever axis the heading lines up with more. A heading along the enemy's forward
        // (coming from behind) gives back, and against it gives front. Along its left gives right.
        // Equal magnitudes fall to the front/back pair because the test is strict.
        if (Mathf.Abs(TestResult.x) > Mathf.Abs(TestResult.y))
        {
            return TestResult.x > 0 ? GrappleDirection.right : GrappleDirection.left;
        }

        return (TestResult.y > 0) ? GrappleDirection.back : GrappleDirection.front;
    }

    public Vector3 TopDownProjection(Vector3 Vec)
    {
        // Flattens to the horizontal plane; a straight up or down vector normalizes to zero.
        return new Vector3(Vec.x, 0, Vec.z).normalized;
    }

    public void TriggerImpact(Vector3 PlayerForward, float BatmanSpeed, float DistanceRemaining)
    {
        // Delay so the impact lands when TriggerImpactAtDistance remains: with 12 units left, a
        // trigger at 2 and a speed of 5, the wait is (12 - 2) / 5 = 2 seconds.
        float WaitTime = (DistanceRemaining - TriggerImpactAtDistance) / BatmanSpeed;
        // The 0.1 s turn runs alongside the delayed impact rather than before it.
        StartCoroutine(BeginRotationToFinalOrientation(0.1f,
            transform.rotation * Quaternion.FromToRotation(transform.forward, TopDownProjection(PlayerForward))));
        StartCoroutine(WaitThenTriggerImpact(PlayerForward, WaitTime));
    }

    private IEnumerator WaitThenTriggerImpact(Vector3 PlayerForward, float WaitTime)
    {
        yield return new WaitForSeconds(WaitTime);
        // Direction is judged after the wait, against whatever rotation the turn has reached by
        // then.
        GrappleDirection Direction = GrappledFromDirection(PlayerForward);
        SetAnimationInt("GrappledFromDirection", (int) Direction);
        SetAnimationTrigger("GrappleContact");
        WaitThenStandUp();
    }


    public void WaitThenStandUp()
    {
        StartCoroutine(_WaitThenStandUp());
    }

    private void ToggleColliders(bool state)
    {
        // Covers the BoxColliders on this object only, not on its children.
        BoxCollider[] colliders = GetComponents<BoxCollider>();
        for (int counter = 0; counter < colliders.Length; ++counter)
        {
            colliders[counter].enabled = state;
        }
    }

    public void SetAnimationTrigger(string TriggerName)
    {
        // The three helpers share this guard: when the Animator isn't initialized they skip the
        // write and log instead.
        if (GrappleAnimator.isInitialized)
        {
            GrappleAnimator.SetTrigger(TriggerName);
        }
        else
        {
            Debug.Log("Animator not Initialized when setting trigger " + TriggerName);
        }
    }

    public void SetAnimationInt(string ParameterName, int Value)
    {
        if (GrappleAnimator.isInitialized)
        {
            GrappleAnimator.SetInteger(ParameterName, Value);
        }
        else
        {
            Debug.Log("Animator not Initialized when setting integer " + ParameterName);
        }
    }

    public void SetAnimationBool(string BoolName, bool State)
    {
        if (GrappleAnimator.isInitialized)
        {
            GrappleAnimator.SetBool(BoolName, State);
        }
        else
        {
            Debug.Log("Animator not Initialized when setting Bool " + BoolName + " to " + State);
        }
    }

    // This is executed when the BatMan Begins traveling to an enemy via
    // the Grapple System.
    public override void BeginGrapple()
    {
        // Sets the animator flag first, then stops the agent and switches pathing and colliders
        // off.
        SetAnimationBool("GrappleConfirmed", true);
        StartGrapplingTo();
    }

    public override void ExecuteFireState()
    {
        SetAnimationTrigger("HitByGrapple");
    }

    public override void CancelGrapple()
    {
        SetAnimationBool("GrappleConfirmed", false);
        base.CancelGrapple();
    }

    // This is used when the level is loaded and you need to restore the 
    // state to that of the enemy not being in a grappled state.
    public void RestoreGrappledStateOnLoad()
    {
        // This is to put the animation in the right state and have it run
        // smoothly despite having been just thrown.
        gameObject.GetComponent<Animator>().Play("HitByBatman_Behind", 0, 1);
        // Applies the same movement lock as a live grapple before the usual knockout countdown.
        SetPathingActiveState(false);
        WaitThenStandUp();
    }

    public IEnumerator _WaitThenStandUp()
    {
        // With the default KnockoutTimer of 10, the enemy stays knocked out for 7 s. Then
        // KnockedOut is cleared and the indicator hidden. After 3 more seconds pathing and
        // colliders return and the AI goes back to patrol.
        Enemy EnemyComp = gameObject.GetComponent<Enemy>();
        EnemyComp.SetAIState(EEnemyStateCombat.EESC_KnockedOut);
        if (KnockoutIndicator != null)
        {
            KnockoutIndicator.SetActive(true);
        }
        GrappleAnimator.SetBool("KnockedOut", true);
        yield return new WaitForSeconds(KnockoutTimer - 3.0f);
        if (GrappleAnimator.isInitialized)
        {
            GrappleAnimator.SetBool("KnockedOut", false);
        }
        if (KnockoutIndicator != null)
        {
            KnockoutIndicator.SetActive(false);
        }
        yield return new WaitForSeconds(3.0f);
        SetPathingActiveState(true);
        EnemyComp.SetAIState(EEnemyStateCombat.EESC_Patrol);
    }

    // This is here because if you switch levels, the Grapple Item that is grappled to can
    // Still act as a OnDisable.
    private void OnDisable()
    {
        // Only living enemies are put back into a standing, patrolling state; dead ones are left
        // as they are.
        if (!GetComponent<HealthComponent>().bIsDead)
        {
            if (GrappleAnimator.isInitialized)
            {
                GrappleAnimator.SetBool("KnockedOut", false);
            }
            SetPathingActiveState(true);
            // Wasn't torn down prior to animator being torn down.
            if (GrappleAnimator.isInitialized)
            {
                gameObject.GetComponent<Enemy>().SetAIState(EEnemyStateCombat.EESC_Patrol);
            }
        }
    }

    private void SetPathingActiveState(bool State)
    {
        // All three components are fetched from this object; colliders follow the same state, so a
        // grappled or knocked-out enemy has its box colliders off.
        gameObject.GetComponent<PatrolPathComponent>().enabled = State;
        gameObject.GetComponent<MoveToTarget>().enabled = State;
        gameObject.GetComponent<FollowTarget>().enabled = State;
        ToggleColliders(State);
    }

    private void OnDrawGizmos()
    {
        // Blue marks ImpactPosition. Each 3-unit line ahead and behind is red when a raycast along
        // it hits something and green otherwise.
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(ImpactPosition.position, 0.1f);
        if (Physics.Raycast(transform.position, transform.forward, 3.0f))
        {
            Gizmos.color = Color.red;
        }
        else
        {
            Gizmos.color = Color.green;
        }

        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 3.0f);
        if (Physics.Raycast(transform.position, transform.forward * -1, 3.0f))
        {
            Gizmos.color = Color.red;
        }
        else
        {
            Gizmos.color = Color.green;
        }

        Gizmos.DrawLine(transform.position, transform.position + transform.forward * -3.0f);
    }
}
