/*
 * Each frame eases this object's position toward the dummy with SmoothDamp, carrying the velocity
 * between frames in vel, and can also turn it toward the dummy's rotation.
 */
using UnityEngine;

public class FollowDummy : MonoBehaviour {
    public Transform dummy;

    Vector3 vel = Vector3.zero;
    public bool useRotations = false;
    public float smoothTime = 0;


    void Update()
    {
        if (dummy)
        {
            transform.position = Vector3.SmoothDamp(transform.position, dummy.position, ref vel, smoothTime);
            if (useRotations)
            {
                // The turn is capped at 180 degrees per second, so a half-turn takes about one
                // second.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, dummy.rotation, 180f * Time.deltaTime);

            }

        }
    }


}
