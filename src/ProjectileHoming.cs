/*
 * A projectile that re-aims at its target every frame before moving. On a trigger hit it reacts
 * only when the object touched is its target and that target is itself a Projectile; then it plays
 * both destroyed whimsies and applies no damage.
 */
using UnityEngine;


public class ProjectileHoming : Projectile
{
	GameObject HomingTarget;

    public override void Initialize(GameObject InTarget)
    {
        HomingTarget = InTarget;
    }

	public override void Update()
	{
        if (UpdateMovement)
        {
            // If the target is gone, it keeps flying along its last heading.
            if (HomingTarget)
            {
                transform.forward = HomingTarget.transform.position - this.gameObject.transform.position;
            }

            transform.Translate(Vector3.forward * Time.deltaTime * Speed);
        }
	}

	public override void OnTriggerEnter(Collider other)
    {
		if(other.gameObject == HomingTarget)
		{
            Projectile otherProjectile = HomingTarget.GetComponent<Projectile>();
            if (otherProjectile)
            {
                this.PlayOnDestroyedWhimsy();
                otherProjectile.PlayOnDestroyedWhimsy();
            }
		}
	}
}
