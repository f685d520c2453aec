/*
 * Wraps the ShareSDK component on the same GameObject and exposes it through a static Instance,
 * which Awake sets and OnDestroy clears. Start hooks the SDK's result callbacks to the handlers
 * here, so authorize, share and user-info calls need Start to have run first, or ssdk is still
 * null. A successful authorization chains straight into a user-info request, whose handler logs
 * the profile and the stored auth info. Share results are reduced to a ShareSdkResult and passed
 * to the delegate that DoShare saved. Static helpers map between the game's Third_Platform numbers
 * and the SDK's PlatformType.
 */
using UnityEngine;
using System.Collections;
using cn.sharesdk.unity3d;

public class ShareManager : MonoBehaviour {
    /// <summary>
    /// Taken in Start from this GameObject; every instance method dereferences it.
    /// </summary>
    private ShareSDK ssdk;
    /// <summary>
    /// Set by each DoShare call and kept afterwards, so a later share result still reaches the most
    /// recent callback.
    /// </summary>
    private ShareResultDelegate m_shareDelegate;
    private GetFriendResultDelegate m_getFriendDelegate;

    /// <summary>
    /// Null before any Awake and after OnDestroy.
    /// </summary>
    public static ShareManager Instance = null;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        ssdk = gameObject.GetComponent<ShareSDK>();
        // These are plain assignments, so they replace any handlers already set on the component.
        ssdk.authHandler = OnAuthResultHandler;
        ssdk.shareHandler = OnShareResultHandler;
        ssdk.showUserHandler = OnGetUserInfoResultHandler;
        ssdk.getFriendsHandler = OnGetFriendsResultHandler;
        ssdk.followFriendHandler = OnFollowFriendResultHandler;
    }

    public void CancelAuthorize(PlatformType platformType)
    {
        if (ssdk.IsClientValid(platformType))
        { }

        Debug.Log("Client Vaild = " + ssdk.IsClientValid(platformType) + "   platform = " + platformType.ToString());
        ssdk.CancelAuthorize(platformType);
    }

    public void Authorize(PlatformType platformType)
    {
        ssdk.Authorize(platformType);
    }

    public void GetUserInfo(PlatformType platformType)
    {
        ssdk.GetUserInfo(platformType);
    }

    #region Event Handlers

    /// <summary>
    /// On success it requests the same platform's user profile; failures read the "stack" and "msg"
    /// entries of result.
    /// </summary>
    void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("authorize success !" + "Platform :" + type);
            GetUserInfo(type);
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);

        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    private void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // The result is encoded and logged before the state is checked, whatever the outcome.
        print(MiniJSON.jsonEncode(result));
        print("State = " + (int)state);

        if (state == ResponseState.Success)
        {
            print("get user info result :");
            print("Get userInfo success !" + "Platform :" + type);

            // Reads the credentials the SDK kept from the earlier authorization of this platform.
            Hashtable authInfo = ssdk.GetAuthInfo(type);
            print("authInfo result :");
            print(MiniJSON.jsonEncode(authInfo));
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // Starts as Success, so any state other than Fail or Cancel is reported as Success.
        ShareSdkResult shareResult = ShareSdkResult.Success;
        if (state == ResponseState.Success)
        {
            Debug.Log("ShareSDK - share success: ");
            Debug.Log(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            Debug.Log("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
            shareResult = ShareSdkResult.Fail;
        }
        else if (state == ResponseState.Cancel)
        {
            Debug.Log("ShareSDK - share cancel !");
            shareResult = ShareSdkResult.Cancel;
        }

        // The delegate is not cleared after the call.
        if (m_shareDelegate != null)
            m_shareDelegate(shareResult);
    }

    void OnGetFriendsResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        ShareSdkResult shareResult = ShareSdkResult.Success;
        if (state == ResponseState.Success)
        {
            Debug.Log("ShareSDK - get friend list success: ");
            Debug.Log(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            // Friend-list failures read "error_code" and "error_msg" rather than the "stack" and
            // "msg" keys used by the other handlers.
            Debug.Log("ShareSDK - get friend list fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
            shareResult = ShareSdkResult.Fail;
        }
        else if (state == ResponseState.Cancel)
        {
            Debug.Log("ShareSDK - get friend list cancel !");
            shareResult = ShareSdkResult.Cancel;
        }

        // The second argument is always null, so the friend data in result is not passed on.
        if (m_getFriendDelegate != null)
            m_getFriendDelegate(shareResult, null);
    }

    void OnFollowFriendResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("Follow friend successfully !");
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    #endregion

    #region Helper functions
    /// <summary>
    /// Only QQ and Wechart have a match; any other number, including values outside the enum,
    /// yields PlatformType.Unknown.
    /// </summary>
    public static PlatformType GetPlatformTypeFromSelfDefine(int type)
    {
        PlatformType platformType = PlatformType.Unknown;
        switch ((Third_Platform)type)
        {
            case Third_Platform.QQ:
                platformType = PlatformType.QQ;
                break;
            case Third_Platform.Wechart:
                platformType = PlatformType.WeChat;
                break;
        }
        return platformType;
    }

    /// <summary>
    /// Inverse of the mapping above: every platform except QQ and WeChat returns the integer value
    /// of Third_Platform.None.
    /// </summary>
    public static int GetSelfDefineByPlatformType(PlatformType type)
    {
        Third_Platform platformType = Third_Platform.None;
        switch (type)
        {
            case PlatformType.QQ:
                platformType = Third_Platform.QQ;
                break;
            case PlatformType.WeChat:
                platformType = Third_Platform.Wechart;
                break;
        }
        return (int)platformType;
    }

    // ref url please go to http://wiki.mob.com/faq-sharesdk-unity3d-20140511
    string GetAvatarUrl(PlatformType platform, Hashtable userInfo)
    {
        // Each platform stores its avatar under a different profile key. A missing key makes
        // Hashtable return null, and the ToString call then throws.
        switch (platform)
        {
            case PlatformType.QQ:
                return userInfo["figureurl_qq_2"].ToString(); //可以用userInfo["figureurl_qq_1"] 获取到一个40*40的有损头像。100像素的无损头像是userInfo["figureurl_qq_2"]
            case PlatformType.WeChat:
                return userInfo["headimgurl"].ToString();
            case PlatformType.SinaWeibo:
                return userInfo["avatar_hd"].ToString();
            case PlatformType.Facebook:
                // The Facebook avatar is nested: picture, then data, then url.
                return ((userInfo["picture"] as Hashtable)["data"] as Hashtable)["url"].ToString();
            case PlatformType.Twitter:
                return userInfo["profile_image_url_https"].ToString();
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Picks the profile key that holds the display name; any unlisted platform falls back to
    /// "name".
    /// </summary>
    string GetUserNameKey(PlatformType platform)
    {
        switch (platform)
        {
            case PlatformType.QQ:
                return "nickname";
            case PlatformType.WeChat:
                return "nickname";
            case PlatformType.SinaWeibo:
                return "screen_name";
            case PlatformType.Facebook:
                return "name";
            case PlatformType.Twitter:
                return "name";
            default:
                return "name";
        }
    }

    /// <summary>
    /// Both builders mark the content as an image share. This one takes a remote image URL, and the
    /// next one takes a local file path.
    /// </summary>
    public ShareContent CreateShareContent(string text, string title, string imageUrl)
    {
        ShareContent content = new ShareContent();
        content.SetText(text);
        content.SetImageUrl(imageUrl);
        content.SetTitle(title);
        content.SetShareType((int)ContentType.Image);
        return content;
    }

    public ShareContent CreateShareContentWithLocalImage(string text, string title, string imageFilePath)
    {
        ShareContent content = new ShareContent();
        content.SetText(text);
        content.SetImagePath(imageFilePath);
        content.SetTitle(title);
        content.SetShareType((int)ContentType.Image);
        return content;
    }

    public void DoShare(ShareResultDelegate resultDlg, ShareContent shareContent)
    {
        m_shareDelegate = resultDlg;
        // Opens the SDK's platform picker with no preset platform list. The outcome arrives later
        // in OnShareResultHandler.
        ssdk.ShowPlatformList(null, shareContent, 100, 100);
    }
    #endregion
}
