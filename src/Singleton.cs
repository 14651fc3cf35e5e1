using UnityEngine;

/// <summary>
/// Base of the game's managers, reached as Singleton&lt;T&gt;.Instance. The instance is looked up
/// lazily (subclasses keep their own private Awake), so it is null while none is loaded and is
/// found again after a scene change; a subclass of T also answers.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    protected Singleton()
    {
    }

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Never creates an instance.
    /// </summary>
    public static bool DoesExist()
    {
        return Instance != null;
    }

    /// <summary>
    /// Called from Awake: the first one survives scene loads and becomes the instance; a duplicate
    /// gets false.
    /// </summary>
    protected bool MakePersistent()
    {
        if (Instance != null && Instance != this)
        {
            return false;
        }
        instance = this as T;
        DontDestroyOnLoad(gameObject);
        return true;
    }
}
