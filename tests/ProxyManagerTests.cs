/*
 * Drives ProxyManager against the local Harness, whose port and data directory serve the game gate
 * and CDN host names used in the URLs. DoRequest and DoDownload answer through callbacks, so each
 * test blocks on a ManualResetEvent that the callback sets, for at most 30 seconds. Failures
 * arrive as the callback's error string, such as NotFound or ConnectFailure.
 */
using System.IO;
using System.Threading;
using PriveTec;
using Xunit;

public class ProxyManagerTests
{
    [Fact]
    public void RequestAndDownloadGoThroughTheProxy()
    {
        using (Harness h = new Harness())
        {
            ManualResetEvent done = new ManualResetEvent(false);
            // Starting error at "none" makes Assert.Null prove that the callback wrote null.
            string text = null, error = "none";
            ProxyManager.Instance.DoRequest("http://gate.game.example:" + h.Port + "/FoodGame/ServerInfo", DataDecode.EncryptLuaProto("{}"), (t, e) => { text = t; error = e; done.Set(); });
            Assert.True(done.WaitOne(30000));
            Assert.Null(error);
            Assert.Contains("\"ServerList\"", DataDecode.DecryptLuaProto(text));

            byte[] bytes = null;
            done.Reset();
            ProxyManager.Instance.DoDownload("http://cdn.game.example/res/lua/main.lua", (b, e) => { bytes = b; error = e; done.Set(); });
            Assert.True(done.WaitOne(30000));
            Assert.Null(error);
            Assert.Equal(File.ReadAllBytes(Path.Combine(h.DataDir, "cdn/res/lua/main.lua")), bytes);
        }
    }

    [Fact]
    public void FailuresAreReportedToTheCallback()
    {
        using (Harness h = new Harness())
        {
            string error = null;
            // The result is checked as soon as Download returns, so its callback has already run
            // by then.
            ProxyManager.Instance.Download(new System.Net.WebProxy(AppConfig.ProxyAddress), "http://cdn.game.example/res/missing.lua", (b, e) => error = e);
            Assert.Equal("NotFound", error);

            // A port is taken for the proxy and then closed, so connecting through it fails.
            AppConfig.ProxyAddress = "http://127.0.0.1:" + h.SilentPort();
            h.CloseSilent();
            ManualResetEvent done = new ManualResetEvent(false);
            ProxyManager.Instance.DoRequest("http://gate.game.example/FoodGame/ServerInfo", "", (t, e) => { error = e; done.Set(); });
            Assert.True(done.WaitOne(30000));
            Assert.Equal("ConnectFailure", error);
        }
    }
}
