/*
 * Moves an object along a Bézier curve toward a grapple target. PrepareFireState activates and
 * places it and makes the model's Rigidbody kinematic. BeginGrapple fixes the start and end points
 * and builds control points that depend on the target type. The caller then drives
 * UpdateObjectProgress with values from 0 to 1. FinishGrapple or FinishCancelGrapple turns physics
 * back on and deactivates the object. The destination type stored at prepare time becomes
 * CurrentLocation only in FinishGrapple.
 */
using UnityEngine;
using System.Collections;

public class GrappleObject : MonoBehaviour {
	
    GrappleTarget.Type NextLocation;
	public LandingDirection EndFacingDirection;

	public GrappleTarget.Type CurrentLocation = GrappleTarget.Type.ground;
	
	float ActualSpeed; 

	[SerializeField] 
	float ObjectSpeed;
	[SerializeField] 
	float GrappleToEnemySpeed;

	public GameObject Model;
	public SpeedLines Speedlines;
	public GameObject EnemyImpactor;
    public float ReboundTime;

	Rigidbody rb;

	[SerializeField] Transform ModelPositioningTransform;

	Vector3 PointFrom; //Inital point of Spline. Also used to determine Travel Distance.
	Vector3 PointTo;

	Vector3[] SplinePoints; // Entire spline to get to the point.	
	Vector3[] SplineCalculationTemp; // Splines used to interpolate along a spline.
	
	public void PrepareFireState(Vector3 NewPosition, Vector3 LookAt, GrappleTarget.Type DestinationGrappleLocationType)
	{
		gameObject.SetActive(true);
		Model.SetActive(true);
		// The model is activated only long enough to fetch its Rigidbody, then hidden again at the
		// end of this block.
		rb = Model.GetComponent<Rigidbody>();
		if (rb != null)
		{			
			rb.useGravity = false;
			rb.isKinematic = true;
		}

		Model.SetActive(false);

		// LookAt is used as a direction, not a point; the object spawns 0.1 units ahead along it.
		Quaternion newQ = Quaternion.LookRotation(LookAt);
		gameObject.transform.rotation = newQ;
		//LookAt should basically be a direction.
		//Spawn Slightly in front of the grapple.		
		gameObject.transform.position = NewPosition + (newQ * Vector3.forward * 0.1f);
		NextLocation = DestinationGrappleLocationType;
	}

	void SetObjectPathFromTargetType(GrappleTarget.Type Type)
	{
		// Every target type uses ObjectSpeed except enemy, which overrides it below.
		ActualSpeed = ObjectSpeed;

		switch (Type)
		{
			case GrappleTarget.Type.ledge:
				SplinePoints = new Vector3[3];
				SplinePoints[0] = PointFrom;
				SplinePoints[2] = PointTo;

				// For a ledge, the middle control point sits 0.7 units above the start, so the
				// path rises early before curving to the end.
				SplinePoints[1] = PointFrom + new Vector3(0, 0.7f, 0);
				break;
			case GrappleTarget.Type.ground:
				SplinePoints = new Vector3[3];
				SplinePoints[0] = PointFrom;
				SplinePoints[2] = PointTo;
				// For ground, the middle point is the exact midpoint, so the curve is a straight
				// line travelled at even speed.
				SplinePoints[1] = PointFrom + (PointTo - PointFrom)/2;
				break;
			case GrappleTarget.Type.enemy:
				ActualSpeed = GrappleToEnemySpeed;
                // For an enemy, the curve is cubic and ends 1.5 units above the target. The inner
                // points sit at one third and two thirds of the way, shifted by -dy/4.5 and
                // +dy/4.5. From (0,0,0) to (9,9,0), that gives (3,1,0), (6,8,0) and (9,10.5,0).
                SplinePoints = new Vector3[4];
                SplinePoints[0] = PointFrom;

                SplinePoints[3] = PointTo + new Vector3(0, 1.5f, 0);

                Vector3 Distance = PointTo - PointFrom;
                SplinePoints[1] = PointFrom + Distance / 3.0f - new Vector3( 0, Distance.y/ 4.5f, 0);
                SplinePoints[2] = PointFrom + (0.66666667f * Distance) + new Vector3(0, Distance.y / 4.5f, 0);
         
				break;
			// Other types leave SplinePoints as built by the previous grapple, or null if there
			// was none.
			default:
				break;
		}
	}

	public void UpdateModelPosition(Transform LookTarget)
	{
		ModelPositioningTransform.LookAt(LookTarget);
	}

	void PrintSpline(Vector3[] Points)
	{
		string Print = "Spline points: ";
		for(int i = 0; i < Points.Length; ++i)
		{
			Print += i + ": " + Points[i].ToString() + "|";
		}	
	}
	
