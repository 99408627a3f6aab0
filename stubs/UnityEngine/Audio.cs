// Stand-in for Unity's audio: AudioSource and AudioClip keep their state; nothing is heard.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Settable here and 1 by default, while Unity's length is read-only and comes from the
        /// audio data.
        /// </summary>
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        [NonSerialized] private bool playing;
        [NonSerialized] private float startTime;

        public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
