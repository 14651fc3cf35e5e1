/*
 * Only holds a header Text and a child GameObject; it has no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditHeader : MonoBehaviour {

	public Text HeaderName;
	public GameObject ChildrenGameObject;
}
