using UnityEngine;

public class Workbench : AutoSingleton<Workbench>
{
    /// <summary>
    /// The object destroys itself on load, so nothing placed on it reaches play.
    /// </summary>
    void Awake()
    {
        //Delete the workbench in the game, isn't necessary.
        Destroy(gameObject);
    }
}
