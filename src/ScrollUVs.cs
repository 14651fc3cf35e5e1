/*
 * Each frame, shifts the renderer material's main texture offset by the serialized speed times
 * frame time, so scrolling does not depend on frame rate.
 */
using UnityEngine;

public class ScrollUVs : CacheBehaviour {
    private Material _mat = null;
    [SerializeField]
    private Vector2 _scrollSpeed = Vector2.zero;

    private void Awake() {
        _mat = renderer.material;
    }

    private void Update() {
        _mat.SetTextureOffset("_MainTex", _mat.GetTextureOffset("_MainTex") + _scrollSpeed * Time.deltaTime);
    }

}
