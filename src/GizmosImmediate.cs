/*
 * Records debug shapes and labels requested during play, each as a small value struct that
 * remembers its geometry, the Gizmos.color current at the call and an expiration time of Time.time
 * plus the requested live time. The public static Draw methods build these records and pass them
 * to AddGizmo, and text is added through the label helpers only when a non-empty string is given.
 * Records belong to one of two passes: shape records draw through the Gizmos API, and text records
 * are marked for the Handles pass. _gizmos and _handles hold records by pass, and UpdateName shows
 * their combined count in the object's name.
 */
using System.Collections.Generic;
using UnityEngine;

///<summary>   
/// Gizmos lasting one frame (but not two) often are not drawn at all, so this singleton class maintains and runs debug gizmos during the frame for which they are called
/// Only for structs (no classes in order to avoid memory allocations!)
///</summary>
public class GizmosImmediate : AutoSingleton<GizmosImmediate>
{
    /// <summary>
    /// Sorts records by the API that renders them: Line, Sphere, Cube and Arrow report Gizmos,
    /// while the two text records report Handles.
    /// </summary>
    private enum DebugPass
    {
        Gizmos = 0,
        Handles = 1
    }

    /// <summary>
    /// Contract shared by every record: a Draw method, its pass, and a read/write color and
    /// expiration time that the Draw helpers set through object initializers.
    /// </summary>
    private interface IGizmoable
    {
        void Draw();
        DebugPass Pass { get; }
        float timeOfExpiration{ get; set; }
        Color color{ get; set; }
    }

    /// <summary>
    /// A straight segment; Draw sets the global Gizmos.color first because that state is shared by
    /// all records and would otherwise keep whatever color was set last.
    /// </summary>
    private struct Line : IGizmoable
    {
        public Vector3 from;
        public Vector3 to;
        private Color _color;
        private float _timeOfExpiration;

        public void Draw()
        {
            Gizmos.color = _color;
            Gizmos.DrawLine(from, to);
        }

        public DebugPass Pass { get { return DebugPass.Gizmos; } }
        public Color color { get { return _color; } set { _color = value; } }
        public float timeOfExpiration { get { return _timeOfExpiration; } set { _timeOfExpiration = value; } }
    }

    /// <summary>
    /// Sphere draws filled when drawMode is Solid and as a wireframe for any other mode.
    /// </summary>
    private struct Sphere : IGizmoable
    {
        public DrawMode drawMode;
        public Vector3 center;
        public float radius;
        private Color _color;
        private float _timeOfExpiration;

        public void Draw()
        {
            Gizmos.color = color;
            if (drawMode == DrawMode.Solid)
            {
                Gizmos.DrawSphere(center, radius);
            }
            else
            {
                Gizmos.DrawWireSphere(center, radius);
            }
        }

        public DebugPass Pass { get { return DebugPass.Gizmos; } }
        public Color color { get { return _color; } set { _color = value; } }
        public float timeOfExpiration { get { return _timeOfExpiration; } set { _timeOfExpiration = value; } }
    }

    /// <summary>
    /// Cube follows the same Solid-or-wire rule as Sphere, with size giving the box's extent along
    /// each axis.
    /// </summary>
    private struct Cube : IGizmoable
    {
        public DrawMode drawMode;
        public Vector3 center;
        public Vector3 size;
        private Color _color;
        private float _timeOfExpiration;

        public void Draw()
        {
            Gizmos.color = color;
            if (drawMode == DrawMode.Solid)
            {
                Gizmos.DrawCube(center, size);
            }
            else
            {
                Gizmos.DrawWireCube(center, size);
            }
        }

        public DebugPass Pass { get { return DebugPass.Gizmos; } }
        public Color color { get { return _color; } set { _color = value; } }
        public float timeOfExpiration { get { return _timeOfExpiration; } set { _timeOfExpiration = value; } }
    }

    /// <summary>
    /// Text label for the Handles pass, holding a world position, the string and an optional style.
    /// </summary>
    private struct Text : IGizmoable
    {
        public Vector3 center;
        public string text;
        public GUIStyle style;
        private Color _color;
        private float _timeOfExpiration;

