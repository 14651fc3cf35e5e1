/*
 * Runs a one-time cinematic when a collider whose parent has a BatmanController enters this
 * trigger. It saves the grapple point mode and the current camera, puts the grapple manager into
 * its cinematic state, and switches to CinematicCamera with a callback that sets the cinematic
 * flag. EndCinematicMode restores the saved mode and camera, so it depends on StartCinematicMode
 * having run first.
 */
using UnityEngine;

public class CinematicMode : MonoBehaviour 
{
    private bool bCinematicOccured = false;
    private GameObject NonCinematicCamera;
    public Whimsy CinematicModeWhimsy;
    public GameObject CinematicCamera;
    private GrapplePointStateManager GrappleManager;
    private GrapplePointMode ModeAtCinematicStart;
	
	// Use this for initialization
	void Start () 
    {
	    // GameManager may not exist yet at Start, so the manager is also looked up again when the
	    // cinematic starts.
	    if( Singleton<GameManager>.DoesExist() == true )
        {
            GrappleManager = Singleton<GameManager>.Instance.GetGrapplePointManager();
        }

	}
	
	void OnTriggerEnter (Collider other) 
    {
        // Only a collider whose parent has a BatmanController starts the cinematic; one with no
        // parent is ignored.
        if (other.transform.parent != null && other.transform.parent.GetComponent<BatmanController>() != null)
        {
    	    StartCinematicMode();
        }
	}

    public void StartCinematicMode()
    {
        if( GrappleManager == null )
        {
            GrappleManager = Singleton<GameManager>.Instance.GetGrapplePointManager();
        }
        // The flag is never cleared, so the cinematic plays at most once for each component,
        // however often the trigger is entered.
        if (bCinematicOccured == false)
        {
            bCinematicOccured = true;
            if( CinematicModeWhimsy != null )
            {
                CinematicModeWhimsy.OnGameplayTrigger();
            }

            // The mode is saved before the transition, so EndCinematicMode restores the
            // pre-cinematic mode and not the cinematic one.
            ModeAtCinematicStart = GrappleManager.GetGrapplePointMode();
            GrappleManager.TransitionToCinematic();

            // The camera in use now is remembered so EndCinematicMode can switch back to it.
            NonCinematicCamera = Singleton<BatmanController>.Instance.GetCurrentCamera();
            Singleton<BatmanController>.Instance.SwitchCamera(CinematicCamera, false, true, false, ToggleOnCinematicMode);
        }
    }

    public void EndCinematicMode()
    {
        GrappleManager.SetState(ModeAtCinematicStart);
        Singleton<BatmanController>.Instance.SwitchCamera(NonCinematicCamera, false, true, false, ToggleOffCinematicMode);
    }

    private void ToggleOnCinematicMode()
    {
        Singleton<BatmanStateManager>.Instance.SetInCinematicMode(true);
    }

    private void ToggleOffCinematicMode()
    {
        Singleton<BatmanStateManager>.Instance.SetInCinematicMode(false);
    }
}
