// Stand-in for the game's server (not rebuilt): listens on 127.0.0.1 at a given port and answers each
// POSTed route ("Auth/Login", "Role/Strengthen", ...) with the JSON file <data>/<route>.json, sent as it is (the
// base address itself, where the game asks for its version, with <data>/index.json); a route without a file gets
// an empty success. The requests it got are kept so that a caller can read them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class GameServer : IDisposable
{
    public const string EmptySuccess = "{\"code\":0,\"msg\":\"\",\"data\":{}}";

    private readonly HttpListener _listener = new HttpListener();
    private readonly Thread _thread;

    public string DataFolder { get; set; }
    public int Port { get; private set; }
    public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }
    public List<KeyValuePair<string, string>> Requests { get; } = new List<KeyValuePair<string, string>>();

    public GameServer(string dataFolder, int port)
    {
        DataFolder = dataFolder;
        Port = port;
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _thread = new Thread(Serve) { IsBackground = true };
        _thread.Start();
    }

    private void Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = _listener.GetContext(); }
            catch (HttpListenerException) { return; }
            catch (ObjectDisposedException) { return; }
            string route = ctx.Request.Url.AbsolutePath.Trim('/');
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            lock (Requests) Requests.Add(new KeyValuePair<string, string>(route, body));
            string file = Path.Combine(DataFolder, (route.Length > 0 ? route : "index") + ".json");
            string answer = File.Exists(file) ? File.ReadAllText(file) : EmptySuccess;
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            try
            {
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (ObjectDisposedException) { return; }   // stopped while answering
            catch (InvalidOperationException) { return; } // stopped while answering (the response was cut off)
            catch (HttpListenerException) { }              // the game went away first
        }
    }

    public void Dispose()
    {
        _listener.Close();
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
        string data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
        using (var server = new GameServer(data, port))
        {
            Console.WriteLine("Game server stand-in on " + server.Url + " answering from " + data);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
