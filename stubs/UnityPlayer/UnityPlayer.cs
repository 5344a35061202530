// Stand-in for the Unity player (not rebuilt): sets the engine stand-in's folders and time step, starts the
// game server stand-in and points the game at it through the game's own setting (PlayerPrefs "local_url"),
// loads the first scene through SceneManager, runs the player loop, then prints the log and the texts that the
// open views show.
// The game runs in its local-server mode (Utils.IsLocalServer), whose start screen takes the server address
// from PlayerPrefs; --send View.Method plays a player's button press on an open view after a second (or, if that
// view is not open yet, as soon as it opens, within ten seconds more), and --type View.Field=text types into that
// input field of an open view after the same wait, each in the order given.
//   dotnet run --project stubs/UnityPlayer -- [Scene] [--seconds S | --frames N] [--data <server data folder>]
//                                             [--send View.Method | --type View.Field=text]...
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class UnityPlayer
{
    public static int Main(string[] args)
    {
        string scene = "StartupScene";
        float seconds = 10;
        int frames = -1;
        string data = Path.Combine(AppContext.BaseDirectory, "data");
        var sends = new System.Collections.Generic.List<string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seconds") seconds = float.Parse(args[++i]);
            else if (args[i] == "--frames") frames = int.Parse(args[++i]);
            else if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--send") sends.Add(args[++i]);
            else if (args[i] == "--type") sends.Add("=" + args[++i]);
            else scene = args[i];
        }

        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "unityplayer-" + Guid.NewGuid().ToString("N"));
        PlayerLoop.realTime = true;
        using (var server = new GameServer(data, FreePort()))
        {
            Start(server.Url, scene);
            foreach (var send in sends)
            {
                PlayerLoop.RunSeconds(1);
                PlayerLoop.RunUntil(() => OpenView(send.TrimStart('=').Split('.')[0]) != null, 300);
                if (send.StartsWith("=")) Type(send.Substring(1)); else Send(send);
            }
            if (frames >= 0) PlayerLoop.Run(frames); else PlayerLoop.RunSeconds(seconds);
            Console.WriteLine("== Open views ==");
            foreach (var view in UnityEngine.Object.FindObjectsOfType<ViewController>().Where(v => v.isActiveAndEnabled)) Console.WriteLine(view.ViewName);
            Console.WriteLine("== Shown texts ==");
            foreach (var text in ShownTexts()) Console.WriteLine(text);
        }
        return 0;
    }

    /// <summary>
    /// Points the game at the server through its own setting and loads the first scene.
    /// </summary>
    public static void Start(string serverUrl, string scene = "StartupScene")
    {
        Utils.IsLocalServer = true;
        PlayerPrefs.SetString("local_url", serverUrl);
        PlayerPrefs.SetInt("local_full_url", 1);
        PlayerPrefs.Save();
        System.Reflection.Assembly.Load("Assembly-CSharp");
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// A button press on the first open view of that class: "View.Method".
    /// </summary>
    public static void Send(string viewMethod)
    {
        string[] parts = viewMethod.Split('.');
        var view = OpenView(parts[0]);
        if (view == null) Console.WriteLine("No open " + parts[0]);
        else view.SendMessage(parts[1]);
    }

    /// <summary>
    /// A player typing into an input field of the first open view of that class: "View.Field=text".
    /// </summary>
    public static void Type(string viewFieldText)
    {
        int eq = viewFieldText.IndexOf('=');
        string[] parts = viewFieldText.Substring(0, eq).Split('.');
        var view = OpenView(parts[0]);
        var field = view == null ? null : view.GetType().GetField(parts[1], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.GetValue(view) as UnityEngine.UI.InputField;
        if (field == null) Console.WriteLine("No open " + parts[0] + " with an input field " + parts[1]);
        else field.text = viewFieldText.Substring(eq + 1);
    }

    private static MonoBehaviour OpenView(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == name && b.isActiveAndEnabled);
    }

    /// <summary>
    /// The texts of the active text components, as a player would read them.
    /// </summary>
    public static string[] ShownTexts()
    {
        return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>()
            .Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text))
            .Select(t => t.gameObject.name + ": " + t.text).ToArray();
    }

    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
