/*
 * Search marker carrying the searching enemy and a radius. SetDestructionTimer starts a countdown,
 * 10 seconds by default, after which this component is destroyed. In the editor the marker is
 * drawn as a red DebugDrawMesh gizmo.
 */
using UnityEngine;
using System.Collections;

public class SearchLocation : MonoBehaviour {

    public Enemy            SearchingEnemy;
    public float            SearchRadius;
    public Mesh            DebugDrawMesh;
    float                  TimeToExist = 10.0f;
    public void SetDestructionTimer(float ExistenceTime)
    {
        TimeToExist = ExistenceTime;
        StartCoroutine(WaitThenDestroy());
    }

    IEnumerator WaitThenDestroy()
    {
        yield return new WaitForSeconds(TimeToExist);
        Destroy(this);
    }


    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawMesh(DebugDrawMesh);
    }
}
