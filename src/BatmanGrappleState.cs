using UnityEngine;
/**
 * Maintains the BatmanGrapples state including :
 * MoveBatmanAllowed : If batman is allowed to override the grapple velocity
 * CancelGrappleTimerActive : If the CancelGrappleTimer is running
 * GrappleCancelled : Marks that the grapple was cancelled by double tapping
 * 
 * LastTraveledObject: Used to store the value of the object batman was 
 *   last grappling to.  This is used to change back to the grapple state
 *   in the event of a double tap
 * */
[System.Serializable]
struct BatmanGrappleState
{
    public bool MoveBatmanAllowed;
    
    public bool CancelGrappleTimerActive;
    
    public bool GrappleCancelled;

    public GameObject LastTraveledObject;

    public BatmanGrappleState(bool active, bool moveAllowed, 
        bool cancelGrappleTimerActive, bool grappleInProgress,         
        bool grappleCancelled)
    {
        
        MoveBatmanAllowed = moveAllowed;
        CancelGrappleTimerActive = cancelGrappleTimerActive;
        GrappleCancelled = grappleCancelled;
        // Always starts null, whatever arguments are passed.
        LastTraveledObject = null;
    }



}
