using UnityEngine;

public class ApplyInverseYRotation : MonoBehaviour
{
    public Transform rotationToInverseTx;

    // Update is called once per frame
    void Update()
    {
        // Counters only the target's local yaw: a yaw of 30 becomes -30 here. X and Z rotation are
        // always zero.
        transform.localRotation = Quaternion.Euler(0, -rotationToInverseTx.localRotation.eulerAngles.y, 0);
    }
}
