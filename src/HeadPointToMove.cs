/*
 * Moves a NavMesh agent toward a point chosen by where the camera looks. Each frame a ray from the
 * game camera along the lead camera's forward, hitting only Layer, places a ground marker, and a
 * destination marker shows while the agent heads for its goal. The animator's Moving flag follows
 * the agent's speed.
 */
using UnityEngine;

public class HeadPointToMove : MonoBehaviour
{
    //Layer
    public LayerMask Layer;
    //Ground Object
    private GameObject GroundObject;
    private GameObject AnimatedDestination;
    public GameObject GroundObjectPrefab;
    public GameObject AnimatedDestinationPrefab;
    //Navigation
    NavMeshAgent agent;
    Animator animator;
    bool MovingToDestination = false;

	void Awake ()
    {
        agent = GetComponent<NavMeshAgent>();
        // Both markers are instantiated once and afterwards only shown or hidden.
        GroundObject = Instantiate(GroundObjectPrefab);
        GroundObject.SetActive(false);
        AnimatedDestination = Instantiate(AnimatedDestinationPrefab);
        AnimatedDestination.SetActive(false);
        animator = GetComponent<Animator>();
    }

    public void OnEnable()
    {
        GroundObject.SetActive(true);
        agent.enabled = true;
    }
    public void OnDisable()
    {
        GroundObject.SetActive(false);
        agent.enabled = false;
        AnimatedDestination.SetActive(false);
        MovingToDestination = false;
        animator.SetBool("Moving", false);
        if(agent.hasPath == true){agent.ResetPath();}
    }
    void MoveToPoint()
    {
        agent.destination = GroundObject.transform.position;
        AnimatedDestination.transform.position = GroundObject.transform.position;
        AnimatedDestination.SetActive(true);
        MovingToDestination = true;
        
    }

    void Update()
    {
        RaycastHit PointerResult;
        if(Physics.Raycast(Singleton<GameController>.Instance.gameCameraTransform.transform.position,
                           Singleton<GameController>.Instance.GetLeadCamera().transform.forward, 
                           out PointerResult,
                            Mathf.Infinity,
                            Layer))
		{
            // On a miss the marker keeps its last position.
            GroundObject.transform.position = PointerResult.point;
        }
        animator.SetBool("Moving", agent.velocity.magnitude > 0);
        // Arrival means within 0.5 units of the destination, which hides the destination marker.
        if(MovingToDestination == true && Vector3.Distance(gameObject.transform.position, agent.destination) < 0.5f)
        {
            MovingToDestination = false;
            AnimatedDestination.SetActive(false);
        }
    }
}