        public void Draw()
        {
        }

        public DebugPass Pass { get { return DebugPass.Handles; } }
        public Color color { get { return _color; } set { _color = value; } }
        public float timeOfExpiration { get { return _timeOfExpiration; } set { _timeOfExpiration = value; } }
    }

    /// <summary>
    /// Text label tied to a segment: center is where it sits and from/to give the line it belongs
    /// to.
    /// </summary>
    private struct LineOrientedText : IGizmoable
    {
        public Vector3 center;
        public string text;
        public Vector3 from;
        public Vector3 to;
        private Color _color;
        private float _timeOfExpiration;

        public void Draw()
        {
        }

        public DebugPass Pass { get { return DebugPass.Handles; } }
        public Color color { get { return _color; } set { _color = value; } }
        public float timeOfExpiration { get { return _timeOfExpiration; } set { _timeOfExpiration = value; } }
    }

    /// <summary>
    /// Gizmos.color is set before the helper call so the stored color is in effect while the arrow
    /// is drawn.
    /// </summary>
    private struct Arrow : IGizmoable
    {
        public Vector3 from;
        public Vector3 end;
        private Color _color;
        private float _timeOfExpiration;

        public void Draw()
        {
            Gizmos.color = color;
            UtilitiesGizmo.GizmoDrawArrow(from, end);
        }

        public DebugPass Pass { get { return DebugPass.Gizmos; } }
        public Color color { get { return _color; } set { _color = value; } }
        public float timeOfExpiration { get { return _timeOfExpiration; } set { _timeOfExpiration = value; } }
    }

    private int _frameCountOnGizmo;
    private int _frameCountOnHandles;
    private bool _stateOnGizmo;
    private bool _stateOnHandles;

    /// <summary>
    /// Records grouped by pass; UpdateName adds both counts together.
    /// </summary>
    private List<IGizmoable> _handles = new List<IGizmoable>();
    private List<IGizmoable> _gizmos = new List<IGizmoable>();
    private static GUIStyle _labelStyle;

    public GizmosImmediate() {}

    /// <summary>
    /// Created on first read rather than in a field initializer, so GUI.skin is queried only when a
    /// style is needed, then cached for every later call.
    /// </summary>
    private static GUIStyle labelStyle
    {
        get
        {
            if (_labelStyle == null)
            {
                _labelStyle = new GUIStyle(GUI.skin.label);
                _labelStyle.normal.textColor = Color.white;
                _labelStyle.alignment = TextAnchor.MiddleCenter;
                _labelStyle.richText = true;
                // Scales the copied font size by 1.5 and truncates: 12 becomes 18 and 13 becomes
                // 19. A size of 0 stays 0.
                _labelStyle.fontSize = (int)(_labelStyle.fontSize * 1.5f);
            }
            return _labelStyle;
        }
    }

    private static void AddGizmo(IGizmoable inGizmo)
    {
    }

    private static void UpdateName()
    {
        // With 3 shape records and 2 text records the name becomes "GizmosImmediate (5)".
        instance.name = "GizmosImmediate (" + (instance._gizmos.Count + instance._handles.Count) + ")";
    }

    private static bool IsPaused()
    {
        // A time scale of zero or below counts as paused; at zero Time.time stops advancing, so
        // expiration times based on it stop approaching too.
        return Time.timeScale <= 0;
    }

    /// <summary>
    /// A Ray stores a normalized direction, so this segment is always one unit long, whatever
    /// vector built the ray.
    /// </summary>
    public static void DrawRay(Ray inRay, string inText, float inLiveTime = 0)
    {
        DrawLine(inRay.origin, inRay.origin + inRay.direction, inText, inLiveTime);
    }

    /// <summary>
    /// The direction is not normalized here, so the segment's length equals inDirection's
    /// magnitude.
    /// </summary>
    public static void DrawRay(Vector3 inFrom, Vector3 inDirection, string inText, float inLiveTime = 0)
    {
        DrawLine(inFrom, inFrom + inDirection, inText, inLiveTime);
    }

