using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using I2.Loc;

public class SoundPlayer : MonoBehaviour
{
    public string soundGroupName = null;    
    public Transform positionOverride = null;
    public float delay = 0;
    public bool AutoPlayOnStart = false;
    public SoundPlayer FollowUpSound;

    PlaySoundResult playSoundResult = null;
    SoundGroupVariation soundGroupVariation = null;

    // Use this for initialization
    void Start()
    {
        if (AutoPlayOnStart)
        {
            Play();
        }
    }

    public void Play()
    {
        StartCoroutine(PlayRoutine());
    }

    public void PlayAnimEvent(string soundName)
    {
        AudioManager.PlaySound(soundName, transform);
    }

    IEnumerator PlayRoutine()
    {
		// The delay is applied on every Play, including plays started as a follow-up.
		yield return new WaitForSeconds(delay);

        Transform trans = transform;

        if (positionOverride != null)
        {
            trans = positionOverride;
        }

        if (soundGroupName != null)
        {
            playSoundResult = AudioManager.PlaySound(soundGroupName, trans);
        }

        // playSoundResult is null if no sound was played, and then no end to chain the follow-up to.
        if (FollowUpSound != null && playSoundResult != null)
        {
            soundGroupVariation = playSoundResult.ActingVariation;
            soundGroupVariation.SoundFinished += SoundFinishedListener;
        }


        yield break;
    }

    void SoundFinishedListener()
    {
        FollowUpSound.Play();
        // Unhooks after one callback, so each Play chains the follow-up once.
        soundGroupVariation.SoundFinished -= SoundFinishedListener;
    }

    // A sound that outlives this player (its level left while it plays) must not start the follow-up.
    void OnDestroy()
    {
        if (soundGroupVariation != null)
        {
            soundGroupVariation.SoundFinished -= SoundFinishedListener;
        }
    }
}
