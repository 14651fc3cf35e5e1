using UnityEngine;
using UnityEngine.SceneManagement;

// Automatically loads the next scene. 
public class NextScene : MonoBehaviour {

    [SerializeField]
    string nextSceneName;
	// Use this for initialization
	void Start ()
    {
        // Loads at startup with nothing else done. The scene has to be in the build list.
        SceneManager.LoadScene(nextSceneName);
    }
	
	// Update is called once per frame
	void Update ()
    {
	}
}
