/*
 * Temporarily replaces the materials of the skinned meshes under a child LODGroup and later puts
 * the saved ones back. The LOD group is looked up in Start, and again on each swap until one with
 * levels is found. SwapMat saves the current material of each LOD level and then applies the new
 * one. RestoreOriginalMaterial reapplies the saved set once and then discards it.
 */
using UnityEngine;

public class LODMaterialSwapper : MonoBehaviour
{
    private LODGroup LODs;
    private Material[] StoredLODMats;
    /// <summary>
    /// This stays true while no LODGroup with at least one level is found, so SwapMat retries the
    /// lookup.
    /// </summary>
    private bool LODCollectionRequired;

    void Start ()
    {
        TryCollectLODs();
    }

    private void TryCollectLODs()
    {
        LODs = gameObject.GetComponentInChildren<LODGroup>();
        if (LODs == null || LODs.lodCount == 0)
        {
            LODCollectionRequired = true;
        }
        else
        {
            LODCollectionRequired = false;
        }
    }

    public void SwapMat(Material WithMaterial)
    {
        if (LODCollectionRequired)
        {
            TryCollectLODs();
        }

        // Still no LOD group: there is nothing to swap.
        if (LODs == null)
        {
            return;
        }

        // Each swap overwrites the saved set, so a second SwapMat before a restore saves the first
        // swap's material as the "original".
        StoreMaterials();
        ApplyMaterialToLODs(WithMaterial);
    }
    public void RestoreOriginalMaterial()
    {
        if (StoredLODMats != null)
        {
            ApplyMaterialToLODs(StoredLODMats);

            //We must null this after each apply, as if the LODs have LOD
            // and try to restore it before LOD happens, it will not LOD
            StoredLODMats = null;
        }
    }

    private void StoreMaterials()
    {
        StoredLODMats = new Material[LODs.lodCount];

        for (int LODLevel = 0; LODLevel < LODs.lodCount; LODLevel++)
        {
            // LOD level N is matched to the Nth SkinnedMeshRenderer found under the group. There
            // must be at least lodCount renderers, or this indexing throws.
            StoredLODMats[LODLevel] = LODs.GetComponentsInChildren<SkinnedMeshRenderer>()[LODLevel].material;
        }
    }

    private void ApplyMaterialToLODs(Material[] SwapWith)
    {
        for (int LODLevel = 0; LODLevel < LODs.lodCount; LODLevel++)
        {
            LODs.GetComponentsInChildren<SkinnedMeshRenderer>()[LODLevel].material = SwapWith[LODLevel];
        }
    }

    private void ApplyMaterialToLODs(Material SwapWith)
    {
        for (int LODLevel = 0; LODLevel < LODs.lodCount; LODLevel++)
        {
            LODs.GetComponentsInChildren<SkinnedMeshRenderer>()[LODLevel].material = SwapWith;
        }
    }

}
