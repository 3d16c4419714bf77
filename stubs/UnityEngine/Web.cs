// Stand-in for the Unity engine: WWW (file: URLs only), Caching, AssetBundle (a JSON file) and AssetBundleRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Reads a file: URL (or a plain path). It completes a few frames after creation; audio files are
    /// decoded then, and an asset bundle is parsed on first access.
    /// </summary>
    public class WWW
    {
        private const int Frames = 3;
        private static readonly string[] audioExtensions = { ".wav", ".mp3", ".ogg", ".aif" };

        private readonly int startFrame;
        private bool finished;
        private string failure;
        private byte[] data;
        private AudioClip clip;
        private AssetBundle bundle;
        private bool bundleParsed;

        public WWW(string url)
        {
            this.url = url;
            startFrame = Time.frameCount;
        }

        /// <summary>No cache here: the same as new WWW(url).</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public string url { get; private set; }

        /// <summary>True from the third frame after creation; the file is read at that point.</summary>
        public bool isDone
        {
            get
            {
                if (!finished && Time.frameCount - startFrame >= Frames)
                    Finish();
                return finished;
            }
        }

        public float progress
        {
            get { return isDone ? 1f : Math.Clamp((Time.frameCount - startFrame) / (float)Frames, 0f, 1f); }
        }

        /// <summary>Null until done; then set for a missing file, an unsupported URL or an undecodable audio file.</summary>
        public string error
        {
            get { return isDone ? failure : null; }
        }

        public string text
        {
            get { return isDone && data != null ? Encoding.UTF8.GetString(data).TrimStart('\uFEFF') : string.Empty; }
        }

        public AudioClip audioClip
        {
            get { return isDone ? clip : null; }
        }

        /// <summary>The bundle in the file's JSON; null when the file is not a bundle.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!bundleParsed && isDone && data != null)
                {
                    bundleParsed = true;
                    bundle = AssetBundle.Parse(text, url);
                }
                return bundle;
            }
        }

        private void Finish()
        {
            finished = true;
            string path = ToPath(url);
            if (path == null)
            {
                failure = "unsupported URL: " + url;
                return;
            }
            if (!File.Exists(path))
            {
                failure = path + " not found";
                return;
            }
            data = File.ReadAllBytes(path);
            string extension = Path.GetExtension(path).ToLowerInvariant();
            if (Array.IndexOf(audioExtensions, extension) >= 0 || AudioDecoder.IsRiff(data))
            {
                string decodeError;
                clip = AudioDecoder.Load(path, out decodeError);
                if (clip == null)
                    failure = decodeError;
            }
        }

        /// <summary>"file://tmp/a.wav" and "file:///tmp/a.wav" give "/tmp/a.wav"; a path without scheme stays; other schemes give null.</summary>
        private static string ToPath(string url)
        {
            if (string.IsNullOrEmpty(url))
                return null;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                return "/" + url.Substring(5).TrimStart('/');
            return url.Contains("://") ? null : url;
        }
    }

    /// <summary>No cache to prepare here: always ready.</summary>
    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }
    }

    /// <summary>
    /// A bundle in the stand-in format: {"assets": [{"name": ..., "type": "Namespace.Type", "fields": {...}}]}.
    /// Only ScriptableObject types are made.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly List<Object> assets = new List<Object>();

        /// <summary>Null when the text is not a bundle.</summary>
        internal static AssetBundle Parse(string json, string name)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    JsonElement list;
                    if (document.RootElement.ValueKind != JsonValueKind.Object
                        || !document.RootElement.TryGetProperty("assets", out list) || list.ValueKind != JsonValueKind.Array)
                        return null;
                    AssetBundle bundle = new AssetBundle();
                    bundle.name = name;
                    foreach (JsonElement item in list.EnumerateArray())
                    {
                        Object asset = Make(item);
                        if (asset != null)
                            bundle.assets.Add(asset);
                    }
                    return bundle;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Object Make(JsonElement item)
        {
            JsonElement value;
            string typeName = item.TryGetProperty("type", out value) ? value.GetString() : null;
            Type type = null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = typeName == null ? null : assembly.GetType(typeName);
                if (type != null)
                    break;
            }
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogWarning("AssetBundle: cannot make an asset of type " + typeName);
                return null;
            }
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            asset.name = item.TryGetProperty("name", out value) ? value.GetString() : type.Name;
            if (item.TryGetProperty("fields", out value))
                JsonFields.Fill(asset, value);
            return asset;
        }

        /// <summary>All assets assignable to T, in an Object array, as Unity's request gives them.</summary>
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
        {
            List<Object> found = assets.FindAll(a => a is T);
            return new AssetBundleRequest(found.Count > 0 ? found[0] : null, found.ToArray());
        }

        /// <summary>The first asset of that name assignable to T.</summary>
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            Object asset = assets.Find(a => a is T && a.name == name);
            return new AssetBundleRequest(asset, asset == null ? new Object[0] : new[] { asset });
        }

        /// <summary>Marks the bundle unloaded; with true the assets it made are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            destroyed = true;
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in assets)
                    Destroy(asset);
            }
            assets.Clear();
        }
    }

    /// <summary>Done at once, whatever allowSceneActivation says.</summary>
    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset, Object[] allAssets)
        {
            this.asset = asset;
            this.allAssets = allAssets;
        }

        public Object asset { get; private set; }

        public Object[] allAssets { get; private set; }
    }
}
