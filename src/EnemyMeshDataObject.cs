/*
 * Asset listing the mesh prefabs available for enemies.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Batman/Enemy Mesh Data Object")]
public class EnemyMeshDataObject : ScriptableObject {

	public List<GameObject> MeshPrefabs;
}
