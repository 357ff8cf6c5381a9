// Stand-in for the AssetBundles library: where bundles come from (the content server), where they are kept (persistentDataPath) and which are loaded in RAM.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>
    /// A bundle is fetched from &lt;content server&gt;/&lt;manifest&gt;/&lt;bundle&gt; and kept in
    /// &lt;persistentDataPath&gt;/AssetBundles/&lt;manifest&gt;/&lt;bundle&gt; (with the manifest's hash of it beside, in "&lt;bundle&gt;.hash").
    /// The loaded bundles are kept by manifest and name.
    /// </summary>
    public static class AssetBundleManager
    {
        const string DefaultContentUrl = "http://localhost:7780";

        static readonly Dictionary<string, LoadedAssetBundle> loaded = new Dictionary<string, LoadedAssetBundle>();
        static readonly Dictionary<string, BundleRequest> fetching = new Dictionary<string, BundleRequest>();

        /// <summary>The content server: the run's GOLF_CONTENT_URL, by default this machine.</summary>
        internal static string BaseDownloadingURL
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("GOLF_CONTENT_URL");
                return (string.IsNullOrEmpty(url) ? DefaultContentUrl : url).TrimEnd('/');
            }
        }

        internal static string GetBundleUrl(string manifestName, string bundleName)
        {
            return BaseDownloadingURL + "/" + manifestName + "/" + bundleName;
        }

        internal static string GetCachePath(string manifestName, string bundleName)
        {
            return Path.Combine(Application.persistentDataPath, "AssetBundles", manifestName, bundleName);
        }

        /// <summary>A bundle that ships with the app (the environments of rule Local): StreamingAssets/AssetBundles/&lt;set&gt;/&lt;bundle&gt; beside the game, the same for every platform.</summary>
        internal static string GetBuiltInPath(string manifestName, string bundleName)
        {
            return Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "AssetBundles", manifestName.Substring(manifestName.IndexOf('_') + 1), bundleName);
        }

        internal static bool IsBuiltIn(string manifestName, string bundleName)
        {
            return File.Exists(GetBuiltInPath(manifestName, bundleName));
        }

        /// <summary>Starts loading a bundle in RAM: at once when it is kept, otherwise once the content server has sent it.</summary>
        public static void PreLoadAssetBundle(string manifestName, string bundleName)
        {
            string key = Key(manifestName, bundleName);
            if (loaded.ContainsKey(key) || fetching.ContainsKey(key))
            {
                return;
            }
            if (File.Exists(GetCachePath(manifestName, bundleName)) || IsBuiltIn(manifestName, bundleName))
            {
                Load(manifestName, bundleName);
                return;
            }
            fetching[key] = new BundleRequest(GetBundleUrl(manifestName, bundleName));
        }

        public static bool IsAssetBundleLoaded(string manifestName, string bundleName)
        {
            string key = Key(manifestName, bundleName);
            BundleRequest request;
            if (fetching.TryGetValue(key, out request) && request.IsDone)
            {
                fetching.Remove(key);
                if (request.Error == null)
                {
                    Keep(manifestName, bundleName, request.Bytes, string.Empty);
                    Load(manifestName, bundleName);
                }
                else
                {
                    Debug.LogWarning("AssetBundles: " + bundleName + " could not be loaded: " + request.Error);
                }
            }
            return loaded.ContainsKey(key);
        }

        public static void UnloadAssetBundle(string manifestName, string bundleName)
        {
            Unload(manifestName, bundleName, false);
        }

        /// <summary>Keeps a fetched bundle; a copy of it loaded before is forgotten (its assets stay).</summary>
        internal static void Keep(string manifestName, string bundleName, byte[] bytes, string hash)
        {
            loaded.Remove(Key(manifestName, bundleName));
            string path = GetCachePath(manifestName, bundleName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            File.WriteAllText(path + ".hash", hash ?? string.Empty);
        }

        /// <summary>Whether the kept copy of a bundle is the one the manifest lists.</summary>
        internal static bool IsKept(string manifestName, string bundleName, string hash)
        {
            string path = GetCachePath(manifestName, bundleName);
            return hash != null && File.Exists(path) && File.Exists(path + ".hash") && File.ReadAllText(path + ".hash") == hash;
        }

        internal static LoadedAssetBundle Load(string manifestName, string bundleName)
        {
            string key = Key(manifestName, bundleName);
            LoadedAssetBundle bundle;
            if (!loaded.TryGetValue(key, out bundle))
            {
                string path = GetCachePath(manifestName, bundleName);
                bundle = new LoadedAssetBundle(bundleName, File.ReadAllBytes(File.Exists(path) ? path : GetBuiltInPath(manifestName, bundleName)));
                loaded[key] = bundle;
            }
            return bundle;
        }

        internal static void Unload(string manifestName, string bundleName, bool unloadAllLoadedObjects)
        {
            string key = Key(manifestName, bundleName);
            LoadedAssetBundle bundle;
            if (loaded.TryGetValue(key, out bundle))
            {
                bundle.Unload(unloadAllLoadedObjects);
                loaded.Remove(key);
            }
        }

        static string Key(string manifestName, string bundleName)
        {
            return manifestName + "/" + bundleName;
        }
    }
}
