using UnityEngine;


/// <summary>
/// Holds a flag marking this object as already targeted.
/// </summary>
public class HomableTarget : MonoBehaviour {

	private bool bTargeted;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public bool IsTargerted() {
		return bTargeted;
	}

	public void SetTargeted(bool InTargeted) {
		bTargeted = InTargeted;
	}
}
