/*
 * Checks ShareManager working over a ShareSDK component on the same GameObject. Authorizing writes
 * the user info to the harness screen, and each share reports one ShareSdkResult to the callback
 * passed with it. The field sdk.answer chooses how the SDK responds to the next share. Platform
 * numbers also convert both ways between Third_Platform and PlatformType.
 */
using cn.sharesdk.unity3d;
using UnityEngine;
using Xunit;

public class ShareManagerTests
{
    [Fact]
    public void AuthorizeAndShareReportTheirResults()
    {
        using (Harness h = new Harness())
        {
            GameObject go = new GameObject("ShareManager");
            ShareSDK sdk = go.AddComponent<ShareSDK>();
            ShareManager share = go.AddComponent<ShareManager>();
            // One frame runs so both components have started before ShareManager is used.
            PlayerLoop.RunFrame();

            share.Authorize(PlatformType.QQ);
            Assert.Contains("Get userInfo success !Platform :QQ", h.Screen);
            Assert.Contains("\"userID\":\"QQ-user\"", h.Screen);
            share.CancelAuthorize(PlatformType.QQ);
            Assert.Empty(sdk.GetAuthInfo(PlatformType.QQ));

            // Nullable results stay null whenever a callback is never called.
            ShareSdkResult? first = null, latest = null;
            share.DoShare(r => first = r, share.CreateShareContent("text", "title", "http://cdn.game.example/a.png"));
            Assert.Equal(ShareSdkResult.Success, first);
            Assert.Contains("\"imageUrl\":\"http://cdn.game.example/a.png\"", h.Screen);
            first = null;
            sdk.answer = ResponseState.Fail;
            share.DoShare(r => latest = r, share.CreateShareContentWithLocalImage("text", "title", "/tmp/a.png"));
            Assert.Equal(ShareSdkResult.Fail, latest);
            // first still being null shows that a later share does not call back into an earlier
            // share's callback.
            Assert.Null(first);
            sdk.answer = ResponseState.Cancel;
            share.DoShare(r => latest = r, share.CreateShareContent("text", "title", "url"));
            Assert.Equal(ShareSdkResult.Cancel, latest);
        }
    }

    [Fact]
    public void PlatformMappingsGoBothWays()
    {
        Assert.Equal(PlatformType.QQ, ShareManager.GetPlatformTypeFromSelfDefine((int)Third_Platform.QQ));
        Assert.Equal(PlatformType.WeChat, ShareManager.GetPlatformTypeFromSelfDefine((int)Third_Platform.Wechart));
        // 9 matches no mapping and gives Unknown.
        Assert.Equal(PlatformType.Unknown, ShareManager.GetPlatformTypeFromSelfDefine(9));
        Assert.Equal((int)Third_Platform.Wechart, ShareManager.GetSelfDefineByPlatformType(PlatformType.WeChat));
        Assert.Equal((int)Third_Platform.QQ, ShareManager.GetSelfDefineByPlatformType(PlatformType.QQ));
        // A platform without its own number, such as Facebook, maps back to None.
        Assert.Equal((int)Third_Platform.None, ShareManager.GetSelfDefineByPlatformType(PlatformType.Facebook));
    }
}
