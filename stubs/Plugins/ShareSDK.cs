// Stand-in for ShareSDK, the social platforms' sign-in and share service (not the SDK): each
// request is answered at once through its handler, with the state a test may set (Success by
// default) and a result table built from the request.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { Unknown = 0, SinaWeibo = 1, Facebook = 10, Twitter = 11, WeChat = 22, QQ = 24 }

    public enum ResponseState { Begin = 0, Success = 1, Fail = 2, Cancel = 3 }

    public enum ContentType { Auto = 0, Text = 1, Image = 2, Webpage = 4 }

    public class ShareContent
    {
        readonly Hashtable content = new Hashtable();

        public void SetText(string text) { content["text"] = text; }
        public void SetTitle(string title) { content["title"] = title; }
        public void SetImageUrl(string imageUrl) { content["imageUrl"] = imageUrl; }
        public void SetImagePath(string imagePath) { content["imagePath"] = imagePath; }
        public void SetShareType(int shareType) { content["type"] = shareType; }

        public Hashtable GetShareParamsStr() { return (Hashtable)content.Clone(); }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler shareHandler;
        public EventHandler showUserHandler;
        public EventHandler getFriendsHandler;
        public EventHandler followFriendHandler;

        /// <summary>How the platform answers the next requests; a test may set it.</summary>
        public ResponseState answer = ResponseState.Success;
        /// <summary>The platforms whose client app is on the device.</summary>
        public List<PlatformType> installedClients = new List<PlatformType>();

        readonly Dictionary<PlatformType, Hashtable> authorized = new Dictionary<PlatformType, Hashtable>();
        int reqID;

        void Answer(EventHandler handler, PlatformType type, Hashtable request)
        {
            Hashtable result = answer == ResponseState.Fail ? new Hashtable { { "stack", "ShareSDK" }, { "msg", type + " refused the request" }, { "error_code", 1 }, { "error_msg", type + " refused the request" } } : request;
            if (handler != null) handler(++reqID, answer, type, result);
        }

        public bool IsClientValid(PlatformType type) { return installedClients.Contains(type); }

        public void Authorize(PlatformType type)
        {
            // Signs in with no platform app or user: a Success answer stores a made-up user id and
            // a token built from the device id.
            if (answer == ResponseState.Success) authorized[type] = new Hashtable { { "userID", type + "-user" }, { "token", SystemInfo.deviceUniqueIdentifier + type } };
            Answer(authHandler, type, new Hashtable { { "platform", (int)type } });
        }

        public void CancelAuthorize(PlatformType type) { authorized.Remove(type); }

        public void GetUserInfo(PlatformType type)
        {
            Hashtable info = authorized.ContainsKey(type) ? new Hashtable { { "userID", authorized[type]["userID"] }, { "nickname", authorized[type]["userID"] } } : new Hashtable();
            Answer(showUserHandler, type, info);
        }

        public Hashtable GetAuthInfo(PlatformType type)
        {
            return authorized.ContainsKey(type) ? (Hashtable)authorized[type].Clone() : new Hashtable();
        }

        public void ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            // Shares straight to the first platform given instead of showing a menu to pick from,
            // and reports Unknown for an empty list.
            Answer(shareHandler, platforms == null || platforms.Length == 0 ? PlatformType.Unknown : platforms[0], content.GetShareParamsStr());
        }
    }

    public static class MiniJSON
    {
        public static string jsonEncode(object json) { return Newtonsoft.Json.JsonConvert.SerializeObject(json); }
    }
}
