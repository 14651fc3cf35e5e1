/*
 * Repeatedly shows and hides a mesh renderer, each state lasting BlinkTime seconds, starting fresh
 * every time the object is enabled.
 */
using UnityEngine;
using System.Collections;


public class BlinkingText : MonoBehaviour {

	public MeshRenderer BlinkMesh;
	public float BlinkTime;

	void OnEnable()
	{
		StopAllCoroutines();
		StartCoroutine(BlinkGameObject());
	}

	public IEnumerator BlinkGameObject()
	{
		while (true) 
		{
			BlinkMesh.enabled = true;
			yield return new WaitForSeconds(BlinkTime);
			BlinkMesh.enabled = false;
			yield return new WaitForSeconds(BlinkTime);
		}
	}
}
