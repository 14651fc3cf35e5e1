// Stand-in for DarkTonic's MasterAudio: sound groups whose variations play AudioSources at a
// transform, buses that pause them, and playlist controllers; nothing is heard, each start and
// stop is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    /// <summary>The scene's audio object; its child objects are the sound groups, theirs the variations.</summary>
    public class MasterAudio : MonoBehaviour
    {
        static MasterAudio instance;

        [NonSerialized]
        readonly Dictionary<string, SoundGroup> groups = new Dictionary<string, SoundGroup>();
        [NonSerialized]
        readonly List<string> playlists = new List<string>();
        [NonSerialized]
        readonly List<string> pausedBuses = new List<string>();

        internal sealed class SoundGroup
        {
            public string Name;
            public string Bus;
            public AudioClip Clip;
            public GameObject Holder;
            public readonly List<SoundGroupVariation> Variations = new List<SoundGroupVariation>();
        }

        /// <summary>The scene's MasterAudio; one is made on demand when the scene has none.</summary>
        public static MasterAudio Instance
        {
            get
            {
                if (instance == null)
                {
                    foreach (MasterAudio found in Engine.LiveComponents<MasterAudio>())
                    {
                        instance = found;
                        break;
                    }
                }
                if (instance == null)
                {
                    instance = new GameObject("MasterAudio").AddComponent<MasterAudio>();
                }
                return instance;
            }
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        void OnDestroy()
        {
            if (ReferenceEquals(instance, this))
            {
                instance = null;
            }
        }

        /// <summary>Host side: a sound group whose clip lasts clipLength seconds, routed to a bus (or none).</summary>
        public void AddSoundGroup(string groupName, float clipLength, string busName)
        {
            SoundGroup group = new SoundGroup();
            group.Name = groupName;
            group.Bus = busName;
            group.Clip = AudioClip.Create(groupName, Mathf.RoundToInt(clipLength * 44100f), 1, 44100, false);
            group.Holder = new GameObject(groupName);
            group.Holder.transform.SetParent(transform, false);
            groups[groupName] = group;
        }

        /// <summary>Host side: a playlist that ChangePlaylistByName can switch to.</summary>
        public void AddPlaylist(string playlistName)
        {
            if (!playlists.Contains(playlistName))
            {
                playlists.Add(playlistName);
            }
        }

        SoundGroup FindOrMakeGroup(string groupName)
        {
            SoundGroup group;
            if (!groups.TryGetValue(groupName, out group))
            {
                // The clips are art that is missing: a group the host did not declare gets a blank
                // placeholder clip of 1 s, on no bus, the first time it is played.
                AddSoundGroup(groupName, 1f, null);
                group = groups[groupName];
            }
            return group;
        }

        static string Number(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>Plays the group at the transform's position and follows it; null when nothing plays.</summary>
        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f)
        {
            if (string.IsNullOrEmpty(sType))
            {
                return null;
            }
            SoundGroup group = Instance.FindOrMakeGroup(sType);
            SoundGroupVariation variation = null;
            foreach (SoundGroupVariation candidate in group.Variations)
            {
                if (candidate != null && !candidate.busy)
                {
                    variation = candidate;
                    break;
                }
            }
            if (variation == null)
            {
                // Every variation is busy: another voice of the group is added.
                GameObject holder = new GameObject(sType);
                holder.transform.SetParent(group.Holder.transform, false);
                AudioSource source = holder.AddComponent<AudioSource>();
                source.clip = group.Clip;
                variation = holder.AddComponent<SoundGroupVariation>();
                variation.VarAudio = source;
                group.Variations.Add(variation);
            }
            Debug.Print("sound", volumePercentage == 1f ? sType : sType + " volume " + Number(volumePercentage));
            variation.Begin(sourceTrans, volumePercentage);
            PlaySoundResult result = new PlaySoundResult();
            result.ActingVariation = variation;
            return result;
        }

        /// <summary>Host or test side: whether any variation of the group is playing (or paused on its bus).</summary>
        public static bool IsSoundGroupPlaying(string sType)
        {
            SoundGroup group;
            if (instance == null || !instance.groups.TryGetValue(sType, out group))
            {
                return false;
            }
            foreach (SoundGroupVariation variation in group.Variations)
            {
                if (variation != null && variation.busy)
                {
                    return true;
                }
            }
            return false;
        }

        public static void StopAllOfSound(string sType)
        {
            SoundGroup group;
            if (instance == null || string.IsNullOrEmpty(sType) || !instance.groups.TryGetValue(sType, out group))
            {
                return;
            }
            foreach (SoundGroupVariation variation in group.Variations.ToArray())
            {
                if (variation != null)
                {
                    variation.Stop();
                }
            }
        }

        public static void ChangePlaylistByName(string playlistName, bool playFirstClip = true)
        {
            if (PlaylistController.Instances.Count == 0)
            {
                Debug.LogError("There is no Playlist Controller in the Scene. Cannot change to Playlist '" + playlistName + "'.");
                return;
            }
            if (!Instance.playlists.Contains(playlistName))
            {
                Debug.LogError("Could not find Playlist '" + playlistName + "'.");
                return;
            }
            PlaylistController.Instances[0].ChangePlaylist(playlistName, playFirstClip);
        }

        public static void PauseBus(string busName)
        {
            MasterAudio master = Instance;
            if (master.pausedBuses.Contains(busName))
            {
                return;
            }
            master.pausedBuses.Add(busName);
            Debug.Print("bus", busName + " paused");
            foreach (SoundGroup group in master.groups.Values)
            {
                if (group.Bus == busName)
                {
                    foreach (SoundGroupVariation variation in group.Variations)
                    {
                        if (variation != null)
                        {
                            variation.PauseOnBus();
                        }
                    }
                }
            }
        }

        public static void UnpauseBus(string busName)
        {
            MasterAudio master = Instance;
            if (!master.pausedBuses.Remove(busName))
            {
                return;
            }
            Debug.Print("bus", busName + " resumed");
            foreach (SoundGroup group in master.groups.Values)
            {
                if (group.Bus == busName)
                {
                    foreach (SoundGroupVariation variation in group.Variations)
                    {
                        if (variation != null)
                        {
                            variation.UnpauseOnBus();
                        }
                    }
                }
            }
        }
    }

    public class PlaySoundResult
    {
        /// <summary>The variation that plays the sound.</summary>
        public SoundGroupVariation ActingVariation { get; internal set; }
    }

    /// <summary>One voice of a sound group: an AudioSource on the same GameObject that follows the transform it plays at.</summary>
    public class SoundGroupVariation : MonoBehaviour
    {
        public delegate void SoundFinishedEventHandler();

        /// <summary>Fired when the clip ends or the variation is stopped.</summary>
        public event SoundFinishedEventHandler SoundFinished;

        public AudioSource VarAudio;

        [NonSerialized]
        internal bool busy;
        [NonSerialized]
        bool pausedOnBus;
        [NonSerialized]
        Transform follow;

        internal void Begin(Transform at, float volume)
        {
            follow = at;
            if (at != null)
            {
                transform.position = at.position;
            }
            VarAudio.volume = volume;
            VarAudio.pitch = 1f;
            VarAudio.Play();
            busy = true;
            pausedOnBus = false;
        }

        internal void PauseOnBus()
        {
            if (busy && !pausedOnBus)
            {
                VarAudio.Pause();
                pausedOnBus = true;
            }
        }

        internal void UnpauseOnBus()
        {
            if (busy && pausedOnBus)
            {
                VarAudio.UnPause();
                pausedOnBus = false;
            }
        }

        public void Stop()
        {
            if (!busy)
            {
                return;
            }
            Debug.Print("sound", name + " stopped");
            VarAudio.Stop();
            Finish();
        }

        void Finish()
        {
            busy = false;
            pausedOnBus = false;
            follow = null;
            if (SoundFinished != null)
            {
                SoundFinished();
            }
        }

        void Update()
        {
            if (!busy)
            {
                return;
            }
            if (follow != null)
            {
                transform.position = follow.position;
            }
            // A source paused on its bus is still this variation's sound; it just does not advance.
            if (!pausedOnBus && !VarAudio.isPlaying)
            {
                Finish();
            }
        }
    }

    /// <summary>Plays one of MasterAudio's playlists at a volume that can be faded in real time.</summary>
    public class PlaylistController : MonoBehaviour
    {
        static readonly List<PlaylistController> instances = new List<PlaylistController>();

        [NonSerialized]
        string playlistName;
        [NonSerialized]
        bool playing;
        [NonSerialized]
        float volume = 1f;
        [NonSerialized]
        float fadeFrom, fadeTo, fadeTime, fadeElapsed;
        [NonSerialized]
        bool fading;

        /// <summary>Every enabled controller, in the order they were enabled.</summary>
        public static List<PlaylistController> Instances
        {
            get { return instances; }
        }

        /// <summary>The enabled controller whose GameObject has this name, or null.</summary>
        public static PlaylistController InstanceByName(string playlistControllerName)
        {
            foreach (PlaylistController controller in instances)
            {
                if (controller.name == playlistControllerName)
                {
                    return controller;
                }
            }
            return null;
        }

        /// <summary>The playlist it holds now, or null.</summary>
        public string PlaylistName
        {
            get { return playlistName; }
        }

        public float PlaylistVolume
        {
            get { return volume; }
        }

        void OnEnable()
        {
            instances.Add(this);
        }

        void OnDisable()
        {
            instances.Remove(this);
        }

        internal void ChangePlaylist(string newPlaylist, bool start)
        {
            if (newPlaylist == playlistName && !start)
            {
                return;
            }
            playlistName = newPlaylist;
            playing = start;
            Debug.Print("music", newPlaylist);
        }

        public void FadeToVolume(float targetVolume, float fadeTime)
        {
            Debug.Print("music", "fade to " + targetVolume.ToString("0.##", CultureInfo.InvariantCulture) + " over " + fadeTime.ToString("0.##", CultureInfo.InvariantCulture) + " s");
            if (fadeTime <= 0f)
            {
                volume = targetVolume;
                fading = false;
                return;
            }
            fadeFrom = volume;
            fadeTo = targetVolume;
            this.fadeTime = fadeTime;
            fadeElapsed = 0f;
            fading = true;
        }

        void Update()
        {
            if (!fading)
            {
                return;
            }
            fadeElapsed += Time.unscaledDeltaTime;
            float t = Mathf.Clamp01(fadeElapsed / fadeTime);
            volume = Mathf.Lerp(fadeFrom, fadeTo, t);
            if (t >= 1f)
            {
                fading = false;
            }
        }
    }

    /// <summary>Marks a string field as naming a sound group (an inspector drop-down in the editor).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SoundGroupAttribute : Attribute
    {
    }
}
