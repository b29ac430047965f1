// The setup the tests that drive the host's scenes share: a fresh engine and data folder, the output kept, a server stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests that drive it must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class HostTest : IDisposable
{
    protected readonly List<string> output = new List<string>();
    protected ApiServer server;

    // A fresh engine and data folder (or `data`, an existing one with its prefs), the output kept, the host's scenes.
    protected void Reset(string data = null)
    {
        Engine.Reset();
        Application.persistentDataPath = data ?? Directory.CreateTempSubdirectory("host-test").FullName;
        // Collected so Upload can fail on any "exception" line.
        Engine.Output = output.Add;
        Scenes.Register();
    }

    // Reset, then scene `name` built (no frame run yet).
    protected void Load(string name, string data = null)
    {
        Reset(data);
        Engine.LoadSceneNow(name);
    }

    // Load, then a few frames run.
    protected void Start(string name, string data = null)
    {
        Load(name, data);
        Engine.Run(0.1f);
    }

    // A server stand-in of the test's own, started (the one before, if any, disposed).
    protected void StartServer()
    {
        server?.Dispose();
        server = new ApiServer { Log = _ => { } };
        server.Start();
    }

    // "Main" (which builds APITool) loaded, with APITool pointed at the server stand-in.
    protected void LoadMain()
    {
        Engine.LoadSceneNow("Main");
        APITool.GetInstance().SetHost("localhost:" + server.Port);
    }

    // A server stand-in, then "Main" pointed at it in a fresh engine, run for a few frames; APITool.
    protected APITool StartWithServer()
    {
        // The server starts before Reset, and it survives Reset because it lives outside the
        // engine; LoadMain needs its port.
        StartServer();
        Reset();
        LoadMain();
        Engine.Run(0.1f);
        return APITool.GetInstance();
    }

    // The tester's details as the list's dialog stores them (female, born 2012), then scene `name` loaded.
    protected static void LoadForTester(string name)
    {
        PlayerPrefs.SetString("AssessTesterGender", "female");
        PlayerPrefs.SetInt("AssessTesterAges", 2012);
        Engine.LoadSceneNow(name);
    }

    // StartWithServer, then the random numbers seeded and the test's scene loaded for the tester and run a frame; its controller.
    protected T Start<T>(string scene, int seed = 0) where T : AssessmentTest
    {
        StartWithServer();
        // Seeding here, after the frames StartWithServer ran, means the scene's draws start from
        // the seed, so a seed always gives the same items.
        UnityEngine.Random.InitState(seed);
        LoadForTester(scene);
        Engine.Step();
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static AssessmentUIController UI => AssessmentUIController.GetInstance();

    // The upload the server received (after the real-time round trip) for the tester, the rank's answer let in; its answer list parsed.
    protected (Dictionary<string, string> fields, JsonData answers) Upload()
    {
        // The post arrives over real time. The 1.5 s afterwards lets the rank's answer come back
        // before the panel is read.
        RunUntil(() => server.Posted("uploadcognitivedata").Count > 0);
        Engine.Run(1.5f);
        Assert.DoesNotContain(output, l => l.StartsWith("exception"));
        var fields = server.Posted("uploadcognitivedata").Single();
        // These must match what LoadForTester stored.
        Assert.Equal(("female", "2012"), (fields["gender"], fields["age"]));
        return (fields, Json(fields["answerlist"]));
    }

    protected static double Number(string s) => double.Parse(s, CultureInfo.InvariantCulture);

    // Numbers as equal within `within`.
    protected class Near(double within = 0.01) : IEqualityComparer<double>
    {
        /// <summary>
        /// The difference must be strictly below within, 0.01 by default.
        /// </summary>
        public bool Equals(double a, double b) => Math.Abs(a - b) < within;
        /// <summary>
        /// Every number hashes alike, so all land in one bucket and Equals alone decides; a
        /// value-based hash would split values that are near but not equal.
        /// </summary>
        public int GetHashCode(double a) => 0;
    }

    public virtual void Dispose()
    {
        // Output is static, so it goes back to the console rather than into this test's list.
        Engine.Output = Console.WriteLine;
        server?.Dispose();
    }

    protected static GameObject Shown(string name) => Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    protected static void Tap(string name)
    {
        // Shown gives null for an object that is hidden or absent; the click must report true, and
        // the name labels the failure.
        Assert.True(Engine.Click(Shown(name)), name);
        Engine.Run(0.1f);
    }

    // A click, then a frame.
    protected static void Tap(Component c)
    {
        Assert.True(Engine.Click(c.gameObject), c.name);
        Engine.Step();
    }

    // Frames until done (a request's answer comes in real time), at most 20 s of the clock.
    protected static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++) Engine.Step();
    }

    // The open pop-up window of that type (the one in use), or null.
    protected static T Open<T>() where T : PopWindow => Engine.AllObjects().Select(g => g.GetComponent<T>()).SingleOrDefault(w => w != null && w.used);

    protected static JsonData Json(string text) => JsonMapper.ToObject(text);

    // The values read frame by frame (60 a second) over that many seconds, repeats in a row dropped.
    protected static List<string> Watch(Func<string> read, float seconds)
    {
        var values = new List<string>();
        // Rounding guards against float products just off a whole number; 0.25 s runs 15 frames
        // and 0.1 s runs 6.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Engine.Step();
            values.Add(read());
        }
        return Changes(values);
    }

    // The values with repeats in a row dropped.
    protected static List<string> Changes(IEnumerable<string> values)
    {
        var list = new List<string>();
        // The value is kept unless it equals the last one kept: a, a, b, a gives a, b, a.
        foreach (var v in values) if (list.Count == 0 || list[^1] != v) list.Add(v);
        return list;
    }
}
