/*
 * Instantiates one random prefab from Meshes under this transform, keeping local placement, then
 * rebinds the Animator so it drives the new hierarchy.
 */
using UnityEngine;

public	class MeshRandomizer : MonoBehaviour
{
	public EnemyMeshDataObject Meshes;
	[SerializeField]GameObject ActiveMesh;

	void Start()
	{
		if(Meshes != null && Meshes.MeshPrefabs.Count > 0)
		{
			int RandomMesh = Random.Range(0,Meshes.MeshPrefabs.Count);
			ActiveMesh = Instantiate(Meshes.MeshPrefabs[RandomMesh], transform, false);

			Animator AnimComponent = GetComponent<Animator>();
			if(AnimComponent != null)
			{
				AnimComponent.Rebind();
			}
		}
		else
		{
			Debug.LogError("There are no enemy meshes on this enemy, please one or you will see nothing");
		}
	}

	public GameObject GetActiveMesh()
	{
		return ActiveMesh;
	}
}
