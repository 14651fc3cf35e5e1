using UnityEngine;


/// <summary>
/// Holds only inspector settings; nothing in this class reads them.
/// </summary>
public class Damage : MonoBehaviour {

	public int AmountOfDamageApplied = 0;
	public bool DestroyOnDamage = false;

	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
