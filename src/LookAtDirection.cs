using UnityEngine;

///<summary>
/// Rotates to always look at a specified direction.
/// Place this component on the element that you wish to be affected.
///</summary>
public class LookAtDirection : CacheBehaviour
{
    [SerializeField]
    private Vector3 _forward = Vector3.forward;
    [SerializeField]
    private Vector3 _up = Vector3.up;

    /// <summary>
    /// Runs in LateUpdate so it overrides rotations made earlier in the frame.
    /// </summary>
    void LateUpdate()
    {
        transform.LookAt(transform.position + _forward, _up);
    }
}
