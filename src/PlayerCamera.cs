using UnityEngine;

/// <summary>
/// Has no behaviour of its own yet.
/// </summary>
public class PlayerCamera : MonoBehaviour 
{
	
	// initialization
  	void Start () {
  	}
  	
	// per frame update call
  	void Update () {
	}

}
