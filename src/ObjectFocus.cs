/*
 * Declares the ObjectFocus component, whose Awake has an empty body.
 */
using UnityEngine;

public class ObjectFocus : MonoBehaviour {

	void Awake ()
    {
	}
}
