/*
 * Plays a named sound group at Location through AudioManager.
 */
using UnityEngine;

public class SoundEventPlayer : MonoBehaviour {

    [Tooltip("Location at which the sound will be played, defaults to batman location if null")]
    public Transform Location;

    public void RuntimePlaySoundEvent(string SoundGroup)
    {
        if(Location == null)
        {
            // Falls back to the first-person actor's transform and keeps it, so later calls reuse
            // that transform.
            Location = Singleton<BatmanController>.Instance.GetFirstPersonBatman().transform;
        }

        AudioManager.PlaySound(SoundGroup, Location);
    }
}
