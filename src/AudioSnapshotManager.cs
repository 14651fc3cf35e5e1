/*
 * Blends an audio mixer toward a weighted group of snapshots when the third-person player comes
 * within range of this object, and toward another group when the player leaves. Start finds the
 * player transform and turns both profile arrays into matching snapshot and normalized weight
 * arrays. Update then compares the player's distance with SnapshotRadius each frame. The two
 * public methods let an event force either transition, and entering by event suspends the distance
 * check until the exit method is called.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class AudioSnapshotManager : MonoBehaviour
{
    [Range(1.0f, 100.0f)]
    public float SnapshotRadius = 1.0f;
    public float OnEnterTransitionTime = 0.5f;
    public float OnExitTransitionTime = 0.5f;
    public SnapshotTransitionProfile[] OnEnterSnapshotProfiles;
    public SnapshotTransitionProfile[] OnExitSnapshotProfiles;

    public AudioMixer Mixer;

    private Transform ThirdPersonBatmanPosition;
    private bool InRadius = false;
    private AudioMixerSnapshot[] OnEnterFormattedSnapshots;
    private AudioMixerSnapshot[] OnExitFormattedSnapshots;
    private float[] OnEnterFormattedWeights;
    private float[] OnExitFormattedWeights;
    /// <summary>
    /// Set only by ToOnEnterSnapshot and cleared only by ToOnExitSnapshot; while it is true, Update
    /// ignores distance entirely.
    /// </summary>
    private bool TriggeredByEvent = false;

    public void ToOnEnterSnapshot() {
        TriggeredByEvent = true;
        InRadius = true;
        Mixer.TransitionToSnapshots(OnEnterFormattedSnapshots, OnEnterFormattedWeights, OnEnterTransitionTime);
    }

    public void ToOnExitSnapshot()
    {
        TriggeredByEvent = false;
        InRadius = false;
        Mixer.TransitionToSnapshots(OnExitFormattedSnapshots, OnExitFormattedWeights, OnExitTransitionTime);
    }

    /// <summary>
    /// Copies each profile into two matching arrays and scales the weights so they sum to 1, so
    /// weights 2 and 6 become 0.25 and 0.75; an all-zero set is left unscaled to avoid dividing by
    /// zero.
    /// </summary>
    void FormatSnapshotProfile(SnapshotTransitionProfile[] Profiles, out AudioMixerSnapshot[] FormattedSnapshots, out float[] FormattedWeights)
    {
        FormattedSnapshots = new AudioMixerSnapshot[Profiles.Length];
        FormattedWeights = new float[Profiles.Length];

        float SumWeights = 0;
        for (int ProfileIndex = 0; ProfileIndex < Profiles.Length; ++ProfileIndex)
        {
            FormattedSnapshots[ProfileIndex] = Profiles[ProfileIndex].Snapshot;
            FormattedWeights[ProfileIndex] = Profiles[ProfileIndex].Weight;

            // Sum weights for normalization
            SumWeights += Profiles[ProfileIndex].Weight;
        }

        // Normalize weight amounts to sum to 1
        if (SumWeights != 0)
        {
            for (int WeightIndex = 0; WeightIndex < Profiles.Length; ++WeightIndex)
            {
                FormattedWeights[WeightIndex] /= SumWeights;
            }
        }
    }

    // Use this for initialization
    void Start ()
    {
        ThirdPersonBatmanPosition = Singleton<BatmanController>.Instance.GetThirdPersonBatman().transform;
        FormatSnapshotProfile(OnEnterSnapshotProfiles, out OnEnterFormattedSnapshots, out OnEnterFormattedWeights);
        FormatSnapshotProfile(OnExitSnapshotProfiles, out OnExitFormattedSnapshots, out OnExitFormattedWeights);
    }

    // Update is called once per frame
    void Update ()
    {
        // Inside the radius the enter transition is issued again every frame, but the exit
        // transition fires only once, on the first frame outside, because InRadius is cleared
        // then.
        if(!TriggeredByEvent)
        {
            if (InAudioRadius())
            {
                InRadius = true;
                Mixer.TransitionToSnapshots(OnEnterFormattedSnapshots, OnEnterFormattedWeights, OnEnterTransitionTime);
            }
            else if (InRadius)
            {
                InRadius = false;
                Mixer.TransitionToSnapshots(OnExitFormattedSnapshots, OnExitFormattedWeights, OnExitTransitionTime);
            }
        }
    }

    bool InAudioRadius()
    {
        return Vector3.Distance(ThirdPersonBatmanPosition.position, this.transform.position) <= SnapshotRadius;
    }
}