    public static void DrawLine(Vector3 inFrom, Vector3 inTo, string inText, float inLiveTime = 0)
    {
        // Uses the Gizmos.color current at the call, so set it beforehand. A live time of 0.5 at
        // Time.time 10.0 gives an expiration of 10.5; the default 0 gives the current time.
        AddGizmo(new Line { from = inFrom, to = inTo, color = Gizmos.color, timeOfExpiration = Time.time + inLiveTime });
        if (!string.IsNullOrEmpty(inText))
        {
            Vector3 aDelta = inTo - inFrom;
            // A zero-length segment gets no label, since it has no direction to align the text to.
            if (aDelta.sqrMagnitude > 0)
            {
                // Midpoint of the segment: from (0,0,0) to (2,4,0) gives (1,2,0).
                Vector3 aCenter = (inFrom + inTo) / 2;
                DrawLineOrientedLabel(aCenter, inText, inFrom, inTo, inLiveTime);
            }
        }
    }

    public static void DrawWireSphere(Vector3 inCenter, float inRadius, string inText, float inLiveTime = 0)
    {
        AddGizmo(
            new Sphere
            {
                center = inCenter,
                radius = inRadius,
                drawMode = DrawMode.Wire,
                color = Gizmos.color,
                timeOfExpiration = Time.time + inLiveTime
            });
        // The label sits at the sphere's center and shares its live time.
        if (!string.IsNullOrEmpty(inText))
        {
            DrawLabel(inCenter, inText, inLiveTime);
        }
    }

    public static void DrawSphere(Vector3 inCenter, float inRadius, string inText, float inLiveTime = 0)
    {
        AddGizmo(
            new Sphere
            {
                center = inCenter,
                radius = inRadius,
                drawMode = DrawMode.Solid,
                color = Gizmos.color,
                timeOfExpiration = Time.time + inLiveTime
            });
        if (!string.IsNullOrEmpty(inText))
        {
            DrawLabel(inCenter, inText, inLiveTime);
        }
    }

    public static void DrawWireCube(Vector3 inCenter, Vector3 inSize, string inText, float inLiveTime = 0)
    {
        AddGizmo(
            new Cube
            {
                center = inCenter,
                size = inSize,
                drawMode = DrawMode.Wire,
                color = Gizmos.color,
                timeOfExpiration = Time.time + inLiveTime
            });
        if (!string.IsNullOrEmpty(inText))
        {
            DrawLabel(inCenter, inText, inLiveTime);
        }
    }

    /// <summary>
    /// Unlike the other shape helpers this one has no text parameter, so it never adds a label.
    /// </summary>
    public static void DrawCube(Vector3 inCenter, Vector3 inSize, float inLiveTime = 0)
    {
        AddGizmo(
            new Cube
            {
                center = inCenter,
                size = inSize,
                drawMode = DrawMode.Solid,
                color = Gizmos.color,
                timeOfExpiration = Time.time + inLiveTime
            });
    }

    public static void DrawLineOrientedLabel(Vector3 inCenter, string inText, Vector3 inFrom, Vector3 inTo, float inLiveTime = 0)
    {
    }

    /// <summary>
    /// inStyle defaults to null.
    /// </summary>
    public static void DrawLabel(Vector3 inCenter, string inText, float inLiveTime = 0, GUIStyle inStyle = null)
    {
    }

    public static void DrawArrow(Vector3 inFrom, Vector3 inTo, string inText = null, float inLiveTime = 0)
    {
        // Same flow as DrawLine, with the tip stored in the end field. Text is optional here, and
        // a zero-length arrow also skips its label.
        AddGizmo(new Arrow { from = inFrom, end = inTo, color = Gizmos.color, timeOfExpiration = Time.time + inLiveTime });
        if (!string.IsNullOrEmpty(inText))
        {
            Vector3 aDelta = inTo - inFrom;
            if (aDelta.sqrMagnitude > 0)
            {
                Vector3 aCenter = (inFrom + inTo) / 2;
                DrawLineOrientedLabel(aCenter, inText, inFrom, inTo, inLiveTime);
            }
        }
    }
}
