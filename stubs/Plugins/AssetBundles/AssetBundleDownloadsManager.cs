// Stand-in for the AssetBundles library: the download manager that fetches named bundles from the content server, keeps them and loads them in RAM.
using System;
using System.Collections.Generic;
using System.Text;
using AssetBundles;
using UnityEngine;

/// <summary>
/// Handles the bundles ("packages") of one manifest (GetManifestName). A requested package is downloaded when it is
/// downloadable, one at a time in request order, unless the kept copy is the one the manifest lists; then it is loaded in
/// RAM when asked (FinalizeLoading sees its assets). A failed download is tried again until its error points reach the
/// package's maximum (an answer of the server counts big, no answer small); then the listeners hear of the error.
/// A package that ships with the app (AssetBundleManager.IsBuiltIn) counts as downloaded.
/// </summary>
public abstract class AssetBundleDownloadsManager : MonoBehaviour
{
    public interface IListener
    {
        int GetPriority();
        void OnRequestReceived();
        void OnPackageDownloadStarted(string packageName);
        void OnPackageDownloadEnded(string packageName, string error);
        void OnPackageLoadFromCacheStarted(string packageName);
        void OnPackageLoadFromCacheEnded(string packageName);
        void OnPackageLoadInRAMStarted(string packageName);
        void OnPackageLoadInRAMEnded(string packageName);
        void OnCurrentRequestsCompleted(bool newContentDownloaded);
        void OnUpdateContentAllowed();
    }

    public class AssetBundlePackState
    {
        public LoadedAssetBundle loadingOp;

        internal readonly string name;
        internal bool download;
        internal bool loadInRam;
        internal bool downloaded;
        internal bool loaded;
        internal float progress;
        internal string error;
        internal BundleRequest request;
        internal float retryAt;
        private int errorPoints;
        private int maxConsecutiveErrorsPoints = 4;
        private int smallErrorPoints = 1;
        private int bigErrorPoints = 2;

        internal AssetBundlePackState(string name)
        {
            this.name = name;
        }

        public void SetCustomErrorPointsCriteria(int maxConsecutiveErrorsPoints, int smallErrorPoints, int bigErrorPoints)
        {
            this.maxConsecutiveErrorsPoints = maxConsecutiveErrorsPoints;
            this.smallErrorPoints = smallErrorPoints;
            this.bigErrorPoints = bigErrorPoints;
        }

        internal bool Failed
        {
            get { return errorPoints >= maxConsecutiveErrorsPoints; }
        }

        // To be downloaded, not there yet and not given up on
        internal bool ToDownload
        {
            get { return download && !downloaded && !Failed; }
        }

        internal bool Pending
        {
            get { return request != null || ToDownload || (loadInRam && downloaded && !loaded); }
        }

        internal void AddError(bool serverAnswered, string error)
        {
            errorPoints += serverAnswered ? bigErrorPoints : smallErrorPoints;
            this.error = error;
        }

        internal void ClearErrors()
        {
            errorPoints = 0;
            error = null;
        }
    }

    private const float RetryDelay = 1f;

    protected string _kManifestName;
    protected bool defaultLoadPackageInRam = true;
    protected bool defaultDownloadPackage = true;

    private readonly Dictionary<string, AssetBundlePackState> packs = new Dictionary<string, AssetBundlePackState>();
    private readonly List<AssetBundlePackState> queue = new List<AssetBundlePackState>();
    private readonly List<IListener> listeners = new List<IListener>();
    private Dictionary<string, string> manifest;
    private BundleRequest manifestRequest;
    private float manifestRetryAt;
    private bool requestsCompleted = true;
    private bool newContentDownloaded;

    protected void Awake()
    {
        GetManifestName();
    }

    protected abstract string GetManifestName();

    /// <summary>A package was requested for the first time.</summary>
    protected virtual void NewAssetBundlePackStateCreated(AssetBundlePackState packState)
    {
    }

    /// <summary>A package was loaded in RAM: children read its assets (packState.loadingOp.allAssets), then call this.</summary>
    protected virtual void FinalizeLoading(AssetBundlePackState packState)
    {
        Notify(l => l.OnPackageLoadInRAMEnded(packState.name));
    }

