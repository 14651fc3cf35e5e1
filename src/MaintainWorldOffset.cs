using UnityEngine;

///<summary>
/// Maintains the world offset from its target object.
///</summary>
public class MaintainWorldOffset : CacheBehaviour
{
    [SerializeField]
    private Transform _offsetTarget;

    private Vector3 _offset = Vector3.zero;

    void Awake()
    {
        // The target must be assigned before Awake. A target at (5,0,0) and self at (2,0,0) give
        // an offset of (3,0,0).
        _offset = _offsetTarget.position - transform.position;
    }

    void LateUpdate()
    {
        // If the target moves to (6,0,0), this object moves to (3,0,0).
        transform.position = _offsetTarget.position - _offset;
    }
}
