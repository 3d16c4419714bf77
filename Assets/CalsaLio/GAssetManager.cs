/*
 * Downloads asset bundles through GDManager, caches them by URL and version, and loads assets from
 * them asynchronously. LoadAsset calls DownloadAssetbundle, whose callback receives either the
 * cached bundle or the newly downloaded one. The asset loads then run as coroutines on a hidden
 * GameObject that is created on first use and kept across scene loads. A failed download is cached
 * as null and passed on as an empty array or null, and Unload or UnloadAssets drop cache entries
 * and unload their bundles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace CalsaLio
{
    public class GAssetManager : MonoBehaviour
    {
        private static IDictionary<string,AssetBundle> _assetBundles = new Dictionary<string, AssetBundle>();
        private static GAssetManager _instance=null;
        /// <summary>
        /// Creates the host GameObject on first access; Unity's implicit bool test also treats a
        /// destroyed instance as missing, so a new one is made.
        /// </summary>
        private static GAssetManager Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance= new GameObject("__GAssetManager").AddComponent<GAssetManager>();
                    DontDestroyOnLoad(_instance);
                }
                return _instance;
                 
            }

            
        }

        private void OnApplicationQuit()
        {
            _instance = null;
        }

        public static void DownloadAssetbundle(string url, int version, Action<AssetBundle> callback)
        {
            // The key joins the URL and the version text, so url "bundles/ui" with version 3 gives
            // "bundles/ui3", and a changed version downloads again.
            string key = url + version;
            AssetBundle assetBundle;
            // A cached entry, even a null one left by a failed download, is returned at once
            // without downloading again until Unload removes it.
            if (!_assetBundles.TryGetValue(key, out assetBundle))
            {
                
                GDHandler downAsset = GDManager.CreateDownload(url, true,version);
                downAsset.Handler.jobComplete += (isKill) =>
                {
                    // A non-empty error stores null, and the callback then receives null. Requests
                    // made before the download ends share its handler, so each one sets the entry.
                    if (!string.IsNullOrEmpty(downAsset.W3.error))
                    {
                        _assetBundles[key] = null;
                    }
                    else
                    {
                        _assetBundles[key] = downAsset.W3.assetBundle;
                    }
                    callback(_assetBundles[key]);
                };
                GDManager.StartDownload();
            }
            else
            {
                callback(assetBundle);
            }
        }

        public static void Unload(string url,int version)
        {
            string key = url + version;
            if (_assetBundles.ContainsKey(key))
            {
                // Unload(true) also destroys objects already loaded from the bundle; null entries
                // are only removed from the cache.
                if (_assetBundles[key])
                {
                    _assetBundles[key].Unload(true);
                }
                _assetBundles.Remove(key);
            }
        }
        public static void UnloadAssets()
        {
            // The dictionary is cleared only after the loop, since removing entries while
            // enumerating it would throw.
            foreach (KeyValuePair<string, AssetBundle> pair in _assetBundles)
            {
                if (pair.Value)
                {
                    pair.Value.Unload(true);
                }
            }
            _assetBundles.Clear();
        }
        public static void LoadAsset<T>(string url, int version, Action<T[]> callback) where T:UnityEngine.Object
        {
            DownloadAssetbundle(url, version, (AssetBundle asset) =>
            {
                // Unity's bool test on the bundle is false for null, so a failed download yields
                // an empty array instead of a load.
                if (asset)
                {
                    Instance.StartCoroutine(Load(asset, callback));
                }
                else
                {
                    callback(new T[] { });
                }
            });
        }
        public static void LoadAsset<T>(string name, string url, int version, Action<T> callback) where T : UnityEngine.Object
        {
            DownloadAssetbundle(url, version, (AssetBundle asset) =>
            {
                if (asset)
                {
                    Instance.StartCoroutine(Load(name,asset, callback));
                }
                else
                {
                    callback(null);
                }
            });
        }


        private static IEnumerator Load<T>(AssetBundle asset, Action<T[]> callback) where T:UnityEngine.Object
        {
            // Waits for Unity's cache system to be ready before starting the load, checking once
            // per frame.
            while (!Caching.ready)
                yield return null;
            AssetBundleRequest request = asset.LoadAllAssetsAsync<T>();
            request.allowSceneActivation = false;
            while (!request.isDone)
            {
                yield return null;
            }
            // Loaded entries that are not of type T become null through the as cast.
            callback(Array.ConvertAll(request.allAssets, a => a as T));
        }
        private static IEnumerator Load<T>(string name,AssetBundle asset, Action<T> callback) where T:UnityEngine.Object
        {
            while (!Caching.ready)
                yield return null;
            AssetBundleRequest request = asset.LoadAssetAsync<T>(name);
            request.allowSceneActivation = false;
            while (!request.isDone)
            {
                yield return null;
            }
            callback(request.asset as T);
        }

    }
}
