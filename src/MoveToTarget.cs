/*
 * Steers a NavMeshAgent either after the hero, updating the destination every frame, or to a fixed
 * location. Each movement state sets its own agent speed and animator bool. Reaching within
 * AtDestinationAcceptRadius of a fixed destination stops the agent and raises
 * OnActorHasReachedHisDestination once, guarded by bAtDestination until the next move order.
 */
using UnityEngine;

public class MoveToTarget : MonoBehaviour
{
	public delegate void	ActorHasReachedHisDestinationDelegate();
	public event 			ActorHasReachedHisDestinationDelegate OnActorHasReachedHisDestination;

	public float AtDestinationAcceptRadius;
	public float SearchSpeed;
	public float PatrolSpeed;
	public float ChaseSpeed;

	NavMeshAgent 				NavAgent;
	Animator					animator;
	bool						bAtDestination;
	bool						bFollowingBatman;

	BatmanController 			BMController;

	void Awake()
	{
		animator = GetComponent<Animator>();
		NavAgent = GetComponent<NavMeshAgent>();
		NavAgent.enabled = false;
		bAtDestination = false;
		bFollowingBatman = false;
	}

	void Start()
	{
		BMController = Singleton<BatmanController>.Instance;
	}

	public void ClearFlags()
	{
		if (animator.isInitialized) {
			animator.SetBool("IsChasing", false);
			animator.SetBool("IsPatrolling", false);
			animator.SetBool("IsSearching", false);
		}
	}

	void OnDisable()
	{
		ClearFlags();
		NavAgent.enabled = false;
	}

	/// <summary>
	/// Only the chase flag is restored on re-enable; a patrol or search move resumes without its
	/// animator flag.
	/// </summary>
	void OnEnable()
	{
		NavAgent.enabled = true;
		if (bFollowingBatman){
			animator.SetBool("IsChasing", true);
		}
	}

	void SetCurrentState(EEnemyStateCombat EnemyState)
	{
		// The previous state's flag is dropped so only the new one plays.
		ClearFlags();
		switch(EnemyState)
		{
		case EEnemyStateCombat.EESC_Chase:
			NavAgent.speed = ChaseSpeed;
			animator.SetBool("IsChasing", true);
			break;
		case EEnemyStateCombat.EESC_Patrol:
			NavAgent.speed = PatrolSpeed;
			animator.SetBool("IsPatrolling", true);
			break;
		case EEnemyStateCombat.EESC_Search:
			NavAgent.speed = SearchSpeed;
			animator.SetBool("IsSearching", true);
			break;
		default:
			// Any other state counts as already arrived and stops the agent, so no arrival event
			// follows.
			bAtDestination = true;
			NavAgent.speed = 0.0f;
			break;
		}
	}

	public void SetFollowBatman()
	{
		bAtDestination = false;
		NavAgent.enabled = true;
		bFollowingBatman = true;

		SetCurrentState(EEnemyStateCombat.EESC_Chase);
	}

	/// <summary>
	/// The agent is enabled before the destination is set, since a disabled agent cannot take one.
	/// </summary>
	public void SetMoveToLocation(Vector3 Location, EEnemyStateCombat AIState)
	{
		bAtDestination = false;
		bFollowingBatman = false;
		SetCurrentState(AIState);
		NavAgent.enabled = true;
		NavAgent.destination = Location;
	}

	public bool IsAtDestination()
	{
		return bAtDestination;
	}

	void CheckIfActorHasReachedDestination()
	{
		if (!IsAtDestination() && Vector3.Distance(gameObject.transform.position, NavAgent.destination) < AtDestinationAcceptRadius)
		{
			bAtDestination = true;
			ClearFlags();

			// Zeroing velocity and clearing the path stop the agent where it stands.
			NavAgent.velocity = Vector3.zero;
			NavAgent.ResetPath();
			OnActorHasReachedHisDestination();
		}
	}

	void Update()
	{
		if (!bFollowingBatman)
		{
			CheckIfActorHasReachedDestination();
		}
		else
		{
			NavAgent.destination = BMController.GetBatmanLocation();
		}
	}
}
