/*
 * Setup moves the meter to its parent's local origin; the other methods have empty bodies.
 */
using UnityEngine;

public class EnemyHealthMeter : MonoBehaviour {
	public Transform barScale;

	// Use this for initialization
	
	public void Setup (EnemyInstance enemyInstance) {
		transform.localPosition = Vector3.zero;
	}
	
	
	public void HealthMeterToNewValue(float newValue){
	}
	
	
	void Update () {
		
    }
}
