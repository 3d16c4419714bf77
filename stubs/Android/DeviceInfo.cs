// Stand-in for the phone's Java class com.evretix.DeviceInfo: lists the songs in the folder named by the
// DEVICE_MUSIC environment variable, as the Android plug-in lists the device's music.
using System;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace com.evretix
{
    public class DeviceInfo
    {
        private static readonly string[] audioExtensions = { ".mp3", ".wav", ".ogg", ".aif" };

        /// <summary>
        /// A JSON array of {"songTitle", "songPath"} for the audio files directly in DEVICE_MUSIC, sorted by
        /// file name; "[]" when it is unset or not a folder.
        /// </summary>
        public static string GetSongs()
        {
            string folder = Environment.GetEnvironmentVariable("DEVICE_MUSIC");
            string[] files = string.IsNullOrEmpty(folder) || !Directory.Exists(folder) ? new string[0] : Directory.GetFiles(folder);
            var songs = files
                .Where(f => audioExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                .Select(f => new { songTitle = Path.GetFileNameWithoutExtension(f), songPath = Path.GetFullPath(f) });
            return JsonSerializer.Serialize(songs, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