    public void Subscribe(IListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void Unsubscribe(IListener listener)
    {
        listeners.Remove(listener);
    }

    public bool IsSubscribed(IListener listener)
    {
        return listeners.Contains(listener);
    }

    public void LoadRequest(List<string> packageNames)
    {
        bool received = false;
        foreach (string packageName in packageNames)
        {
            if (packs.ContainsKey(packageName))
            {
                continue;
            }
            AssetBundlePackState packState = new AssetBundlePackState(packageName);
            packState.download = defaultDownloadPackage;
            packState.loadInRam = defaultLoadPackageInRam;
            // one that ships with the app is there already
            packState.downloaded = AssetBundleManager.IsBuiltIn(_kManifestName, packageName);
            packState.progress = packState.downloaded ? 1f : 0f;
            if (packState.downloaded)
            {
                Debug.Log("AssetBundles: built in " + _kManifestName + "/" + packageName);
            }
            packs.Add(packageName, packState);
            queue.Add(packState);
            NewAssetBundlePackStateCreated(packState);
            received = true;
        }
        if (received)
        {
            requestsCompleted = false;
            Notify(l => l.OnRequestReceived());
        }
    }

    /// <summary>No more requests are coming: the listeners hear that the current ones are done once they are.</summary>
    public void SetNoNewRequests()
    {
        requestsCompleted = false;
    }

    public void SetRequestsAsDownloadable(List<string> packageNames, bool downloadable)
    {
        foreach (string packageName in packageNames)
        {
            SetRequestAsDownloadable(packageName, downloadable);
        }
    }

    /// <summary>Whether a requested package is to be downloaded; asking again for a package that failed tries it afresh.</summary>
    public void SetRequestAsDownloadable(string packageName, bool downloadable)
    {
        AssetBundlePackState packState;
        if (!packs.TryGetValue(packageName, out packState))
        {
            return;
        }
        packState.download = downloadable;
        if (downloadable && !packState.downloaded)
        {
            if (packState.Failed)
            {
                packState.ClearErrors();
            }
            requestsCompleted = false;
        }
    }

    public void SetRequestsLoadInRam(List<string> packageNames, bool loadInRam, bool unloadAllLoadedObjects)
    {
        foreach (string packageName in packageNames)
        {
            SetRequestLoadInRam(packageName, loadInRam, unloadAllLoadedObjects);
        }
    }

    /// <summary>Whether a downloaded package is to be loaded in RAM; when not, a loaded one is unloaded (its assets destroyed with unloadAllLoadedObjects).</summary>
    public void SetRequestLoadInRam(string packageName, bool loadInRam, bool unloadAllLoadedObjects)
    {
        AssetBundlePackState packState;
        if (!packs.TryGetValue(packageName, out packState))
        {
            return;
        }
        packState.loadInRam = loadInRam;
        if (loadInRam)
        {
            requestsCompleted = false;
        }
        else if (packState.loaded)
        {
            AssetBundleManager.Unload(_kManifestName, packageName, unloadAllLoadedObjects);
            packState.loadingOp = null;
            packState.loaded = false;
        }
    }

    /// <summary>Puts the high priority packages first in the download order (as listed) and the low priority ones last; with stopOthers, only the high priority ones stay downloadable.</summary>
    public void SetRequestsPriority(List<string> lowPriorityPackageNames, List<string> highPriorityPackageNames, bool stopOthers)
    {
        if (lowPriorityPackageNames != null)
        {
            foreach (string packageName in lowPriorityPackageNames)
            {
                AssetBundlePackState packState;
                if (packs.TryGetValue(packageName, out packState))
                {
                    queue.Remove(packState);
                    queue.Add(packState);
                }
            }
        }
        if (highPriorityPackageNames != null)
        {
            for (int i = highPriorityPackageNames.Count - 1; i >= 0; i--)
            {
                AssetBundlePackState packState;
                if (packs.TryGetValue(highPriorityPackageNames[i], out packState))
                {
                    queue.Remove(packState);
                    queue.Insert(0, packState);
                }
            }
            if (stopOthers)
            {
                foreach (AssetBundlePackState packState in queue)
                {
                    if (!highPriorityPackageNames.Contains(packState.name))
                    {
                        packState.download = false;
                    }
                }
            }
        }
    }

    /// <summary>The manifest is read again before the next download: the kept packages are checked against it afresh.</summary>
    public void InvalidateManifest()
    {
        manifest = null;
        foreach (AssetBundlePackState packState in queue)
        {
            if (packState.request == null && packState.downloaded && !AssetBundleManager.IsBuiltIn(_kManifestName, packState.name))
            {
                packState.downloaded = false;
                packState.progress = 0f;
            }
        }
        requestsCompleted = false;
    }

    public bool GetIsPackDownLoaded(string packageName)
    {
        AssetBundlePackState packState;
        return packs.TryGetValue(packageName, out packState) ? packState.downloaded : AssetBundleManager.IsBuiltIn(_kManifestName, packageName);
    }

    /// <summary>Whether the package is downloading or waiting to; with includeLoadInRam, also while it waits to be loaded in RAM.</summary>
    public bool GetIsPackOnDownloading(string packageName, bool includeLoadInRam)
    {
        AssetBundlePackState packState;
        if (!packs.TryGetValue(packageName, out packState))
        {
            return false;
        }
        return includeLoadInRam ? packState.Pending : packState.request != null || packState.ToDownload;
    }

    public float GetPackageDownloadProgress(string packageName)
    {
        AssetBundlePackState packState;
        if (!packs.TryGetValue(packageName, out packState))
        {
            return AssetBundleManager.IsBuiltIn(_kManifestName, packageName) ? 1f : 0f;
        }
        return packState.downloaded ? 1f : packState.progress;
    }

    public bool GetArePacksLoaded(List<string> packageNames)
    {
        foreach (string packageName in packageNames)
        {
            AssetBundlePackState packState;
            if (!packs.TryGetValue(packageName, out packState) || !packState.loaded)
            {
                return false;
            }
        }
        return true;
    }

    private void Update()
    {
        foreach (AssetBundlePackState packState in queue.ToArray())
        {
            if (packState.request != null && packState.request.IsDone)
            {
                EndDownload(packState);
            }
        }

        if (queue.Exists(p => p.request == null && p.ToDownload) && ReadManifest())
        {
            StartNextDownload();
        }

        foreach (AssetBundlePackState packState in queue.ToArray())
        {
            if (packState.loadInRam && packState.downloaded && !packState.loaded)
            {
                LoadInRam(packState);
            }
        }

        if (!requestsCompleted && !queue.Exists(p => p.Pending))
        {
            requestsCompleted = true;
            bool newContent = newContentDownloaded;
            newContentDownloaded = false;
            Notify(l => l.OnCurrentRequestsCompleted(newContent));
            if (newContent)
            {
                Notify(l => l.OnUpdateContentAllowed());
            }
        }
    }

    // The manifest lists each bundle with its hash, one "name hash" a line; answers whether it is there.
    private bool ReadManifest()
    {
        if (manifest != null)
        {
            return true;
        }
        if (manifestRequest == null)
        {
            if (Time.time >= manifestRetryAt)
            {
                manifestRequest = new BundleRequest(AssetBundleManager.GetBundleUrl(_kManifestName, _kManifestName));
            }
            return false;
        }
        if (!manifestRequest.IsDone)
        {
            return false;
        }

        BundleRequest request = manifestRequest;
        manifestRequest = null;
        if (request.Error != null)
        {
            Debug.LogWarning("AssetBundles: manifest " + _kManifestName + " could not be read: " + request.Error);
            manifestRetryAt = Time.time + RetryDelay;
            foreach (AssetBundlePackState packState in queue.ToArray())
            {
                if (packState.request == null && packState.ToDownload)
                {
                    Fail(packState, request);
                }
            }
            return false;
        }

        manifest = new Dictionary<string, string>();
        foreach (string line in Encoding.UTF8.GetString(request.Bytes).Split('\n'))
        {
            string[] parts = line.Trim().Split(' ');
            if (parts.Length == 2)
            {
                manifest[parts[0]] = parts[1];
            }
        }
        return true;
    }

    private void StartNextDownload()
    {
        if (queue.Exists(p => p.request != null))
        {
            return;
        }
        AssetBundlePackState next = queue.Find(p => p.ToDownload && Time.time >= p.retryAt);
        if (next == null)
        {
            return;
        }

        string hash;
        manifest.TryGetValue(next.name, out hash);
        if (AssetBundleManager.IsKept(_kManifestName, next.name, hash))
        {
            Debug.Log("AssetBundles: kept " + _kManifestName + "/" + next.name);
            Notify(l => l.OnPackageLoadFromCacheStarted(next.name));
            next.downloaded = true;
            next.progress = 1f;
            Notify(l => l.OnPackageLoadFromCacheEnded(next.name));
            return;
        }

        next.request = new BundleRequest(AssetBundleManager.GetBundleUrl(_kManifestName, next.name));
        Notify(l => l.OnPackageDownloadStarted(next.name));
    }

    private void EndDownload(AssetBundlePackState packState)
    {
        BundleRequest request = packState.request;
        packState.request = null;
        if (request.Error != null)
        {
            Fail(packState, request);
            return;
        }

        string hash = null;
        if (manifest != null)
        {
            manifest.TryGetValue(packState.name, out hash);
        }
        AssetBundleManager.Keep(_kManifestName, packState.name, request.Bytes, hash);
        packState.ClearErrors();
        packState.downloaded = true;
        packState.progress = 1f;
        newContentDownloaded = true;
        Debug.Log("AssetBundles: downloaded " + _kManifestName + "/" + packState.name);
        Notify(l => l.OnPackageDownloadEnded(packState.name, null));
    }

    private void Fail(AssetBundlePackState packState, BundleRequest request)
    {
        packState.progress = 0f;
        packState.AddError(request.Status != 0, request.Error);
        if (!packState.Failed)
        {
            packState.retryAt = Time.time + RetryDelay;
            return;
        }
        Debug.LogWarning("AssetBundles: download of " + _kManifestName + "/" + packState.name + " failed: " + request.Error);
        Notify(l => l.OnPackageDownloadEnded(packState.name, request.Error));
    }

    private void LoadInRam(AssetBundlePackState packState)
    {
        Notify(l => l.OnPackageLoadInRAMStarted(packState.name));
        packState.loadingOp = AssetBundleManager.Load(_kManifestName, packState.name);
        packState.loaded = true;
        FinalizeLoading(packState);
    }

    // The listeners hear in the order of their priority, highest first.
    private void Notify(Action<IListener> call)
    {
        List<IListener> ordered = new List<IListener>(listeners);
        ordered.Sort((a, b) => b.GetPriority().CompareTo(a.GetPriority()));
        foreach (IListener listener in ordered)
        {
            call(listener);
        }
    }
}
