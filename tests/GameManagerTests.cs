/*
 * Drives GameManager's extraction and update flow through the game scene. Three sets of files are
 * involved: packaged files under streamingAssetsPath, the served CDN tree in DataDir/cdn/res, and
 * the player's copies under persistentDataPath. A test reaches the update-size query, clicks its
 * confirm button, waits for LogoPage to go away, then compares the local files with the CDN ones.
 * StartManager lets LogoPage stall on a silent gate, then sets AppConfig.WebUrl and switches
 * GameManager on by hand, so each test chooses the CDN the download uses. Failures are read back
 * from the message-box text in Screen.
 */
using System;
using System.IO;
using LuaFramework;
using UnityEngine;
using Xunit;

public class GameManagerTests
{
    /// <summary>
    /// The served copy of a resource path.
    /// </summary>
    static string Cdn(Harness h, string path) { return Path.Combine(h.DataDir, "cdn", "res", path); }

    /// <summary>
    /// The player's local copy of the same path.
    /// </summary>
    static string Local(string path) { return Path.Combine(Application.persistentDataPath, path); }

    [Fact]
    public void ExtractsThenUpdatesToResourceInited()
    {
        using (Harness h = new Harness())
        {
            Directory.CreateDirectory(Path.Combine(Application.streamingAssetsPath, "lua"));
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "lua", "main.lua"), "-- packaged\n");
            // A packaged files.txt in streamingAssets makes the first start extract into
            // persistentDataPath before it checks for updates.
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "files.txt"), "lua/main.lua|0|12\n");
            h.Load("GameScene");
            Assert.True(h.WaitFor("此次更新大小约为0.01MB"), h.Screen);
            // Extraction has finished by the time the update query shows.
            Assert.Contains("Progress: 解压完成", h.Screen);
            Assert.True(Player.Click("LogoPage/Panel/QueryBox/BTN_Confirm"));
            Assert.True(h.RunUntil(() => LogoPage.Instance == null), h.Screen);
            // The first of three resource downloads is lua/main.lua.
            Assert.Contains("Progress: 更新进度： 1/3lua/main.lua", h.Screen);
            Assert.Contains("Progress: 更新完成", h.Screen);
            foreach (string file in new[] { "files.txt", "lua/main.lua", "lua/config.lua", "ui/logo.unity3d" })
            {
                // files.txt is compared as well, so the local list equals the CDN list after the
                // update.
                Assert.Equal(File.ReadAllText(Cdn(h, file)), File.ReadAllText(Local(file)));
            }

            // A second start with the files in place downloads nothing and asks nothing.
            int before = h.Screen.Length;
            PlayerLoop.Reset();
            h.Load("GameScene");
            Assert.True(h.WaitFor("ResourceInited"));
            string second = h.Screen.Substring(before);
            Assert.DoesNotContain("此次更新", second);
            Assert.DoesNotContain(".lua 200", second);
        }
    }

    /// <summary>GameManager switched on while the logo page waits for a silent gate.</summary>
    static void StartManager(Harness h, string webUrl)
    {
        Environment.SetEnvironmentVariable("http_proxy", null);
        System.Net.WebRequest.DefaultWebProxy = null;
        AppConfig.GateHost = "127.0.0.1";
        AppConfig.GatePort = h.SilentPort();
        h.Load("GameScene");
        PlayerLoop.RunFrame();
        AppConfig.WebUrl = webUrl;
        LogoPage.Instance.GameManager.SetActive(true);
    }

    [Fact]
    public void OnlyChangedFilesAreDownloadedAndCounted()
    {
        using (Harness h = new Harness())
        {
            // 2621440 bytes is 2.5 × 1048576, which the query shows as 2.50MB. The other three
            // files are copied into place below, so big.bin is the only download that counts.
            File.WriteAllBytes(Cdn(h, "big.bin"), new byte[2621440]);
            File.AppendAllText(Cdn(h, "files.txt"), "big.bin|8354dcaa18a1ecb52d0895bf00888c44|2621440\n");
            Directory.CreateDirectory(Local("lua"));
            Directory.CreateDirectory(Local("ui"));
            foreach (string file in new[] { "lua/main.lua", "lua/config.lua", "ui/logo.unity3d" }) File.Copy(Cdn(h, file), Local(file));
            // A local files.txt that differs from the CDN's is what starts the update check.
            File.WriteAllText(Local("files.txt"), "old list\n");
            // Although a packaged list is present, no extraction is logged, because the local
            // files already exist.
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "files.txt"), "lua/main.lua|0|12\n");
            StartManager(h, "http://127.0.0.1:" + h.Port + "/res");

            Assert.True(h.WaitFor("此次更新大小约为2.50MB"), h.Screen);
            Assert.True(Player.Click("LogoPage/Panel/QueryBox/BTN_Confirm"));
            Assert.True(h.RunUntil(() => LogoPage.Instance == null), h.Screen);
            Assert.DoesNotContain("解压", h.Screen);
            Assert.Contains("/res/big.bin 200", h.Screen);
            Assert.DoesNotContain(".lua 200", h.Screen);
            Assert.Equal(2621440, new FileInfo(Local("big.bin")).Length);
            // After the update, the local files.txt is replaced by the CDN's.
            Assert.Equal(File.ReadAllText(Cdn(h, "files.txt")), File.ReadAllText(Local("files.txt")));
        }
    }

    [Fact]
    public void TimeOutAndErrorsAreShown()
    {
        using (Harness h = new Harness())
        {
            // Faster game time brings the update-info time-out sooner.
            Time.timeScale = 10f;
            StartManager(h, "http://127.0.0.1:" + h.SilentPort() + "/res");
            Assert.True(h.WaitFor("TXT_Message: 获取更新信息超时"), h.Screen);
            GameObject box = GameObject.Find("LogoPage").transform.FindChild("Panel/MessageBox").gameObject;
            Assert.True(Player.Click("LogoPage/Panel/MessageBox/BTN_Confirm"));
            // Confirm hides the box and retries. The retry times out again, and the box comes back
            // with the same text.
            Assert.False(box.activeSelf);
            Assert.True(h.RunUntil(() => box.activeSelf), h.Screen);
            Assert.Equal("获取更新信息超时", box.transform.FindChild("TXT_Message").GetComponent<UILabel>().text);
        }
        using (Harness h = new Harness())
        {
            StartManager(h, "http://127.0.0.1:" + h.Port + "/missing");
            // A wrong path on the served CDN shows the HTTP status text.
            Assert.True(h.WaitFor("TXT_Message: 404 Not Found"), h.Screen);
        }
        using (Harness h = new Harness())
        {
            // With this file gone from the CDN, its download fails with NotFound.
            File.Delete(Cdn(h, "lua/config.lua"));
            StartManager(h, "http://127.0.0.1:" + h.Port + "/res");
            Assert.True(h.WaitFor("此次更新大小约为"), h.Screen);
            Assert.True(Player.Click("LogoPage/Panel/QueryBox/BTN_Confirm"));
            Assert.True(h.WaitFor("TXT_Message: 更新失败：lua/config.lua NotFound"), h.Screen);
            // The local files.txt is left empty after the failed update.
            Assert.Equal(string.Empty, File.ReadAllText(Local("files.txt")));
        }
    }

    [Fact]
    public void AbordThreadStopsARunningDownload()
    {
        using (Harness h = new Harness())
        {
            // This CDN port forwards only its first connection, which is enough for the query to
            // appear. Later connections are held and never answered.
            int cdn = h.SilentPort(1);
            StartManager(h, "http://127.0.0.1:" + cdn + "/res");
            Assert.True(h.WaitFor("此次更新大小约为"), h.Screen);
            Assert.True(Player.Click("LogoPage/Panel/QueryBox/BTN_Confirm"));
            // One second of frames lets a download start and hang on the silent port.
            h.RunUntil(() => false, 1);
            ThreadManager.AbordThread();
            // Without the abort, the closed connection would fail the download with a message.
            h.CloseSilent();
            Assert.False(h.WaitFor("更新失败", 2), h.Screen);
            // The aborted download leaves no lua/main.lua behind.
            Assert.False(File.Exists(Local("lua/main.lua")));
        }
    }
}
