/*
 * Destroys every child of the Instance object each time a scene loads, so objects parented to Pile
 * are cleared between scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Trash : Singleton<Trash> {

    public static Transform Pile {
        get {
            return Instance.transform;
        }
    }

    private void Awake() {
        SceneManager.sceneLoaded += OnLoad;
    }

    public void TakeOut() {
        // The returned array includes this object's own transform, which the loop skips so that
        // only descendants are destroyed.
        Transform[] children = transform.GetComponentsInChildren<Transform>();
        foreach(var child in children)
        {
            if (!child)
                continue;

            if(child != transform)
            {
                Destroy(child.gameObject);
            }
        }
    }

    private void OnLoad(Scene scene, LoadSceneMode loadMode) {
        TakeOut();
    }

    private void OnDestroy() {
        SceneManager.sceneLoaded -= OnLoad;
    }
}
