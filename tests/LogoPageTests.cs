using System.IO;
using UnityEngine;
using Xunit;

public class LogoPageTests
{
    static GameObject ManagerOn() { return GameObject.Find("GameManager"); }

    [Fact]
    public void HappyPathResolvesTheHostsAndSwitchesGameManagerOn()
    {
        using (Harness h = new Harness())
        {
            h.Load("GameScene");
            Assert.True(h.RunUntil(() => ManagerOn() != null), h.Screen);
            Assert.Contains("[Screen] Version: 正式服V1.0-1", h.Screen);
            Assert.Equal("http://127.0.0.1/res", AppConfig.WebUrl);
            Assert.Equal("5373", AppConfig.SVNVersion);
            Assert.Equal(9000, AppConfig.ServerPort);
            foreach (string host in new[] { "gate.game.example", "cdn.game.example", "game.game.example" })
            {
                Assert.Equal("127.0.0.1", PlayerPrefs.GetString(host));
            }
        }
    }
}
