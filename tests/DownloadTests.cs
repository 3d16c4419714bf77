using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalsaLio;
using UnityEngine;
using Xunit;
using S = CalsaLio.GDHandler.States;

public class DownloadTests
{
    static string Url(string name, string text = "x")
    {
        string path = Path.Combine(Game.Folder, name);
        File.WriteAllText(path, text);
        return "file://" + path;
    }

    static void Fresh()
    {
        Host.Reset();
        GDManager.ClearQueue();
        JobCoroutine.Init(new GameObject("R").AddComponent<Runner>());
    }

    [Fact]
    public void QueueKeepsMaxDownloadsPausesResumesAndRunsLaterDownload()
    {
        Fresh();
        var urls = Enumerable.Range(0, 4).Select(i => Url("q" + i)).ToArray();
        var h = urls.Take(3).Select(u => GDManager.CreateDownload(u)).ToArray();
        // Asking again for a URL that is already queued returns the existing handler, whatever the
        // other arguments.
        Assert.Same(h[0], GDManager.CreateDownload(urls[0], true, 5));
        int completed = 0;
        GDManager.QueueCompletedHandler = () => completed++;
        GDManager.Setting.MaxDownload = 2;
        GDManager.StartDownload();
        // With MaxDownload at 2, one step leaves two downloads running and the third waiting.
        Host.Step();
        Assert.Equal(new[] { S.InProccessing, S.InProccessing, S.InQueue }, h.Select(x => x.State));
        // A paused queue lets running downloads finish but starts none, so the third stays queued.
        GDManager.PauseQueue();
        Host.Step(10);
        Assert.Equal(new[] { S.Completed, S.Completed, S.InQueue }, h.Select(x => x.State));
        GDManager.ResumeQueue();
        Host.Step(10);
        Assert.Equal((true, true, 1, 0), (GDManager.IsQueueCompleted, h[2].W3.isDone, completed, GDManager.ListDownload.Count));
        // A download added after the queue completed runs only after another StartDownload.
        var late = GDManager.CreateDownload(urls[3]);
        GDManager.StartDownload();
        Host.Step(10);
        Assert.True(late.W3 != null && late.W3.isDone);
        // Setting and the completion handler are static, so they are set back here.
        GDManager.Setting.MaxDownload = 1;
        GDManager.QueueCompletedHandler = null;
    }

    [Fact]
    public void HandlerPausesOnlyWhileRunningAndClearQueueStopsAll()
    {
        Fresh();
        var h = GDManager.CreateDownload(Url("h0"));
        GDHandler done = null;
        h.DownloadCompleted = x => done = x;
        // Pause before Download changes nothing. After Download, it holds the handler Paused with
        // no callback until Resume.
        h.Pause();
        Assert.Equal(S.InQueue, h.State);
        h.Download();
        h.Pause();
        Host.Step(5);
        Assert.Equal(S.Paused, h.State);
        Assert.Null(done);
        h.Resume();
        Host.Step(2);
        Assert.Equal((S.Completed, h), (h.State, done));

        GDManager.ClearQueue();
        var queued = new[] { GDManager.CreateDownload(Url("c0")), GDManager.CreateDownload(Url("c1")) };
        GDManager.StartDownload();
        Host.Step();
        // Clearing a running queue marks every handler Completed and empties the list. The second
        // download had not started, so it has no W3.
        GDManager.ClearQueue();
        Assert.Equal(new[] { S.Completed, S.Completed }, queued.Select(x => x.State));
        Assert.Empty(GDManager.ListDownload);
        Assert.Null(queued[1].W3);
        var next = GDManager.CreateDownload(Url("c2"));
        GDManager.StartDownload();
        Host.Step(10);
        Assert.True(next.W3 != null && next.W3.isDone);
    }

    [Fact]
    public void BundlesCachedByUrlAndVersionFailuresAsNullUntilUnloadedAndAllAssetsByType()
    {
        Fresh();
        // Clears bundles cached by other facts, so the first load here really downloads.
        GAssetManager.UnloadAssets();
        string url = Url("bundle.json", "{\"assets\":[]}"), missing = "file://" + Path.Combine(Game.Folder, "none.json");
        var got = new List<AssetBundle>();
        Action<string, int> load = (u, v) => GAssetManager.DownloadAssetbundle(u, v, got.Add);
        load(url, 1);
        Assert.Empty(got);
        Host.Step(10);
        var first = got.Single();
        Assert.NotNull(first);
        // A cached URL and version answers at once, while a new version downloads a second bundle.
        load(url, 1);
        Assert.Same(first, got[1]);
        load(url, 2);
        Host.Step(10);
        var second = got[2];
        Assert.True(second != null && second != first);
        // Failures are kept as null, so calls made during and after the failed load all get null.
        load(missing, 1);
        load(missing, 1);
        Host.Step(10);
        load(missing, 1);
        Assert.Equal(new AssetBundle[] { null, null, null }, got.Skip(3));
        // Unloading one URL and version destroys only that bundle, which then compares equal to
        // null through Unity's Object equality. The next load of it waits for a new download.
        GAssetManager.Unload(url, 1);
        Assert.True(first == null && second != null);
        load(url, 1);
        Assert.Equal(6, got.Count);
        Host.Step(10);
        GAssetManager.UnloadAssets();
        Assert.True(second == null && got[6] == null);
        load(url, 2);
        Assert.Equal(7, got.Count);
        GDManager.ClearQueue();
        GSetting[] settings = null;
        // The JSON lists one GSetting, so LoadAsset hands back an array of one.
        GAssetManager.LoadAsset<GSetting>(Url("all.json", "{\"assets\":[{\"type\":\"CalsaLio.GSetting\"}]}"), 1, s => settings = s);
        Host.Step(10);
        Assert.Single(settings);
        GAssetManager.UnloadAssets();
    }

    [Fact]
    public void StartTakesSettingsFromUpdateUrlOrFallsBackToLocal()
    {
        string data = Path.Combine(Game.Folder, "settings"), old = Host.DataPath;
        Directory.CreateDirectory(Path.Combine(data, "Resources"));
        // The remote bundle overrides the banner id with "remote", while an unreachable URL leaves
        // the local value.
        string bundle = Url("remote.json", "{\"assets\":[{\"name\":\"HFrameConfig\",\"type\":\"CalsaLio.GSetting\",\"fields\":{\"admobAdId\":{\"isEnabled\":true,\"androidBanner\":\"remote\"}}}]}");
        Host.DataPath = data;
        try
        {
            foreach (var (url, banner) in new[] { (bundle, "remote"), (bundle + ".missing", "local") })
            {
                File.WriteAllText(Path.Combine(data, "Resources", "HFrameConfig.json"),
                    "{\"UpdateConfigUrl\":\"" + url + "\",\"admobAdId\":{\"isEnabled\":true,\"androidBanner\":\"local\"}}");
                Game.Start();
                Host.Wait(1);
                Assert.Equal(banner, GCManager.Get<GCPlay>().Setting.admobAdId.androidBanner);
            }
        }
        finally
        {
            Host.DataPath = old;
        }
    }
}
