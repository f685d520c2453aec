/*
 * Follows LogoPage from loading the game scene through host lookups, the version check in
 * serverinfo.json and the network checks, up to the point where it switches GameManager on or
 * shows a message box. Before loading the scene, each test changes serverinfo.json or hosts.txt in
 * the Harness data directory, or changes AppConfig and the proxy variables. It then waits on
 * Screen text or on ManagerOn. Buttons are pressed with Player.Click. A restart is seen as a
 * RestartGame object, followed by a new LogoPage.Instance.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LogoPageTests
{
    /// <summary>
    /// GameObject.Find returns only active objects, so this stays null until GameManager is
    /// switched on.
    /// </summary>
    static GameObject ManagerOn() { return GameObject.Find("GameManager"); }

    [Fact]
    public void HappyPathResolvesTheHostsAndSwitchesGameManagerOn()
    {
        using (Harness h = new Harness())
        {
            h.Load("GameScene");
            Assert.True(h.RunUntil(() => ManagerOn() != null), h.Screen);
            Assert.Contains("[Screen] Version: 正式服V1.0-1", h.Screen);
            // The resource URL uses the address the lookup found, not the host name.
            Assert.Equal("http://127.0.0.1/res", AppConfig.WebUrl);
            Assert.Equal("5373", AppConfig.SVNVersion);
            Assert.Equal(9000, AppConfig.ServerPort);
            foreach (string host in new[] { "gate.game.example", "cdn.game.example", "game.game.example" })
            {
                // All three hosts end up cached in PlayerPrefs under their own names.
                Assert.Equal("127.0.0.1", PlayerPrefs.GetString(host));
            }
        }
    }

    /// <summary>
    /// A plain text replace; if the from text is not in the file exactly as written, nothing
    /// changes.
    /// </summary>
    static void EditServerInfo(Harness h, string from, string to)
    {
        string file = Path.Combine(h.DataDir, "serverinfo.json");
        File.WriteAllText(file, File.ReadAllText(file).Replace(from, to));
    }

    [Fact]
    public void VersionOutcomes()
    {
        // Maintenance: the message, and its button restarts through LoadingScene back to GameScene.
        using (Harness h = new Harness())
        {
            // A Status of 4 brings up the maintenance message instead of going on.
            EditServerInfo(h, "\"Status\": 1", "\"Status\": 4");
            h.Load("GameScene");
            Assert.True(h.WaitFor("TXT_Message: 服务器维护中，请稍后再试"), h.Screen);
            LogoPage first = LogoPage.Instance;
            Assert.True(Player.Click("LogoPage/Panel/MessageBox/BTN_Confirm"));
            Assert.True(h.RunUntil(() => GameObject.Find("RestartGame") != null));
            Assert.True(h.RunUntil(() => LogoPage.Instance != null && LogoPage.Instance != first));
            // The first LogoPage was destroyed by the restart.
            Assert.True(first == null);
        }
        // Out of range: the package update, whose button opens the link.
        using (Harness h = new Harness())
        {
            // Major version 2 is outside the served range of 1.0 to 1.0, so the package download
            // is required.
            AppConfig.MajorVersion = 2;
            h.Load("GameScene");
            Assert.True(h.WaitFor("TXT_Message: 请下载新版本"), h.Screen);
            Assert.Contains("Label: 下载", h.Screen);
            Assert.True(Player.Click("LogoPage/Panel/MessageBox/BTN_Confirm"));
            Assert.Contains("[OpenURL] http://127.0.0.1/package/game.apk", h.Screen);
        }
        // In range across major versions: 2.0 lies between 1.5 and 2.3.
        using (Harness h = new Harness())
        {
            AppConfig.MajorVersion = 2;
            EditServerInfo(h, "1.0:1.0:0.9", "1.5:2.3:0.9");
            h.Load("GameScene");
            Assert.True(h.RunUntil(() => ManagerOn() != null), h.Screen);
        }
        // Optional update: the query; confirm opens the link, cancel goes on.
        using (Harness h = OptionalUpdate())
        {
            Assert.True(Player.Click("LogoPage/Panel/QueryBox/BTN_Confirm"));
            Assert.Contains("[OpenURL] http://127.0.0.1/package/game.apk", h.Screen);
            // After confirm the flow stops there: WebUrl_Domain stays empty for a full second.
            Assert.False(h.RunUntil(() => AppConfig.WebUrl_Domain != string.Empty, 1));
        }
        using (Harness h = OptionalUpdate())
        {
            Assert.True(Player.Click("LogoPage/Panel/QueryBox/BTN_Cancel"));
            // Cancel skips the optional update and carries on to GameManager.
            Assert.True(h.RunUntil(() => ManagerOn() != null), h.Screen);
        }
    }

    static Harness OptionalUpdate()
    {
        Harness h = new Harness();
        EditServerInfo(h, "1.0:1.0:0.9", "1.0:1.1:0.9");
        // A wider upper bound together with hintSwitch 1 turns the forced update into a query.
        EditServerInfo(h, "\"hintSwitch\": 0", "\"hintSwitch\": 1");
        h.Load("GameScene");
        Assert.True(h.WaitFor("TXT_Message: 有新版本，是否更新？"), h.Screen);
        return h;
    }

    [Fact]
    public void UnreachableGateRetriesThenGoesThroughTheProxy()
    {
        using (Harness h = new Harness())
        {
            // The gate answers the HTTP DNS probe, then goes silent; the proxy reaches it by name.
            AppConfig.GatePort = h.SilentPort(1);
            System.Environment.SetEnvironmentVariable("http_proxy", null);
            // Faster game time shortens the waits between the ten retries.
            Time.timeScale = 10f;
            h.Load("GameScene");
            Assert.True(h.WaitFor("正在获取中心服务器信息(第10次尝试)..."), h.Screen);
            Assert.True(h.WaitFor("正在以代理模式获取中心服务器信息..."), h.Screen);
            // Normal speed again for the proxy request.
            Time.timeScale = 1f;
            Assert.True(h.RunUntil(() => ManagerOn() != null), h.Screen);
            Assert.True(AppConfig.OpenProxy);
            // Through the proxy, WebUrl keeps the CDN host name instead of an address.
            Assert.Equal("http://cdn.game.example/res", AppConfig.WebUrl);
        }
    }

    [Fact]
    public void HttpDnsFailureShowsE1AndItsButtons()
    {
        using (Harness h = new Harness())
        {
            // hosts.txt no longer lists the gate, so HTTP DNS has no answer for it.
            File.WriteAllText(Path.Combine(h.DataDir, "hosts.txt"), "cdn.game.example 127.0.0.1\n");
            h.Load("GameScene");
            Assert.True(h.WaitFor("TXT_Message: 中心服务器连接失败(E1)"), h.Screen);
            // The failed lookup stops: no more attempts while the message is up.
            h.RunUntil(() => false, 1);
            // Exactly three failed gate lookups are logged, and none are added in the second that
            // follows.
            Assert.Equal(3, h.Screen.Split(new[] { "D+ ----- gate.game.example ---- Fail" }, System.StringSplitOptions.None).Length - 1);
            Assert.True(Player.Click("LogoPage/Panel/MessageBox/BTN_Upload"));
            Assert.Contains("[InAppBrowser] http://support.game.example/wx/upload_question.html", h.Screen);
            // The retry goes through the proxy, which the failure switched on.
            Assert.True(Player.Click("LogoPage/Panel/MessageBox/BTN_Confirm"));
            // The failure switched the proxy on, so the retry reaches the gate through it.
            Assert.True(h.RunUntil(() => ManagerOn() != null), h.Screen);
        }
    }

    [Fact]
    public void SystemResolverGateIsProbedInItsOwnTimeOut()
    {
        // HTTP DNS knows no address; the system resolver's gate is silent, so it is not kept.
        using (Harness h = new Harness())
        {
            System.Environment.SetEnvironmentVariable("http_proxy", null);
            // localhost is resolved by the system resolver, not by HTTP DNS.
            AppConfig.GateHost = "localhost";
            AppConfig.GatePort = h.SilentPort();
            h.Load("GameScene");
            Assert.True(h.WaitFor("TXT_Message: 中心服务器连接失败(E1)"), h.Screen);
            // The silent gate at that address is not cached.
            Assert.Equal(string.Empty, PlayerPrefs.GetString("localhost"));
        }
        // HTTP DNS times out; the system resolver's gate still gets its own time to answer.
        using (Harness h = new Harness())
        {
            System.Environment.SetEnvironmentVariable("http_proxy", null);
            AppConfig.GateHost = "localhost";
            // A silent HTTP DNS server makes its lookup time out. The 3× speed shortens that wait
            // without cutting into the resolver's own probe.
            AppConfig.DPlusServer = "127.0.0.1:" + h.SilentPort();
            Time.timeScale = 3f;
            h.Load("GameScene");
            Assert.True(h.WaitFor("Local ----- localhost ---- 127.0.0.1"), h.Screen);
        }
    }

    [Fact]
    public void UnreachableResourceHostGoesThroughTheProxy()
    {
        using (Harness h = new Harness())
        {
            // Known to no resolver, and silent by name through the proxy.
            File.WriteAllText(Path.Combine(h.DataDir, "hosts.txt"), "gate.game.example 127.0.0.1\n");
            System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + h.SilentPort());
            // no_proxy keeps loopback requests off the silent proxy.
            System.Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");
            h.Load("GameScene");
            Assert.True(h.RunUntil(() => ManagerOn() != null), h.Screen);
            Assert.True(AppConfig.OpenProxy);
            Assert.Equal("http://cdn.game.example/res", AppConfig.WebUrl);
            // No address is cached for a host that was reached only by name.
            Assert.Equal(string.Empty, PlayerPrefs.GetString("cdn.game.example"));
        }
    }

    [Fact]
    public void ResourceLookupGoesOnToHttpDnsAfterATimedOutCandidate()
    {
        using (Harness h = new Harness())
        {
            h.Load("GameScene");
            // Waits until the first start reaches the download query, so the manager is free for
            // the lookup below.
            Assert.True(h.WaitFor("是否开始下载"), h.Screen);
            // The system resolver's candidate is silent through the proxy; HTTP DNS is reached directly.
            File.AppendAllText(Path.Combine(h.DataDir, "hosts.txt"), "localhost 127.0.0.1\n");
            // HTTP DNS is reached at localhost, which no_proxy keeps off the proxy.
            AppConfig.DPlusServer = "localhost:" + h.Port;
            System.Environment.SetEnvironmentVariable("no_proxy", "localhost");
            System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + h.SilentPort());
            // With the second argument true, the call returns null at once, and the lookup goes on
            // over later frames.
            Assert.Null(DPlusManager.Instance.GetDomainAddress("localhost", true));
            Assert.True(h.WaitFor("Local Analyse ----- localhost ---- Fail"), h.Screen);
            // Restoring the proxy lets the remaining steps run.
            System.Environment.SetEnvironmentVariable("http_proxy", AppConfig.ProxyAddress);
            Assert.True(h.WaitFor("localhost ---- 127.0.0.1"), h.Screen);
            // The answer comes from HTTP DNS after the system resolver's candidate failed.
            Assert.Contains("D+ ----- localhost ---- 127.0.0.1", h.Screen);
        }
    }

    [Fact]
    public void NetworkChangeShowsE4AndRestarts()
    {
        using (Harness h = new Harness())
        {
            h.Load("GameScene");
            PlayerLoop.RunFrame();
            // Switching from LAN to carrier data while the page runs brings up the E4 message.
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            Assert.True(h.WaitFor("TXT_Message: 网络错误(E4)"), h.Screen);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // Reachability is restored first, so the restart that follows is not stopped again.
            Assert.True(Player.Click("LogoPage/Panel/MessageBox/BTN_Confirm"));
            Assert.True(h.RunUntil(() => GameObject.Find("RestartGame") != null));
        }
    }
}
