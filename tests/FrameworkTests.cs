/*
 * Checks the framework's service registry, events, logging, ads manager, saved states and scenes,
 * coroutine jobs, object pool and utilities. The small classes at the top give the facts something
 * to register or count: TestAds counts activations, deactivations and interstitials, and Pooled
 * counts the instances made and its spawn hooks. Most facts begin with Host.Reset, and service
 * facts also call GCManager.ClearUp, so earlier registrations and logs do not leak in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CalsaLio;
using UnityEngine;
using Xunit;
using E = CalsaLio.GEManager<string, int>;

/// <summary>
/// This empty component only hosts coroutines for JobCoroutine.Init.
/// </summary>
public class Runner : MonoBehaviour { }
public class TestService : GCService { }
public class SubService : TestService { }
public class TestAds : GCAds
{
    public int on, off, inters;
    protected override void OnInit() { }
    public override bool IsAvaiable { get { return true; } }
    public override bool IsBannerLoaded { get { return false; } }
    public override bool IsInsLoaded { get { return false; } }
    public override void OnServiceActived() { on++; }
    public override void OnServiceDeactived() { off++; }
    public override void ShowInters() { inters++; }
}
public class SubAds : TestAds { }
/// <summary>
/// made is static and rises in Awake, so it counts every instance the pool really creates.
/// </summary>
public class Pooled : MonoBehaviour, IGPoolSpawn
{
    public static int made;
    public int spawns, despawns;
    void Awake() { made++; }
    public void OnSpawn() { spawns++; }
    public void OnDespawn() { despawns++; }
}

public class FrameworkTests
{
    [Fact]
    public void RegistryFindsExactTypeAndDestroysSecondInstance()
    {
        Host.Reset(); GCManager.ClearUp();
        var sub = new GameObject("S").AddComponent<SubService>();
        var first = new GameObject("A").AddComponent<TestService>();
        // After one step, the duplicate TestService is destroyed while SubService stays because it
        // is another type. Once the kept instance is destroyed, Get returns null rather than the
        // subclass.
        var second = new GameObject("B").AddComponent<TestService>();
        Host.Step();
        Assert.True(second == null);
        Assert.Equal(new GCBase[] { sub, first }, GCManager.ServiceComponents);
        Assert.Same(first, GCManager.Get<TestService>());
        GameObject.Destroy(first);
        Host.Step();
        Assert.Null(GCManager.Get<TestService>());
    }

    [Fact]
    public void EventsRegisterRaiseRemoveAndNullClears()
    {
        Host.Reset();
        var got = new List<string>();
        Action<int> a = i => got.Add("a" + i), b = i => got.Add("b" + i);
        // Registering a twice warns once and keeps one copy, so raising 1 gives a1 and b1.
        // Removing the last handler drops the key, and removing null clears all handlers, so
        // raising 3 adds nothing.
        E.RegisterEvent("e", a);
        E.RegisterEvent("e", a);
        E.RegisterEvent("e", b);
        E.RaiseEvent("e", 1);
        E.RemoveEvent("e", a);
        E.RaiseEvent("e", 2);
        E.RemoveEvent("e", b);
        Assert.False(E.Events.ContainsKey("e"));
        E.RegisterEvent("e", a, b);
        E.RemoveEvent("e", (Action<int>)null);
        E.RaiseEvent("e", 3);
        Assert.Equal(new[] { "a1", "b1", "b2" }, got);
        Assert.Equal(1, Game.Count("Warning: Event: System.String aldready have same handler"));

        var sent = new List<object>();
        GameEventHandler h = sent.Add;
        GESystem.RegisterEvent(GDEvent.OnAppPaused, h, h);
        GESystem.RaiseEvent(GDEvent.OnAppPaused, "x");
        GESystem.RemoveEvent(GDEvent.OnAppPaused, (GameEventHandler)null);
        GESystem.RaiseEvent(GDEvent.OnAppPaused, "z");
        Assert.Equal(new object[] { "x" }, sent);
        Assert.Equal(1, Game.Count("Event: OnAppPaused aldready have same handler"));
    }

    [Fact]
    public void LogsRoutedByLevelAndFilteredByPlayLevel()
    {
        Host.Reset(); GCManager.ClearUp();
        // This line is logged before any GCLogger exists, so it never reaches the host.
        GLogs.Log(GLogLevel.Info, "lost");
        new GameObject("L").AddComponent<GCLogger>();
        GLogs.Log(GLogLevel.Info, "i{0}", 1);
        GLogs.Log(GLogLevel.Warning, "w");
        GLogs.Log(GLogLevel.Error, "e");
        GLogs.Log(GLogLevel.Warning | GLogLevel.Error, "we");
        // Once GCPlay sets the level to Error, Info and Warning lines are dropped. The combined
        // level above went out as a warning only.
        new GameObject("P").AddComponent<GCPlay>().logLevel = GLogLevel.Error;
        GLogs.Log(GLogLevel.Info, "i2");
        GLogs.Log(GLogLevel.Warning, "w2");
        GLogs.Log(GLogLevel.Error, "e2");
        Assert.Equal(new[] { "Log: i1", "Warning: w", "Error: e", "Warning: we", "Error: e2" }, Host.Logs);
    }

    [Fact]
    public void AdsRegistryActivationAndShowerCountdown()
    {
        // Clears the static type list and sets the private index back to -1 by reflection, so no
        // service is active. It runs again at the end to leave no state behind.
        Action fresh = () =>
        {
            GAdsManager.ListServiceTypes.Clear();
            typeof(GAdsManager).GetField("_currentAdsIndex", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
        };
        Host.Reset(); fresh();
        Assert.Null(GAdsManager.Ads);
        var sub = new GameObject("S").AddComponent<SubAds>();
        var ads = new GameObject("A").AddComponent<TestAds>();
        GAdsManager.RegisterService(ads);
        Assert.Equal(2, GAdsManager.ListServiceTypes.Count);
        Assert.Same(ads, GAdsManager.GetAds<TestAds>());
        // The counts show one switch from ads to sub. One of the three calls logs that SubAds
        // cannot be activated.
        GAdsManager.Active(ads);
        GAdsManager.Active<SubAds>();
        GAdsManager.Active(sub);
        Assert.Equal((1, 1, 1, 0), (ads.on, ads.off, sub.on, sub.off));
        Assert.Same(sub, GAdsManager.Ads);
        Assert.Equal(1, Game.Count("No Ad Service Is Actived"));
        Assert.Equal(1, Game.Count("Can not active: SubAds"));
        // A shower of 3 shows on the third call and then every third call, so six calls give two.
        var shower = new AdShower(3);
        for (int i = 0; i < 6; i++)
        {
            shower.ShowInters();
            Assert.Equal(i < 2 ? 0 : i < 5 ? 1 : 2, sub.inters);
        }
        fresh();
    }

    [Fact]
    public void StatesKeptInPrefsAndScenesFollowLoadedLevel()
    {
        _ = Game.Folder;
        PlayerPrefs.DeleteAll();
        // Values persist under their keys: creating "t.f" again with another default reads back
        // 0.2. A double state throws NotSupportedException.
        var f = GDState<float>.Create("t.f", 0.5f);
        var b = GDState<bool>.Create("t.b", true);
        var n = GDState<int>.Create("t.i", 3);
        var s = GDState<string>.Create("t.s", "d");
        Assert.Equal((0.5f, true, 3, "d"), (f.Value, b.Value, n.Value, s.Value));
        f.Value = 0.2f; b.Value = false; n.Value = 7; s.Value = "x";
        Assert.Equal((0.2f, false, 7, "x"), (GDState<float>.Create("t.f", 1f).Value, b.Value, n.Value, s.Value));
        Assert.Throws<NotSupportedException>(() => GDState<double>.Create("t.d", 1).Value = 2);

        // Scenes are created before Host.Reset and are still found after it. Loading a level named
        // like one makes it current along with its back scene, and a level with no scene gives
        // null.
        var back = GDScene.Create("TA");
        var scene = GDScene.Create("TB", back);
        Host.Reset();
        Host.RegisterScene("TB", () => { });
        Host.RegisterScene("TC", () => { });
        Host.Load("TB");
        Assert.Same(scene, GDScene.CurrentScence);
        Assert.Same(back, GDScene.CurrentScence.BackScene);
        Host.Load("TC");
        Assert.Null(GDScene.CurrentScence);
    }

    [Fact]
    public void JobPausesResumesAndCompletesOnce()
    {
        Host.Reset();
        JobCoroutine.Init(new GameObject("R").AddComponent<Runner>());
        int steps = 0;
        var ends = new List<bool>();
        IEnumerator Four() { while (steps < 4) { steps++; yield return null; } }
        IEnumerator Forever() { while (true) { steps++; yield return null; } }
        // A job made with false waits for start. Pausing right after start still lets one step
        // run, so steps is 1.
        var job = JobCoroutine.make(Four(), false);
        job.jobComplete += ends.Add;
        Assert.Equal(0, steps);
        job.start();
        job.pause();
        Host.Step(5);
        Assert.Equal(1, steps);
        job.unpause();
        Host.Step(10);
        // jobComplete fires once per job, even when kill is called twice. It passes false for the
        // job that ended itself and true for the one that was killed.
        job.kill();
        Assert.Equal((4, false), (steps, job.running));
        var endless = JobCoroutine.make(Forever());
        endless.jobComplete += ends.Add;
        Host.Step(2);
        endless.kill();
        endless.kill();
        Host.Step(5);
        Assert.Equal((7, false), (steps, endless.running));
        Assert.Equal(new[] { false, true }, ends);
    }

    [Fact]
    public void PoolReusesCallsSpawnHooksAndDestroysAll()
    {
        Host.Reset();
        var go = new GameObject("P");
        var prefab = go.AddComponent<Pooled>();
        Host.Prefab(go);
        // Reset after Host.Prefab because the prefab's own Awake already counted.
        Pooled.made = 0;
        // The pool makes two up front, so the first spawn adds none. Spawning sets parent,
        // position and active state, then calls OnSpawn.
        ObjectPoolExt.CreatePool(prefab, 2);
        var parent = new GameObject("Parent").transform;
        Func<Pooled> spawn = () => ObjectPoolExt.Spawn(prefab, null, Vector3.zero, Quaternion.identity);
        var a = ObjectPoolExt.Spawn(prefab, parent, Vector3.one, Quaternion.identity);
        Assert.Equal((2, true, 1, parent, Vector3.one), (Pooled.made, a.gameObject.activeSelf, a.spawns, a.transform.parent, a.transform.position));
        a.Recycle();
        a.Recycle();
        Assert.Equal((false, 1), (a.gameObject.activeSelf, a.despawns));
        // A repeated Recycle is ignored, so despawns stays 1. Spawning then reuses the recycled
        // object, then the second pooled one, and only the third spawn makes a new instance.
        Assert.Same(a, spawn());
        var b = spawn();
        var c = spawn();
        Assert.Equal(3, Pooled.made);
        var stray = new GameObject("stray");
        stray.Recycle();
        // By the next step, DestroyAll has destroyed the stray and every spawned object. A later
        // spawn makes a fresh instance.
        ObjectPoolExt.DestroyAll(go);
        Host.Step();
        Assert.True(stray == null && a == null && b == null && c == null);
        spawn();
        Assert.Equal(4, Pooled.made);
    }

    [Fact]
    public void UtilitiesReorderNameListConvertAndMagnitude()
    {
        var list = new List<string> { "a", "b", "c" };
        // Moves the element at index 2 up one place, while index 0 returns the same list.
        Assert.Equal(new[] { "a", "c", "b" }, HFrameUtil.PutUpList(list, 2));
        Assert.Same(list, HFrameUtil.PutUpList(list, 0));
        // The name drops the folder, with either slash, and only the last extension.
        Assert.Equal(("b.c", "song"), (HFrameUtil.GetNameFromPath("x\\a/b.c.png"), HFrameUtil.GetNameFromPath("song")));
        // Element i goes to [i % 2, i / 2], so five values fill two rows of three and the last
        // cell is 0.
        var two = HFrameUtil.ConvertToTwoDimension(new[] { 1, 2, 3, 4, 5 }, 2);
        Assert.Equal((2, 3, 2, 5, 0), (two.GetLength(0), two.GetLength(1), two[1, 0], two[0, 2], two[1, 2]));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 0 }, HFrameUtil.ConvertToOneDimension(two));
        // Extending keeps the overlapping cells and pads with 0, while the one-dimensional form
        // cuts to the new length.
        var wide = HFrameUtil.ExtendTwoDimension(two, 3, 1);
        Assert.Equal((1, 2, 0, 1), (wide[0, 0], wide[1, 0], wide[2, 0], wide.GetLength(1)));
        Assert.Equal(new[] { 1, 2 }, HFrameUtil.ExtendTwoDimension(new[] { 1, 2, 3 }, 2));
        Assert.Same(typeof(GCManager).Assembly, HFrameUtil.CurrentProjectAssembly);
        // Skips the first pair and turns each later pair into its hypotenuse: (3,4) gives 5 and
        // (6,8) gives 10. An odd last value is dropped.
        Assert.Equal(new[] { 5f, 10f }, Util.SpectrumMagnitude(new[] { 9f, 9f, 3f, 4f, 6f, 8f, 1f }));
        Assert.Equal(new[] { 5f, 10f }, Util.SpectrumMagnitude(new[] { 9.0, 9, 3, 4, 6, 8 }));

        // The .wav and .mp3 files under DataPath, subfolders included, come back with an Assets/
        // prefix. The file with no extension is left out.
        string data = Path.Combine(Game.Folder, "data"), old = Host.DataPath;
        Directory.CreateDirectory(Path.Combine(data, "Songs"));
        foreach (var file in new[] { "Songs/a.wav", "b.mp3", "c" })
            File.WriteAllText(Path.Combine(data, file), "");
        Host.DataPath = data;
        var songs = HFrameUtil.GetAllSongAssets();
        Host.DataPath = old;
        Assert.Equal(new[] { "Assets/Songs/a.wav", "Assets/b.mp3" }, songs);
    }
}
