/*
 * Receives batarang hits. RegisterHit applies ranged damage through CombatComponent when this
 * object, or an EnemyRanged parent, is an enemy. It then turns off its BoxCollider and fires each
 * Whimsy event. SetActiveTo only stores IsActive, which this class never reads.
 */
using UnityEngine;

public class Batarangable : MonoBehaviour
{
    public Whimsy OnHitWhimsy;
    public NavMeshAgent MovementComponent;
    public CombatActor CombatComponent;
    public GameObject SearchLocationPrefab;
    public float BatarangSearchRadius = 10f;
    public bool IsActive = true;
    public float StopMovementOnHitLength = 0.3f;

    public void SetActiveTo(bool NewState)
    {
        IsActive = NewState;
    }

    /// <summary>
    /// SearchLocationPrefab must carry a SearchLocation component. The copy is placed at the hit
    /// point, turned to face this object, and set to remove itself after 10 seconds.
    /// </summary>
    private GameObject CreateSearchLocation(Transform HitLocation)
    {
        GameObject searchLocation = Instantiate<GameObject>(SearchLocationPrefab);
        searchLocation.transform.position = HitLocation.position;
        searchLocation.transform.LookAt(transform);
        searchLocation.GetComponent<SearchLocation>().SetDestructionTimer(10f);
        return searchLocation;
    }

    public bool IsEnemy()
    {
        return GetComponent<Enemy>() != null || GetComponent<EnemyRanged>() != null || GetComponentInParent<EnemyRanged>() != null;
    }

    public void RegisterHit(int Damage, HitDirection hitFrom, Transform HitLocation)
    {
        if (IsEnemy())
        {
            CombatComponent.TakeDamage(Damage, EDmgType.EDmgType_Ranged, true, hitFrom);
        }
        if (OnHitWhimsy != null)
        {
            foreach (WhimsyParameters whimsyParams in OnHitWhimsy.WhimsyParams)
            {
                gameObject.GetComponent<BoxCollider>().enabled = false;
                OnHitWhimsy.TriggerWhimsy(whimsyParams.WhimsyEvent, string.Empty);
            }
        }
    }
}
