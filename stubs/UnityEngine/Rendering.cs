// Stand-in for Unity's rendering side: cameras, renderers, materials and their properties,
// textures, particles, gizmos and IMGUI. Nothing is drawn; the state the game reads back is kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.LiveComponents<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3((local.x / halfWidth + 1f) * 0.5f * Screen.width, (local.y / halfHeight + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>
        /// This always returns a new Shader carrying the given name, even for a name no shader has.
        /// Unity returns null when the shader cannot be found.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        [System.NonSerialized]
        readonly Dictionary<int, object> properties = new Dictionary<int, object>();

        public Material(Shader shader)
        {
            name = shader == null ? "Material" : shader.name;
        }

        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<int, object>(source.properties);
        }

        T Get<T>(int id, T fallback)
        {
            object value;
            return properties.TryGetValue(id, out value) ? (T)value : fallback;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string name)
        {
            return GetColor(Shader.PropertyToID(name));
        }

        public Color GetColor(int nameID)
        {
            return Get(nameID, Color.white);
        }

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            properties[nameID] = value;
        }

        public float GetFloat(string name)
        {
            return Get(Shader.PropertyToID(name), 0f);
        }

        public void SetFloat(string name, float value)
        {
            properties[Shader.PropertyToID(name)] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            return Get(Shader.PropertyToID(name + "_ST_Offset"), Vector2.zero);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            properties[Shader.PropertyToID(name + "_ST_Offset")] = value;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            properties[Shader.PropertyToID(name + "_ST_Scale")] = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [System.NonSerialized]
        Material instance;

        /// <summary>As in Unity, reading it gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (instance == null)
                {
                    instance = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
                }
                return instance;
            }
            set
            {
                instance = value;
                sharedMaterial = value;
            }
        }

        /// <summary>
        /// The box is centred on the transform and sized by its lossy scale, not by any mesh.
        /// Unity's bounds is the world-space box around the rendered geometry.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        [System.NonSerialized]
        readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        /// <summary>
        /// SetWidth and SetColors ignore their arguments here, while Unity applies the widths and
        /// colours to the line.
        /// </summary>
        public void SetWidth(float start, float end)
        {
        }

        public void SetColors(Color start, Color end)
        {
        }
    }

    public class Mesh : Object
    {
    }

    public class Texture2D : Object
    {
        readonly Color[] pixels;
        readonly int width;

        public Texture2D(int width, int height)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        /// <summary>
        /// Coordinates go straight into the array, so ones outside the texture throw or read a
        /// neighbouring row. Unity instead clamps or repeats them according to the texture's wrap
        /// mode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            return pixels[y * width + x];
        }

        public void Apply()
        {
        }
    }

    public class RenderTexture : Object
    {
    }

    public static class Graphics
    {
        /// <summary>
        /// This does nothing here. Unity copies source into dest through the material.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 5f;

        /// <summary>
        /// Play only prints the name here. Unity starts emitting particles.
        /// </summary>
        public void Play()
        {
            Debug.Print("particle", name);
        }
    }

    public class LODGroup : Component
    {
        public int lodCount = 1;
    }

    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        /// <summary>Linear between keys, clamped at the ends; no keys gives 0.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            // Each span between keys is a straight line. Unity shapes spans by the keys' tangents,
            // so values between keys can differ from Unity's.
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    float t = Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time);
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, t);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    [System.Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [System.Serializable]
    public class Gradient
    {
        /// <summary>
        /// The result is always white here. Unity blends the gradient's colour and alpha keys at
        /// the given time.
        /// </summary>
        public Color Evaluate(float time)
        {
            return Color.white;
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawMesh(Mesh mesh, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
        {
        }
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public class GUIStyleState
    {
        public Color textColor = Color.white;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public bool richText;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            fontSize = other.fontSize;
            richText = other.richText;
            normal = new GUIStyleState { textColor = other.normal.textColor };
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    /// <summary>Immediate-mode debug GUI: nothing is drawn on the headset's screen.</summary>
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }
}
