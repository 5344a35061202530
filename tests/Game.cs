using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game in this process the way the player host does: its own data folder (a copy of the game's
// 002_Assets with the test's files laid over it), its own server stand-in answering from the test's folder.
public sealed class Game : IDisposable
{
    public GameServer Server { get; private set; }
    public string DataPath { get; private set; }

    public Game(string serverData = "server")
    {
        // PlayerLoop, the Debug lines and the singletons are static for the whole process, so each
        // game resets them first; test parallelization is off for the same reason.
        PlayerLoop.Reset();
        PlayerLoop.realTime = true;
        Debug.ClearLines();
        NewProcess();
        // A new folder per game (a fresh Guid), so one test's tables and saved data never reach
        // the next.
        string root = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        DataPath = Path.Combine(root, "002_Assets");
        // Only Resources is copied. Table writes into Resources/Config without creating it, so
        // that folder must come from this copy.
        CopyDir(Path.Combine(RepoRoot, "002_Assets", "Resources"), Path.Combine(DataPath, "Resources"));
        Application.dataPath = DataPath;
        Application.persistentDataPath = Path.Combine(root, "persistent");
        string data = Path.Combine(root, "server");
        // Shared server data first, then the test's own folder over it; File.Copy overwrites, so a
        // file of the same name in the test's folder wins.
        CopyDir(Path.Combine(RepoRoot, "stubs", "GameServer", "data"), data);
        string own = Path.Combine(RepoRoot, "tests", "data", serverData);
        if (Directory.Exists(own)) CopyDir(own, data);
        Server = new GameServer(data, UnityPlayer.FreePort());
        // Requests are pointed at this game's server before any scene starts.
        Request.SetURL(Server.Url);
    }

    public static string RepoRoot
    {
        get
        {
            // Walks up from the build output until a folder holds Game.slnx, so the repository
            // root must be an ancestor of the test binaries.
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Game.slnx"))) dir = dir.Parent;
            return dir.FullName;
        }
    }

    /// <summary>A config table of the test's own, laid over the game's.</summary>
    public void Table(string name, string json)
    {
        File.WriteAllText(Path.Combine(DataPath, "Resources", "Config", name + ".json"), json);
    }

    public void Start(string scene)
    {
        UnityPlayer.Start(Server.Url, scene);
    }

    /// <summary>
    /// From StartupScene through the account screen into MainScene, as a player logs in.
    /// </summary>
    public void LogIn(string name = "player@example.com", string password = "secret")
    {
        Start("StartupScene");
        Assert.True(RunUntil(() => View<StartupView>() != null), Log);
        View<StartupView>().OnOkClick();
        Assert.True(RunUntil(() => View<LoginView>() != null, 600), Log);
        View<LoginView>().OnSkipSDk();
        Assert.True(RunUntil(() => View<LoginInputView>() != null), Log);
        RunUntil(() => false, 2); // its Start fills in the account last used, then the player types
        var input = View<LoginInputView>();
        input.Name.text = name;
        input.PSW.text = password;
        input.OnLoginClick();
        Assert.True(RunUntil(() => View<HomeView>() != null, 900), Log);
    }

    public bool RunUntil(Func<bool> condition, int maxFrames = 300)
    {
        return PlayerLoop.RunUntil(condition, maxFrames);
    }

    /// <summary>The game's log, for a failing assertion to show.</summary>
    public string Log { get { return string.Join("\n", Debug.lines); } }

    public T View<T>() where T : Behaviour
    {
        // Only active and enabled views count, so a view that is closed but not yet destroyed
        // reads as gone.
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(v => v.isActiveAndEnabled);
    }

    public bool Requested(string route)
    {
        // The server adds to Requests as it answers, so the list is read under its lock.
        lock (Server.Requests) return Server.Requests.Any(r => r.Key == route);
    }

    // each test is a new run of the game: the app-lifetime singletons that the last run's end destroyed (and that
    // refuse to come back after an application quit) start again, and no request is left waiting
    private static void NewProcess()
    {
        var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
        foreach (Type t in typeof(ViewController).Assembly.GetTypes())
        {
            // Only types whose direct base is a closed MonoSingleton<> are reset; each closed base
            // holds its own static fields.
            if (t.IsAbstract || t.IsGenericTypeDefinition || t.BaseType == null || !t.BaseType.IsGenericType
                || t.BaseType.GetGenericTypeDefinition() != typeof(MonoSingleton<>)) continue;
            t.BaseType.GetField("mAlive", flags).SetValue(null, true);
            t.BaseType.GetField("mInstance", flags).SetValue(null, null);
        }
        typeof(Request).GetProperty("PendingCount", flags).SetValue(null, 0);
        NavigateController.SwitchState = SceneSwitchState.Normal;
        typeof(ViewSequence).GetField("_instance", flags).SetValue(null, null);
        // the tips still waiting or showing when the last session ended
        foreach (var field in typeof(TextChangedView).GetFields(flags))
        {
            // Lists and queues are emptied in place, so references already held to them stay
            // valid; any other static field is set to null.
            if (field.GetValue(null) is System.Collections.IList list) list.Clear();
            else if (field.GetValue(null) is System.Collections.Generic.Queue<string> queue) queue.Clear();
            else field.SetValue(null, null);
        }
    }

    private static void CopyDir(string from, string to)
    {
        // Files keep their relative paths and overwrite existing ones, so a second copy into one
        // folder lays over the first. Empty folders are not copied.
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
    }

    /// <summary>A view's list as its prefab holds it (the placeholder is a bare TableViewController that lays out
    /// nothing): a vertical list with a scroll content and the cell prefab, wired before its Awake as a loaded
    /// prefab is; an HListController lays its cells across.</summary>
    public static T List<T>(ViewController view, string cell, Vector2 size, TableCellDefaultPos start = TableCellDefaultPos.Top)
        where T : TableViewController
    {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        // Kept inactive while it is wired, so Awake runs only at SetActive(true), after View,
        // DefaultPos, CellPrefab and the content are set.
        go.SetActive(false);
        go.transform.SetParent(view.transform, false);
        ((RectTransform)go.transform).sizeDelta = size;
        T list = go.AddComponent<T>();
        var content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(go.transform, false);
        var rt = (RectTransform)content.transform;
        // Across: the content is anchored to the left edge at full height, pivot middle left.
        // Otherwise: top edge at full width, pivot top centre.
        bool across = typeof(T) == typeof(HListController);
        rt.anchorMin = across ? new Vector2(0, 0) : new Vector2(0, 1);
        rt.anchorMax = across ? new Vector2(0, 1) : new Vector2(1, 1);
        rt.pivot = across ? new Vector2(0, 0.5f) : new Vector2(0.5f, 1);
        // T must bring a ScrollRect onto the same object, or this line fails.
        go.GetComponent<UnityEngine.UI.ScrollRect>().content = rt;
        list.View = view;
        list.DefaultPos = start;
        list.CellPrefab = Resources.Load<GameObject>(cell);
        go.SetActive(true);
        return list;
    }

    /// <summary>The texts of the tips that TextChangedView shows.</summary>
    public static string[] Tips()
    {
        return UnityEngine.Object.FindObjectsOfType<ChangeTextAlpha>().Select(t => t.Text.text).ToArray();
    }

    /// <summary>Whether a shown tip reads text.</summary>
    public static bool Tip(string text)
    {
        return UnityEngine.Object.FindObjectsOfType<ChangeTextAlpha>()
            .Any(t => t.isActiveAndEnabled && t.GetComponentsInChildren<UnityEngine.UI.Text>(true).Any(x => x.text == text));
    }

    public void Dispose()
    {
        // The server is stopped before its folder is deleted. realTime returns to false, as the
        // constructor set it true.
        Server.Dispose();
        PlayerLoop.realTime = false;
        // Deletes the whole temp root (data, persistent and server). An IOException from a file
        // still held open is ignored, so the test keeps its own result.
        try { Directory.Delete(Path.GetDirectoryName(DataPath), true); } catch (IOException) { }
    }
}
