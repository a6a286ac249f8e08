using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: it does the engine's part that a scene file would do (GUIRoot with its Camera and Splash, the
/// object that carries the game's scene singletons), then runs frames and takes the player's input as typed
/// commands, one a line, each followed by one frame.
/// </summary>
public static class GameHost
{
    /// <summary>Set by Main only: each frame then takes at least 1/60 s of wall time, as on a device; tests run frames at once.</summary>
    static Stopwatch s_pace;
    static TimeSpan s_nextFrame;

    /// <summary>Builds the scene and wakes its scripts; the first frame starts them, as the engine's scene load does.</summary>
    public static GameObject BuildScene(string streamingAssetsPath, string persistentDataPath)
    {
        Application.streamingAssetsPath = streamingAssetsPath;
        Application.persistentDataPath = persistentDataPath;

        GameObject guiRoot = new GameObject("GUIRoot");
        guiRoot.AddComponent<UIRoot>();
        guiRoot.AddComponent<UIPanel>();
        GameObject camera = new GameObject("Camera");
        camera.transform.parent = guiRoot.transform;
        camera.AddComponent<Camera>();
        new GameObject("Splash").transform.parent = guiRoot.transform;

        GameObject scene = new GameObject("GameManager");
        UnityEngine.Object.DontDestroyOnLoad(scene);
        scene.AddComponent<VFS.AssetBundleManager>();
        scene.AddComponent<VFS.AssetLoadManager>();
        scene.AddComponent<DebugManager>();
        scene.AddComponent<LogicHelper>();
        scene.AddComponent<LoadingManager>();
        scene.AddComponent<GUIManager>();
        scene.AddComponent<RoleDataManager>();
        scene.AddComponent<AchievementManager>();
        scene.AddComponent<SystemSetManager>();
        for (int i = 0; i < 5; i++) scene.AddComponent<AudioSource>();
        scene.AddComponent<AudioManager>();
        scene.AddComponent<SystemNoticeManager>();
        scene.AddComponent<TutorialManager>();
        scene.AddComponent<GameStepManager>();
        scene.AddComponent<InfiniteAssetManager>();
        scene.AddComponent<PlatformManager>();
        scene.AddComponent<ObstacleManager>();
        scene.AddComponent<InputController>();
        scene.AddComponent<EasyAndroidKit>();
        scene.AddComponent<UmengManager>();
        scene.AddComponent<Game>();
        return scene;
    }

    /// <summary>Runs one typed command and then one frame; false once the game has quit.</summary>
    public static bool Run(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string command = parts.Length > 0 ? parts[0] : "";
        int frames = 1;
        switch (command)
        {
            case "":
                break;
            case "frames":
                if (parts.Length < 2 || !int.TryParse(parts[1], out frames) || frames < 1) { output.WriteLine("usage: frames N"); frames = 1; }
                break;
            case "click":
            {
                GameObject target = Find(parts, 2, output);
                if (target != null) target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            }
            case "key":
            {
                KeyCode key;
                if (parts.Length >= 2 && Enum.TryParse(parts[1], true, out key)) Input.PressKey(key);
                else output.WriteLine("usage: key NAME (a KeyCode such as Escape, Space, A, LeftArrow)");
                break;
            }
            case "type":
            {
                GameObject target = Find(parts, 3, output);
                UIInput input = target != null ? target.GetComponent<UIInput>() : null;
                if (input != null) input.value = parts[2];
                else if (target != null) output.WriteLine("no UIInput at " + parts[1]);
                break;
            }
            case "ui":
                PrintUI(output);
                break;
            case "quit":
                Application.Quit();
                return false;
            default:
                output.WriteLine("commands: frames N | click PATH | key NAME | type PATH TEXT | ui | quit");
                break;
        }
        for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
        {
            if (s_pace != null) Pace();
            EngineLoop.Frame();
        }
        return !EngineLoop.QuitRequested;
    }

    /// <summary>Waits until 1/60 s has passed since the last frame began, so that frames start at the engine's pace.</summary>
    static void Pace()
    {
        TimeSpan now = s_pace.Elapsed;
        if (now < s_nextFrame) { Thread.Sleep(s_nextFrame - now); now = s_nextFrame; }
        s_nextFrame = now + TimeSpan.FromSeconds(Time.FrameSeconds);
    }

    static GameObject Find(string[] parts, int count, TextWriter output)
    {
        if (parts.Length < count) { output.WriteLine("usage: " + parts[0] + (count == 2 ? " PATH" : " PATH TEXT")); return null; }
        GameObject root = GameObject.Find("GUIRoot");
        Transform t = root != null ? root.transform.Find(parts[1]) : null;
        if (t == null || !t.gameObject.activeInHierarchy) { output.WriteLine("no active object at GUIRoot/" + parts[1]); return null; }
        return t.gameObject;
    }

    /// <summary>Prints each active object under GUIRoot with the text, sprite or input text it shows.</summary>
    public static void PrintUI(TextWriter output)
    {
        GameObject root = GameObject.Find("GUIRoot");
        if (root != null) foreach (Transform child in root.transform) Print(child, 0, output);
    }

    static void Print(Transform t, int depth, TextWriter output)
    {
        if (!t.gameObject.activeSelf) return;
        string line = new string(' ', depth * 2) + t.name;
        UILabel label = t.GetComponent<UILabel>();
        if (label != null && label.text.Length > 0) line += " \"" + label.text.Replace("\n", "\\n") + "\"";
        UISprite sprite = t.GetComponent<UISprite>();
        if (sprite != null && sprite.spriteName.Length > 0) line += " [" + sprite.spriteName + "]";
        UIInput input = t.GetComponent<UIInput>();
        if (input != null) line += " <" + input.value + ">";
        output.WriteLine(line);
        foreach (Transform child in t) Print(child, depth + 1, output);
    }

    public static int Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "EndlessRunner");
        BuildScene(Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), data);
        s_pace = Stopwatch.StartNew();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line, Console.Out)) return 0;
        }
        Application.Quit();
        return 0;
    }
}
