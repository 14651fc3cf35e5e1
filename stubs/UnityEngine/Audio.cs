// Stand-in for Unity's audio: clips with a length, sources that play them for that long in real
// time (nothing is heard), the listener, and mixer snapshots whose transitions are printed.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float clipLength;

        public float length
        {
            get { return clipLength; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.clipLength = (float)lengthSamples / frequency;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        [System.NonSerialized]
        float playedFor;
        [System.NonSerialized]
        float lastTime;
        [System.NonSerialized]
        bool playing;
        [System.NonSerialized]
        bool paused;

        public bool isPlaying
        {
            get
            {
                Advance();
                return playing && !paused;
            }
        }

        public float time
        {
            get
            {
                Advance();
                // With loop set, playedFor keeps growing past the clip's length, so time can
                // exceed it, while Unity's time wraps back to the start of the clip.
                return playedFor;
            }
        }

        void Advance()
        {
            if (playing && !paused)
            {
                playedFor += (Time.unscaledTime - lastTime) * Mathf.Abs(pitch);
                if (!loop && clip != null && playedFor >= clip.length)
                {
                    playing = false;
                }
            }
            lastTime = Time.unscaledTime;
        }

        public void Play()
        {
            playing = true;
            paused = false;
            playedFor = 0f;
            lastTime = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            Advance();
            paused = true;
        }

        public void UnPause()
        {
            Advance();
            paused = false;
        }
    }

    public class AudioListener : Behaviour
    {
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        // The blend it is moving to, as printed. The game may ask for the same blend every frame;
        // only a new blend is a transition.
        [System.NonSerialized]
        string target;

        /// <summary>
        /// Unity's AudioMixer has no public constructor and is loaded as an asset; here a mixer is
        /// built in code from a name.
        /// </summary>
        public AudioMixer(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Nothing is mixed here: the weighted blend is only printed through Transition, while
        /// Unity moves the mixer's parameters toward the snapshots over timeToReach.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            System.Text.StringBuilder blend = new System.Text.StringBuilder();
            for (int i = 0; i < snapshots.Length; i++)
            {
                blend.Append(i == 0 ? string.Empty : ", ").Append(snapshots[i].name).Append(' ').Append(Number(weights[i]));
            }
            Transition(blend.ToString(), timeToReach);
        }

        internal void Transition(string blend, float timeToReach)
        {
            if (blend == target)
            {
                return;
            }
            target = blend;
            Debug.Print("mixer", name + ": " + blend + " over " + Number(timeToReach) + " s");
        }

        static string Number(float value)
        {
            return value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public readonly AudioMixer audioMixer;

        public AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public void TransitionTo(float timeToReach)
        {
            audioMixer.Transition(name, timeToReach);
        }
    }
}
