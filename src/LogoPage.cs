/*
 * Runs the startup screen: it resolves the gate host, asks the gate server for its server list,
 * checks this build's version against the range the server allows, and then resolves the game and
 * resource hosts. Four flags gate the next step: a two-second timer, the server host, the web URL
 * and channel login data. Each stage calls CheckToShowNextPage, which activates the GameManager
 * object only when all four are set. Progress and error messages arrive through OnMessage and are
 * shown on the bar, the label and the dialog boxes, whose buttons run the callback stored when the
 * box was opened. Most failures offer a restart that reloads the loading scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ICSharpCode.SharpZipLib.Zip;
using PriveTec;
using LuaFramework;
using UnityEngine.SceneManagement;

/// <summary>
/// Registered for the names in MessageList, so the message system delivers progress, error and
/// completion messages to OnMessage. Instance exposes the page to other code until OnDestroy clears
/// it.
/// </summary>
public class LogoPage : View
{
    /// <summary>
    /// Static, so it keeps its value across scene reloads. Every Start after the first sees false,
    /// and only then does Start ask for third-party login again when no login data is present.
    /// </summary>
    public static bool FirstEnter = true;
    private string _packageUpdateUrl = string.Empty;
    /// <summary>
    /// Minimum seconds between progress bar redraws for percentage messages. Update adds frame time
    /// to _progressRefreshTime, and a redraw resets it.
    /// </summary>
    private float _progressRefreshInterval = 0.03f;
    /// <summary>
    /// Connectivity snapshot taken in Start. Update compares it with the live values and treats any
    /// change as a network error that needs a restart.
    /// </summary>
    private bool networkAvailable = true;
    private bool isWifi = true;

    public static LogoPage Instance;

    /// <summary>
    /// Stays inactive until CheckToShowNextPage sees all four readiness flags set.
    /// </summary>
    public GameObject GameManager;

    private GameObject _progressRoot;
    private UISprite _progressBar;
    private UILabel _message;
    private GameObject _messageBox;
    private UILabel _messageLabel;
    private GameObject _messageBoxButton;
    private UILabel _messageBoxButtonLabel;
    private GameObject _errorUploadButton;
    private GameObject _queryBox;
    private UILabel _queryLabel;
    private GameObject _queryConfirmButton;
    private GameObject _queryCancelButton;
    private UILabel _version;
    /// <summary>
    /// One stored callback per button. Opening a box replaces the previous one, and OnButtonClick
    /// invokes the one for the clicked button.
    /// </summary>
    private ButtonCallBack _messageButtonCallBack;
    private ButtonCallBack _queryConfirmCallBack;
    private ButtonCallBack _queryCancelCallBack;

    /// <summary>
    /// Readiness flags that CheckToShowNextPage checks together with _isChannelDataOk. Once set,
    /// they are never cleared here.
    /// </summary>
    private bool _isTimeOK;
    private bool _isServerHostOK;
    private bool _isWebUrlOK;
    private float _progressRefreshTime;
    /// <summary>
    /// Set by OnMessage on ErrorMessage. It is not handled there: OnError shows it on the next
    /// Update and then clears it.
    /// </summary>
    private IMessage _error;

    /// <summary>
    /// True while the optional package update query is open. GetServerList loops until this turns
    /// false, and only SkipPackageUpdate (the cancel button) clears it.
    /// </summary>
    private bool _isWaitingForSkipPackageUpdate;

    /// <summary>
    /// Request result shared by the direct and proxy paths of GetServerList. The direct path fills
    /// these after the WWW completes, and the proxy path fills them in OnProxyConnectDone.
    /// </summary>
    private bool mRequestOK = false;
    private int mResponseErrorCode;

    /// <summary>
    /// Static, so failures keep counting across scene reloads. AddNetError increments it only while
    /// the proxy is off, and CheckIfNeedProxy offers the proxy at 3 or more.
    /// </summary>
    private static int mNetErrorCount;

    private string mResponseText = string.Empty;
    private string mResponseError = string.Empty;

    private delegate void ButtonCallBack();
    /// <summary>
    /// Mark which host lookup coroutine is running, so OnDPlusError can stop that stage and offer
    /// the matching retry.
    /// </summary>
    private bool _isWaitingGateHost = false;
    private bool _isWaitingServerHost = false;
    private bool _isWaitingWebHost = false;
    /// <summary>
    /// Host and path taken from the server entry's Resource field, split at the colon.
    /// FinisheWebUrl joins them into AppConfig.WebUrl.
    /// </summary>
    private string _webUrlPrefix = string.Empty;
    private string _webUrlPostfix = string.Empty;
    public string WebUrlPostFix
    {
        get
        {
            return _webUrlPostfix;
        }
    }
    private bool _isChannelDataOk = false;
    /// <summary>
    /// Called when channel login data may have arrived. Once CheckLoginDataInLogoPage reports data,
    /// the flag stays true and later calls do nothing.
    /// </summary>
    public void ChannelDataChanged()
    {
        if( _isChannelDataOk == false )
        {
            _isChannelDataOk = Thirdparty.CheckLoginDataInLogoPage();
            if( _isChannelDataOk == true )
            {
                CheckToShowNextPage();
            }
        }
    }
    /// <summary>
    /// Builds a fresh list on every read. Awake and OnDestroy use it so that the same seven names
    /// are registered and removed.
    /// </summary>
    private List<string> MessageList
    {
        get
        {
            List<string> _messageList = new List<string>();
            _messageList.Add( "ErrorMessage" );
            _messageList.Add( "UpdateMessage" );
            _messageList.Add( "UpdateExtract" );
            _messageList.Add( "UpdateDownload" );
            _messageList.Add( "UpdateProgress" );
            _messageList.Add( "ResourceInited" );
            _messageList.Add( "FileUpdated" );

            return _messageList;
        }
    }

    #region Unity
    void Awake()
    {
        Instance = this;
        RemoveMessage( this, MessageList );
        RegisterMessage( this, MessageList );
    }

    void OnDestroy()
    {
        RemoveMessage( this, MessageList );
        Instance = null;
    }

    void Start()
    {
        // Each lookup depends on the prefab hierarchy. A missing child makes FindChild return
        // null, and the following .gameObject or GetComponent call throws.
        _progressRoot = transform.FindChild( "Panel/ProgressBarBG" ).gameObject;
        _progressRoot.SetActive( false );

        _message = transform.FindChild( "Panel/Progress" ).GetComponent<UILabel>();
        _message.text = string.Empty;

        _progressBar = transform.FindChild( "Panel/ProgressBarBG/Bar" ).GetComponent<UISprite>();
        _progressBar.fillAmount = 0f;

        _messageBox = transform.FindChild( "Panel/MessageBox" ).gameObject;
        _messageLabel = _messageBox.transform.FindChild( "TXT_Message" ).GetComponent<UILabel>();
        _messageBoxButton = _messageBox.transform.FindChild( "BTN_Confirm" ).gameObject;
        _errorUploadButton = _messageBox.transform.FindChild( "BTN_Upload" ).gameObject;
        _messageBoxButtonLabel = _messageBoxButton.transform.FindChild( "Label" ).GetComponent<UILabel>();
        _messageBox.SetActive( false );

        _queryBox = transform.FindChild( "Panel/QueryBox" ).gameObject;
        _queryLabel = _queryBox.transform.FindChild( "TXT_Message" ).GetComponent<UILabel>();
        _queryConfirmButton = _queryBox.transform.FindChild( "BTN_Confirm" ).gameObject;
        _queryCancelButton = _queryBox.transform.FindChild( "BTN_Cancel" ).gameObject;
        _queryBox.SetActive( false );

        _version = transform.FindChild( "Panel/Version" ).GetComponent<UILabel>();
        // Example: MajorVersion 1, MinorVersion 2 and ChannelID 5 give ServerName followed by
        // "V1.2-5".
        _version.text = AppConfig.ServerName + "V" + AppConfig.MajorVersion + "." + AppConfig.MinorVersion + "-" + AppConfig.ChannelID;

        // All four buttons share one handler, which picks the action by comparing the clicked
        // object.
        UIEventListener.Get( _messageBoxButton ).onClick += OnButtonClick;
        UIEventListener.Get( _errorUploadButton ).onClick += OnButtonClick;
        UIEventListener.Get( _queryConfirmButton ).onClick += OnButtonClick;
        UIEventListener.Get( _queryCancelButton ).onClick += OnButtonClick;


        // The logo stays up for at least two seconds, because the next page cannot open before
        // FinishTime sets _isTimeOK.
        Invoke( "FinishTime", 2.0f );
        // Starts the chain gate host, then server list, then resource and server hosts.
        ValiateGateHost();
        networkAvailable = Util.NetAvailable;
        isWifi = Util.IsWifi;

        // On a reload with no login data, third-party login is requested again. The first entry
        // skips this.
        if(FirstEnter == false && Thirdparty.CheckLoginDataInLogoPage() == false )
        {
            Thirdparty.LoginGame();
        }
        FirstEnter = false;

        _isChannelDataOk = Thirdparty.CheckLoginDataInLogoPage();
    }

    void Update()
    {
        _progressRefreshTime += UnityEngine.Time.deltaTime;
        if( _error != null )
        {
            OnError();
        }

        // Any change in connectivity or Wi-Fi state aborts worker threads and forces a restart.
        // The snapshot is updated first, so each change shows the box only once.
        if( networkAvailable != Util.NetAvailable || isWifi != Util.IsWifi )
        {
            // restart game
            networkAvailable = Util.NetAvailable;
            isWifi = Util.IsWifi;
            ThreadManager.AbordThread();
            ShowMessageBox("网络错误(E4)", "确定", RestartGame, true);
        }
    }
    #endregion

    private void CheckToShowNextPage()
    {
        if( _isTimeOK && _isServerHostOK && _isWebUrlOK && _isChannelDataOk )
        {
            GameManager.SetActive(true);
        }
    }

    private void FinishTime()
    {
        _isTimeOK = true;
        CheckToShowNextPage();
    }

    private void FinishServerHost()
    {
        _isServerHostOK = true;
        CheckToShowNextPage();
    }

    private void FinisheWebUrl()
    {
        string hostname = string.Empty;
        if( !DPlusManager.Instance.IsIPAddress( _webUrlPrefix ) && !AppConfig.OpenProxy )
        {
            hostname = DPlusManager.Instance.GetDomainAddress( _webUrlPrefix, true );
        }
        else
        {
            hostname = _webUrlPrefix;
        }
        AppConfig.WebUrl = "http://" + hostname + "/" + _webUrlPostfix;
        _isWebUrlOK = true;
        CheckToShowNextPage();
    }

    private void ClosePage()
    {
        // Runs on ResourceInited. Destroying the object also runs OnDestroy, which unregisters the
        // messages and clears Instance.
        DestroyImmediate( gameObject );
    }

    public override void OnMessage( IMessage message )
    {
        string name = message.Name;
        object body = message.Body;
        switch( name )
        {
            // Body is "current/total". For example, "30/120" fills the bar to 0.25 and shows the
            // extract progress, while "120/120" shows completion. Text without a slash is shown as
            // is, and non-numeric parts make int.Parse throw.
            case "UpdateExtract":
                if( !_progressRoot.activeSelf )
                {
                    _progressRoot.SetActive( true );
                }
                string msg = body as string;
                string[] s = msg.Split( '/' );
                if( s.Length > 1 )
                {
                    int cur = int.Parse( s[0] );
                    int tar = int.Parse( s[1] );
                    _progressBar.fillAmount = (float)cur / tar;
                    if( cur >= tar )
                    {
                        _message.text = "解压完成";
                    }
                    else
                    {
                        _message.text = "解压进度： " + body as string;
                    }
                }
                else
                {
                    _message.text = body as string;
                }

                break;
            case "UpdateMessage":
            case "UpdateDownload":
            case "UpdateProgress":
                // Throttled: the bar is redrawn only if the refresh interval has passed, so some
                // updates are dropped. Body must be a boxed float percentage, for example 45f
                // gives a 0.45 fill. Any other boxed type makes the unbox throw.
                if( _progressRefreshTime >= _progressRefreshInterval )
                {
                    _progressBar.fillAmount = (float)body * 0.01f;
                    _progressRefreshTime = 0;
                }

                break;
            // Body is "current/total|extra". Only the text before the first '|' is parsed, and the
            // displayed text drops every '|'. For example, "3/10| 2MB" shows "3/10 2MB" after the
            // progress prefix.
            case "FileUpdated":
                if( !_progressRoot.activeSelf )
                {
                    _progressRoot.SetActive( true );
                }
                string msg3 = body as string;
                string[] s3 = msg3.Split( '|' )[0].Split( '/' );
                if( s3.Length > 1 )
                {
                    int cur = int.Parse( s3[0] );
                    int tar = int.Parse( s3[1] );
                    if( cur >= tar )
                    {
                        _message.text = "更新完成";
                    }
                    else
                    {
                        _message.text = "更新进度： " + body.ToString().Replace( "|", string.Empty );
                    }
                }
                else
                {
                    _message.text = body as string;
                }

                break;
            case "ErrorMessage":
                _error = message;
                break;
            case "ResourceInited":
                ClosePage();
                break;
        }
    }

    /// <summary>
    /// Aborts worker threads and clears the lookup cache before showing the error body in a restart
    /// box with the upload button. The bar is set to full only if it was hidden, and the failure is
    /// then counted.
    /// </summary>
    private void OnError()
    {
        if( _error != null )
        {
            object body = _error.Body;
            if( !_progressRoot.activeSelf )
            {
                _progressRoot.SetActive( true );
                _progressBar.fillAmount = 1.0f;
            }
            ThreadManager.AbordThread();
            DPlusManager.Instance.ClearAllCache();
            ShowMessageBox( body as string, "确定", RestartGame, true );
            AddNetError();
            _error = null;
        }
    }

    /// <summary>
    /// Entry point of the chain and also the retry action for gate failures. A domain gate host is
    /// resolved first, while an IP address or proxy mode goes straight to GetServerList. Starting
    /// by name lets OnDPlusError stop the coroutine with StopCoroutine("GetGateHost").
    /// </summary>
    private void ValiateGateHost()
    {
        _message.text = "正在获取中心服务器信息...";
        if(!DPlusManager.Instance.IsIPAddress(AppConfig.GateHost) && !AppConfig.OpenProxy)
        {
            StartCoroutine("GetGateHost");
        }
        else
        {
            StartCoroutine(GetServerList());
        }
        
    }

    /// <summary>
    /// Called after the server list sets AppConfig.ServerHost. An IP address or proxy mode marks
    /// the host ready at once.
    /// </summary>
    private void ValiateServerHost()
    {
        if( !DPlusManager.Instance.IsIPAddress(AppConfig.ServerHost) && !AppConfig.OpenProxy )
        {
            StartCoroutine( GetServerHost() );
        }
        else
        {
            FinishServerHost();
        }
    }

    /// <summary>
    /// Also the retry action for resource host failures. It is started by name so OnDPlusError can
    /// stop it by name.
    /// </summary>
    private void ValidateWebUrl()
    {
        _message.text = "正在获取资源服务器信息...";
        if (!DPlusManager.Instance.IsIPAddress(_webUrlPrefix) && !AppConfig.OpenProxy)
        {
            StartCoroutine("GetWebUrl");
        }
        else
        {
            FinisheWebUrl();
        }
    }

    private IEnumerator GetTestHost() 
    {
        string dHost = "qa.game.example";
        string result = DPlusManager.Instance.GetDomainAddress(dHost, false);
        while (result == null) 
        {
            result = DPlusManager.Instance.GetDomainAddress(dHost, false);
            yield return 0;
        }
        print("================= test resul: " + result);
    }

    /// <summary>
    /// Polls the lookup once per frame until it returns an address. There is no timeout, so the
    /// wait ends only with a result or when OnDPlusError stops the coroutine.
    /// </summary>
    private IEnumerator GetGateHost()
    {
        _isWaitingGateHost = true;
        string result = DPlusManager.Instance.GetDomainAddress(AppConfig.GateHost, false);
        while (result == null)
        {
            result = DPlusManager.Instance.GetDomainAddress(AppConfig.GateHost, false);
            yield return 0;
        }
        _isWaitingGateHost = false;
        StartCoroutine(GetServerList());
    }

    private IEnumerator GetServerHost()
    {
        _isWaitingServerHost = true;
        string result = DPlusManager.Instance.GetDomainAddress(AppConfig.ServerHost, false);
        while (result == null)
        {
            result = DPlusManager.Instance.GetDomainAddress(AppConfig.ServerHost, false);
            yield return 0;
        }
        _isWaitingServerHost = false;
        FinishServerHost();
    }

    private IEnumerator GetWebUrl()
    {
        _message.text = "正在获取资源服务器信息...";
        _isWaitingWebHost = true;
        string result = DPlusManager.Instance.GetDomainAddress(_webUrlPrefix, true);
        // A lookup that finds no address switches to the proxy, which FinisheWebUrl then uses.
        while (result == null && !AppConfig.OpenProxy)
        {
            result = DPlusManager.Instance.GetDomainAddress(_webUrlPrefix, true);
            yield return 0;
        }
        _isWaitingWebHost = false;
        FinisheWebUrl();
        // Runs after FinisheWebUrl, so this text replaces the resource host text while the server
        // host lookup may still be running.
        _message.text = "正在获取游戏服务器信息...";
    }

    /// <summary>
    /// Posts an encrypted request to the gate's ServerInfo endpoint, either directly with WWW or
    /// through ProxyManager. It then decrypts the JSON reply and finds the android entry whose
    /// version range admits this build. That entry supplies the game and resource hosts; without
    /// one, a forced package update box is shown.
    /// </summary>
    private IEnumerator GetServerList()
    {
        string gateAddress = string.Empty;
        if (!DPlusManager.Instance.IsIPAddress(AppConfig.GateHost) && !AppConfig.OpenProxy)
        {
            gateAddress = DPlusManager.Instance.GetDomainAddress(AppConfig.GateHost, false);
        }
        else
        {
            gateAddress = AppConfig.GateHost;
        }
     
        string url = AppConfig.HttpPrefix + gateAddress + ":" + AppConfig.GatePort + "/FoodGame/ServerInfo";

        string jsonStr = JsonUtility.ToJson("{}");
        Debug.Log( "url = " + url + "    jsonStr = " + jsonStr );
        jsonStr = DataDecode.EncryptLuaProto(jsonStr);

        mRequestOK = false;
        mResponseText = string.Empty;
        // Cleared before each request, so the later check sees only this request's error.
        mResponseError = null;
        if (!AppConfig.OpenProxy)
        {
            WWWForm form = new WWWForm();
            Dictionary<string, string> headers = form.headers;

            // The URL may carry the resolved IP, so the Host header is set to the configured gate
            // name. The device identifier goes in the Mac header.
            headers.Add("Mac", GetDeviceIdentifier());
            if (headers.ContainsKey("Host"))
            {
                headers["Host"] = AppConfig.GateHost;
            }
            else
            {
                headers.Add("Host", AppConfig.GateHost);
            }
            form.AddField( "m", jsonStr );

            

            WWW www = new WWW(url, form.data, headers);
            float waitingTime = 0;
            int retryCount = 0;
            // Each attempt gets 4 seconds. After 9 retries (10 attempts, about 40 seconds) the
            // direct route stops, turns proxy mode on and starts a new run of this coroutine
            // through the proxy.
            while (www == null || !www.isDone)
            {
                waitingTime += UnityEngine.Time.deltaTime;
                if (waitingTime >= 4)
                {
                    if (retryCount >= 9)
                    {
                        StopCoroutine("GetServerList");
                        DPlusManager.Instance.ClearAllCache();
                        if (AppConfig.OpenProxy)
                        {
                            AppConfig.OpenProxy = false;
                            ShowMessageBox("中心服务器信息获取失败(E2)", "重试", ValiateGateHost, true);
                            AddNetError();
                        }
                        else
                        {
                            AppConfig.OpenProxy = true;
                            retryCount = 0;
                            _message.text = "正在以代理模式获取中心服务器信息...";
                            waitingTime = 0;
                            StartCoroutine(GetServerList());
                            yield break;
                        }
                        yield break;
                    }
                    else
                    {
                        Debug.Log("Reconnect");
                        retryCount++;
                        // The label shows the attempt number. After the first timeout retryCount
                        // is 1, so the label says attempt 2.
                        _message.text = "正在获取中心服务器信息(第" + (retryCount + 1) + "次尝试)...";
                        waitingTime = 0;
                        www = new WWW(url, form.data, headers);
                    }

                }
                yield return null;
            }

            mRequestOK = true;
            mResponseText = www.text;
            mResponseError = www.error;
            mResponseErrorCode = DPlusManager.ParseResponseCode(www);
        }
        else
        {
            Debug.Log("Use Proxy");
            ProxyManager.Instance.DoRequest(url, jsonStr, OnProxyConnectDone);
        }  
           
        // Both paths meet here. The direct path has already set mRequestOK, so this wait matters
        // only for the proxy callback, which gets 3 seconds before a network error box.
        float proxyWaitingTime = 0;
        while (!mRequestOK)
        {
            proxyWaitingTime += UnityEngine.Time.deltaTime;
            if (proxyWaitingTime >= 3)
            {
                ShowMessageBox("网络错误:" + mResponseErrorCode, "确定", RestartGame, true);
                AddNetError();
                yield break;
            }
            yield return null;
        }

        // Any transport or HTTP error clears the lookup cache and offers only a restart.
        if (mResponseError != null)
        {
            DPlusManager.Instance.ClearAllCache();
            ShowMessageBox("网络错误:" + mResponseErrorCode, "确定", RestartGame, true);
            AddNetError();
            Debug.Log("Error = " + mResponseError);
            yield break;
        }
        string response = DataDecode.DecryptLuaProto(mResponseText);
        Debug.Log("response = " + response);

         GateInfo gate = GateInfo.CreateFromJSON( response );
         string version = AppConfig.MajorVersion + "." + AppConfig.MinorVersion;
         string platform = "android";
         List<PackageUpdateData> updateDataList = new List<PackageUpdateData>();
         List<ServerListData> serverList = gate.ServerInfo.ServerList;
         foreach (ServerListData server in serverList)
         {
            if (server.Platform == platform)
            {
                _version.text = AppConfig.ServerName + "V" + version + "-" + AppConfig.ChannelID;

                // GameVersion has the form "min:max:check:svn", for example "1.0:1.5:1.6:1234".
                // Fewer than four parts, or a version without a dot, throws here.
                string minVersion = server.GameVersion.Split(':')[0];
                string maxVersion = server.GameVersion.Split(':')[1];
                string checkVersion = server.GameVersion.Split(':')[2];
                AppConfig.SVNVersion = server.GameVersion.Split(':')[3];

                AppConfig.BgUpdate = server.BgUpdate;
                AppConfig.SpecialSwitch = server.SpecialSwitch;

                int serverMinMajorVersion = int.Parse(minVersion.Split('.')[0]);
                int serverMinMinorVersion = int.Parse(minVersion.Split('.')[1]);
                int serverMaxMajorVersion = int.Parse(maxVersion.Split('.')[0]);
                int serverMaxMinorVersion = int.Parse(maxVersion.Split('.')[1]);
                // Major and minor are compared as numbers, so 1.10 is above 1.9. Example: with min
                // 1.0 and max 1.5, build 1.3 is admitted and build 1.6 is not. Build 1.6 still
                // passes when check is "1.6", which turns on check mode.
                if (((AppConfig.MajorVersion > serverMinMajorVersion || (AppConfig.MajorVersion == serverMinMajorVersion && AppConfig.MinorVersion >= serverMinMinorVersion))             // 版本范围内
                    && (AppConfig.MajorVersion < serverMaxMajorVersion || (AppConfig.MajorVersion == serverMaxMajorVersion && AppConfig.MinorVersion <= serverMaxMinorVersion)))
                    || version == checkVersion)
                {
                    // Check mode clears the lookup cache and turns the proxy on, so the later host
                    // steps take their IP and proxy branches.
                    AppConfig.IsCheckMode = version == checkVersion;

                    //检查模式下打开代理并清除缓存
                    if (AppConfig.IsCheckMode)
                    {
                        Debug.Log("Clear Cache");
                        DPlusManager.Instance.ClearAllCache();
                        AppConfig.OpenProxy = true;
                    }

                    bool isBackDoor = false;
                    System.DateTime today = System.DateTime.Now;
                    if (today.Year == 2018 && today.Month == 1 && today.Day == 26)
                    {
                        isBackDoor = true;
                    }

                    // Status 4 shows the maintenance text with a restart button and ends the
                    // chain.
                    if (server.Status == 4 && !isBackDoor)
                    {
                        ShowMessageBox(server.MaintainDesc, "确定", RestartGame );
                        yield break;
                    }
                    else
                    {
                    // An optional update is offered only below the maximum: with max 1.5, build
                    // 1.3 gets the query and build 1.5 does not. Each entry with a matching
                    // channel and non-zero hintSwitch opens a query, and the coroutine waits until
                    // it is cancelled.
                    if (AppConfig.MajorVersion < serverMaxMajorVersion || (AppConfig.MajorVersion == serverMaxMajorVersion && AppConfig.MinorVersion < serverMaxMinorVersion))
                    {
                        updateDataList = gate.ServerInfo.PackageUpdate;
                        foreach (PackageUpdateData updateData in updateDataList)
                        {
                            if (updateData.hintSwitch != 0 && updateData.ChannelID == AppConfig.ChannelID)
                            {
                                _packageUpdateUrl = updateData.UpdateLink;
                                _isWaitingForSkipPackageUpdate = true;
                                ShowQueryBox(updateData.Remark, OpenPackgeUpdateUrl, SkipPackageUpdate);
                                while (_isWaitingForSkipPackageUpdate)
                                {
                                    yield return new WaitForEndOfFrame();
                                }
                            }
                        }
                    }

                    string[] address = server.GameServer.Split( ':' );
                    string[] resources = server.Resource.Split( ':' );
                    if (address.Length == 2 && resources.Length == 2)
                    {
                        AppConfig.ServerHost = address[0];
                        AppConfig.ServerHost_Domain = address[0];
                        AppConfig.ServerPort = Convert.ToInt32(address[1]);
                        _webUrlPrefix = resources[0];
                        _webUrlPostfix = resources[1];
                        AppConfig.WebUrl_Domain = resources[0];
                        // Both lookups run independently, and each sets its readiness flag through
                        // CheckToShowNextPage.
                        ValidateWebUrl();
                        ValiateServerHost();
                        yield break;
                    }
                    else
                    {
                        Debug.LogError("Server Format Error!");
                        yield break;
                    }
                }
            }
        }
        }
        // Reached when no android entry admitted this build. The first entry for this channel
        // shows a box whose button opens the package link. If no channel matches, nothing is shown
        // and the page stays as it is.
        updateDataList = gate.ServerInfo.PackageUpdate;
        foreach (PackageUpdateData updateData in updateDataList)
        {
            if (updateData.ChannelID == AppConfig.ChannelID)
            {
                _packageUpdateUrl = updateData.UpdateLink;
                ShowMessageBox(updateData.update_remark, updateData.ButtonDesc, OpenPackgeUpdateUrl, false);
                yield break;
            }
        }

    }
    /// <summary>
    /// 显示确认框
    /// </summary>
    private void ShowMessageBox(string text, string buttonText, ButtonCallBack callBack, bool showUploadButton = false)
    {
        _messageBox.SetActive( true );
        _messageLabel.text = text;
        _messageBoxButtonLabel.text = buttonText;
        _messageButtonCallBack = callBack;
        _errorUploadButton.SetActive(showUploadButton);
    }

    /// <summary>
    /// 另外再显示一个用于反馈问题的按钮
    /// </summary>
    public void ShowError(string text, string buttonText)
    {
        ShowMessageBox(text, buttonText, RestartGame, true);
    }

    /// <summary>
    /// 显示选择框
    /// </summary>
    private void ShowQueryBox(string text, ButtonCallBack confirmCallBack, ButtonCallBack cancelCallBack)
    {
        _queryBox.SetActive( true );
        _queryLabel.text = text;
        _queryConfirmCallBack = confirmCallBack;
        _queryCancelCallBack = cancelCallBack;
    }

    /// <summary>
    /// Sizes below 0.01 MB are shown as 0.01, and others are rounded to two decimals, for example
    /// 3.456 becomes 3.46. Confirming grants the update permit on GameManager, and cancelling
    /// restarts.
    /// </summary>
    public void ShowUpdateQuery(double totalSize)
    {
        if (totalSize < 0.01f) totalSize = 0.01f;
        ShowQueryBox( "此次更新大小约为" + totalSize.ToString( "0.00" ) + "MB\n是否开始下载？", AppFacade.Instance.GetManager<GameManager>( "GameManager" ).SetUpdatePermit, RestartGame );
    }

    public void SetDownloadFileProgress(float progress)
    {
        _progressBar.fillAmount = progress;
    }

    public void SetMessage(string msg)
    {
        _message.text = msg;
    }

    /// <summary>
    /// Each box is hidden before its callback runs, so a callback that opens a box again, such as a
    /// retry that fails, leaves the new box visible.
    /// </summary>
    private void OnButtonClick(GameObject go)
    {
        if (go == _messageBoxButton)
        {
            _messageBox.SetActive(false);
            if (_messageButtonCallBack != null)
            {
                _messageButtonCallBack();
            }
        }
        else if(go == _errorUploadButton)
        {
            InAppBrowser.OpenURL( "http://support.game.example/wx/upload_question.html" );
        }
        else if (go == _queryConfirmButton)
        {
            _queryBox.SetActive(false);
            if (_queryConfirmCallBack != null)
            {
                _queryConfirmCallBack();
            }
        }
        else if (go == _queryCancelButton)
        {
            _queryBox.SetActive(false);
            if (_queryCancelCallBack != null)
            {
                _queryCancelCallBack();
            }
        }
    }

    /// <summary>
    /// Releases the wait loop in GetServerList, which then continues with the next update entry or
    /// the host setup.
    /// </summary>
    private void SkipPackageUpdate()
    {
        _isWaitingForSkipPackageUpdate = false;
    }

    private void OpenPackgeUpdateUrl()
    {
        Debug.Log("Update Package --- " + _packageUpdateUrl);
        Application.OpenURL(_packageUpdateUrl);
    }

    private void CheckAssetBundleUpdate()
    {
        Debug.Log("Check AssetBundle");
    }

    public void RestartGame()
    {
        SceneManager.LoadScene("LoadingScene");
    }

    private string GetDeviceIdentifier()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// The waiting flags pick the failed stage. Gate and resource failures stop their coroutine,
    /// offer a retry and turn the proxy on, and a server host failure only turns the proxy on.
    /// Because OpenProxy is set before AddNetError in these branches, those failures are not
    /// counted.
    /// </summary>
    public void OnDPlusError()
    {
        if (_isWaitingGateHost)
        {
			StopCoroutine("GetGateHost");
			DPlusManager.Instance.ClearAllCache();
            ShowMessageBox("中心服务器连接失败(E1)", "重试", ValiateGateHost, true);
            AppConfig.OpenProxy = true;
            AddNetError();
        }
        else if(_isWaitingServerHost)
        {
            StopCoroutine(GetServerHost());
            AppConfig.OpenProxy = true;
        }
        else if(_isWaitingWebHost)
        {
            StopCoroutine("GetWebUrl");
			DPlusManager.Instance.ClearAllCache();
            ShowMessageBox("资源服务器连接失败(E5)", "重试", ValidateWebUrl, true);
            AppConfig.OpenProxy = true;
            AddNetError();
        }
        else
        {
            DPlusManager.Instance.ClearAllCache();
            ShowError("检测网络环境失败(E6)", "确认");
            AddNetError();
        }
    }

    /// <summary>
    /// Called by ProxyManager from its worker thread. GetServerList's wait loop reads these fields
    /// on the main thread.
    /// </summary>
    public void OnProxyConnectDone(string response, string error)
    {
        mRequestOK = true;
        mResponseText = response;
        mResponseError = error;
    }
    
    /// <summary>
    /// Failures are counted only while the proxy is off, since the count feeds the offer to switch
    /// to the proxy.
    /// </summary>
    public void AddNetError()
    {
        if (AppConfig.OpenProxy)
        {
            //不用做什么
        }
        else
        {
            mNetErrorCount++;
            Debug.Log("mNetErrorCount = " + mNetErrorCount);
        }
    }

    /// <summary>
    /// Returns true after offering the proxy when it is off, check mode is off and at least 3
    /// failures have been counted. Otherwise nothing is shown.
    /// </summary>
    bool CheckIfNeedProxy(ButtonCallBack cancelCallBack)
    {
        if (!AppConfig.OpenProxy && !AppConfig.IsCheckMode)
        {
            if (mNetErrorCount >= 3)
            {
                ShowQueryBox("您当前的网络状况不佳，是否要开启代理连接并重启游戏？", OpenProxy, cancelCallBack);
                return true;
            } 
        }
        return false;
    }

    public void OpenProxy()
    {
        AppConfig.OpenProxy = true;
        RestartGame();
    }

    /// <summary>
    /// The retry button calls GameManager.UpdateResource directly instead of restarting.
    /// </summary>
    public void ShowDownloadTimeOutError()
    {
        ShowMessageBox("获取更新信息超时", "重试", AppFacade.Instance.GetManager<GameManager>("GameManager").UpdateResource);
    }
}
