/*
 * A straight-flying projectile. Initialize aims it at a target, and Update moves it along its
 * forward axis at Speed units per second while UpdateMovement is set. A trigger hit on a living
 * BatmanAttackComponent deals Damage as front-facing combat damage and plays the destroyed whimsy.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SphereCollider))]
public class Projectile : MonoBehaviour
{
	public float Speed;
	public int Damage;
    public Whimsy ProjectileDestroyedWhimsy;
    /// <summary>
    /// When false, movement stops in place; subclasses honour the same flag.
    /// </summary>
    public bool UpdateMovement = true;

    public virtual void Initialize(GameObject InTarget)
    {
        // The unnormalized direction is fine because assigning transform.forward normalizes it.
        transform.forward = InTarget.transform.position - this.gameObject.transform.position;
    }

    public virtual void Update()
	{
        if (UpdateMovement)
        {
            transform.Translate(Vector3.forward * Time.deltaTime * Speed);
        }
	}

	public virtual void OnTriggerEnter(Collider other)
	{
        BatmanAttackComponent BatmanAttackComp = other.gameObject.GetComponent<BatmanAttackComponent>();
        if (BatmanAttackComp != null && BatmanAttackComp.IsAlive())
        {
            BatmanAttackComp.TakeDamage(this.Damage, EDmgType.EDmgType_Combat, false, HitDirection.front);
            PlayOnDestroyedWhimsy();
        }
	}

    public void PlayOnDestroyedWhimsy()
    {
        if (ProjectileDestroyedWhimsy)
        {
            ProjectileDestroyedWhimsy.OnGameplayTrigger();
        }
    }
}
