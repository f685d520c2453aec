using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using LuaFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new player for each test: the engine reset, AppConfig at its defaults, folders of its own, the
/// screen captured, and the stand-in servers in-process on a loopback port that is also the proxy.
/// </summary>
public sealed class Harness : IDisposable
{
    static readonly Dictionary<FieldInfo, object> defaults = new Dictionary<FieldInfo, object>();
    readonly StringBuilder screen = new StringBuilder();
    readonly TextWriter screenWriter;
    readonly TextWriter console = Console.Out;
    readonly List<TcpListener> silent = new List<TcpListener>();
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public readonly StandInServers Servers;
    public readonly int Port;

    static Harness()
    {
        foreach (FieldInfo f in typeof(AppConfig).GetFields(BindingFlags.Public | BindingFlags.Static)) defaults[f] = f.GetValue(null);
    }

    public Harness([System.Runtime.CompilerServices.CallerFilePath] string source = "")
    {
        foreach (KeyValuePair<FieldInfo, object> d in defaults) d.Key.SetValue(null, d.Value);
        PlayerLoop.Reset();
        Time.timeScale = 1f;
        LogoPage.FirstEnter = true;
        Thirdparty.ResetData();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.persistentDataPath = Path.Combine(Dir, "persistent");
        Application.streamingAssetsPath = Path.Combine(Dir, "streaming");
        Directory.CreateDirectory(Application.streamingAssetsPath);
        screenWriter = TextWriter.Synchronized(new StringWriter(screen));
        Console.SetOut(screenWriter);

        Copy(Path.Combine(Path.GetDirectoryName(source), "..", "stubs", "Servers", "data"), DataDir);
        Servers = new StandInServers(DataDir, new[] { 0 });
        Port = Servers.Ports[0];
        AppConfig.DPlusServer = "127.0.0.1:" + Port;
        AppConfig.GatePort = Port;
        AppConfig.ProxyAddress = "http://127.0.0.1:" + Port;
        // As the README runs the player: the report's named services and the CDN's port 80 are
        // reached through the stand-in as the proxy.
        Environment.SetEnvironmentVariable("http_proxy", AppConfig.ProxyAddress);
        WebRequest.DefaultWebProxy = new SystemProxy { Address = new Uri(AppConfig.ProxyAddress) };
        Player.RegisterScenes();
    }

    /// <summary>The device's proxy for every host: Mono's WebProxy never proxies loopback ones.</summary>
    sealed class SystemProxy : IWebProxy
    {
        public Uri Address;
        public ICredentials Credentials { get; set; }
        public Uri GetProxy(Uri destination) { return Address; }
        public bool IsBypassed(Uri host) { return false; }
    }

    public string DataDir { get { return Path.Combine(Dir, "data"); } }
    // Background threads log while a test reads: the synchronized writer locks on itself.
    public string Screen { get { lock (screenWriter) return screen.ToString(); } }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
    }

    /// <summary>A port that passes its first connections on to the stand-in servers, then never answers.</summary>
    public int SilentPort(int answered = 0)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        silent.Add(listener);
        new Thread(() =>
        {
            List<TcpClient> held = new List<TcpClient>();
            try
            {
                for (int n = 0; ; n++)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    held.Add(client);
                    if (n >= answered) continue;
                    TcpClient server = new TcpClient("127.0.0.1", Port);
                    client.GetStream().CopyToAsync(server.GetStream());
                    server.GetStream().CopyTo(client.GetStream());
                    client.Close();
                }
            }
            catch (Exception)
            {
                // CloseSilent: the held connections go too.
                foreach (TcpClient client in held) client.Close();
            }
        }) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void CloseSilent()
    {
        foreach (TcpListener l in silent) l.Stop();
    }

    public void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        PlayerLoop.RunFrame();
    }

    /// <summary>Runs frames until the condition holds, for at most that many real seconds.</summary>
    public bool RunUntil(Func<bool> condition, double seconds = 30)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.UtcNow > end) return false;
            PlayerLoop.RunFrame();
            Thread.Sleep(5);
        }
        return true;
    }

    public bool WaitFor(string text, double seconds = 30)
    {
        return RunUntil(() => Screen.Contains(text), seconds);
    }

    public void Dispose()
    {
        ThreadManager.AbordThread();
        PlayerLoop.Reset();
        Servers.Dispose();
        CloseSilent();
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("http_proxy", null);
        Environment.SetEnvironmentVariable("no_proxy", null);
        WebRequest.DefaultWebProxy = null;
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
