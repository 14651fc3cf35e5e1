using UnityEngine;

// A camera volume should have a Batman colllider on the transform and an BoxCollider

public class CameraVolume : MonoBehaviour 
{
	// external information
 	public GameObject Camera;

	// initialization
  	void Start () 
	{
  	}
  	
	// per frame update call
  	void Update () 
	{
		
	}
	
	/// <summary>
	/// Only the player's child collider counts: the BatmanController is looked up on the parent, so
	/// a collider without a parent never switches cameras.
	/// </summary>
	void OnTriggerEnter(Collider other) 
	{
		if(other.transform.parent != null)
		{
			BatmanController batman = other.transform.parent.GetComponent<BatmanController>();
        	// Camera switches are ignored until the controller is initialized and while combat is
        	// running.
        	if (batman != null 
				&& batman.Intialized()
				&& !Singleton<CombatManager>.Instance.IsCombatInProgess()) 
			{
        	    batman.SetThirdPersonCamera(Camera);
        	}
		}
    }


	
}
