/*
 * Sizes and places this object to cover a model's screen-facing footprint, and turns it toward a
 * heading node. The model comes from the inspector or, if none is set, from the mesh spawner's
 * active mesh in Start. SetBoundingRectFromAABB turns the model toward the main camera for a
 * moment, merges the world bounds of its renderers and restores the rotation. It then uses the X/Y
 * extent of those bounds as this object's scale and their center as its position. That happens on
 * enable and, when NeedsDynamicUpdate is set, every LateUpdate.
 */
using UnityEngine;

public class ModelToBoundingRect : MonoBehaviour {

    private Vector3 Min;
    private Vector3 Max;
    private Vector3 Center;

    [SerializeField]
    private GameObject Model;
    [SerializeField]
    private MeshRandomizer DynamicMeshSpawner;

    /// <summary>
    /// This holds the merged world bounds from the last AggregateAABBs call.
    /// </summary>
    private Bounds AggregatedAABB;

    public bool NeedsDynamicUpdate;

    void LateUpdate()
    {
        if (NeedsDynamicUpdate)
        {
            SetBoundingRectFromAABB();
            // Turning in LateUpdate runs after the frame's Update movement, so the rectangle faces
            // the node's final position.
            transform.LookAt(Singleton<GameController>.Instance.visualHeadingNode);
        }
    }
    
    // Use this for initialization
    void Start ()
    {
        if (Model == null)
        {
            if (DynamicMeshSpawner != null)
            {
                Model = DynamicMeshSpawner.GetActiveMesh();
            }  
        }
        
	}

    private void OnEnable()
    {
        transform.LookAt(Singleton<GameController>.Instance.visualHeadingNode);
        SetBoundingRectFromAABB();
    }

    void SetBoundingRectFromAABB()
    {
        if (Model != null)
        {
            Quaternion OriginalRotation = Model.transform.rotation;

            //get rotation for camera
            Quaternion CameraFacingRotation = Quaternion.FromToRotation(Camera.main.transform.position - Model.transform.position, Model.transform.forward);

            //the rotation is the same as quaternion multiplication(not vector multiplication)
            Model.transform.rotation *= CameraFacingRotation;
            AggregateAABBs(Model.GetComponentsInChildren<Renderer>());
            GUIRectWithObject(AggregatedAABB);
            Model.transform.rotation = OriginalRotation;

            transform.position = Center;
            // Z scale is fixed at 1, so the rectangle stays flat. For bounds spanning X from -1 to
            // 3 and Y from 0 to 2, the scale is (4, 2, 1).
            transform.localScale = new Vector3(Max.x - Min.x, Max.y - Min.y, 1.0f);
        }
    }

    public void SetModel(GameObject InModel)
    {
        Model = InModel;
        AggregateAABBs(Model.GetComponentsInChildren<Renderer>());
    }

    /// <summary>
    /// Needs at least one Renderer, because an empty array throws at Renderers[0]. With one
    /// renderer, the result is that renderer's bounds.
    /// </summary>
    private void AggregateAABBs(Renderer[] Renderers)
    {
        Bounds AABB = Renderers[0].bounds;
        for (int CurrentRenderer = 1; CurrentRenderer < Renderers.Length; CurrentRenderer++)
        {
            AABB.Encapsulate(Renderers[CurrentRenderer].bounds);
        }
        AggregatedAABB = AABB;
    }

    public void GUIRectWithObject(Bounds BoundingBox3D)
    {
        Center = BoundingBox3D.center;

        Vector3 extent = BoundingBox3D.extents;

        // Each 3D corner is converted to a Vector2, which drops Z. Corners that differ only in Z
        // therefore give the same 2D point.
        Vector2[] Corners = new Vector2[] {
                    new Vector3 (Center.x - extent.x, Center.y - extent.y, Center.z - extent.z),
                    new Vector3 (Center.x + extent.x, Center.y - extent.y, Center.z - extent.z),
                    new Vector3 (Center.x - extent.x, Center.y - extent.y, Center.z + extent.z),
                    new Vector3 (Center.x + extent.x, Center.y - extent.y, Center.z + extent.z),

                    new Vector3 (Center.x - extent.x, Center.y + extent.y, Center.z - extent.z),
                    new Vector3 (Center.x + extent.x, Center.y + extent.y, Center.z - extent.z),
                    new Vector3 (Center.x - extent.x, Center.y + extent.y, Center.z + extent.z),
                    new Vector3 (Center.x + extent.x, Center.y + extent.y, Center.z + extent.z)
                };

        Min = Corners[0];
        Max = Corners[0];

        for (int i = 0; i < Corners.Length; i++)
        {
            // Min and Max keep the smallest and largest X and Y of the eight corners, and their Z
            // becomes 0 when stored.
            Min = Vector2.Min(Min, Corners[i]);
            Max = Vector2.Max(Max, Corners[i]);
        }
    }

    public static Vector2 WorldToGUIPoint(Vector3 world)
    {
        var screenPoint = (Vector2)Camera.main.WorldToScreenPoint(world);
        // Screen coordinates start at the bottom and GUI coordinates at the top. On a
        // 1080-pixel-high screen, a screen Y of 100 becomes 980.
        screenPoint.y = Screen.height - screenPoint.y;
        return screenPoint;
    }
}
