/*
 * A singleton holding the player start settings. SpawnBatman instantiates BatmanPrefab at this
 * object's position and rotation and initialises it with the persistent equipment bonus and the
 * first-person and perch flags. The getters expose the same settings.
 */
using UnityEngine;

public class PlayerStartComponent : Singleton<PlayerStartComponent>
{
    public BatmanController BatmanPrefab;
    public GameObject StartingCamera;
    public Mesh PlayerStartGizmoMesh;
    [SerializeField]
    private bool bStartInFirstPerson;
    [SerializeField]
    private bool StartOnPerch;
    [SerializeField]
    private Transform FPPlayerStartLocation;
    public void Awake()
    {
    }
    /// <summary>
    /// Create Batman from the persistant manager.
    /// </summary>
    public void SpawnBatman()
    {
        // The bonus is null when no persistent manager exists, and Intialize receives that null.
        BatmanStats GameBonus = Singleton<PeristantManager>.DoesExist() ? Singleton<PeristantManager>.Instance.GetEquipmentBonus() : null;
        BatmanController LocalBatman = Instantiate<BatmanController>(BatmanPrefab);
        LocalBatman.transform.position = transform.position;
        LocalBatman.transform.rotation = transform.rotation;
        LocalBatman.Intialize(GameBonus, bStartInFirstPerson, StartOnPerch);
    }
    public bool IsFirstPersonStart()
    {
        return bStartInFirstPerson;
    }
    public bool IsStartOnPerch()
    {
        return StartOnPerch;
    }
    public Transform GetFPStartLocation()
    {
        return FPPlayerStartLocation;
    }
    /// <summary>
    /// Draws the start marker in the editor only when a mesh is assigned.
    /// </summary>
    void OnDrawGizmos()
    {
        if(PlayerStartGizmoMesh)
        {
            Gizmos.DrawMesh(PlayerStartGizmoMesh,transform.position, transform.rotation);
        }
    }
}