	Vector3 GetPointAlongSpline(float NormalizedProgress, Vector3[] Spline)
	{
		int SplineLength = Spline.Length;

		// Works on a copy so the caller's array is left unchanged. Each pass lerps neighbouring
		// points and drops one, until only the first entry remains. For three points at t=0.5, the
		// first pass leaves two points and the second leaves the curve point.
		SplineCalculationTemp = new Vector3[SplineLength];
		//Make a copy.
		System.Array.Copy(Spline, SplineCalculationTemp, SplineLength);

		while (SplineLength > 0)
		{
			SplineLength--;
			for (int i = 0; i < SplineLength; ++i )
			{
				SplineCalculationTemp[i] = Vector3.Lerp(SplineCalculationTemp[i], SplineCalculationTemp[i + 1], NormalizedProgress);
			}
		}

		return SplineCalculationTemp[0];
	}

	public float GetTravelSpeed()
	{
		return ActualSpeed;
	}

	public Vector3 GetAdjustedPointTo()
	{
		return PointTo;
	}

	public float GetTravelDistance()
	{
		// After BeginGrapple, PointTo is already shortened, so this returns the adjusted distance.
		return Vector3.Distance(PointFrom, PointTo);
	}

	//Start Point Transform is Normalized progress. EndPoint Transform is maximum.
	// Target Location could be: Ledge, Ground, Enemy.
	public void BeginGrapple(Transform StartPointTransform, GrappleTarget Target, float EndMovementAdjustment)
	{		
		PointFrom = StartPointTransform.position;
		PointTo = Target.GetEndpoint().position;		

        // The distance is taken before the shortening below, and that unadjusted value is also
        // what Speedlines receives.
        float DistanceTargeted = GetTravelDistance();
        // Pulls the end back toward the start by EndMovementAdjustment units. With a distance of
        // 10 and an adjustment of 1, PointTo moves back 10% of the span.
        PointTo -= (PointTo - PointFrom) * (EndMovementAdjustment/ DistanceTargeted);
        
		SetObjectPathFromTargetType(Target.GetTargetType());

		Speedlines.gameObject.SetActive(true);
		Speedlines.SetGrappleParameters(Target.transform, DistanceTargeted);
	}
	
	public void UpdateObjectProgress(float NormalizedProgress)
	{
		// Speedlines automatically check NoramlizedProgress to see if it has exceeded a threshold. If it has, it starts and finishes animations.
		Speedlines.UpdateSpeedLinesProgress(NormalizedProgress);
		// This needs SplinePoints from BeginGrapple.
		transform.position = GetPointAlongSpline(NormalizedProgress, SplinePoints);
	}

	public void ResetSpeedLines()
	{
		Speedlines.ResetLookTarget();
	}

	public void EndObjectMovement(bool bIsGrappleEnemy)
	{
		Speedlines.FinishGrapple();

		if (bIsGrappleEnemy)
			Model.SetActive(false);
	}

    public IEnumerator BeginRebound(Vector3 ImpactPosition, Vector3 LandingPosition, float Extremity)
    {
        // The rebound path has six points: it pushes Extremity past the impact, bounces back and
        // up, drops below landing height plus 0.5, overshoots above landing height plus 1.67, then
        // settles there. The last three points keep the object's starting x and z.
        Vector3 ContactPosition = ImpactPosition + transform.forward * Extremity;
        Vector3 ReboundPosition = transform.position - transform.forward * Extremity + Vector3.up * Extremity;

        Vector3 ReboundDrop = new Vector3(transform.position.x, LandingPosition.y + 0.5f - Extremity, transform.position.z);

        Vector3 ReboundEndOverCompensation = new Vector3(transform.position.x, LandingPosition.y + 1.67f + Extremity, transform.position.z);
        Vector3 ReboundEnd = new Vector3(transform.position.x, LandingPosition.y + 1.67f, transform.position.z);

        Vector3[] Spline = new Vector3[6] { transform.position, ContactPosition, ReboundPosition, ReboundDrop, ReboundEndOverCompensation, ReboundEnd };

        float StartTime = Time.time;
        while(Time.time < StartTime + ReboundTime)
        {
            // Progress stays below 1 inside the loop, and nothing is set after it, so the last
            // position is the final frame's point on the curve.
            float Progress = (Time.time - StartTime) / ReboundTime;

            transform.position = GetPointAlongSpline(Progress, Spline);
            yield return null;
        }     
    }
    
	//Snap and move prematurely is something that the hookobject will do instead.
    public void FinishGrapple(Vector3 InWorldPosition)
    {
		transform.position = InWorldPosition;
		transform.localPosition = new Vector3(0, 0, 0);

		// The model's physics is turned back on so it can fall and collide normally.
		if (rb != null)
		{
			rb.useGravity = true;
			rb.isKinematic = false;
		}

		gameObject.SetActive(false);

        // The destination recorded in PrepareFireState becomes current, and nothing is pending
        // until the next prepare.
        CurrentLocation = NextLocation;
        NextLocation = GrappleTarget.Type.none;
    }

	/// <summary>
	/// A cancel leaves CurrentLocation unchanged.
	/// </summary>
	public void FinishCancelGrapple()
	{
		if (rb != null)
		{
			rb.useGravity = true;
			rb.isKinematic = false;
		}

		Model.SetActive(false);
		gameObject.SetActive(false);
	}
}
