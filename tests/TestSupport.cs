using System;
using System.IO;
using System.Reflection;
using Core.System;
using Newtonsoft.Json.Linq;
using RSG;
using StandIn;
using Xunit;

// The engine stand-in and the project's singletons are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test a fresh stand-in data folder, a fresh engine and fresh static state of the
/// project's own code (signed-in user, singletons, language); the folder is deleted afterwards.
/// </summary>
public abstract class StandInTest : IDisposable
{
    protected readonly string Dir;

    protected StandInTest()
    {
        Dir = Path.Combine(Path.GetTempPath(), "standin-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Dir);
        StandInData.Dir = Dir;
        EngineHost.Reset();
        MultiLanguageString.LanguageCode = 0;
        SignIn(null);
        SetStatic(typeof(DatabaseHandler), "_instance", null);
        SetStatic(typeof(LocationSystem), "_isInitialize", false);
        SetStatic(typeof(LocationSystem), "_isReady", false);
        // Controllers, systems and pools are static and outlive the engine (in the app they live as long as the process).
        CoreController.AllController.Clear();
        foreach (var t in typeof(MainController).Assembly.GetTypes())
            for (var b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && (b.GetGenericTypeDefinition() == typeof(ControllerBase<>) || b.GetGenericTypeDefinition() == typeof(UniqueBaseSystem<>)))
                    Array.Find(b.GetFields(BindingFlags.NonPublic | BindingFlags.Static), f => f.FieldType == t).SetValue(null, null);
        SetStatic(typeof(LocationBannerDisplayer), "_pool", null);
        SetStatic(typeof(GPSLocationView), "_objectPool", null);
        ((System.Collections.IDictionary)typeof(XRObjectDisplayer).GetField("_modelCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        Scenes.RegisterAll();
    }

    public void Dispose()
    {
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }

    static void SetStatic(Type type, string field, object value) =>
        type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);

    /// <summary>Sets the signed-in user (User.Instance has an assembly-internal setter).</summary>
    protected static void SignIn(User user) => typeof(User).GetProperty("Instance").SetValue(null, user);

    /// <summary>Runs frames until done() holds; fails the test if it never does.</summary>
    protected static void RunUntil(Func<bool> done, int maxFrames = 600) =>
        Assert.True(EngineHost.RunUntil(done, maxFrames), "condition not reached within " + maxFrames + " frames");

    /// <summary>Runs frames until the promise resolves and returns its value.</summary>
    protected static T Await<T>(IPromise<T> promise)
    {
        bool done = false;
        T value = default;
        promise.Then(v => { value = v; done = true; });
        RunUntil(() => done);
        return value;
    }

    /// <summary>Runs frames until the task has finished and returns its result.</summary>
    protected static T AwaitTask<T>(System.Threading.Tasks.Task<T> task)
    {
        RunUntil(() => task.IsCompleted);
        return task.Result;
    }

    /// <summary>Runs frames until a callback of the project's code has fired and returns its value.</summary>
    protected static T AwaitCallback<T>(Action<Action<T>> start)
    {
        bool done = false;
        T value = default;
        start(v => { value = v; done = true; });
        RunUntil(() => done);
        return value;
    }

    static string DatabaseFile => StandInData.PathOf("database.json");

    /// <summary>The whole database tree as the server holds it (empty object if nothing stored).</summary>
    protected static JObject Database() =>
        File.Exists(DatabaseFile) ? JObject.Parse(File.ReadAllText(DatabaseFile)) : new JObject();

    /// <summary>The node at a slash-separated path, or null.</summary>
    protected static JToken DatabaseAt(string path)
    {
        JToken node = Database();
        foreach (var key in path.Split('/')) node = (node as JObject)?[key];
        return node;
    }

    /// <summary>Replaces the database with this JSON (single quotes allowed).</summary>
    protected static void SeedDatabase(string json) => File.WriteAllText(DatabaseFile, JObject.Parse(json).ToString());

    /// <summary>The mails and texts sent so far (lines "time\tto\ttext").</summary>
    protected static string[] Outbox()
    {
        var path = StandInData.PathOf("outbox.txt");
        return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
    }
}
