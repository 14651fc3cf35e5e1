/*
 * Builds physics layer masks from layer names and finds the ground height below a point with a
 * downward raycast; DrawLine shows a short-lived debug line.
 */
using UnityEngine;

public class PhoGameplayUtilities
{
    public static int SelectLayerForMask(params string[] Layers)
    {
        var Selection = 0;

        foreach (var Layer in Layers)
        {
            // NameToLayer gives -1 for an unknown name, and & 31 turns that into 31, so an unknown
            // name selects layer 31.
            Selection |= 1 << (LayerMask.NameToLayer(Layer) & 31);
        }

        return Selection;
    }

    public static int OmitLayerForMask(params string[] Layers)
    {
        // Bitwise complement gives every layer except the named ones, e.g. Ground on layer 8 gives
        // all bits but 1 << 8.
        return ~SelectLayerForMask(Layers);
    }

    //Returns: Ground's world position in Y axis
    public static float GetGroundPosition(Vector3 InStartLocation, out bool HasValidGround)
    {
        RaycastHit GroundHit;
        // Casting from 50 units above catches ground up to that far above the start point; the ray
        // length is unlimited.
        Vector3 Offset = Vector3.up * 50.0f;

        Ray GroundRay = new Ray(InStartLocation + Offset, Vector3.down);
        if (Physics.Raycast(GroundRay, out GroundHit, Mathf.Infinity, SelectLayerForMask("Ground")))
        {
            HasValidGround = true;
            return GroundHit.point.y;
        }

        HasValidGround = false;
        // With no ground hit, the start height is returned and the out flag is false.
        return InStartLocation.y;
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0.0167f, float Width = 0.01f)
    {
        GameObject myLine = new GameObject();
        myLine.transform.position = start;
        myLine.AddComponent<LineRenderer>();

        LineRenderer lr = myLine.GetComponent<LineRenderer>();
        // Every call makes a new material and object; both are destroyed after duration (about one
        // frame at 60 fps).
        lr.material = new Material(Shader.Find("Particles/Alpha Blended Premultiply"));
        lr.SetColors(color, color);
        lr.SetWidth(Width, Width);
        lr.SetPosition(0, start);
        lr.SetPosition(1, end);

        Object.Destroy(myLine, duration);
        Object.Destroy(lr.material, duration);

    }
}
