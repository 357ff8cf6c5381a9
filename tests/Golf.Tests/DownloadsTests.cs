using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Asset bundles from the content server (in-process, on a free port) into a fresh data folder; the sprite cache.
public class DownloadsTests : IDisposable
{
    readonly ContentServer.Server content = new ContentServer.Server(ContentServer.Server.DefaultRoot);
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "golf-downloads-" + Guid.NewGuid().ToString("N"));

    public DownloadsTests()
    {
        Environment.SetEnvironmentVariable("GOLF_CONTENT_URL", "http://localhost:" + content.Start(0));
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);
    }

    public void Dispose()
    {
        content.Stop();
        Environment.SetEnvironmentVariable("GOLF_CONTENT_URL", null);
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    // What a downloads manager tells its listeners
    class Listener : AssetBundleDownloadsManager.IListener
    {
        public readonly List<string> Downloads = new List<string>();
        public readonly List<string> FromCache = new List<string>();
        public readonly Dictionary<string, string> Ended = new Dictionary<string, string>();
        public bool Completed;

        public int GetPriority() { return 0; }
        public void OnRequestReceived() { Completed = false; }
        public void OnPackageDownloadStarted(string packageName) { Downloads.Add(packageName); }
        public void OnPackageDownloadEnded(string packageName, string error) { Ended[packageName] = error; }
        public void OnPackageLoadFromCacheStarted(string packageName) { FromCache.Add(packageName); }
        public void OnPackageLoadFromCacheEnded(string packageName) { }
        public void OnPackageLoadInRAMStarted(string packageName) { }
        public void OnPackageLoadInRAMEnded(string packageName) { }
        public void OnCurrentRequestsCompleted(bool newContentDownloaded) { Completed = true; }
        public void OnUpdateContentAllowed() { }
    }

    [Fact]
    public void BundlesAreFetchedByTheirEnvironmentsRuleAndKept()
    {
        using (GameRun run = new GameRun())
        {
            // Wi-Fi: Desert (always) and Iceland (on Wi-Fi) are fetched once the configuration is read; Windmill ships with the game
            Assert.True(run.Until(() => EnvAndHolesDownloadsManager.Get().IsDownloaded("desert/hole_desert_06") && EnvAndHolesDownloadsManager.Get().IsDownloaded("iceland/hole_iceland_06")));
            Assert.True(File.Exists(Path.Combine(dataPath, "AssetBundles", "Android_tiers", "desert", "hole_desert_01")));
            Assert.True(EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(0));
            // the tutorial's first holes: their bots' databases loaded
            Assert.NotNull(DatabaseHandler.GetDatabaseOfType<MonkeyDatabaseByHoleList>().Get<MonkeyDatabaseByHole>("MonkeyDatabaseByHole_Hole_Windmill_01"));

            // again on mobile data: Desert comes from the kept copy, Iceland waits for Wi-Fi
            string prefs = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
            run.StopGame();
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            using (GameRun again = new GameRun(run, prefs))
            {
                Listener listener = new Listener();
                EnvAndHolesDownloadsManager.Get().Subscribe(listener);
                Assert.True(again.Until(() => listener.Completed && EnvAndHolesDownloadsManager.Get().IsDownloaded("desert/hole_desert_06")));
                Assert.Contains("desert/hole_desert_01", listener.FromCache);
                Assert.Empty(listener.Downloads);
                Assert.False(EnvAndHolesDownloadsManager.Get().IsDownloaded("iceland/hole_iceland_01"));
            }
        }
    }

    [Fact]
    public void MissingTierImagesFailAndTheTierKeepsNoLogo()
    {
        using (GameRun run = new GameRun())
        {
            Listener listener = new Listener();
            TierImagesDownloadsManager.Get().Subscribe(listener);
            Assert.True(run.Until(() => listener.Ended.ContainsKey("tier_1002_img") && TierImagesDownloadsManager.Get().GetLogoSprite("tier_1001_img") != null));
            Assert.Contains("404", listener.Ended["tier_1002_img"]);
            Assert.Null(TierImagesDownloadsManager.Get().GetLogoSprite("tier_1002_img"));
        }
    }

    [Fact]
    public void SpriteCacheEvictsTheLeastRecentlyUsed()
    {
        using (GameRun run = new GameRun())
        {
            // the guest's avatar: the default image, fetched through the permanent cache
            Assert.True(run.Until(() => run.InMenu && PlayerData.Instance.AvatarSprite != null));
            SpriteCacheManager cache = SpriteCacheManager.Instance;
            Assert.True(cache.SpriteIsCached(UserAvatar.GetDefaultAvatarUrl(), SpriteCacheManager.PERMANENT_CATEGORY));

            string t = SpriteCacheManager.TEMPORARY_CATEGORY;
            string a = UserAvatar.GetDefaultAvatarUrl() + "?a", b = a + "b", c = a + "c";
            cache.SetCacheSize(t, 2);
            int received = 0;
            foreach (string url in new[] { a, b })
            {
                cache.GetSpriteFromCache(url, t, (sprite, id) => received++, id => { });
            }
            Assert.True(run.Until(() => received == 2));
            Assert.NotNull(cache.GetSpriteFromCache(a, t, (sprite, id) => { }, id => { }));
            cache.GetSpriteFromCache(c, t, (sprite, id) => received++, id => { });
            Assert.True(run.Until(() => received == 3));

            Assert.True(cache.SpriteIsCached(a, t));
            Assert.False(cache.SpriteIsCached(b, t));
            Assert.True(cache.SpriteIsCached(c, t));
        }
    }
}
