/*
 * On Start, transitions the mixer to the snapshot over TimeToSwitch seconds.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SwitchMixerSnapshot : MonoBehaviour
{
    public AudioMixerSnapshot Snapshot;
    public float TimeToSwitch = 0.100f;

    void Start()
    {
        Snapshot.TransitionTo(TimeToSwitch);
    }
}
