/*
 * Plays the selected sound group at a given transform after a delay of zero to two seconds.
 * PlayQTEStinger starts a new coroutine on each call, so every call schedules its own separate
 * playback.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class AudioStinger : MonoBehaviour
{
	[SoundGroupAttribute]
	[SerializeField]
	private string StingerIdentifier;
    [SerializeField] [Range(0.0f,2.0f)] private float StartStingerDelay;

    IEnumerator WaitThenPlayStinger(Transform Location)
    {
        yield return new WaitForSeconds(StartStingerDelay);
        AudioManager.PlaySound(StingerIdentifier, Location);
    }

    public void PlayQTEStinger(Transform Location)
    {
        StartCoroutine(WaitThenPlayStinger(Location));
    }
}
