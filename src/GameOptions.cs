using UnityEngine;


// this class bundles the common properties used to describe option setups for a game
public class GameOptions : MonoBehaviour 
{
    public string LevelToLoad = string.Empty;
    public bool Antialias;
    public bool SunShafts;
    public bool ColorCorrection;
    public bool Vigneting;
    public bool Bloom;
    public bool DOF;
    public bool ShowDebugInfo;

    // Use this for initialization
    void Start () 
    {
       // Kept across scene loads so the chosen options outlive the scene that set them.
       DontDestroyOnLoad(this);
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
