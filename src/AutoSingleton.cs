/*
 * Gives each CacheBehaviour subtype T one shared instance: the instance getter reuses a found T or
 * creates a GameObject named after the type, while DoesExist only searches.
 */
using UnityEngine;

public class AutoSingleton<T> : CacheBehaviour where T : CacheBehaviour
{
	private static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType<T>();
				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
				}
			}
			return _instance;
		}
	}

	public static bool DoesExist()
	{
		if (_instance == null)
		{
			_instance = Object.FindObjectOfType<T>();
		}
		return _instance != null;
	}

	public bool IsInstance()
	{
		return instance == this;
	}
}
