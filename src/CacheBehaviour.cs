/*
 * Looks up the Animator and Renderer on first use and reuses them until Unity reports them null.
 */
using UnityEngine;

/// <summary>
/// Caches the components its subclasses reach every frame.
/// </summary>
public class CacheBehaviour : MonoBehaviour
{
    private Animator _animator;
    private Renderer _renderer;

    public Animator animator
    {
        get
        {
            // A missing or destroyed component reads as null, so GetComponent runs again on the
            // next access.
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    public Renderer renderer
    {
        get
        {
            if (_renderer == null)
            {
                _renderer = GetComponent<Renderer>();
            }
            return _renderer;
        }
    }
}
