// Stand-in for the Unity engine: AudioClip (samples in memory), AudioSource (a play position that
// advances with game time; no sound is made) and UnityEngine.Audio's mixer group.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                data = new float[lengthSamples * channels]
            };
        }

        /// <summary>
        /// Interleaved samples, from offsetSamples on, as far as the array or the clip goes.
        /// </summary>
        public bool GetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            // Reading stops at the clip's end and leaves the rest of the buffer unchanged, and
            // true is returned in every case; Unity instead wraps a read that runs past the end
            // round to the clip's start.
            int count = Math.Max(0, Math.Min(buffer.Length, data.Length - start));
            Array.Copy(data, start, buffer, 0, count);
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            // A write past the clip's end is cut off here, while Unity wraps it round to the
            // clip's start.
            int count = Math.Max(0, Math.Min(buffer.Length, data.Length - start));
            Array.Copy(buffer, 0, data, start, count);
            return true;
        }
    }

    /// <summary>
    /// timeSamples advances with game time while playing; at the clip's end a source that does not
    /// loop stops with timeSamples at the clip's length.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        private double _position;
        private bool _paused;

        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private float m_Volume = 1f;
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get; private set; }

        public int timeSamples
        {
            get { return (int)_position; }
            set { _position = value; }
        }
        public float time { get { return clip ? (float)(_position / clip.frequency) : 0f; } }

        public void Play()
        {
            _position = 0;
            _paused = false;
            isPlaying = clip;
        }
        public void Stop()
        {
            _position = 0;
            _paused = false;
            isPlaying = false;
        }
        public void Pause()
        {
            if (!isPlaying) return;
            _paused = true;
            isPlaying = false;
        }
        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            isPlaying = true;
        }

        internal void Advance(float seconds)
        {
            if (!isPlaying || !clip) return;
            _position += seconds * clip.frequency;
            if (_position < clip.samples) return;
            if (loop && clip.samples > 0)
            {
                _position %= clip.samples;
                return;
            }
            _position = clip.samples;
            isPlaying = false;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
