// Stand-in for the Unity engine: the audio importer that turns a WAV or MP3 file into an AudioClip.
using System;
using System.Collections.Generic;
using System.IO;
using NAudio.Wave;
using NLayer;

namespace UnityEngine
{
    /// <summary>
    /// Decodes a WAV file (NAudio) or an MP3 file (NLayer) into an AudioClip of interleaved float samples.
    /// </summary>
    internal static class AudioDecoder
    {
        /// <summary>
        /// The clip is named after the file without its extension. Null and an error message when the
        /// file is missing or does not decode.
        /// </summary>
        public static AudioClip Load(string path, out string error)
        {
            error = null;
            if (!File.Exists(path))
            {
                error = path + " not found";
                return null;
            }
            try
            {
                List<float> data = new List<float>();
                int channels, frequency;
                if (IsWave(path))
                {
                    using (WaveFileReader reader = new WaveFileReader(path))
                    {
                        ISampleProvider provider = reader.ToSampleProvider();
                        channels = provider.WaveFormat.Channels;
                        frequency = provider.WaveFormat.SampleRate;
                        Read(data, provider.Read);
                    }
                }
                else if (string.Equals(Path.GetExtension(path), ".mp3", StringComparison.OrdinalIgnoreCase))
                {
                    using (MpegFile mpeg = new MpegFile(path))
                    {
                        channels = mpeg.Channels;
                        frequency = mpeg.SampleRate;
                        Read(data, mpeg.ReadSamples);
                    }
                }
                else
                {
                    error = "cannot decode " + path + ": not a WAV or MP3 file";
                    return null;
                }
                if (channels <= 0 || data.Count < channels)
                {
                    error = "cannot decode " + path + ": no audio samples";
                    return null;
                }
                AudioClip clip = AudioClip.Create(Path.GetFileNameWithoutExtension(path), data.Count / channels, channels, frequency, false);
                clip.SetData(data.ToArray(), 0);
                return clip;
            }
            catch (Exception e)
            {
                error = "cannot decode " + path + ": " + e.Message;
                return null;
            }
        }

        /// <summary>True when the file starts with a RIFF/WAVE header.</summary>
        public static bool IsWave(string path)
        {
            byte[] head = new byte[12];
            using (FileStream stream = File.OpenRead(path))
            {
                return stream.Read(head, 0, 12) == 12 && IsRiff(head) && head[8] == 'W' && head[9] == 'A' && head[10] == 'V' && head[11] == 'E';
            }
        }

        /// <summary>True when the bytes start with "RIFF".</summary>
        public static bool IsRiff(byte[] bytes)
        {
            return bytes != null && bytes.Length >= 4 && bytes[0] == 'R' && bytes[1] == 'I' && bytes[2] == 'F' && bytes[3] == 'F';
        }

        private static void Read(List<float> data, Func<float[], int, int, int> read)
        {
            float[] buffer = new float[16384];
            int count;
            while ((count = read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < count; i++)
                    data.Add(buffer[i]);
            }
        }
    }
}
