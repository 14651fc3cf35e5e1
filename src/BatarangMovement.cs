/*
 * Moves a thrown batarang under physics and resolves what it hits. StartBatarangMovement places
 * the object at the throw transform and gives it a forward impulse and a spin. OnTriggerEnter
 * ignores hits on any tag listed in CollisionIgnoreTags. Otherwise it reports damage and a hit
 * direction to any Batarangable found on or above the collider. It then shows a hit particle for
 * targets that are not enemies and destroys itself, at once for enemies and after
 * ParticlePersistTime otherwise.
 */
using UnityEngine;
using System.Collections;

public class BatarangMovement : MonoBehaviour
{
    Rigidbody rb;
    public float BatarangSpeed;
    public float BatarangRotation;
    int Damage;
    Vector3 InitialOrientationOnThrow;
    public GameObject CameraFollower;
    public GameObject BatarangObject;
    public ImpactParticle HitIndicator;

    [SerializeField] Collider BatarangCollider;
    [SerializeField] MeleeWeaponTrail BatarangTrail;
    [SerializeField] Animator BatarangeSpin;

    public float ParticlePersistTime = 0.25f;

    public string[] CollisionIgnoreTags;

    /// <summary>
    /// The force is an impulse, so velocity changes at once by ForceVector divided by mass. The
    /// torque is applied about the local Y and Z axes only.
    /// </summary>
    void ApplyThrownForce(Rigidbody Physics, Transform ObjectTransform, Transform ThrownFromTransform, Vector3 ForceVector, float TorqueApplied)
    {
        Physics.WakeUp();
        Physics.AddForce(ForceVector, ForceMode.Impulse);
        Physics.AddRelativeTorque(0.0f, TorqueApplied, TorqueApplied, ForceMode.Impulse);
    }

    public void StartBatarangMovement(int ThisBatarangesDamage, Transform ThrownFrom)
    {
        rb = gameObject.GetComponent<Rigidbody>();

        if (BatarangCollider != null)
        {
            BatarangCollider.enabled = true;
        }
        else
        {
            Debug.LogWarning("Please set the Batarang Collider in the inspector");
        }

        CopyTransformProperties(ThrownFrom);
        // The camera's forward vector has unit length, so the throw speed equals BatarangSpeed
        // divided by mass. For example, a speed of 20 and a mass of 1 gives 20 units per second
        // along the view direction.
        ApplyThrownForce(rb, gameObject.transform, ThrownFrom, Singleton<GameController>.Instance.GetLeadCamera().transform.forward * BatarangSpeed, BatarangRotation);
        // Damage is set after the force is applied, and it is only read later in OnTriggerEnter.
        Damage = ThisBatarangesDamage;
    }

    public void CopyTransformProperties(Transform TransformToCopy)
    {
        transform.position = TransformToCopy.position;
        transform.rotation = TransformToCopy.rotation;
    }

    /// <summary>
    /// A null CollisionIgnoreTags array throws here. An empty array registers every tag.
    /// </summary>
    bool CollisionShouldBeRegistered(string Tag)
    {
        foreach (string IgnoredTag in CollisionIgnoreTags)
        {
            if (IgnoredTag == Tag)
            {
                return false;
            }
        }

        return true;
    }

    void OnTriggerEnter(Collider Collider)
    {
        if (CollisionShouldBeRegistered(Collider.gameObject.tag))
        {
            Batarangable OtherBatarangable = Collider.gameObject.GetComponentInParent<Batarangable>();

            if (OtherBatarangable != null)
            {
                OtherBatarangable.RegisterHit(Damage, GetHitDirection(Collider.gameObject.transform,gameObject.transform), Singleton<GameController>.Instance.GetLeadCamera().transform);
            }


            // This is true for untargeted hits and non-enemy targets, so the particle plays and
            // the batarang stops there. Enemy hits skip it.
            if (NoAnimationParticleExists(OtherBatarangable))
            {
                BatarangObject.SetActive(false);
                HitIndicator.gameObject.SetActive(true);

                gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
                HitIndicator.RegisterHit(OtherBatarangable);
            }

            if(OtherBatarangable != null && OtherBatarangable.IsEnemy())
            {
                Destroy(gameObject);
            }
            else
            {
                StartCoroutine(WaitThenDestroy(ParticlePersistTime));
            }
            
        }
    }

    bool NoAnimationParticleExists(Batarangable Other)
    {
        return (HitIndicator != null && (Other == null || (Other != null && !Other.IsEnemy())));
    }

    IEnumerator WaitThenDestroy(float InSeconds)
    {
        yield return new WaitForSeconds(InSeconds);

        Destroy(gameObject);
    }

    /// <summary>
    /// Classifies the hit by which of the object's axes best matches the direction from the
    /// batarang to the object. For a batarang directly on the object's right, BatarangForward is
    /// the object's negative right axis, so the horizontal dot is -1 and the vertical dot is 0. The
    /// result is FacingRight.
    /// </summary>
    HitDirection GetHitDirection(Transform ObjectTransform, Transform BatarangTransform)
    {
        Vector3 ObjectDirection = ObjectTransform.forward;
        Vector3 BatarangForward = Vector3.Normalize(ObjectTransform.position - BatarangTransform.position);

        float HorizontalDotProduct = Vector3.Dot(ObjectTransform.right, BatarangForward);
        float VerticalDotProduct = Vector3.Dot(ObjectDirection, BatarangForward);

        // On a tie, such as both dot products being 0.7, the vertical branch wins.
        if (Mathf.Abs(HorizontalDotProduct) > Mathf.Abs(VerticalDotProduct))
        {
            return HorizontalDotProduct > 0.0f ? HitDirection.FacingLeft : HitDirection.FacingRight;
        }
        else
        {
            return VerticalDotProduct > 0.0f ? HitDirection.FacingUp : HitDirection.FacingDown;
        }
    }

}
