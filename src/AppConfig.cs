/// <summary>
/// The build's settings. Public and not readonly: the logo page overwrites the server fields with
/// what the gate answers, and the start may set any of them by name.
/// </summary>
public static class AppConfig
{
    public static string ServerName = "正式服";
    public static int MajorVersion = 1;
    public static int MinorVersion = 0;
    public static int ChannelID = 1;

    public static string GateHost = "gate.game.example";
    public static int GatePort = 8080;
    public static string HttpPrefix = "http://";
    // The HTTP DNS server, host[:port].
    public static string DPlusServer = "119.29.29.29";
    public static string ProxyAddress = "http://proxy.game.example:8080";
    public static bool OpenProxy = false;
    public static bool IsCheckMode = false;

    public static string ServerHost = string.Empty;
    public static string ServerHost_Domain = string.Empty;
    public static int ServerPort = 0;
    public static string WebUrl = string.Empty;
    public static string WebUrl_Domain = string.Empty;
    public static string SVNVersion = GameVersion.SvnVersion.ToString();
    public static bool BgUpdate = false;
    public static string SpecialSwitch = string.Empty;

    // Height over width past which an Android screen is taken as full-screen (see ScreenAdapter).
    public static float AndroidFullScreenPanelThreshold = 1.9f;
}
