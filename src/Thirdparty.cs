/*
 * Sends login, logout, exit and user-info requests to the current Android activity through JNI,
 * and holds the resulting login state in static fields. Each bridge method fetches
 * UnityPlayer.currentActivity and calls a Java method by name, so those method names must exist on
 * the activity. A fixed list of AppConfig.ChannelID values decides which channels use a
 * third-party account. Login data is stored and checked only for those channels. SetLoginData
 * stores the returned string and notifies LogoPage when an instance exists.
 */
using UnityEngine;

public class Thirdparty
{
    /// <summary>
    /// IsLogined treats any non-empty value as logged in.
    /// </summary>
    public static string PlayerId = string.Empty;
    /// <summary>
    /// Raw login result, stored only on third-party channels; HasLoginData checks it.
    /// </summary>
    public static string PlayerDataToCheck = string.Empty;
    public static string PlayerExtraInfo = string.Empty;
    public static int TencentSelectedWakeUpPlatform = 0;

    /// <summary>
    /// Parameterless login; the two overloads below send a platform number or a data string to the
    /// same Java DoSdkLogin method.
    /// </summary>
    public static void LoginGame()
    {
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (jcUnityPlayer != null)
        {
            AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            joCurrentActivity.Call("DoSdkLogin");
        }
    }

    public static void LoginGame(int platform)
    {
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (jcUnityPlayer != null)
        {
            AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            joCurrentActivity.Call("DoSdkLogin", platform);
        }
    }

    public static void LoginGame(string data)
    {
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (jcUnityPlayer != null)
        {
            AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            joCurrentActivity.Call("DoSdkLogin", data);
        }
    }

    public static void AuthLostLoginForTencentSelected(int platform)
    {
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (jcUnityPlayer != null)
        {
            AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // Passes the platform number to the activity's LostAuthLogin.
            joCurrentActivity.Call("LostAuthLogin", platform);
        }
    }

    public static void LoginSuccessHintForTencentSelected()
    {
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (jcUnityPlayer != null)
        {
            AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            joCurrentActivity.Call("ShowLoginSuccessToast");
        }
    }


    public static void LogoutGame()
    {
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (jcUnityPlayer != null)
        {
            AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            joCurrentActivity.Call("DoSdkLogout");
        }
    }

    public static void ExitGame()
    {
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (jcUnityPlayer != null)
        {
            AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            joCurrentActivity.Call("ExitGame");
        }
    }

    public static void UploadUserInfo(string userInfo)
    {
        AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (jcUnityPlayer != null)
        {
            AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // Sends the caller's string unchanged to the activity's UploadUserInfo.
            joCurrentActivity.Call("UploadUserInfo", userInfo);
        }
    }

    public static bool UseThirdPartyAccount()
    {
        // Returns true for these twenty channel IDs only; every other ID returns false.
        if (AppConfig.ChannelID == 4
            || AppConfig.ChannelID == 5
            || AppConfig.ChannelID == 8
            || AppConfig.ChannelID == 11
            || AppConfig.ChannelID == 12
            || AppConfig.ChannelID == 13
            || AppConfig.ChannelID == 14
            || AppConfig.ChannelID == 15
            || AppConfig.ChannelID == 16
            || AppConfig.ChannelID == 17
            || AppConfig.ChannelID == 18
            || AppConfig.ChannelID == 19
            || AppConfig.ChannelID == 21
            || AppConfig.ChannelID == 25
            || AppConfig.ChannelID == 26
            || AppConfig.ChannelID == 32
            || AppConfig.ChannelID == 34
            || AppConfig.ChannelID == 101
            || AppConfig.ChannelID == 102
            || AppConfig.ChannelID == 103)
        {
            return true;
        }

        return false;
    }

    public static bool UseThirdpartyAccountAndLoginAfterUpdate()
    {
        // Every ID here is also in UseThirdPartyAccount's list. For example, channels 5 and 8
        // appear only in the first list, so this method returns false for them.
        if (AppConfig.ChannelID == 4
            || AppConfig.ChannelID == 13
            || AppConfig.ChannelID == 17
            || AppConfig.ChannelID == 18
            || AppConfig.ChannelID == 19
            || AppConfig.ChannelID == 21
            || AppConfig.ChannelID == 25
            || AppConfig.ChannelID == 26
            || AppConfig.ChannelID == 32
            || AppConfig.ChannelID == 34
            || AppConfig.ChannelID == 101
            || AppConfig.ChannelID == 102
            || AppConfig.ChannelID == 103)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Channel 4 is in both lists and returns true at once. Channel 5 is third-party but not in the
    /// second list, so it returns true only once PlayerDataToCheck is non-empty. Non-third-party
    /// channels always return true.
    /// </summary>
    public static bool CheckLoginDataInLogoPage()
    {
        if (!UseThirdPartyAccount())
            return true;

        if (UseThirdpartyAccountAndLoginAfterUpdate())
            return true;

        return HasLoginData();
    }

    public static bool HasLoginData()
    {
        // Channels that do not use a third-party account always count as having login data.
        if (UseThirdPartyAccount())
            return !string.IsNullOrEmpty(Thirdparty.PlayerDataToCheck);

        return true;
    }

    public static void SetLoginData(string ret)
    {
        // Null or empty input leaves all state unchanged.
        if (string.IsNullOrEmpty(ret))
            return;

        // Any non-empty result clears PlayerId, so IsLogined becomes false until something sets it
        // again.
        Thirdparty.PlayerId = string.Empty;
        Thirdparty.PlayerDataToCheck = string.Empty;
        if (Thirdparty.UseThirdPartyAccount())
        {
            Thirdparty.PlayerDataToCheck = ret;
        }

        // The logo page is notified only when an instance currently exists.
        if (LogoPage.Instance != null)
        { LogoPage.Instance.ChannelDataChanged(); }
    }

    public static void SetLoginExtraData(string data)
    {
        // Null or empty input keeps the previous extra info.
        if (string.IsNullOrEmpty(data))
            return;

        PlayerExtraInfo = data;
    }

    public static bool IsLogined()
    {
        return !string.IsNullOrEmpty(Thirdparty.PlayerId);
    }

    /// <summary>
    /// Clears the three string fields; TencentSelectedWakeUpPlatform keeps its value.
    /// </summary>
    public static void ResetData()
    {
        Thirdparty.PlayerId = string.Empty;
        Thirdparty.PlayerDataToCheck = string.Empty;
        Thirdparty.PlayerExtraInfo = string.Empty;
    }

    public static string GetIpAddress()
    {
        // Reads the local address from Unity's Network.player and logs it before returning it.
        string ip = Network.player.ipAddress;
        Debug.Log("IP Address is: " + ip);
        return ip;
    }
}
