/*
 * Checks the static Thirdparty, IAPHelper and notification helpers. AndroidJavaObject records each
 * Java call as text in a shared list, so the first test compares exact methods and arguments in
 * order. The later tests switch AppConfig.ChannelID to see how each channel handles login data,
 * and show that the logo page waits for that data before the game scene creates its GameManager.
 */
using UnityEngine;
using Xunit;

public class ThirdpartyTests
{
    /// <summary>
    /// Recorded calls begin with the Java class path and static field, followed by the method name
    /// and its arguments.
    /// </summary>
    const string Activity = "com.unity3d.player.UnityPlayer.currentActivity.";
    const string Notifications = "net.agasper.unitynotification.UnityNotificationManager.";

    [Fact]
    public void CallsReachTheAndroidSide()
    {
        // The call list is static and shared by all tests, so it is emptied before recording.
        AndroidJavaObject.calls.Clear();
        Thirdparty.LoginGame();
        Thirdparty.LoginGame(2);
        Thirdparty.LoginGame("token");
        Thirdparty.AuthLostLoginForTencentSelected(1);
        Thirdparty.LoginSuccessHintForTencentSelected();
        Thirdparty.LogoutGame();
        Thirdparty.ExitGame();
        Thirdparty.UploadUserInfo("{\"level\":3}");
        IAPHelper.StartBuy(2, "gold_60");
        NotificationScheduler.SetActivityClassName("com.game.MainActivity");
        // The 90 second delay appears as 90000 milliseconds, and the message is passed twice.
        NotificationScheduler.ScheduleNotification(7, "午餐", "开店啦", 90);
        // Here 5 seconds becomes 5000, the three booleans become 0, 1, 1, and the colour packs as
        // 1×65536 + 2×256 + 3 = 66051. In both notifications, the activity name set earlier is the
        // last argument.
        LocalNotification.SendRepeatingNotification(8, 5, 86400000L, "t", "m", new Color32(1, 2, 3, 255), false, true, true, "big");
        // Each id in the array gets its own CancelNotification, in array order.
        NotificationScheduler.CleanNotification(new[] { 7, 8 });
        Assert.Equal(new[]
        {
            Activity + "DoSdkLogin()", Activity + "DoSdkLogin(2)", Activity + "DoSdkLogin(\"token\")",
            Activity + "LostAuthLogin(1)", Activity + "ShowLoginSuccessToast()", Activity + "DoSdkLogout()",
            Activity + "ExitGame()", Activity + "UploadUserInfo(\"{\"level\":3}\")", Activity + "BuyProduct(2, \"gold_60\")",
            Notifications + "SetNotification(7, 90000, \"午餐\", \"开店啦\", \"开店啦\", 1, 0, 0, \"\", \"app_icon\", 8421504, 0, \"com.game.MainActivity\")",
            Notifications + "SetRepeatingNotification(8, 5000, \"t\", \"m\", \"m\", 86400000, 0, 1, 1, \"big\", \"app_icon\", 66051, \"com.game.MainActivity\")",
            Notifications + "CancelNotification(7)", Notifications + "CancelNotification(8)",
        }, AndroidJavaObject.calls);
        // Parse throws unless the returned text is a valid IP address.
        System.Net.IPAddress.Parse(Thirdparty.GetIpAddress());
    }

    [Fact]
    public void ChannelRulesAndLoginData()
    {
        using (new Harness())
        {
            AppConfig.ChannelID = 1;
            Assert.False(Thirdparty.UseThirdPartyAccount());
            Assert.True(Thirdparty.CheckLoginDataInLogoPage());
            // Channel 1 discards the data it is given, yet still reports having login data.
            Thirdparty.SetLoginData("ignored for this channel");
            Assert.Equal(string.Empty, Thirdparty.PlayerDataToCheck);
            Assert.True(Thirdparty.HasLoginData());

            AppConfig.ChannelID = 4;
            Assert.True(Thirdparty.UseThirdpartyAccountAndLoginAfterUpdate());
            Assert.True(Thirdparty.CheckLoginDataInLogoPage());
            // Channel 4 logs in through the third party after the update, and starts with no login
            // data.
            Assert.False(Thirdparty.HasLoginData());

            AppConfig.ChannelID = 5;
            Assert.True(Thirdparty.UseThirdPartyAccount());
            Assert.False(Thirdparty.UseThirdpartyAccountAndLoginAfterUpdate());
            Assert.False(Thirdparty.CheckLoginDataInLogoPage());
            Thirdparty.PlayerId = "p1";
            Assert.True(Thirdparty.IsLogined());
            // Null login data leaves the logged-in state unchanged.
            Thirdparty.SetLoginData(null);
            Assert.True(Thirdparty.IsLogined());
            // Real login data clears the logged-in state and is kept for checking.
            Thirdparty.SetLoginData("login-data");
            Assert.False(Thirdparty.IsLogined());
            Assert.Equal("login-data", Thirdparty.PlayerDataToCheck);
            Assert.True(Thirdparty.CheckLoginDataInLogoPage());
            Thirdparty.SetLoginExtraData("");
            Thirdparty.SetLoginExtraData("extra");
            Assert.Equal("extra", Thirdparty.PlayerExtraInfo);
            Thirdparty.TencentSelectedWakeUpPlatform = 2;
            // ResetData empties the three strings but keeps the chosen wake-up platform.
            Thirdparty.ResetData();
            Assert.Equal(string.Empty, Thirdparty.PlayerDataToCheck + Thirdparty.PlayerExtraInfo + Thirdparty.PlayerId);
            Assert.Equal(2, Thirdparty.TencentSelectedWakeUpPlatform);
        }
    }

    [Fact]
    public void LogoPageWaitsForChannelLoginData()
    {
        using (Harness h = new Harness())
        {
            AppConfig.ChannelID = 5;
            LogoPage.FirstEnter = false;
            AndroidJavaObject.calls.Clear();
            h.Load("GameScene");
            Assert.True(h.WaitFor("正在获取游戏服务器信息..."), h.Screen);
            // With no login data yet, no GameManager appears within the short limit, though the
            // SDK login has already been requested.
            Assert.False(h.RunUntil(() => GameObject.Find("GameManager") != null, 3));
            Assert.Contains(Activity + "DoSdkLogin()", AndroidJavaObject.calls);
            Thirdparty.SetLoginData("login-data");
            // Once the data arrives, the scene goes on to create GameManager.
            Assert.True(h.RunUntil(() => GameObject.Find("GameManager") != null), h.Screen);
        }
    }
}
