using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

/// <summary>
/// Collection of utilities to help with gizmo based debug rendering.
/// 
/// Note that it is intended for tool development and to avoid use 
/// during game play.
/// </summary>
public static class UtilitiesGizmo {

    public struct GizmoGraphOptions {
        public string Formatter;
        public float Duration;
        public Color WarningColor;
        public int TrackedFrames;
    }


    /// <summary>
    /// Draws a single line between start and end gizmo lines
    /// decorated with an / arrow. The origin of drawn arrow
    /// resides at start. The "head" of the arrow resides 
    /// on the end position
    /// </summary>
    public static void GizmoDrawArrow(Vector3 start, Vector3 end) {
        
        // Calculate heading and orthogonal offsets
        Vector3 delta = end - start;
        Vector3 offsetDir = delta.Orthogonal().normalized;
        // The head width is 10% of the arrow length, capped at 1. A length of 4 gives 0.4, and a
        // length of 20 gives 1.
        float offsetLength = Mathf.Min(delta.magnitude * 0.1f, 1.0f);
        Vector3 offset = offsetLength * offsetDir;
        
        // Calculate a point on the line to draw the head of the arrow
        Vector3 divider = Vector3.Lerp(start, end, 0.8f);

        Gizmos.DrawLine(start, end);
        Gizmos.DrawLine(end, divider + offset);
        Gizmos.DrawLine(end, divider - offset);
        Gizmos.DrawLine(divider + offset, divider - offset);
    }

    /// <summary>
    /// Outside the editor, calls are removed entirely, including evaluation of their arguments.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void GizmoDrawGraph(Vector3 location, Object context, float value, float min, float max, string inValueDescription, GizmoGraphOptions inOptions) {
        
        // add new, if it doesnt already exist mapping graph to context
        if (!_graphDict.ContainsKey(context))
        {
            // Each context keeps its own history, and entries are never removed here.
            _graphDict.Add(context, new List<float>(100));
        }

        // add the next value!
        List<float> values = _graphDict[context];

        // While paused, the history freezes but is still redrawn.
        if(Time.timeScale > 0.0f)
        {
            // The check runs before adding, so the list holds up to TrackedFrames + 1 values.
            if (values.Count > inOptions.TrackedFrames)
            {
                // remove the oldest entry
                values.RemoveAt(0);
            }

            values.Add(value);
        }
        
        // Each sample is 0.03 wide and the graph is 4 tall, so 100 frames make a box 3 wide.
        Vector3 boundingSize = new Vector3(inOptions.TrackedFrames * 0.03f, 4.0f, 0.0f);
       
        // center extremes
        Vector3 boundingCenter = location - (boundingSize / 2.0f);

        // draw graph
        for (int i = 0; i < values.Count; i++)
        {
            float unclampedValue = values[i];
            // The last sample pairs with itself, so the final segment is flat.
            float unclampedNext = i + 1 < values.Count ? values[i + 1] : unclampedValue;

            // InverseLerp clamps to 0..1, so values outside min..max sit on the box edges.
            float normalizedValue = Mathf.InverseLerp(min, max, unclampedValue);
            float normalizedNext = Mathf.InverseLerp(min, max, unclampedNext);
            // Points start at the lower-left corner, location minus half the box, so they fit
            // inside the cube drawn around location.
            GizmosImmediate.DrawLine(boundingCenter + new Vector3(i * 0.03f, normalizedValue * 4.0f, 0.0f), boundingCenter + new Vector3((i + 1) * 0.03f, normalizedNext * 4.0f, 0.0f), string.Empty, inOptions.Duration);
        }

        GizmosImmediate.DrawWireCube(location, boundingSize, string.Empty, inOptions.Duration);

        string formattedString = string.Empty;
        if (!string.IsNullOrEmpty(inOptions.Formatter))
        {
            formattedString = value.ToString(inOptions.Formatter);
        }
        else
        {
            formattedString = value.ToString();
        }

        Vector3 locationOffset = boundingSize / 2.0f;
        locationOffset.x = 0.0f;
        // The label sits on the box's bottom edge, horizontally at location.
        Vector3 labelStart = location - locationOffset;

        GizmosImmediate.DrawLabel(labelStart, inValueDescription + " = " + formattedString, inOptions.Duration, graphLabelStyle);
    }

    private static GUIStyle graphLabelStyle {
        get {
            return GUI.skin.label;
        }
    }

    // stores a collection of all our stored floats!
    static Dictionary<Object, List<float>> _graphDict = new Dictionary<Object, List<float>>();
}
