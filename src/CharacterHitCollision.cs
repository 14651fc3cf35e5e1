/*
 * Holds per-collider hit data, a hit reaction blend index and a base damage fraction, and on Start
 * logs errors for a damage value outside 0 to 1 or a missing collider.
 */
using UnityEngine;

public class CharacterHitCollision : MonoBehaviour
{

    [Tooltip("This value must match the index of the hit reaction animation you wish to play as showin in the mechanim blend tree")]
    public int animBlendIndex ;
    
    public float baseDamageAmount = 0.25f;//base damage amount to subtract by default 
   
    [System.NonSerialized]
    public Collider thisCollider;

    void Start()
    {
        CheckValidDamageAmount();
        thisCollider = GetComponent<Collider>();
        if(thisCollider == null)
        {
            Debug.LogError("CharacterHitCollision " + gameObject.name + " is missing a collider. Please fix.");
        }
    }

    void CheckValidDamageAmount()
    {
        // Both ends are allowed, so 0 and 1.0 pass; a bad value is only logged, never clamped.
        if(baseDamageAmount < 0 || baseDamageAmount > 1.0f)
        {   
            Debug.LogError("baseDamageAmount for CharacterHitCollider: " + name + " is outside the valid range of 0-1. Please fix.");
        }
    }
}
