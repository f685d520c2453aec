/*
 * Exercises DPlusManager's host lookup and its PlayerPrefs cache, the response-code parser, and
 * the network report, each inside a fresh Harness. Tests run frames with RunUntil or WaitFor, then
 * check the console text captured in Screen, the PlayerPrefs entries, and files under DataDir such
 * as netlog.txt. The HTTP DNS answers come from DataDir/hosts.txt, so rewriting that file changes
 * what a lookup returns. Start builds a new manager on its own GameObject. Serve and Fetch hand
 * ParseResponseCode a real WWW whose raw reply the test picks, or one aimed at a closed port.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class DPlusManagerTests
{
    /// <summary>
    /// Tests call PlayerLoop.Reset and then Start again to get a second instance that still sees
    /// the PlayerPrefs the first one wrote.
    /// </summary>
    static DPlusManager Start()
    {
        return new GameObject("DPlusManager").AddComponent<DPlusManager>();
    }

    [Fact]
    public void AddressesAreLookedUpCachedAndRefreshed()
    {
        using (Harness h = new Harness())
        {
            DPlusManager dplus = Start();
            string address = null;
            // GetDomainAddress returns null until the lookup ends over later frames, so the
            // condition keeps asking and stores each answer in address.
            Assert.True(h.RunUntil(() => (address = dplus.GetDomainAddress("game.game.example")) != null));
            Assert.Equal("127.0.0.1", address);
            Assert.True(dplus.IsIPAddress(address));
            Assert.True(dplus.IsIPAddress("::1"));
            Assert.False(dplus.IsIPAddress("game.game.example"));
            Assert.False(dplus.IsIPAddress(string.Empty));

            // A new start takes the address from PlayerPrefs without a lookup.
            PlayerLoop.Reset();
            dplus = Start();
            Assert.Equal("127.0.0.1", dplus.GetDomainAddress("game.game.example"));
            Assert.DoesNotContain("No Cache ---- game.game.example", h.Screen.Substring(h.Screen.IndexOf("---- 127.0.0.1")));

            // A refresh asks the HTTP DNS again and keeps its new answer.
            File.WriteAllText(Path.Combine(h.DataDir, "hosts.txt"), "game.game.example 127.0.0.9\n");
            dplus.RefreshDomainCache("game.game.example");
            Assert.True(h.RunUntil(() => PlayerPrefs.GetString("game.game.example") == "127.0.0.9"));
            Assert.Equal("127.0.0.9", dplus.GetDomainAddress("game.game.example"));
        }
    }

    [Fact]
    public void ASilentCachedGateIsGivenUpAfterTheTimeOut()
    {
        using (Harness h = new Harness())
        {
            // Clears the proxy variable that Harness sets.
            Environment.SetEnvironmentVariable("http_proxy", null);
            // The gate's port accepts connections but forwards none of them (SilentPort with
            // answered 0), and the cached address points there.
            AppConfig.GatePort = h.SilentPort();
            PlayerPrefs.SetString(AppConfig.GateHost, "127.0.0.1");
            DPlusManager dplus = Start();
            // The probe would otherwise wait out the connection's own time-out of a minute.
            Task<string> probe = Task.Run(() => dplus.GetDomainAddress(AppConfig.GateHost));
            // On failure, Screen becomes the assertion message, so the log shows where the probe
            // stopped.
            Assert.True(probe.Wait(TimeSpan.FromSeconds(30)), h.Screen);
            Assert.Null(probe.Result);
            // A gate that never answers gives null, and its cache entry is overwritten with the
            // empty string.
            Assert.Equal(string.Empty, PlayerPrefs.GetString(AppConfig.GateHost));
        }
    }

    /// <summary>A request to a loopback port that answers with these raw bytes, or to a closed port.</summary>
    static WWW Fetch(string rawResponse)
    {
        // Waits by polling isDone every 5 ms on the calling thread instead of running frames.
        WWW www = new WWW("http://127.0.0.1:" + Serve(rawResponse) + "/");
        while (!www.isDone) Thread.Sleep(5);
        return www;
    }

    /// <summary>A loopback port that answers its first connection with these raw bytes, or a closed one.</summary>
    static int Serve(string rawResponse)
    {
        // Port 0 lets the system choose a free loopback port, which is read back from
        // LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        if (rawResponse == null)
        {
            // With null, the listener stops before anyone connects, so the port refuses the
            // request and the fetch fails to connect.
            listener.Stop();
        }
        else
        {
            new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    // Reads the request once, up to 4096 bytes, then sends the raw reply.
                    // Disposing the client closes the connection, which ends a reply that has no
                    // Content-Length.
                    client.GetStream().Read(new byte[4096], 0, 4096);
                    byte[] answer = Encoding.ASCII.GetBytes(rawResponse);
                    client.GetStream().Write(answer, 0, answer.Length);
                }
                // Only the first connection is ever answered.
                listener.Stop();
            }) { IsBackground = true }.Start();
        }
        return port;
    }

    [Fact]
    public void ParseResponseCodeReadsTheStatusAndReportsFailuresOncePerHour()
    {
        using (Harness h = new Harness())
        {
            Environment.SetEnvironmentVariable("http_proxy", null);
            Start();
            // Setting NetLog to the current time starts the one-hour cool down, so the report is
            // not posted and the cool-down message is logged instead.
            PlayerPrefs.SetString("NetLog", DPlusManager.GetTimeStamp().ToString());
            // A 200 reply maps to 0. The other codes run from 404 as read, through -1 for a closed
            // port, -2 for a line that is not a status line, -3 for a status line with no code,
            // and -4 for a code that is not a number.
            Assert.Equal(0, DPlusManager.ParseResponseCode(Fetch("HTTP/1.1 200 OK\r\nContent-Length: 0\r\n\r\n")));
            Assert.Equal(404, DPlusManager.ParseResponseCode(Fetch("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\n\r\n")));
            Assert.Equal(-1, DPlusManager.ParseResponseCode(Fetch(null)));
            Assert.Equal(-2, DPlusManager.ParseResponseCode(Fetch("garbage\r\n\r\n")));
            Assert.Equal(-3, DPlusManager.ParseResponseCode(Fetch("HTTP/1.1\r\n\r\n")));
            Assert.Equal(-4, DPlusManager.ParseResponseCode(Fetch("HTTP/1.1 abc\r\n\r\n")));
            // Splitting on the message gives one more piece than the number of hits, so the
            // expected count is four cool-down messages over these six calls.
            Assert.Equal(4, h.Screen.Split(new[] { "Net Log Cool Down not ready" }, StringSplitOptions.None).Length - 1);
        }
    }

    [Fact]
    public void NetworkReportIsPostedAndStartsTheCoolDown()
    {
        using (Harness h = new Harness())
        {
            AppConfig.WebUrl_Domain = "cdn.game.example";
            AppConfig.ServerHost = "game.game.example";
            DPlusManager dplus = Start();
            // Waits up to 60 seconds for the success line, because the report is built from
            // several lookups and pings before it is posted.
            dplus.CheckNetworkInfo();
            string netlog = Path.Combine(h.DataDir, "netlog.txt");
            Assert.True(h.WaitFor("WWW ---- ok", 60), h.Screen);
            string report = File.ReadAllText(netlog);
            Assert.Contains("ip=127.0.0.1 supporter=loopback", report);
            Assert.Contains("ping1=", report);
            // The sign field is 32 lowercase hex digits.
            Assert.Matches("sign=[0-9a-f]{32}", report);
            // NetLog now holds a timestamp less than 3600 seconds old, so the cool down has
            // started again.
            Assert.True(DPlusManager.GetTimeStamp() - long.Parse(PlayerPrefs.GetString("NetLog")) < 3600);
            dplus.CheckNetworkInfo();
            Assert.Contains("Net Log Cool Down not ready", h.Screen);
        }
    }

    [Fact]
    public void NetworkReportGoesOnWhenThePublicIPIsNotJson()
    {
        using (Harness h = new Harness())
        {
            // The proxy answers only its first request, with the 8-byte body "not json" that its
            // Content-Length of 8 declares, so the public-IP answer cannot be parsed.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Serve("HTTP/1.1 200 OK\r\nContent-Length: 8\r\n\r\nnot json"));
            Start().CheckNetworkInfo();
            // The report carries on and logs ip as unknown.
            Assert.True(h.WaitFor("ip = unknown"), h.Screen);
        }
    }

    [Fact]
    public void NetworkReportIsSentWhenAPingedHostHasNoAddress()
    {
        using (Harness h = new Harness())
        {
            h.Load("GameScene");
            // Waits for the download query, so the scene's DPlusManager.Instance is up and has
            // finished its own lookups.
            Assert.True(h.WaitFor("是否开始下载"), h.Screen);
            // With only cdn.game.example listed, any other pinged host gets no address from HTTP
            // DNS.
            File.WriteAllText(Path.Combine(h.DataDir, "hosts.txt"), "cdn.game.example 127.0.0.1\n");
            DPlusManager.Instance.CheckNetworkInfo();
            Assert.True(h.WaitFor("WWW ---- ok", 60), h.Screen);
            // ping1 is empty, yet the report is still posted.
            Assert.Contains("ping1= ping2=", File.ReadAllText(Path.Combine(h.DataDir, "netlog.txt")));
        }
    }
}
