using System.Collections;

public enum ShareSdkResult
{
    Success,
    Fail,
    Cancel,
}

public delegate void ShareResultDelegate(ShareSdkResult result);

public delegate void GetFriendResultDelegate(ShareSdkResult result, Hashtable friends);

/// <summary>The game's own ids of the third-party platforms.</summary>
public enum Third_Platform
{
    None = 0,
    QQ = 1,
    Wechart = 2,
}
