using UnityEngine;
using System.Collections;

/// <summary>
/// Drives an enemy along a PatrolPath: wait at a node, pick the next index, turn toward it, then
/// hand the position to MoveToTarget.
/// </summary>
public class PatrolPathComponent : MonoBehaviour
{
	private bool bIntialized = false;
	private PatrolPath AIPath = null;
    private PatrolNode CurrentPathPointTarget;
    private MoveToTarget MoveToTargetComp;
    private int CurrentPatrolIndex = 0;
    private bool GoingBackOnPath = false;
	private Animator animator = null;

	public float RotationTimeQuick = 0.666f;
	public float RotationTimeLong = 1.1f;
	
	//member functions 
	public void IntializePathComp(PatrolPath InPath)
	{
        AIPath = InPath;
		bIntialized = true;
		animator = gameObject.GetComponent<Animator>();
	}
	
	void Start()
	{
		StartPath();
	}

    //private member functions
    private void ActorHasReachedPatrolPoint()
    {
        // A disabled component still receives the arrival event, so this check keeps it from
        // scheduling the next leg.
        if (enabled == true)
        {
            StartCoroutine(WaitAndGoOnToNextPoint());
        }
    }

    /// <summary>
    /// The wait uses the index of the node just reached, and only then does the index advance.
    /// </summary>
    public IEnumerator WaitAndGoOnToNextPoint()
    {
        //we wait 
        yield return new WaitForSeconds(AIPath.GetCurrentWaitTime(CurrentPatrolIndex));
        FindNextPatrolPoint();

        //only rotate while patrolling, not while in chase
        if(gameObject.GetComponent<Enemy>().GetCurrentAIState() == EEnemyStateCombat.EESC_Patrol)
		{
            yield return RotateToNextPoint(CurrentPathPointTarget.transform.position);
            MoveToTargetComp.SetMoveToLocation(CurrentPathPointTarget.transform.position, EEnemyStateCombat.EESC_Patrol);
		}
    }

    

    /// <summary>
    /// Turns on the horizontal plane only. A target within 45 degrees plays no turn animation and
    /// RotationTime stays 0, so the loop is skipped and the facing is not changed.
    /// </summary>
    public IEnumerator RotateToNextPoint(Vector3 TargetLocation)
    {
		float RotationTime = 0.0f;
		
        Vector3 targetDir = TargetLocation - transform.position;
        targetDir.y = 0;
        targetDir.Normalize();

        //if we are already set, skip rotate
        if (targetDir.sqrMagnitude == 0)
        {
            yield break;
        }
        
		Quaternion FinalRotation = Quaternion.LookRotation(targetDir);
		bool bToRight = false;
		Vector3 RelativePosition = transform.InverseTransformPoint(TargetLocation);
		if( RelativePosition.x > 0)
		{
			bToRight = true;
		}
		
		// Angle is 0 to 180 and unsigned, so the side comes from the local x of the target
		// instead.
		float Angle = Vector3.Angle(transform.forward, targetDir);
		if(Angle > 45.0f)
		{
			//transition to new state here
			animator.SetBool("IsRotating", true);
			if(Angle > 135.0f)
			{
				RotationTime = RotationTimeLong;
				animator.SetInteger("RotationDir", 2);//same as 180_deg layer
			}
			else
			{
				RotationTime = RotationTimeQuick;
				if(bToRight == false)
				{
					animator.SetInteger("RotationDir", 0);//same as Left90_deg layer
				}
				else
				{
					animator.SetInteger("RotationDir", 1);//same as Right90_deg layer
				}
			}
		}
		
        Quaternion StartRotation = transform.rotation;
        float CurrentTime = 0;
        while (CurrentTime < RotationTime)
        {
            // Lerping from the starting facing by the share of the time gone reaches FinalRotation
            // when the time runs out.
            CurrentTime = CurrentTime + Time.deltaTime;
            transform.rotation = Quaternion.Lerp(StartRotation, FinalRotation, CurrentTime / RotationTime);
            yield return null;
        }
		
		//transition back to base state here
		animator.SetBool("IsRotating", false);
    }

    /// <summary>
    /// Bidirectional paths ping-pong, for example 0,1,2,1,0,1. Others wrap, for example 0,1,2,0. A
    /// path with one point stays on it either way.
    /// </summary>
    private void FindNextPatrolPoint() 
    {
        if (AIPath && AIPath.HasPath())
        {
            if (AIPath.IsBidirectional() == true && AIPath.PatrolPoints.Count > 1)
            {
                if (GoingBackOnPath == false)
                {
                    if (CurrentPatrolIndex == AIPath.PatrolPoints.Count - 1)
                    {
                        // At the last point the direction flips, and the step back happens in this
                        // same call so the end point is not visited twice.
                        GoingBackOnPath = true;
                        CurrentPatrolIndex -= 1;
                    }
                    else
                    {
                        CurrentPatrolIndex += 1;
                    }
                }
                else
                {
                    if (CurrentPatrolIndex == 0)
                    {
                        GoingBackOnPath = false;
                        CurrentPatrolIndex += 1;
                    }
                    else
                    {
                        CurrentPatrolIndex -= 1;
                    }
                }
            }
            else
            {
                if (CurrentPatrolIndex == AIPath.PatrolPoints.Count - 1)
                {
                    CurrentPatrolIndex = 0;
                }
                else
                {
                    CurrentPatrolIndex += 1;
                }
            }
            CurrentPathPointTarget = AIPath.PatrolPoints[CurrentPatrolIndex];
        }
        
    }

	private void Awake()
	{
        MoveToTargetComp = GetComponent<MoveToTarget>();
        // This is subscribed in Awake and never removed, so disabling relies on the enabled check
        // in ActorHasReachedPatrolPoint.
        MoveToTargetComp.OnActorHasReachedHisDestination += ActorHasReachedPatrolPoint;
	}

    /// <summary>
    /// With no usable path, both this component and the mover are turned off so the actor stays
    /// put.
    /// </summary>
    private void StartPath()
    {
		if(bIntialized)
		{
	        if (AIPath && AIPath.HasPath())
	        {
	            //enable a function which rotates then moves and then lineups again.
	            // A leg already started is dropped first, so one loop runs.
	            StopAllCoroutines();
	            StartCoroutine(WaitAndGoOnToNextPoint());
	
	        }
	        else
	        {
	            MoveToTargetComp.enabled = false;
	            this.enabled = false;
	        }
		}
    }
    
	/// <summary>
	/// OnEnable also runs before Start on the first activation; StartPath then keeps only the leg
	/// Start begins.
	/// </summary>
	void OnEnable()
    {
        StartPath();
    }

    void OnDisable()
    {
        // Stopping coroutines drops any wait or turn in progress, and re-enabling starts again
        // from the current index.
        StopAllCoroutines();
    }
}
