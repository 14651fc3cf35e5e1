/*
 * Base for camera image effects. It builds a hidden material from the shader property on first use
 * and finds the attached Camera on demand, and blit draws the source into the destination through
 * that material. Disabling the component destroys the material.
 */
using UnityEngine;

namespace BrateLor
{
    namespace Shaders
    {
        namespace ImageEffects
        {
            [System.Serializable]
            [ExecuteInEditMode]
            public class IEBase : MonoBehaviour
            {

                protected Shader shader { get; set; }

                Material _material;

                protected Material material
                {
                    get
                    {
                        // Unity's overloaded bool check is false once the material has been
                        // destroyed, so access after OnDisable builds a fresh one; shader must be
                        // set before the first access.
                        if (!_material)
                        {
                            _material = new Material(shader);
                            // HideAndDontSave keeps the runtime material out of the hierarchy and
                            // out of saved scenes.
                            _material.hideFlags = HideFlags.HideAndDontSave;
                        }

                        return _material;
                    }
                }


                Camera _camera = null;

                protected Camera camera
                {
                    get
                    {
                        if (!_camera) _camera = GetComponent<Camera>();
                        return _camera;
                    }
                }


                void Awake() { }

                // Use this for initialization.
                void Start() { }

                // Update is called once per frame.
                void Update() { }


                void OnRenderImage(RenderTexture source, RenderTexture destination) { }


                protected void blit(RenderTexture source, RenderTexture destination)
                {
                    Graphics.Blit(source, destination, material);
                }

                void OnDisable()
                {
                    if (_material)
                    {
                        DestroyImmediate(_material);
                    }
                }
            }
        }
    }
}
