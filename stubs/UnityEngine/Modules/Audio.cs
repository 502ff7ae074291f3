// Stand-in for the Unity engine's audio module (AudioSource, AudioClip, AudioLowPassFilter, AudioListener): no sound device, so it prints what it plays.
using System;
using System.Globalization;
using UnityEngine;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip()
        {
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        private bool playing;

        // A new clip stops what was playing, as in the engine.
        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (!ReferenceEquals(m_Clip, value))
                {
                    playing = false;
                }
                m_Clip = value;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Math.Max(0f, Math.Min(1f, value)); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        // Playing lasts until Stop (clips have no length here).
        public bool isPlaying
        {
            get { return playing; }
        }

        // Without a clip nothing plays.
        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            playing = true;
            Console.WriteLine("[audio] play " + m_Clip.name);
        }

        // Prints only when something was playing.
        public void Stop()
        {
            if (!playing)
            {
                return;
            }
            playing = false;
            Console.WriteLine("[audio] stop " + (m_Clip == null ? string.Empty : m_Clip.name));
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                return;
            }
            Console.WriteLine("[audio] one-shot " + clip.name + " " + volumeScale.ToString("0.##", CultureInfo.InvariantCulture));
        }
    }

    public sealed class AudioLowPassFilter : Behaviour
    {
    }

    public sealed class AudioListener : Behaviour
    {
    }
}
