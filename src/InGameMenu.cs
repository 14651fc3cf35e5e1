/*
 * Base menu that survives scene loads through DontDestroyOnLoad; subclasses override its empty
 * enable hooks.
 */
using UnityEngine;

public class InGameMenu : MonoBehaviour {

	protected virtual void Awake()
	{
		DontDestroyOnLoad (gameObject);
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}
	

}
