// Stand-in for UnityEngine.AudioSource (Unity engine): plays no sound but is "playing" for its clip's length (a loop until Stop).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Play and PlayOneShot ignore whether the source is enabled, unlike Unity, which warns and
    /// plays nothing for a disabled source.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        [NonSerialized]
        private float playingUntil = -1f;
        [NonSerialized]
        private bool looping;
        [NonSerialized]
        private AudioClip lastClip;

        public bool isPlaying
        {
            get { return looping || Time.time < playingUntil; }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            lastClip = clip;
            looping = loop;
            playingUntil = Time.time + clip.length;
        }

        public void Stop()
        {
            looping = false;
            playingUntil = -1f;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null)
            {
                Debug.LogError("AudioSource.PlayOneShot: no clip given");
                return;
            }
            lastClip = oneShot;
            playingUntil = Math.Max(playingUntil, Time.time + oneShot.length);
        }

        internal override string Describe()
        {
            AudioClip shown = lastClip ?? clip;
            return (isPlaying ? "playing" : "stopped") + (shown == null ? "" : " " + shown.name);
        }
    }
}
