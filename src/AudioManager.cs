using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

[System.Serializable]
public struct AudioPlaylist
{
    public string Name;
    public GameState Type;

    public AudioPlaylist(string InName, GameState InGameState)
    {
        Name = InName;
        Type = InGameState;
    }
}

public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// Playlist names used when a level gives none for a state. Only these four states have an
    /// entry.
    /// </summary>
    public Dictionary<GameState, string> DefaultPlaylists = new Dictionary<GameState, string>()
    {
        {GameState.GS_Gameplay_Exploration, "Exploration_Music"},
        {GameState.GS_Gameplay_Combat, "Combat_Music"},
        {GameState.GS_Paused_Menu, "Menu_Music"},
        {GameState.GS_GameOver, "Death_Music"}
    };

    public List<AudioPlaylist> LevelPlaylists = new List<AudioPlaylist>();

    public static PlaylistController GetMasterPlaylist()
    {
        // Assumes at least one PlaylistController exists and treats the first one as the music
        // player.
        return PlaylistController.Instances[0];
    }

    public static PlaySoundResult PlaySound(string soundName, Transform transform)
    {
        return MasterAudio.PlaySound3DAtTransform(soundName, transform);
    }

    public static PlaySoundResult PlaySound(string soundName, Transform transform, float vol)
    {
        return MasterAudio.PlaySound3DAtTransform(soundName, transform, vol);
    }

    // For configuring specific level audio ahead of time
    // For any playlist state not set with this function, it will use a default playlist for that state
    void SetPlaylistForState(GameState InState, string PlaylistIdentifier)
    {
        if (PlaylistIdentifier != null)
        {
            LevelPlaylists.Add(new AudioPlaylist(PlaylistIdentifier, InState));
        }
        else
        {
            // A null name falls back to the default. A state missing from DefaultPlaylists throws
            // KeyNotFoundException.
            LevelPlaylists.Add(new AudioPlaylist(DefaultPlaylists[InState], InState));
        }
    }

    // To be called when a level is loaded, so that the singleton AudioManager can store the audio playlists appropriate for the scene
    // Parameters default to "null". When not set, AudioManager will simply refer to a default playlist for each state
    public void SetPlaylists(string ExplorationPlaylist = null, string CombatPlaylist = null, string PausePlaylist = null, string DeathPlaylist = null)
    {
        // Clear already existing level playlists, which should be initialized to nothing
        LevelPlaylists.Clear();

        SetPlaylistForState(GameState.GS_Gameplay_Exploration, ExplorationPlaylist);
        SetPlaylistForState(GameState.GS_Gameplay_Combat, CombatPlaylist);
        SetPlaylistForState(GameState.GS_Paused_Menu, PausePlaylist);
        SetPlaylistForState(GameState.GS_GameOver, DeathPlaylist);
    }

    public static void StopSound(string soundName)
    {
        MasterAudio.StopAllOfSound(soundName);
    }

    public void WaitThenStopSound(string soundName, float waitTime)
    {
        // The wait runs on this instance, so disabling or destroying the AudioManager cancels the
        // pending stop.
        StartCoroutine(WaitThenStopSoundCoroutine(soundName, waitTime));
    }

    static IEnumerator WaitThenStopSoundCoroutine(string soundName, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Stops every playing instance of this sound name, not one particular voice.
        MasterAudio.StopAllOfSound(soundName);
    }

    public static IEnumerator ChangePitchOverTimeCoroutine(PlaySoundResult playSoundResult, float fromPitch, float toPitch, float time)
    {
        float lerpVal = 0;
        float startingTime = Time.time;
        float currentPitch = fromPitch;
        while (currentPitch != toPitch)
        {
            // Pitch follows the elapsed fraction clamped to 0..1. Going from 1 to 2 over 4 seconds
            // gives 1.25 after one second.
            lerpVal = (Time.time - startingTime) / time;
            lerpVal = Mathf.Clamp(lerpVal, 0f, 1f);
            // At full progress the target itself, which the lerp can miss by a bit and never end.
            currentPitch = lerpVal < 1f ? Mathf.Lerp(fromPitch, toPitch, lerpVal) : toPitch;
            // A null result is ignored by ChangePitch, so the loop still runs but changes nothing.
            ChangePitch(playSoundResult, currentPitch);
            yield return null;
        }
    }

    public static bool PlaylistExists(AudioPlaylist Playlist)
    {
        // Function advertised as returning null if playlist doesn't exist, but seems to return invalid/destroyed game object
        // Therefore the check against null may actually return false, so we explictly check for if the returned reference refers to an actual object rather than rely on the implicit cast to bool
        if (PlaylistController.InstanceByName(Playlist.Name) != null)
        {
            return true;
        }
        return false;
    }

    public static void ChangePitch(PlaySoundResult playSoundResult, float pitch)
    {
        if (playSoundResult != null)
        {
            playSoundResult.ActingVariation.GetComponent<AudioSource>().pitch = pitch;
        }
    }

    /// <summary>
    /// If several entries match, the last one wins. If none match, the current music keeps playing.
    /// </summary>
    public void SwitchToGameStateAudio(GameState InGameState)
    {
        int PlaylistIndex = -1;
        for (int i = 0; i < LevelPlaylists.Count; ++i)
        {
            if (LevelPlaylists[i].Type == InGameState)
            {
                if (PlaylistIndex != -1)
                {
                    Debug.LogWarning("More than one playlist of this type found, unintended behavior may occur");
                }
                PlaylistIndex = i;
            }
        }

        // A valid playlist is found
        if (PlaylistIndex != -1)
        {
            AudioPlaylist ChosenPlaylist = LevelPlaylists[PlaylistIndex];
            SwitchPlaylist(ChosenPlaylist);
        }
    }

    public static void SwitchPlaylist(AudioPlaylist musicPlaylist)
    {
        MasterAudio.ChangePlaylistByName(musicPlaylist.Name, true);
    }

    public static void FadeOutMusic(float fadeTime)
    {
        // Fades the master playlist's volume to 0 over fadeTime seconds. FadeInMusic brings it
        // back to 1.
        GetMasterPlaylist().FadeToVolume(0f, fadeTime);
    }

    public static void FadeInMusic(float fadeTime)
    {
        GetMasterPlaylist().FadeToVolume(1f, fadeTime);
    }
}
