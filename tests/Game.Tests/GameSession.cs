using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

/// <summary>
/// One start of the game, as `dotnet run --project Host` does it: the start's own BuildScene and typed
/// commands, in an assembly load context of its own, so that every session begins with the program's
/// statics fresh (as a new process would) while several sessions share one test run. Saved data lives in
/// DataDir: a second session on the same folder is a restart.
/// </summary>
sealed class GameSession
{
    sealed class Context : AssemblyLoadContext
    {
        public Context() : base(isCollectible: true) { }
        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return name.Name != "Game.Tests" && File.Exists(path) && !name.Name.StartsWith("System.") && !name.Name.StartsWith("xunit")
                ? LoadFromAssemblyPath(path) : null;
        }
    }

    static readonly string s_streamingAssets = FindStreamingAssets();
    readonly Context _context = new Context();
    readonly Type _host;
    public readonly string DataDir;

    public GameSession(string dataDir = null)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDir);
        foreach (string name in new[] { "Stubs", "Game" }) _context.LoadFromAssemblyName(new AssemblyName(name));
        _host = _context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Host.dll")).GetType("GameHost");
        Type("UnityEngine.Random").GetMethod("InitState").Invoke(null, new object[] { 7 });
        _host.GetMethod("BuildScene").Invoke(null, new object[] { s_streamingAssets, DataDir });
    }

    static string FindStreamingAssets()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "StreamingAssets", "media")) && File.Exists(Path.Combine(d.FullName, "Game.csproj")))
                return Path.Combine(d.FullName, "StreamingAssets");
        throw new DirectoryNotFoundException("StreamingAssets of the project");
    }

    /// <summary>A typed command of the start ("frames 60", "click PATH", "key Space", "type PATH TEXT", "ui", "quit"); what it printed.</summary>
    public string Do(string command)
    {
        StringWriter output = new StringWriter();
        _host.GetMethod("Run").Invoke(null, new object[] { command, output });
        return output.ToString();
    }

    public string UI() { return Do("ui"); }

    /// <summary>Frames until the login screen shows; fails the test when it never does.</summary>
    public GameSession ToLogin()
    {
        Xunit.Assert.True(FramesUntil(() => IsActive("LoginSelectDialog(Clone)/BtnStart")));
        return this;
    }

    /// <summary>The player quits and starts the game again on the same save, up to the login screen.</summary>
    public GameSession Restart()
    {
        Do("quit");
        return new GameSession(DataDir).ToLogin();
    }

    /// <summary>Runs frames until the condition holds (checked each frame); false when it never did.</summary>
    public bool FramesUntil(Func<bool> condition, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return true;
            Do("frames 1");
        }
        return condition();
    }

    /// <summary>A type of the running program, by full name.</summary>
    public Type Type(string fullName)
    {
        foreach (Assembly a in _context.Assemblies)
        {
            Type t = a.GetType(fullName);
            if (t != null) return t;
        }
        throw new TypeLoadException(fullName);
    }

    /// <summary>The program's singleton of this class, from its static Instance() (or its static instance field).</summary>
    public dynamic Get(string typeName)
    {
        Type t = Type(typeName);
        MethodInfo m = t.GetMethod("Instance", BindingFlags.Public | BindingFlags.Static, null, System.Type.EmptyTypes, null);
        if (m != null) return m.Invoke(null, null);
        return t.GetField("instance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    /// <summary>Script exceptions the engine stand-in caught so far.</summary>
    public int ErrorCount { get { return ((System.Collections.IList)Type("UnityEngine.EngineLoop").GetField("Errors").GetValue(null)).Count; } }

    /// <summary>Whether this machine has no network interface, so the store refuses before any payment.</summary>
    public bool NoNetwork { get { return Type("UnityEngine.Application").GetProperty("internetReachability").GetValue(null).ToString() == "NotReachable"; } }

    /// <summary>Whether the notice dialog shows the store's refusal: no payments on this device, or no network.</summary>
    public bool ShowsStoreRefusal()
    {
        dynamic strings = Get("GlobalStringData");
        string text = Label("SystemNoticeDialog(Clone)/LabelNotice");
        return IsActive("SystemNoticeDialog(Clone)/LabelNotice") && (text == strings.NotUnlockPrompt || text == strings.Notice_NetUnavailable);
    }

    /// <summary>The object at a path under GUIRoot (e.g. "LoginSelectDialog(Clone)/BtnStart"), or null.</summary>
    public dynamic Find(string path)
    {
        dynamic root = Type("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { "GUIRoot" });
        dynamic t = root.transform.Find(path);
        return (object)t == null ? null : t.gameObject;
    }

    public bool IsActive(string path)
    {
        dynamic go = Find(path);
        return (object)go != null && go.activeInHierarchy;
    }

    /// <summary>The text of the UILabel at a path under GUIRoot.</summary>
    public string Label(string path)
    {
        dynamic go = Find(path);
        return (object)go == null ? null : (string)go.GetComponent(Type("UILabel")).text;
    }
}
