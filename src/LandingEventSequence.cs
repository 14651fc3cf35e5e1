using UnityEngine;



/** Helpful info that dictates which end trigger break the landing stalling 
 *  Trigger = the end point that triggers the end animation (reduce animation length)
 *  Distance = the end point that allows batman to move again, usually greater than "Trigger" var.
 */

[System.Serializable]
public struct LandingEventSequence
{
    /// <summary>
    /// Distance at which the end animation fires; kept below EndMovementDistance.
    /// </summary>
    public float EndAnimationTriggerDistance;
    /// <summary>
    /// Distance at which movement is given back to the player.
    /// </summary>
    public float EndMovementDistance;
    
    public LandingEventSequence( float trigger, float distance)
    {
        this.EndAnimationTriggerDistance = trigger;
        this.EndMovementDistance = distance;
    }
}
