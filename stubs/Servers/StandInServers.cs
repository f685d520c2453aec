// Stand-in for the servers the game talks to (not the real ones): the HTTP DNS service, the gate,
// the network report's services and the resource CDN, on loopback ports. Every port serves every
// route, and a request that arrives as a proxy's (with a whole URL) is served the same, so any port
// is also the proxy. Usage: Servers.exe DATA_DIR PORT...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PriveTec;

public sealed class StandInServers : IDisposable
{
    // The HTTP DNS account's key, the same as the client's.
    public const string DPlusKey = "YOUR_DPK";

    readonly string dataDir;
    readonly List<TcpListener> listeners = new List<TcpListener>();
    public readonly List<int> Ports = new List<int>();

    /// <summary>Port 0 takes a free port; Ports lists the ones taken.</summary>
    public StandInServers(string dataDir, IEnumerable<int> ports)
    {
        this.dataDir = dataDir;
        foreach (int port in ports)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            listeners.Add(listener);
            Ports.Add(((IPEndPoint)listener.LocalEndpoint).Port);
            new Thread(() => Accept(listener)) { IsBackground = true }.Start();
        }
    }

    public static void Main(string[] args)
    {
        StandInServers servers = new StandInServers(args[0], args.Skip(1).Select(int.Parse));
        Console.WriteLine("Serving " + Path.GetFullPath(args[0]) + " on 127.0.0.1 ports " + string.Join(", ", servers.Ports));
        Thread.Sleep(Timeout.Infinite);
    }

    public void Dispose()
    {
        foreach (TcpListener listener in listeners) listener.Stop();
    }

    void Accept(TcpListener listener)
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Serve(client));
        }
    }

    void Serve(TcpClient client)
    {
        try
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                MemoryStream head = new MemoryStream();
                // Reads the request head a byte at a time up to the blank line; a body is read
                // only by Content-Length, so a chunked body, which an HTTP/1.1 server accepts, is
                // not read.
                while (!EndsWithBlankLine(head))
                {
                    int b = stream.ReadByte();
                    if (b < 0) return;
                    head.WriteByte((byte)b);
                }
                string[] lines = Encoding.UTF8.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                string[] request = lines[0].Split(' ');
                int length = 0;
                foreach (string line in lines.Skip(1))
                {
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
                }
                byte[] body = new byte[length];
                for (int read = 0; read < length;) read += stream.Read(body, read, length - read);

                // Only the path and query of an absolute URL count, so the host it names is
                // ignored.
                string target = request[1].StartsWith("http://") ? new Uri(request[1]).PathAndQuery : request[1];
                string remote = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                int code = 200;
                byte[] answer;
                try
                {
                    answer = Route(request[0], target, Encoding.UTF8.GetString(body), remote);
                }
                catch (IOException)
                {
                    code = 404;
                    answer = Encoding.UTF8.GetBytes("Not Found");
                }
                Console.WriteLine("[Servers] " + request[0] + " " + request[1] + " " + code);
                // Only 200 and 404 are ever sent, and each connection serves one request and then
                // closes.
                byte[] status = Encoding.UTF8.GetBytes("HTTP/1.1 " + code + (code == 200 ? " OK" : " Not Found") + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(status, 0, status.Length);
                stream.Write(answer, 0, answer.Length);
            }
        }
        catch (IOException)
        {
            // The client went away.
        }
    }

    static bool EndsWithBlankLine(MemoryStream s)
    {
        byte[] b = s.GetBuffer();
        long n = s.Length;
        return n >= 4 && b[n - 4] == '\r' && b[n - 3] == '\n' && b[n - 2] == '\r' && b[n - 1] == '\n';
    }

    static Dictionary<string, string> Fields(string encoded)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (string pair in encoded.Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0) fields[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
        }
        return fields;
    }

    byte[] Route(string method, string target, string body, string remote)
    {
        int q = target.IndexOf('?');
        string path = q < 0 ? target : target.Substring(0, q);
        Dictionary<string, string> query = Fields(q < 0 ? string.Empty : target.Substring(q + 1));
        string text;
        if (path == "/d")
        {
            // HTTP DNS: the encrypted name in, the encrypted "a;b" out; an unknown name gets nothing.
            string domain = DataDecode.DecryptDNS(query["dn"], DPlusKey);
            string addresses = File.ReadAllLines(Path.Combine(dataDir, "hosts.txt"))
                .Select(l => l.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(f => f.Length == 2 && f[0] == domain).Select(f => f[1]).FirstOrDefault();
            text = addresses == null ? string.Empty : DataDecode.EncryptDNS(addresses, DPlusKey);
        }
        else if (method == "POST" && path == "/FoodGame/ServerInfo")
        {
            text = DataDecode.EncryptLuaProto(File.ReadAllText(Path.Combine(dataDir, "serverinfo.json")));
        }
        else if (path == "/query/")
        {
            text = "{\"ret\":\"ok\",\"ip\":\"" + remote + "\",\"data\":[\"" + Kind(remote) + "\"]}";
        }
        else if (path == "/getip.aspx")
        {
            text = "{ip:'" + remote + "',address:'" + Kind(remote) + "'}";
        }
        else if (method == "POST" && path == "/other/netLog.do")
        {
            File.AppendAllText(Path.Combine(dataDir, "netlog.txt"), string.Join(" ", Fields(body).Select(f => f.Key + "=" + f.Value)) + "\n");
            text = "ok";
        }
        else
        {
            // Any other path is a file under DATA_DIR/cdn; a missing file or folder raises an
            // IOException, which is answered with 404.
            return File.ReadAllBytes(Path.Combine(dataDir, "cdn") + Uri.UnescapeDataString(path));
        }
        return Encoding.UTF8.GetBytes(text);
    }

    static string Kind(string address)
    {
        return IPAddress.IsLoopback(IPAddress.Parse(address)) ? "loopback" : "network";
    }
}
