/*
 * Keeps the list of grapple points and decides, for the current player mode, which marker each one
 * shows and whether its targeting collider is on. Start registers with GameManager and calls
 * Initialize. Initialize sizes a sphere-cast radius from the lead camera's near plane, derives a
 * view-cone threshold from its field of view, stores the player camera, collects scene points and
 * registers with the first-person grapple controller. Each Update enables a point's collider only
 * while the point lies within MinDistance to MaxDistance of the camera and inside that cone. The
 * Transition methods set CurrentState and reassign points, testing distance and line of sight with
 * a sphere cast; the point currently grappled to is deactivated and is skipped by most of them
 * until it is cleared.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bitwise;
using UnityEngine;
using Random = UnityEngine.Random;

public class GrapplePointStateManager : MonoBehaviour
{
    /// <summary>
    /// Turns on per-point debug flags and ray drawing in AssignFPPointPermissions, plus a log line
    /// on each transition.
    /// </summary>
    public bool IsDebug;
    /// <summary>
    /// Transform that third-person points face when they are registered outside a first-person
    /// start.
    /// </summary>
    public Transform FocusAtOnStartObject;

    private Transform PlayerCam;
    [SerializeField]
    private GrapplePoint GrappledToPoint;
    [SerializeField]
    List<GrapplePoint> Points = new List<GrapplePoint>();
    /// <summary>
    /// Starts in Cinema; only the transition methods change it, and SetState never selects Cinema.
    /// </summary>
    private GrapplePointMode CurrentState = GrapplePointMode.Cinema;
    /// <summary>
    /// MinDistance and MaxDistance bound both grapple range and collider culling.
    /// ScaleFalloffDistance is where icon growth starts, rising to 1 + MaxPointIconScaleAllowed at
    /// MaxDistance.
    /// </summary>
    public float MinDistance = 10f;
    public float ScaleFalloffDistance = 30f;
    public float MaxDistance = 50f;
    public float MaxPointIconScaleAllowed = 0.5f;
    /// <summary>
    /// Used until Initialize recalculates it from the camera.
    /// </summary>
    private float NearClipSphereCastRadius = 2;
    
    /// <summary>
    /// Cosine threshold for the view cone, recalculated by CalculateTargetingFrustrumDOT.
    /// </summary>
    private float FrustrumEdgeToPlayerDOT = 0.3f;


    // I'm not sure these next two are necessary but, okay.
    public void SetGrappledToPoint(GrapplePoint NewPoint)
    {
        // Reactivates any previous point first, so at most one point is hidden this way at a time.
        ClearGrappledToPoint();
        GrappledToPoint = NewPoint;
        GrappledToPoint.gameObject.SetActive(false);
    }

    private void Update()
    {
        for (int Counter = 0; Counter < Points.Count; ++Counter)
        {
            GrapplePoint CurrentPoint = Points[Counter];
            Vector3 CurrentPosition = CurrentPoint.transform.position;
            // Distance is measured from the camera position; the cone test also starts from this
            // position but uses Camera.main's forward.
            if (PointInDistance(CurrentPosition, PlayerCam.position, "CullingCheck") && PointInsideViewFrustrum(CurrentPosition, PlayerCam))
            {
                
                if (!CurrentPoint.ColliderIsActive())
                {
                    CurrentPoint.SetColliderActive(true);
                }
            }
            else
            {
                if (CurrentPoint.ColliderIsActive())
                {
                    CurrentPoint.SetColliderActive(false);
                }
            }
        }
    }

    public void ClearGrappledToPoint()
    {
        if (GrappledToPoint != null)
        {
            GrappledToPoint.gameObject.SetActive(true);
        }

        GrappledToPoint = null;
    }

    private bool PointsLoadedBeforeManager(GrapplePoint[] Points)
    {
        // True whenever the scene scan found at least one point.
        return Points.Length > 0;
    }

    private void Start()
    {
        GameManager.Instance.RegisterGrapplePointManager(this);
        Initialize(Camera.main.transform);
    }


    private void SetGrapplePointSize(GrapplePoint Point)
    {
        Point.SetSizeRatio(GetSizeRatio(Point.transform, PlayerCam.transform));
    }

    private float NormalizedDifference(float Num, float Min, float Max)
    {
        // Returns where Num sits between Min and Max as a value from 0 to 1. It returns 0 for
        // anything outside that range, or when Max doesn't exceed Min.
        if (Max > Min && Num >= Min && Num <= Max)
        {
            float CleanedUpDistance = Num - Min;
            float CleanDivisor = Max - Min;

            return CleanedUpDistance / CleanDivisor;
        }

        return 0;
    }

    private float GetSizeRatio(Transform PointTransform, Transform PlayerTransform)
    {
        float BatmanToPointDistance = Vector3.Distance(PointTransform.position, PlayerTransform.position);
        // Scaling starts at ScaleFalloffDistance but is normalized over MinDistance to
        // MaxDistance. With the defaults 10, 30, 50 and 0.5, a point 40 away gives (40 - 10) / 40
        // = 0.75 and a ratio of 1.375. At 30 the ratio is 1.25 and at 50 it is 1.5; anything
        // nearer than 30 or beyond 50 stays at 1.
        if (BatmanToPointDistance >= ScaleFalloffDistance && BatmanToPointDistance <= MaxDistance)
        {
            return 1 + (MaxPointIconScaleAllowed * NormalizedDifference(BatmanToPointDistance, MinDistance,
                       MaxDistance));
        }
        else
        {
            return 1;
        }
    }

    private void TryRegisterToGrapple()
    {
        // Registers only when the first-person player object exists and its GrappleController
        // doesn't already hold a manager.
        if (BatmanController.DoesExist())
        {
            GameObject Batman = BatmanController.Instance.GetFirstPersonBatman();
            if (Batman != null)
            {
                GrappleController GrappleComp = Batman.GetComponent<GrappleController>();
                if (!GrappleComp.IsGrapplePointManagerRegistered())
                {
                    GrappleComp.RegisterGrapplePointManager(this);
                }
            }
        }
    }

    private void TryRegisterPoints()
    {
        // FindObjectsOfType returns only active points, so points inactive at scan time aren't
        // added here.
        GrapplePoint[] StartingObjects = FindObjectsOfType<GrapplePoint>();
        if (PointsLoadedBeforeManager(StartingObjects))
        {
            for (int StartingObjectsCounter = 0;
                StartingObjectsCounter < StartingObjects.Length;
                ++StartingObjectsCounter)
            {
                if (StartingObjects[StartingObjectsCounter] != null)
                {
                    RegisterPoint(StartingObjects[StartingObjectsCounter]);
                }
            }
        }
    }

    public void Initialize(Transform PlayerCameraLocation)
    {
        // Both the cast radius and the cone threshold read the lead camera. Points are registered
        // after PlayerCam and the radius are set because registering a first-person point sizes it
        // from PlayerCam and sphere-casts with that radius.
        CalculatePlayerCameraBounds();
        CalculateTargetingFrustrumDOT();
        PlayerCam = PlayerCameraLocation;
        TryRegisterPoints();
        TryRegisterToGrapple();
    }

    public void CalculateTargetingFrustrumDOT()
    {
        // Unity's fieldOfView is vertical, so the cone uses the vertical half-angle: at 60 degrees
        // the threshold is cos 30° ≈ 0.866, so a point must lie within about 30 degrees of the
        // camera's forward.
        FrustrumEdgeToPlayerDOT = Mathf.Cos((GameController.Instance.GetLeadCamera().fieldOfView / 2.0f) * Mathf.Deg2Rad);

    }

    private bool PointIsValidDistanceForGrapple(Vector3 Point, Vector3 Batman, string PointName)
    {
        return PointInDistance(Point, Batman, PointName);
    }

    private bool PointInDistance(Vector3 Point, Vector3 Batman, string PointName)
    {
        float CleanDistance = Vector3.Distance(Point, Batman);
        // Inclusive at both ends.
        return this.MinDistance <= CleanDistance && MaxDistance >= CleanDistance;
    }

    private bool CanCastToPoint(GrapplePoint Point)
    {
        return Point.ColliderIsActive();
    }

    private bool PointInsideViewFrustrum(Vector3 PointPosition, Transform Batman)
    {
        Transform CameraTransform = Camera.main.transform;
        Vector3 PointVector = PointPosition - Batman.position;	// Vector from player to point
        // Only direction matters here; a point at exactly the threshold angle or wider counts as
        // outside.
        float DotResult = Vector3.Dot(Vector3.Normalize(PointVector), CameraTransform.forward);	
        return DotResult > FrustrumEdgeToPlayerDOT;
    }

    private bool PointIsVisible(Transform PointTransform, Transform Player)
    {
        // Casts against every layer except the four named ones.
        int LayerMask = PhoGameplayUtilities.OmitLayerForMask(new string[] {"Audio", "Ignore Raycast", "UI", "Batarang"});

        
        GrapplePoint Point = PointTransform.gameObject.GetComponent<GrapplePoint>();
        
        // The point's own collider has to be on for the cast to hit it, so an off collider is
        // enabled for the cast and restored on both outcomes.
        bool OldCollliderState = Point.ColliderIsActive();
        if (!OldCollliderState)
        {
            Point.SetColliderActive(true);
        }
        
        
        RaycastHit PointHitResult;
        Vector3 Target = Point.GetCastFromPoint(NearClipSphereCastRadius);
        // Aims at the raised spot from GetCastFromPoint, with unlimited range from the player
        // position.
        if (Physics.SphereCast(Player.position, NearClipSphereCastRadius, Target - Player.position, out PointHitResult,
                Mathf.Infinity, LayerMask))
        {
            Point.SetColliderActive(OldCollliderState);
            if (PointHitResult.collider != null)
            {
                // Visible only when the first thing the sphere hits is a collider on the point's
                // own GameObject; any other hit is reported as the blocker.
                if (PointHitResult.collider.gameObject == PointTransform.gameObject)
                {
                    return true;
                }

                Point.SetBlockingObject(PointHitResult.collider.gameObject);
            }
            else
            {
                Point.SetDebugNothingFound();
            }
        }
        else
        {
            Point.SetColliderActive(OldCollliderState);
            Point.SetDebugCastFailed();
        }

        return false;
    }

    public void RegisterPoint(GrapplePoint Point)
    {
        // Points are added only when a BatmanController exists. A first-person start assigns
        // grapple permissions against the start location. Otherwise, if a camera controller
        // exists, the point gets a third-person icon facing FocusAtOnStartObject.
        if (BatmanController.DoesExist())
        {
            if (PlayerStartComponent.Instance.IsFirstPersonStart())
            {
                AssignFPPointPermissions(Point, PlayerStartComponent.Instance.GetFPStartLocation());

            }
            else if (BatmanController.Instance.GetCameraController() != null)
            {
                Point.SetPlayerInThirdPerson(FocusAtOnStartObject);
            }
            Points.Add(Point);
        }
    }

    private void CalculatePlayerCameraBounds()
    {
        Camera PlayerCamera = GameController.Instance.GetLeadCamera();
        // NearHeight is half the near plane's height: with a 60-degree field of view and a 0.3
        // near plane, tan 30° × 0.3 ≈ 0.173.
        float NearHeight = (Mathf.Tan((PlayerCamera.fieldOfView / 2.0f) * Mathf.Deg2Rad)) *
                           PlayerCamera.nearClipPlane;
        float NearHalfWidth = NearHeight + 0.031f; // Determined empirically based on the size of the camera.
        float NearHalfDepth = NearHeight + 0.12f; // Determined empirically based on the size of the camera.
        float NearPlaneHalfDepth = PlayerCamera.nearClipPlane + 0.08f; // Determined empirically based on size of camera


        // The radius is the length of the diagonal formed by the three padded half extents. The
        // example above gives a half width of 0.204, a half depth of 0.293 and a plane depth of
        // 0.38, so the radius is about 0.52.
        NearClipSphereCastRadius =
            Mathf.Sqrt((NearPlaneHalfDepth * NearPlaneHalfDepth) + (NearHalfWidth * NearHalfWidth) +
                       (NearHalfDepth * NearHalfDepth));
    }

    public void AssignRenderPermissions(GrapplePoint Point, Transform CameraTransform)
    {
        // Third-person visibility uses the same sphere cast; a blocked point is hidden entirely.
        if (PointIsVisible(Point.transform, CameraTransform))
        {
            Point.SetPlayerInThirdPerson(CameraTransform);
        }
        else
        {
            Point.SetBlockedByTerrain();
        }
    }

    public void AssignFPPointPermissions(GrapplePoint Point, Transform BatmanTransform)
    {
        if (IsDebug)
        {
            Point.SetDebug(true);
            Point.SetDebugRayCast(Point.transform, BatmanTransform);
        }


        // Out-of-range points are hidden without a cast. Only in-range points are resized, and
        // then the visibility cast decides between available and blocked.
        if (PointIsValidDistanceForGrapple(Point.transform.position, BatmanTransform.position, Point.name))
        {

            SetGrapplePointSize(Point);

            if (IsDebug)
            {
                Point.SetDebugOutOfRange(false, Vector3.Distance(Point.transform.position, BatmanTransform.position));
            }

            if (PointIsVisible(Point.transform, BatmanTransform))
            {
                if (IsDebug)
                {
                    Point.SetDebugBlocked(false);
                }

                Point.SetAvailableToGrapple(BatmanTransform);
            }
            else
            {
                if (IsDebug)
                {
                    Point.SetDebugBlocked(true);
                }

                Point.SetBlockedByTerrain();
            }
        }
        else
        {
            if (IsDebug)
            {
                Point.SetDebugOutOfRange(true, Vector3.Distance(Point.transform.position, BatmanTransform.position));
            }

            Point.SetOutOfRange();
        }
    }

    public void FinishGrapple(Transform FocusLocation)
    {
        // Unlike TransitionToGrapple, this reassigns every listed point and leaves CurrentState
        // unchanged.
        for (int PointCounter = 0; PointCounter < Points.Count; ++PointCounter)
        {	
        	AssignFPPointPermissions(Points[PointCounter], FocusLocation);
        }
    }

    public void TrackMovingBatman()
    {
        for (int PointsCounter = 0; PointsCounter < Points.Count; ++ PointsCounter)
        {
            // Only points that can currently focus, meaning those in the first-person default or
            // focused state, start following the head.
            if (Points[PointsCounter].CanFocus)
            {
                Points[PointsCounter].SetTrackingBatman();
            }
            
        }
    }

    public void StopTrackingBatman()
    {
        for (int PointsCounter = 0; PointsCounter < Points.Count; ++ PointsCounter)
        {
            if (Points[PointsCounter].CanFocus)
            {
                Points[PointsCounter].StopTrackingBatman();
            }
            
        }
    }

    public IEnumerator WaitForActivationThenAssignPermissions()
    {
        // Waits one frame first so points activated or deactivated this frame report their new
        // isActiveAndEnabled.
        yield return null;
        int CurrentIndex = 0;
        while (CurrentIndex < Points.Count)
        {
            if (Points[CurrentIndex] != GrappledToPoint && Points[CurrentIndex].isActiveAndEnabled)
            {
                // In first person, each active point other than the grappled one is rechecked
                // against the player. Otherwise each such point runs the whole third-person
                // transition, which reassigns all points.
                if (BatmanController.Instance.BatmanInFirstPerson())
                {
                    AssignFPPointPermissions(Points[CurrentIndex], BatmanController.Instance.GetFirstPersonBatman().transform);
                }
                else 
                {
                    TransitionToThirdPerson();
                }
            }
            CurrentIndex++;
        }
            
    }

    public void SetState(GrapplePointMode InState)
    {
        // FirstPerson_NonGrapple maps to the scanner transition; Cinema and any other value fall
        // through to third person.
        switch (InState)
        {
            case GrapplePointMode.FirstPerson_Grapple:
                TransitionToGrapple(Camera.main.transform);
                break;

            case GrapplePointMode.FirstPerson_NonGrapple:
                TransitionToBatScanner();
                break;

            case GrapplePointMode.ThirdPerson:
            default:
                TransitionToThirdPerson();
                break;
        }
    }

    public GrapplePointMode GetGrapplePointMode()
    {
        return CurrentState;
    }

    public void UpdateGrapplePointPermisions()
    {
        // An empty list triggers a fresh scene scan before the deferred reassignment.
        if (Points.Count == 0)
        {
            TryRegisterPoints();
        }
        StartCoroutine(WaitForActivationThenAssignPermissions());
    }

    public void TransitionToCinematic()
    {
        if (IsDebug)
        {
            Debug.Log("Transitioned to Cinematic");
        }

        // Hides every point except the grappled one, whose GameObject is already inactive.
        CurrentState = GrapplePointMode.Cinema;
        for (int PointCounter = 0; PointCounter < Points.Count; ++PointCounter)
        {
            if (Points[PointCounter] != null && Points[PointCounter] != GrappledToPoint)
            {
                Points[PointCounter].SetInCinemaMode();
            }
        }
    }

    public void TransitionToGrapple(Transform FocusLocation)
    {
        if (IsDebug)
        {
            Debug.Log("Transitioned to Grapple");
        }

        CurrentState = GrapplePointMode.FirstPerson_Grapple;
        for (int PointCounter = 0; PointCounter < Points.Count; ++PointCounter)
        {
            if (Points[PointCounter] != null && Points[PointCounter] != GrappledToPoint)
            {
                AssignFPPointPermissions(Points[PointCounter], FocusLocation);
            }
        }
    }

    public void TransitionToBatScanner()
    {
        if (IsDebug)
        {
            Debug.Log("Transitioned to BatScanner");
        }

        CurrentState = GrapplePointMode.FirstPerson_NonGrapple;
        for (int PointCounter = 0; PointCounter < Points.Count; ++PointCounter)
        {
            // Only points within MinDistance to MaxDistance of the camera are reassigned; the rest
            // keep whatever state they had.
            if (Points[PointCounter] != null && PointInDistance(Points[PointCounter].transform.position, PlayerCam.position, Points[PointCounter].name))
            {
                AssignRenderPermissions(Points[PointCounter], PlayerCam);
            }
        }
    }

    public void TransitionToThirdPerson()
    {
        if (IsDebug)
        {
            Debug.Log("Transitioned to third person");
        }

        CurrentState = GrapplePointMode.ThirdPerson;
        // The grappled point is reactivated first so it is reassigned along with the rest.
        ClearGrappledToPoint();
        for (int PointCounter = 0; PointCounter < Points.Count; ++PointCounter)
        {
            if (Points[PointCounter] != null)
            {
                // Visibility here is judged from the third-person camera location rather than from
                // PlayerCam.
                AssignRenderPermissions(Points[PointCounter],
                    BatmanController.Instance.GetCameraController().GetThirdPersonCameraLocation());
            }
        }
    }

    public void TransitionToBatarang()
    {
        if (IsDebug)
        {
            Debug.Log("Transitioned to Batarang");
        }

        // Same handling as the scanner mode, reusing FirstPerson_NonGrapple as the reported mode.
        CurrentState = GrapplePointMode.FirstPerson_NonGrapple;
        for (int PointCounter = 0; PointCounter < Points.Count; ++PointCounter)
        {
            if (Points[PointCounter] != null && PointInDistance(Points[PointCounter].transform.position, PlayerCam.position, Points[PointCounter].name))
            {
                AssignRenderPermissions(Points[PointCounter], PlayerCam);
            }
        }
    }

    public void TransitionToCombat()
    {
        if (IsDebug)
        {
            Debug.Log("Transitioned to Combat");
        }
        // Reports ThirdPerson as the mode but hides every icon instead of running visibility
        // checks.
        CurrentState = GrapplePointMode.ThirdPerson;
        ClearGrappledToPoint();
        for (int PointCounter = 0; PointCounter < Points.Count; ++ PointCounter)
        {
            if (Points[PointCounter] != null)
            {
                Points[PointCounter].SetPlayerInCombat();
            }
        }
    }
}
