/*
 * Keeps collected balloons gone across reloads by checking, on enable, a key of the active scene
 * name plus the object name in PeristantManager, and recording that key there when the balloon is
 * destroyed during play.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BallonCollectible : MonoBehaviour
{
    private void OnEnable()
    {
        Scene scene = SceneManager.GetActiveScene();
        // Example: an object named Balloon3 in scene Level1 gives the key "Level1_Balloon3".
        if (Singleton<PeristantManager>.Instance.IsBallonDestroyed(scene.name + "_" + gameObject.transform.name))
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scene unloads destroy the balloons still alive; those are not collected.
    /// </summary>
    private void OnDestroy()
    {
        if (!gameObject.scene.isLoaded)
        {
            return;
        }
        Scene scene = SceneManager.GetActiveScene();
        Singleton<PeristantManager>.Instance.OnBallonDestroyed(scene.name + "_" + gameObject.transform.name);
    }
}
