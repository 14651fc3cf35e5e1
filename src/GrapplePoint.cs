/*
 * Manages one grapple point's on-screen marker: which icons show, whether it may take focus, which
 * way it faces and how large it is drawn. A manager drives it through the public Set calls. Each
 * call lands in one of four private icon states that also set IsFocused and CanFocus. The point
 * registers itself with the manager on Start and caches whether its targeting collider is on, so
 * repeated toggles do nothing. Debug setters feed colour flags and a ray that OnDrawGizmos draws
 * when both the manager and the point have debugging on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bitwise;
using UnityEngine;
using LinqTools;
using Random = UnityEngine.Random;

public class GrapplePoint : GrappleTarget
{
    /// <summary>
    /// Both flags are written only by the four icon-state methods; CanFocus gates OnFocus and the
    /// manager's tracking calls.
    /// </summary>
    public bool IsFocused;
    public bool CanFocus;
    /// <summary>
    /// Enabled and disabled only through SetColliderActive, which keeps ColliderActive in step.
    /// </summary>
    [SerializeField] private CapsuleCollider TargetingCollider;

    public GameObject FirstPersonDefaultIcon;
    public GameObject FirstPersonReticleIcon;
    public GameObject ThirdPersonIcon;

    private bool Tracking;
    [SerializeField] private bool DebugDraw;

    /// <summary>
    /// Cached state of TargetingCollider. It starts true, so it has to match the collider's real
    /// enabled state for SetColliderActive to take effect.
    /// </summary>
    public bool ColliderActive = true;

    /// <summary>
    /// Current multiplier applied on top of the base scale, kept between 1 and 2 by
    /// AdjustScaleFactor.
    /// </summary>
    [Range(1, 2)] private float DistanceScaleFactor = 1;

    // This is for debug so I can see the rays.
    private bool DebugBlocked = true;
    private bool DebugOutOfRange = true;
    private bool DebugNothingFound = false;
    private bool DebugCastFailed = false;

    private Transform DebugFrom;
    private Transform DebugTo;

    public void SetAvailableToGrapple(Transform PlayerTransform)
    {
        SetFPActive();
        // Turns the point to face the player so the icon is seen face-on.
        transform.LookAt(PlayerTransform);
    }

    public void SetPlayerInThirdPerson(Transform CameraTransform)
    {
        SetTPActive();
        transform.LookAt(CameraTransform);
    }

    public void SetPlayerInBatarang(Transform PlayerTransform)
    {
        SetTPActive();
        transform.LookAt(PlayerTransform);
    }

    public void SetPlayerInScanMode(Transform PlayerTransform)
    {
        SetTPActive();
        transform.LookAt(PlayerTransform);
    }

    public void SetInCinemaMode()
    {
        SetInactive();
    }

    public void SetBlockedByTerrain()
    {
        SetInactive();
    }

    public void SetOutOfRange()
    {
        SetInactive();
    }

    public void SetPlayerInCombat()
    {
        SetInactive();
    }

    public void SetTrackingBatman()
    {
        // The coroutine runs until UnsetTrackingBatman or StopTrackingBatman clears the flag; each
        // call starts a new coroutine.
        Tracking = true;
        StartCoroutine(TrackBatman());
    }

    public void UnsetTrackingBatman()
    {
        Tracking = false;
    }

    public void SetSizeRatio(float Ratio)
    {
        AdjustScaleFactor(Ratio);
    }

    private void AdjustScaleFactor(float NewScaleFactor)
    {
        // Removes the old factor before applying the new one, so scaling never compounds. A base
        // scale of 1 at factor 1.25 reads 1.25; a new ratio of 1.5 first divides back to 1, then
        // gives 1.5. Ratios above 2 act as 2, and ratios below 1 act as 1.
        float CleanedUpScaleFactor = Mathf.Clamp(NewScaleFactor, 1, 2);
        transform.localScale = transform.localScale / DistanceScaleFactor;
        DistanceScaleFactor = CleanedUpScaleFactor;
        transform.localScale = transform.localScale * DistanceScaleFactor;
    }

    private void SetTPActive()
    {
        // Third-person state: only the third-person icon shows, and the point can't take focus.
        FirstPersonDefaultIcon.SetActive(false);
        FirstPersonReticleIcon.SetActive(false);
        ThirdPersonIcon.SetActive(true);
        IsFocused = false;
        CanFocus = false;
    }

    private void SetFPActive()
    {
        // First-person default state: the default icon only, ready to be focused.
        FirstPersonDefaultIcon.SetActive(true);
        FirstPersonReticleIcon.SetActive(false);
        ThirdPersonIcon.SetActive(false);
        IsFocused = false;
        CanFocus = true;
    }

    private void SetInactive()
    {
        // Hidden state used for cinema, blocked, out-of-range, combat and after a grapple.
        FirstPersonDefaultIcon.SetActive(false);
        FirstPersonReticleIcon.SetActive(false);
        ThirdPersonIcon.SetActive(false);
        IsFocused = false;
        CanFocus = false;
    }

    private void SetFocused()
    {
        // Focused state shows the reticle over the default icon.
        FirstPersonDefaultIcon.SetActive(true);
        FirstPersonReticleIcon.SetActive(true);
        ThirdPersonIcon.SetActive(false);
        IsFocused = true;
        CanFocus = true;
    }

    public void StopTrackingBatman()
    {
        Tracking = false;
    }

    private IEnumerator TrackBatman()
    {
        while (Tracking)
        {
            // Re-aims every frame at the head object held by GameController.
            gameObject.transform.LookAt(GameController.Instance.alpsHead.transform);
            yield return null;
        }
    }

    public Vector3 GetCastFromPoint(float NearClipRadius)
    {
        
        // Raises the sphere-cast target above the point by 2.1 radii; with a radius of 2 the
        // target sits 4.2 units up.
        return transform.position + Vector3.up * NearClipRadius * 2.1f;
    }

    public void SetColliderActive(bool NewState)
    {
        // Calls that repeat the cached state do nothing.
        if (ColliderActive != NewState)
        {
            TargetingCollider.enabled = NewState;
            ColliderActive = NewState;
        }
    }

    public bool ColliderIsActive()
    {
        return ColliderActive;
    }

    private void Start()
    {
        // Registers only when a GameManager and its grapple manager already exist; otherwise only
        // the manager's scene scan adds the point. SetColliderActive(true) does nothing while the
        // cached flag is already true.
        if (GameManager.DoesExist())
        {
            GrapplePointStateManager Manager = GameManager.Instance.GetGrapplePointManager();
            if (Manager != null)
            {
                Manager.RegisterPoint(this);
                SetColliderActive(true);
            }
        }
    }

    public void OnFocus()
    {
        // Ignored unless the point is in the first-person default or focused state.
        if (CanFocus)
        {
            SetFocused();
        }
    }

    public void OnUnfocus()
    {
        // Always returns to the first-person default state, whatever state the point was in.
        SetFPActive();
    }

    public void OnGrapple()
    {
        SetInactive();
    }

    public void SetDebug(bool State)
    {
        DebugDraw = State;
    }

    public void SetDebugBlocked(bool State)
    {
        DebugBlocked = State;
    }

    public void SetDebugOutOfRange(bool State, float Distance)
    {
        DebugOutOfRange = State;
    }

    public void ResetDebugFlags()
    {
    }

    public void SetDebugNothingFound()
    {
    }

    public void SetDebugCastFailed()
    {
    }

    public void SetDebugRayCast(Transform From, Transform To)
    {
        DebugFrom = From;
        DebugTo = To;
    }

    public void SetBlockingObject(GameObject Object)
    {
    }

    private void OnDrawGizmos()
    {
        // Drawn only in play mode, and only when the manager's IsDebug and this point's DebugDraw
        // are both set. The manager calls SetDebugRayCast alongside SetDebug, so the ray ends are
        // assigned by then.
        if (Application.isPlaying)
        {
            GrapplePointStateManager Manager = GameManager.Instance.GetGrapplePointManager();
            if (Manager != null)
            {
                if (Manager.IsDebug && DebugDraw)
                {
                    if (DebugBlocked)
                    {
                        Gizmos.color = Color.red;
                    }
                    else
                    {
                        Gizmos.color = Color.green;
                    }

                    // Later checks override earlier colours: out of range turns the line yellow
                    // over red or green, and the nothing-found and cast-failed flags take
                    // precedence after that.
                    if (DebugOutOfRange)
                    {
                        Gizmos.color = Color.yellow;
                    }

                    if (DebugNothingFound)
                    {
                        Gizmos.color = Color.clear;
                    }

                    if (DebugCastFailed)
                    {
                        Gizmos.color = Color.black;
                    }

                    Gizmos.DrawLine(DebugFrom.position, DebugTo.position);

                    // Two red wire spheres, at the point and one unit above it, mark a point whose
                    // targeting collider is off.
                    if (!ColliderActive)
                    {
                        Gizmos.color = Color.red;
                        Gizmos.DrawWireSphere(transform.position, 1);
                        Gizmos.DrawWireSphere(transform.position+Vector3.up, 1);
                    }

                    ResetDebugFlags();
                }
            }
        }
    }
}
