/*
 * A physics-driven lobbed projectile. Initialize sets a rigidbody velocity that lands on the
 * target's horizontal position at shootAngle. The base translation is switched off by the empty
 * Update. FixedUpdate freezes the projectile by storing its velocity and making it kinematic, and
 * restores both when movement resumes.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProjectileBallastic : Projectile
{
    Rigidbody rb;
    Vector3 CurrentVeloctiy;

	public float shootAngle;

    public Vector3 BallisticVel(Transform Target, float Angle)
    {
        Vector3 start = transform.position;
        Vector3 target = Target.position;
        // The target is flattened to the launch height, so the arc is solved for level ground.
        target.y = start.y;

        float dist = Vector3.Distance(start, target);

        transform.LookAt(target);

        // The level-ground range formula is solved for launch speed: v = sqrt(d·g / sin 2θ). For
        // example, d 10, g 9.81 and 45° give v ≈ 9.9. The angle must lie strictly between 0 and 90
        // degrees.
        float vel = Mathf.Sqrt((dist * -Physics.gravity.y) / Mathf.Sin(Mathf.Deg2Rad * Angle * 2));
        float vely = vel * Mathf.Sin(Mathf.Deg2Rad * Angle);
        float velz = vel * Mathf.Cos(Mathf.Deg2Rad * Angle);

        Vector3 localVel = new Vector3( 0f, vely, velz );

        // After LookAt, local z points at the target, so this yields the world-space launch
        // velocity.
        return transform.TransformDirection( localVel );
    }

    public override void Initialize(GameObject InTarget)
    {
        rb = GetComponent<Rigidbody>();
        rb.velocity = BallisticVel(InTarget.transform, shootAngle);
    }

    public override void Update()
    {
    
    }

    void FixedUpdate()
    {
        if (UpdateMovement)
        {
            // The kinematic flag marks the paused state, so velocity is restored only once, on
            // resume.
            if (rb.isKinematic)
            {
                rb.velocity = CurrentVeloctiy;
                rb.isKinematic = false;
            }
        }
        else
        {
            if (!rb.isKinematic)
            {
                CurrentVeloctiy = rb.velocity;
                rb.isKinematic = true;
            }
        }
    }

}
