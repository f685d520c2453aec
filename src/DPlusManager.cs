/*
 * Resolves server host names to addresses for the network layer and builds a network diagnostics
 * report that is sent at most once an hour. Answers are kept in an in-memory dictionary and in
 * PlayerPrefs. GetDomainAddress is the entry point: it returns a cached address at once, or starts
 * one lookup coroutine and returns null, so callers poll it until an address appears. DoDPlus asks
 * the HTTP DNS service first and falls back to system DNS. DoLocalAnalyse tries system DNS first,
 * then the HTTP DNS service, then the bare domain, and finally turns on AppConfig.OpenProxy.
 * Lookups share the mIsCaching flag and the mDPlusWaitingTime clock that Update advances;
 * ParseResponseCode feeds failed requests into CheckNetworkInfo, whose report is MD5-signed.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using PriveTec;
using LuaFramework;

[Serializable]
public class IP138Data
{
    public string ret;
    public string ip;
    /// <summary>
    /// Text pieces that GetPublicIP_IP138 joins with no separator into mSupporter.
    /// </summary>
    public List<string> data;
    /// <summary>
    /// JsonUtility throws ArgumentException on text that is not valid JSON; GetPublicIP_IP138
    /// catches it.
    /// </summary>
    public static IP138Data CreateFromJSON(string jsonStr)
    {
        return JsonUtility.FromJson<IP138Data>(jsonStr);
    }
};

/// <summary>
/// Meant to live on one GameObject: Awake publishes it through the static Instance, which is how
/// ParseResponseCode and CheckNetworkInfoCoroutine reach it.
/// </summary>
public class DPlusManager : MonoBehaviour
{
    

    //数据校验标志
    private const string mMySign = "YOUR_SIGN_SALT";

    //网络测试log时间戳
    private const string mNetLogKey = "NetLog";

    /// <summary>
    /// Per-domain answers. A null or empty value counts as no answer: lookups set it to null when
    /// they start and when they fail, and GetDomainAddress treats it as a miss.
    /// </summary>
    private Dictionary<string, string> mAddress = new Dictionary<string, string>();

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static ParseResponseCode dereferences it, so it
    /// can only be used while this component is alive.
    /// </summary>
    public static DPlusManager Instance = null;

    //支持的最大错误次数
    private int mTotalErrorLimit = 3;

    //当前错误次数
    private int mDPlusErrorCount = 0;

    //是否正在查询
    private bool mIsCaching = false;

    //本次查询用了多长时间
    private float mDPlusWaitingTime = 0;

    //每次等待的最大值
    private float mDPlusWaitingTimeOut = 3f;

    //是否开启 RequestKey 加密
    private Boolean DPLUS_ENABLE_ENCRYPT = true;

    //DPlus ID
    private string DPLUS_ID = "YOUR_DPLUS_ID";

    //DPlus key
    private string DPLUS_KEY = "YOUR_DPK";

    void Awake()
    {
        Instance = this;

        // Only the in-memory copy is dropped; stored addresses stay in PlayerPrefs and
        // GetDomainAddress reloads them on demand.
        mAddress.Clear();
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Update()
    {
        // Both clocks count frame time only while their flag is set; this is how coroutine waits
        // measure time-outs.
        if (mIsCaching)
        {
            mDPlusWaitingTime += Time.deltaTime;
        }

        if (mIsPinging)
        {
            mPingWaitingTime += Time.deltaTime;
        }
    }

    public void ClearAllCache()
    {
        UnityEngine.Debug.Log("Clear All Cache");
        mAddress.Clear();
        AppConfig.OpenProxy = false;
        // DeleteAll removes every PlayerPrefs key, not only the stored addresses. The net-log
        // timestamp is read first and written back, so the hourly report cool-down survives the
        // wipe.
        string netLog = PlayerPrefs.GetString(mNetLogKey, "0");
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString(mNetLogKey, netLog);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Works in three tiers: the dictionary, then PlayerPrefs (checked by a blocking probe for some
    /// hosts), then an asynchronous lookup. A null return means no answer yet, and the caller must
    /// ask again on a later frame. With the second parameter true, the lookup started is
    /// DoLocalAnalyse rather than DoDPlus, and a stored address is probed by fetching files.txt.
    /// </summary>
    public string GetDomainAddress(string domain, Boolean fuckDPlus = false)
    {
        // Hit only when the entry is non-empty; a null entry left by a running or failed lookup
        // falls through.
        if (mAddress.ContainsKey(domain) && mAddress[domain] != null && mAddress[domain] != string.Empty)
        {
            UnityEngine.Debug.Log("Has Cache ---- " + domain + " ---- " + mAddress[domain]);
            return mAddress[domain];
        }
        
        // GetString returns an empty string for a missing key, so a domain never stored skips this
        // block.
        if (PlayerPrefs.GetString(domain) != null && PlayerPrefs.GetString(domain) != string.Empty)
        {
            string address = PlayerPrefs.GetString(domain);

            /*
             * 读取过 Cache 后，此处要判断IP是否可用（因为路由重启，外网IP也会变化）
             */
            
            Dictionary<string, string> headers = new Dictionary<string, string>();

            headers.Add("Host", domain);
            headers.Add("Cache-Control", "no-cache");

            if (fuckDPlus)
            {
                //使用 HttpGet 访问 files.txt
                string url = "http://" + address + "/" + LogoPage.Instance.WebUrlPostFix + "/files.txt?v=" + AppConfig.SVNVersion;
                UnityEngine.Debug.Log("url = " + url);
                WWW www = new WWW(url, null, headers);
                // This loop blocks the main thread, so Update cannot advance mDPlusWaitingTime
                // here; the Stopwatch bounds the spin to mDPlusWaitingTimeOut seconds instead.
                Stopwatch waiting = Stopwatch.StartNew();
                while ((www == null || !www.isDone) && waiting.Elapsed.TotalSeconds < mDPlusWaitingTimeOut)
                {
                    // 等待请求返回结果
                }
                // On time-out or error the stored address is erased from memory and PlayerPrefs.
                // The recursive call then misses both caches and, if no lookup is running, starts
                // DoLocalAnalyse and returns null.
                if (!www.isDone || www.error != null)
                {
                    UnityEngine.Debug.Log("CDN Cache error  = " + www.error);

                    //访问出错后，清除掉这个本地 Cache
                    mAddress[domain] = null;
                    PlayerPrefs.SetString(domain, string.Empty);

                    return GetDomainAddress(domain, true);
                }
            }
            else
            {
                // Without the second parameter only the gate host is probed; any other stored
                // address is accepted unchecked.
                if (domain == AppConfig.GateHost)
                {
                    // Same probe as the gate candidate check in DoDPlus: a POST to ServerInfo with
                    // the domain as Host, the device identifier as Mac, and the output of
                    // DataDecode.EncryptLuaProto in form field m.
                    headers.Add("Mac", GetDeviceIdentifier());

                    string jsonStr = JsonUtility.ToJson("{}");
                    jsonStr = DataDecode.EncryptLuaProto(jsonStr);
                    WWWForm form = new WWWForm();
                    form.AddField("m", jsonStr);
                    string url = AppConfig.HttpPrefix + address + ":" + AppConfig.GatePort + "/FoodGame/ServerInfo";
                    UnityEngine.Debug.Log("url = " + url);
                    WWW www = new WWW(url, form.data, headers);
                    Stopwatch waiting = Stopwatch.StartNew();

                    while ((www == null || !www.isDone) && waiting.Elapsed.TotalSeconds < mDPlusWaitingTimeOut)
                    {
                        // 等待请求返回结果
                    }

                    if (!www.isDone || www.error != null)
                    {
                        UnityEngine.Debug.Log("Gate Cache error  = " + www.error);

                        //访问出错后，清除掉这个本地 Cache
                        mAddress[domain] = null;
                        PlayerPrefs.SetString(domain, string.Empty);

                        // Passes true although this call had false, so a failed gate address is
                        // re-resolved by DoLocalAnalyse.
                        return GetDomainAddress(domain, true);
                    }
                }	
            }
                
            
            // Reached after a passed probe or for an unprobed host; the address is promoted into
            // the dictionary so later calls return at the first tier.
            if (!mAddress.ContainsKey(domain))
            {
                mAddress.Add(domain, address);
            }
            else
            {
                mAddress[domain] = address;
            }

            return mAddress[domain];
        }

        // While any lookup runs, a miss for any domain returns null without starting a new lookup.
        // Example: with the gate lookup running, asking for the server host gives null, and no
        // server lookup begins until the gate chain clears mIsCaching.
        if (!mIsCaching)
        {
            //没有 Cache，请求 D+ 重新获取
            UnityEngine.Debug.Log("No Cache ---- " + domain);

            mDPlusErrorCount = 0;

            // Ensures the key exists and holds null while the lookup runs.
            if (!mAddress.ContainsKey(domain))
            {
                mAddress.Add(domain, null);
            }
            else
            {
                mAddress[domain] = null;
            }

            if (fuckDPlus)
            {
                StartCoroutine(DoLocalAnalyse(domain));
            }
            else
            {
                StartCoroutine(DoDPlus(domain));
            }
        }

        return null;
    }

    /// <summary>
    /// Forces a fresh HTTP DNS lookup even when an answer is cached. Unlike GetDomainAddress, it
    /// neither checks mIsCaching nor resets mDPlusErrorCount. It can therefore start while another
    /// lookup runs, and its retries begin from the count left by the last chain.
    /// </summary>
    public void RefreshDomainCache(string domain)
    {
        if (mAddress.ContainsKey(domain))
        {
            UnityEngine.Debug.Log("Refresh Cache ---- " + domain);

            StartCoroutine(DoDPlus(domain));
        }
        else
        {
            UnityEngine.Debug.Log("No Cache ---- " + domain);
            mAddress.Add(domain, null);

            StartCoroutine(DoDPlus(domain));
        }
    }

    /// <summary>
    /// Lookup chain that starts with the HTTP DNS service. The response is decoded and split on
    /// ';'. The gate host takes the first IP candidate that answers a ServerInfo POST; any other
    /// host takes the first entry as it is. Failures restart the coroutine until mTotalErrorLimit
    /// rounds are used, and then system DNS is tried.
    /// </summary>
    IEnumerator DoDPlus(string domain)
    {
        mIsCaching = true;
        Boolean isOutOfTime = false;
        mDPlusWaitingTime = 0;

        UnityEngine.Debug.Log("D+ ----- " + domain + " ---- Start");
        // Clearing the entry first makes GetDomainAddress and PingConnect treat the domain as
        // unresolved until this chain stores an answer.
        mAddress[domain] = null;
        string url = GetRequestHttpUrl(domain);
        WWW www = new WWW(url);

        // Yields each frame so Update can advance mDPlusWaitingTime; a request still pending after
        // mDPlusWaitingTimeOut seconds is abandoned as a failure.
        while (www == null || !www.isDone)
        {
            //等待请求返回结果
            if (mDPlusWaitingTime >= mDPlusWaitingTimeOut)
            {
                isOutOfTime = true;
                break;
            }
            yield return 0;
        }

        if (isOutOfTime)
        {
            //这部分代码会在 www 超时后被执行
        }
        else
        {
            if (www.error == null && !string.IsNullOrEmpty(www.text))
            {
                string text = GetRequestResult(www.text);
                // For decoded text such as "a;b;c", the candidates are a, b and c in that order.
                string[] addresses = text.Split(';');
                if (addresses.Length > 0)
                {
                    if (domain == AppConfig.GateHost)
                    {
                        //因为 Gate 分 IPv6 和 IPv4，两个都需要检测，保险起见，取第 1 个可以链接到的地址为最终地址
                        int i = 0;
                        for (; i < addresses.Length; i++)
                        {
                            // For the gate host, entries that are not literal IPv4 or IPv6
                            // addresses are skipped.
                            if (IsIPAddress(addresses[i]))
                            {
                                // Each candidate gets a fresh time-out window; both the clock and
                                // the flag left by the previous candidate are reset.
                                mDPlusWaitingTime = 0;
                                isOutOfTime = false;

                                Dictionary<string, string> headers = new Dictionary<string, string>();
                                headers.Add("Host", domain);
                                headers.Add("Cache-Control", "no-cache");
                                headers.Add("Mac", GetDeviceIdentifier());

                                string jsonStr = JsonUtility.ToJson("{}");
                                jsonStr = DataDecode.EncryptLuaProto(jsonStr);
                                WWWForm form = new WWWForm();
                                form.AddField("m", jsonStr);
                                string testUrl = AppConfig.HttpPrefix + addresses[i] + ":" + AppConfig.GatePort + "/FoodGame/ServerInfo";
                                UnityEngine.Debug.Log ("url = " + testUrl);
                                WWW testWWW = new WWW(testUrl, form.data, headers);

                                while (testWWW == null || !testWWW.isDone)
                                {
                                    //等待请求返回结果
                                    if (mDPlusWaitingTime >= mDPlusWaitingTimeOut)
                                    {
                                        isOutOfTime = true;
                                        break;
                                    }
                                    yield return 0;
                                }

                                // A timed-out candidate is skipped and the next one is tried; if
                                // none answers, the loop ends and the failure path below runs.
                                if (isOutOfTime)
                                {
                                    //这部分代码会在 www 超时后被执行
                                    continue;
                                }
                                else
                                {
                                    if (testWWW.error != null)
                                    {
                                        UnityEngine.Debug.Log("Gate Cache error  = " + testWWW.error);
                                        mAddress[domain] = null;
                                    }
                                    else
                                    {
                                        // The first working candidate is stored in memory and in
                                        // PlayerPrefs, which ends the chain and clears mIsCaching.
                                        mAddress[domain] = addresses[i];
                                        PlayerPrefs.SetString(domain, addresses[i]);
                                        PlayerPrefs.Save();

                                        UnityEngine.Debug.Log("D+ ----- " + domain + " ---- " + mAddress[domain]);
                                        mIsCaching = false;
                                        yield break;
                                    }
                                }
                            }
                        }       
                    }
                    else
                    {
                        // Other hosts are not probed: the first entry is stored whether or not it
                        // parses as an address.
                        mAddress[domain] = addresses[0];
                        PlayerPrefs.SetString (domain, addresses [0]);
                        PlayerPrefs.Save ();

                        UnityEngine.Debug.Log ("D+ ----- " + domain + " ---- " + mAddress [domain]);
                        mIsCaching = false;
                        yield break;
                    }
                }
            }
        }

        UnityEngine.Debug.Log("D+ ----- " + domain + " ---- Fail");

        // Example with the limit 3: failures one and two each start a new DoDPlus that keeps
        // mIsCaching true; the third goes on to system DNS below.
        mDPlusErrorCount ++;
        if (mDPlusErrorCount < mTotalErrorLimit)
        {
            StartCoroutine(DoDPlus(domain));
        }
        else
        {
            // Runs synchronously. Only the gate host gets a system-DNS probe. For any other host,
            // or when resolution yields nothing, the entry stays null and the error path below
            // runs.
            IPAddress[] ipAddresses = GetIPByLocalDns(domain);
            if (ipAddresses != null && ipAddresses.Length > 0)
            {
                string localIP = ipAddresses[0].ToString();

                if (domain == AppConfig.GateHost)
                {
                    // The probe gets its own time-out window, as each HTTP DNS candidate does.
                    mDPlusWaitingTime = 0;
                    isOutOfTime = false;

                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("Host", domain);
                    headers.Add("Cache-Control", "no-cache");
                    headers.Add("Mac", GetDeviceIdentifier());

                    string jsonStr = JsonUtility.ToJson("{}");
                    jsonStr = DataDecode.EncryptLuaProto(jsonStr);
                    WWWForm form = new WWWForm();
                    form.AddField("m", jsonStr);
                    string testUrl = AppConfig.HttpPrefix + localIP + ":" + AppConfig.GatePort + "/FoodGame/ServerInfo";
                    UnityEngine.Debug.Log ("url = " + testUrl);
                    WWW testWWW = new WWW(testUrl, form.data, headers);

                    while (testWWW == null || !testWWW.isDone)
                    {
                        //等待请求返回结果
                        if (mDPlusWaitingTime >= mDPlusWaitingTimeOut)
                        {
                            isOutOfTime = true;
                            break;
                        }
                        yield return 0;
                    }

                    if (isOutOfTime)
                    {
                        //这部分代码会在 www 超时后被执行
                        mAddress[domain] = null;
                    }
                    else if (testWWW.error != null)
                    {
                        UnityEngine.Debug.Log("Gate Cache error  = " + testWWW.error);
                        mAddress[domain] = null;
                    }
                    else
                    {
                        mAddress[domain] = localIP;
                        PlayerPrefs.SetString(domain, localIP);
                        PlayerPrefs.Save();

                        UnityEngine.Debug.Log("Local ----- " + domain + " ---- " + mAddress[domain]);
                        mIsCaching = false;
                        yield break;
                    }
                }
            }
            else
            {
                mAddress[domain] = null;
            }
                
            // Last resort when no address was found. With the logo page present, the server host
            // domain is mapped to itself so its name is used directly, and the page is told of the
            // error; otherwise the game manager shows a time-out message.
            if (mAddress[domain] == null)
            {
                if (LogoPage.Instance != null)
                {
                    if (domain == AppConfig.ServerHost_Domain)
                    {
                        mAddress[domain] = AppConfig.ServerHost_Domain;
                    }
                    LogoPage.Instance.OnDPlusError();
                }
                else
                {
                    AppFacade.Instance.GetManager<GameManager>("GameManager").ShowDPlusError("网络超时(#)");
                }
            }

            mIsCaching = false;
        }
    }

    /// <summary>
    /// Lookup chain that starts with the device's own DNS and checks each address by fetching
    /// files.txt from it. If none answers, it asks the HTTP DNS service and checks those candidates
    /// the same way, restarting itself on failure until mTotalErrorLimit is reached. After that it
    /// fetches files.txt from the bare domain, and if that also fails it turns on
    /// AppConfig.OpenProxy.
    /// </summary>
    IEnumerator DoLocalAnalyse(string domain)
    {
        mIsCaching = true;
        Boolean isOutOfTime = false;

        mDPlusWaitingTime = 0;
        mAddress[domain] = null;

        UnityEngine.Debug.Log("Local Analyse ----- " + domain + " ---- Start");

        List<string> localIPs = new List<string>();
        IPAddress[] ipAddresses = GetIPByLocalDns(domain);
        if (ipAddresses != null && ipAddresses.Length > 0)
        {
            foreach (IPAddress address in ipAddresses)
            {
                localIPs.Add(address.ToString());
            }
        }

        for (int i = 0; i < localIPs.Count; i++)
        {
            // Reset for each address so that a time-out on one does not affect the next.
            isOutOfTime = false;
            if (IsIPAddress(localIPs[i]))
            {
                mDPlusWaitingTime = 0;

                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Host", domain);
                headers.Add("Cache-Control", "no-cache");

                //使用 HttpGet 访问 files.txt
                string testUrl = "http://" + localIPs[i] + "/" + LogoPage.Instance.WebUrlPostFix + "/files.txt?v=" + AppConfig.SVNVersion;
                UnityEngine.Debug.Log ("url = " + testUrl);
                // The URL is built from LogoPage.Instance, so this chain needs the logo page
                // alive. The Host header names the domain, because the request is addressed by IP.
                WWW www = new WWW(testUrl, null, headers);

                while (www == null || !www.isDone)
                {
                    //等待请求返回结果
                    if (mDPlusWaitingTime >= mDPlusWaitingTimeOut)
                    {
                        mDPlusWaitingTime = 0;
                        isOutOfTime = true;
                        break;
                    }
                    yield return 0;
                }

                if (isOutOfTime)
                {
                    //这部分代码会在 www 超时后被执行
                    continue;
                }
                else
                {
                    if (www.error != null)
                    {
                        UnityEngine.Debug.Log("local error  = " + www.error);
                        mAddress[domain] = null;
                    }
                    else
                    {
                        mAddress[domain] = localIPs[i];
                        PlayerPrefs.SetString(domain, mAddress[domain]);
                        PlayerPrefs.Save();

                        mIsCaching = false;
                        UnityEngine.Debug.Log("Local Analyse ----- " + domain + " ---- " + mAddress[domain]);
                        yield break;
                    }
                }
            }   
        }

        if (mAddress[domain] == null)
        {
            UnityEngine.Debug.Log("Local Analyse ----- " + domain + " ---- Fail");
        }

        if (mAddress[domain] == null)
        {
            // A last local candidate that timed out leaves its flag set; the request gets its own window.
            mDPlusWaitingTime = 0;
            isOutOfTime = false;
            UnityEngine.Debug.Log("D+ ----- " + domain + " ---- Start");
            // Same encoded query as DoDPlus, but here every candidate, for any host, must serve
            // files.txt before it is stored.
            string url = GetRequestHttpUrl(domain);
            WWW www = new WWW(url);

            while (www == null || !www.isDone)
            {
                //等待请求返回结果
                if (mDPlusWaitingTime >= mDPlusWaitingTimeOut)
                {
                    isOutOfTime = true;
                    break;
                }
                yield return 0;
            }

            if (isOutOfTime)
            {
                //这部分代码会在 www 超时后被执行
            }
            else
            {
                if (www.error == null && !string.IsNullOrEmpty(www.text))
                {
                    string text = GetRequestResult(www.text);
                    string[] addresses = text.Split(';');

                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("Host", domain);
                    headers.Add("Cache-Control", "no-cache");

                    int i = 0;

                    // Non-IP entries are skipped. An error on one candidate clears the entry and
                    // moves on to the next, and a time-out moves on through continue.
                    for (;i < addresses.Length; i++)
                    {
                        if (IsIPAddress(addresses[i]))
                        {
                            mDPlusWaitingTime = 0;
                            isOutOfTime = false;
                            //使用 HttpGet 访问 files.txt
                            string testUrl = "http://" + addresses[i] + "/" + LogoPage.Instance.WebUrlPostFix + "/files.txt?v=" + AppConfig.SVNVersion;
                            WWW testwww = new WWW(testUrl, null, headers);

                            while (testwww == null || !testwww.isDone)
                            {
                                //等待请求返回结果
                                if (mDPlusWaitingTime >= mDPlusWaitingTimeOut)
                                {
                                    mDPlusWaitingTime = 0;
                                    isOutOfTime = true;
                                    break;
                                }
                                yield return 0;
                            }

                            if (isOutOfTime)
                            {
                                //这部分代码会在 www 超时后被执行
                                continue;
                            }
                            else
                            {
                                if (testwww.error != null)
                                {
                                    UnityEngine.Debug.Log("D+ error = " + testwww.error);
                                    mAddress[domain] = null;
                                }
                                else
                                {
                                    mAddress[domain] = addresses[i];
                                    PlayerPrefs.SetString(domain, addresses[i]);
                                    PlayerPrefs.Save();

                                    UnityEngine.Debug.Log("D+ ----- " + domain + " ---- " + mAddress[domain]);
                                    mIsCaching = false;
                                    yield break;
                                }                                
                            }
                        }
                    }
                }
            }

            UnityEngine.Debug.Log("D+ ----- " + domain + " ---- Fail");

            // Each failed round restarts the whole chain, system DNS included, and keeps
            // mIsCaching true; with the limit 3, the third failure falls through to the
            // bare-domain check below.
            mDPlusErrorCount ++;
            if (mDPlusErrorCount < mTotalErrorLimit)
            {
                StartCoroutine(DoLocalAnalyse(domain));
                yield break;
            }
        }

        // Reached once the retry budget is spent. Fetching by the domain name leaves resolution to
        // the platform; success stores the domain as its own address.
        if (mAddress[domain] == null)
        {
            mDPlusWaitingTime = 0;
            isOutOfTime = false;

            //使用 HttpGet 访问 files.txt
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Host", domain);
            headers.Add("Cache-Control", "no-cache");

            string testUrl = "http://" + domain + "/" + LogoPage.Instance.WebUrlPostFix + "/files.txt?v=" + AppConfig.SVNVersion;
            WWW testwww = new WWW(testUrl, null, headers);

            while (testwww == null || !testwww.isDone)
            {
                //等待请求返回结果
                if (mDPlusWaitingTime >= mDPlusWaitingTimeOut)
                {
                    mDPlusWaitingTime = 0;
                    isOutOfTime = true;
                    break;
                }
                yield return 0;
            }

            if (isOutOfTime)
            {
                //这部分代码会在 www 超时后被执行
                UnityEngine.Debug.Log("Open Proxy");
                // Time-out and error both turn the proxy on and leave the entry null;
                // ClearAllCache turns it back off.
                AppConfig.OpenProxy = true;
                mIsCaching = false;
            }
            else if (testwww.error != null)
            {
                UnityEngine.Debug.Log("Domain error = " + testwww.error);

                //访问出错，使用代理
                UnityEngine.Debug.Log("Open Proxy");
                AppConfig.OpenProxy = true;
            }
            else
            {
                mAddress[domain] = domain;
                PlayerPrefs.SetString(domain, domain);
                PlayerPrefs.Save();

                UnityEngine.Debug.Log("Domain ----- " + domain + " ---- " + mAddress[domain]);
                mIsCaching = false;
                yield break;
            }                                
        }

        mIsCaching = false;
    }

    /// <summary>
    /// With encryption on, the host is sent as the output of DataDecode.EncryptDNS with DPLUS_KEY,
    /// together with DPLUS_ID; otherwise the plain host is sent with no id.
    /// </summary>
    string GetRequestHttpUrl(string host)
    {
        if (DPLUS_ENABLE_ENCRYPT)
        {
            //生成 requestHttpUrl
            string dn = DataDecode.EncryptDNS(host, DPLUS_KEY);
            return "http://" + AppConfig.DPlusServer + "/d?dn=" + dn + "&id=" + DPLUS_ID;
        }
        else
        {
            return "http://" + AppConfig.DPlusServer + "/d?dn=" + host;
        }
    }

    /// <summary>
    /// Mirrors GetRequestHttpUrl: an encrypted query's response is decrypted with the same key, and
    /// a plain query's text is returned unchanged.
    /// </summary>
    string GetRequestResult(string text)
    {
        if (DPLUS_ENABLE_ENCRYPT)
        {
            //解密 requestResult
            return DataDecode.DecryptDNS(text, DPLUS_KEY);
        }
        else
        {
            return text;
        }
    }

    /// <summary>
    /// Accepts any form that IPAddress.TryParse takes, IPv4 or IPv6, including short numeric forms
    /// such as "5", which parses as 0.0.0.5.
    /// </summary>
    public Boolean IsIPAddress(string ip)
    {
        if (string.IsNullOrEmpty(ip))
        {
            return false;
        }

        IPAddress address;
        return IPAddress.TryParse(ip, out address);
    }

    /// <summary>
    /// Blocking system DNS lookup on the calling frame. An empty address list and any exception,
    /// such as an unknown host, both become a null return, so callers test only for null or empty.
    /// </summary>
    IPAddress[] GetIPByLocalDns(string domain)
    {
        try
        {
            IPHostEntry host = Dns.GetHostEntry(domain);
            if (host.AddressList.Length > 0)
            {
                return host.AddressList;
            }
            else
            {
                UnityEngine.Debug.Log("Null");
                return null;
            }

        }
        catch (Exception ex)
        {
            UnityEngine.Debug.Log("Local DNS Exception ------------ " + ex.ToString());
            return null;
        }
    }

    /* 解析返回码。
    * 返回码如果不等于0,表保http错误,其它错误码:
    * -1 : Response Header不存在
    * -2 : Status字段不存在
    * -3 : Status字段编码不正确
    * -4 : Status字段中返回码不是数字
    * 
    */
    public static int ParseResponseCode(WWW request)
    {
        // Returns 0 whenever error is null, without reading any headers.
        if (request.error == null)
        {
            return 0;
        }
        if (request.responseHeaders == null)
        {
            // Each malformed-response path calls CheckNetworkInfo through the static Instance;
            // that method itself limits reports to one per hour.
            DPlusManager.Instance.CheckNetworkInfo();
            return -1;
        }

        if (!request.responseHeaders.ContainsKey("STATUS"))
        {
            DPlusManager.Instance.CheckNetworkInfo();
            return -2;
        }

        string sStatus = request.responseHeaders["STATUS"];
        // For a status line such as "HTTP/1.1 404 Not Found", the split gives four parts and the
        // second, 404, is returned.
        string[] sStatus_splits = sStatus.Split(' ');

        if (sStatus_splits.Length < 2)
        {
            DPlusManager.Instance.CheckNetworkInfo();
            return -3;
        }

        int code;
        if (!int.TryParse(sStatus_splits[1], out code))
        {
            DPlusManager.Instance.CheckNetworkInfo();
            return -4;
        }

        return code;
    }

    public void CheckNetworkInfo()
    {
        UnityEngine.Debug.Log("CheckNetworkInfo");

        // The stored value is in GetTimeStamp seconds, and the default "0" lets the first check
        // pass. Example: last log at 1000 and now 4000 gives a period of 3000, which is under
        // 3600, so no report is sent.
        long lastNetLogTimeStamp = Convert.ToInt64(PlayerPrefs.GetString(mNetLogKey, "0"));
        long currentTimeStamp = GetTimeStamp();

        long period = currentTimeStamp - lastNetLogTimeStamp;
        if (period >= 3600)
        {
            StartCoroutine(CheckNetworkInfoCoroutine());
        }
        else
        {
            UnityEngine.Debug.Log("Net Log Cool Down not ready");
        }
    }

    /// <summary>
    /// Gathers each diagnostic in turn, waiting on the flag each helper clears, then posts the
    /// filled form.
    /// </summary>
    IEnumerator CheckNetworkInfoCoroutine()
    {
        //记录本次时间戳
        long currentTimeStamp = GetTimeStamp();
        // Written before any network work, so the hour of cool-down starts even if the report
        // never arrives.
        PlayerPrefs.SetString(mNetLogKey, currentTimeStamp.ToString());
        PlayerPrefs.Save();

        WWWForm form = new WWWForm();

        // StartCoroutine runs GetPublicIP up to its first yield straight away, so
        // mIsGettingPublicIP is already true when the loop checks it.
        StartCoroutine(GetPublicIP());
        while (mIsGettingPublicIP)
        {
            yield return 0;
        }
        form.AddField("ip", mPublicIP);
        form.AddField("supporter", mSupporter);

        UnityEngine.Debug.Log("ip = " + mPublicIP);
        UnityEngine.Debug.Log("supporter = " + mSupporter);

        // Only the first DNS server address is kept; with no addresses, mDNSServer keeps its
        // earlier value.
        IPAddressCollection dnsAddresses = GetDnsAddresses();  
        foreach (IPAddress ip in dnsAddresses)  
        {  
            mDNSServer = ip.ToString();
            break;
        }  
        form.AddField("DNS", mDNSServer);
        UnityEngine.Debug.Log("DNS = " + mDNSServer);

        // These can be null when the host has no cached address yet, because GetDomainAddress
        // returns null while its lookup runs; they are sent as empty text, as the sign joins them.
        string gateIP = Instance.GetDomainAddress(AppConfig.GateHost, false);
        string serverIP = Instance.GetDomainAddress(AppConfig.ServerHost, false);
        form.AddField("gateIP", gateIP ?? string.Empty);
        form.AddField("serverIP", serverIP ?? string.Empty);
        form.AddField("resourceIP", AppConfig.WebUrl);
        UnityEngine.Debug.Log("gateIP = " + gateIP);
        UnityEngine.Debug.Log("serverIP = " + serverIP);
        UnityEngine.Debug.Log("resourceIP = " + AppConfig.WebUrl);

        // The pings run one after the other because both share mIsPinging and the ping counters;
        // the second must not start until the first clears the flag.
        StartCoroutine(PingConnect("www.baidu.com"));
        while (mIsPinging)
        {
            yield return 0;
        }
        form.AddField("ping1", mPingResult1);
        UnityEngine.Debug.Log("ping1 = " + mPingResult1);

        StartCoroutine(PingConnect(AppConfig.WebUrl_Domain));
        while (mIsPinging)
        {
            yield return 0;
        }
        form.AddField("ping2", mPingResult2);
        UnityEngine.Debug.Log("ping2 = " + mPingResult2);

        form.AddField("MAC", GetDeviceIdentifier());
        UnityEngine.Debug.Log("MAC = " + GetDeviceIdentifier());
        UnityEngine.Debug.Log("Network Check Complete");

        //data
        string sign = mPublicIP + mSupporter + mDNSServer + mPingResult1 
            + mPingResult2 + GetDeviceIdentifier() + gateIP + serverIP
            + AppConfig.WebUrl + mMySign;
        // The sign is the MD5 hex of the values in this fixed order: public IP, provider, DNS,
        // both ping results, device id, gate, server, resource URL, then the salt.
        sign = StrToMD5(sign);
        form.AddField("sign", sign);
        UnityEngine.Debug.Log("sign = " + sign);
            
        WWW www = new WWW(GetNetLogUrl(), form);
        // No time-out here: the coroutine waits as long as the request takes, and the result is
        // only logged.
        while (www == null || !www.isDone)
        {
            yield return 0;
        }

        if (www.error == null)
        {
            UnityEngine.Debug.Log("WWW ---- " + www.text);
        }
        else
        {
            UnityEngine.Debug.Log("Error ---- " + www.error.ToString());
        }
    }

    Boolean mIsGettingPublicIP = false;
    /// <summary>
    /// Accepts the first service's answer unless it is empty or "unknown"; otherwise the second
    /// service overwrites both values. The flag is cleared on both paths, which releases the wait
    /// in CheckNetworkInfoCoroutine.
    /// </summary>
    IEnumerator GetPublicIP()
    {
        mIsGettingPublicIP = true;
        
        yield return StartCoroutine(GetPublicIP_IP138());
        
        if (mPublicIP != null && mPublicIP != string.Empty && mPublicIP != "unknown")
        {
            mIsGettingPublicIP = false;
            yield break;
        }
        
        UnityEngine.Debug.Log("138 fail");
        yield return StartCoroutine(GetPublicIP_ChinaZ());
        
        mIsGettingPublicIP = false;
    }
    
    IEnumerator GetPublicIP_IP138()
    {
        // A local clock, separate from the shared timers, so this 3-second time-out does not
        // depend on other waits.
        float getIPTime = 0;
        WWW www = new WWW("http://api.ip138.com/query/?ip=&datatype=jsonp&token=YOUR_IP138_TOKEN");  
        
        while (www == null || !www.isDone)  
        {  
            getIPTime += Time.deltaTime;
            if (getIPTime >= 3)
            {
                mPublicIP = "unknown";
                mSupporter = "unknown";
                yield break;
            }
            yield return 0; //等待请求返回结果  
        }
        
        string ipInfo = www.text;
        UnityEngine.Debug.Log("WWW = " + ipInfo);
        // A failed request gives empty text, which parses to null; text that isn't JSON throws.
        IP138Data data = null;
        try
        {
            data = IP138Data.CreateFromJSON(ipInfo);
        }
        catch (ArgumentException)
        {
        }
        // Requires ret to be exactly "ok" and both ip and data to be present; anything else
        // reports unknown for both values.
        if (data != null && data.ret != null && data.ret == "ok" 
            && data.ip != null && data.data != null)
        {
            mPublicIP  = data.ip;
            mSupporter = string.Empty;
            // Pieces are joined with no separator, so ["A","B"] becomes "AB".
            for (int i = 0; i < data.data.Count; i++)
            {
                mSupporter += data.data[i];
            }
        }
        else
        {
            mPublicIP  =  "unknown";
            mSupporter = "unknown";
        }
        
        UnityEngine.Debug.Log("mPublicIP = " + mPublicIP + "   mSupporter = " + mSupporter);
    }
    
    IEnumerator GetPublicIP_ChinaZ()
    {
        float getIPTime = 0;
        WWW www = new WWW("http://ip.chinaz.com/getip.aspx");  
        
        while (www == null || !www.isDone)  
        {  
            getIPTime += Time.deltaTime;
            if (getIPTime >= 3)
            {
                mPublicIP = "unknown";
                mSupporter = "unknown";
                yield break;
            }
            yield return 0; //等待请求返回结果  
        }  
        
        UnityEngine.Debug.Log("WWW = " + www.text);
        string[] strs = www.text.Split('\'');
        if (strs.Length < 4)
        {
            mPublicIP = "unknown";
            mSupporter = "unknown";
            yield break;
        }
        mPublicIP = strs[1];
        mSupporter = strs[3];
    }

    Boolean mIsPinging = false;
    float mPingWaitingTimeOut = 3f;
    float mPingWaitingTime;
    /// <summary>
    /// Pings per domain; PingConnect sets mPingCount to this value to skip pinging.
    /// </summary>
    int mPingMaxCount = 3;
    int mPingCount;
    string mPingInfo = string.Empty;
    string mPublicIP = string.Empty;
    string mSupporter = string.Empty;
    string mDNSServer = string.Empty;
    /// <summary>
    /// Comma-separated times: the first slot is for any domain other than AppConfig.WebUrl_Domain,
    /// and the second is for that domain; a slot is empty when pinging was skipped.
    /// </summary>
    string mPingResult1 = string.Empty;
    string mPingResult2 = string.Empty;

    IEnumerator PingConnect(string domain)
    {
        mIsPinging = true;
        mPingCount = 0;

        // Ping needs an address, so the domain is resolved through the same cache, polling each
        // frame until a lookup finishes. Once this domain's own lookup has ended with no address,
        // asking again would only start another, so the pings are skipped.
        Boolean asked = !mIsCaching;
        string ip = GetDomainAddress(domain, false);
        while (ip == null)
        {
            string cached;
            if (asked && !mIsCaching && (!mAddress.TryGetValue(domain, out cached) || cached == null))
            {
                mPingCount = mPingMaxCount;
                break;
            }
            // Example: if called while another domain's lookup runs, asked starts false. On the
            // first poll after that lookup ends, asked becomes true and the call below starts this
            // domain's lookup, so giving up can happen only after that lookup ends without an
            // address.
            asked |= !mIsCaching;
            ip = GetDomainAddress(domain, false);
            yield return 0;
        }

        string result = string.Empty;
        while (mPingCount < mPingMaxCount)
        {
            mPingWaitingTime = 0;
            // Each ping gets up to mPingWaitingTimeOut seconds, measured by Update while
            // mIsPinging is set.
            UnityEngine.Ping ping = new UnityEngine.Ping(ip);
            while (!ping.isDone)
            {
                if (mPingWaitingTime >= mPingWaitingTimeOut)
                {
                    break;
                }
                yield return 0;
            }
            
            if (ping.isDone)
            {
                // Example: after three pings the text reads "23,25,Time Out," until the trailing
                // comma is removed below.
                result += ping.time;
            }
            else
            {
                result += "Time Out";
            }
            
            result += ",";
            mPingCount ++;
        }
        
        if (result.Length > 0)
        {
            result = result.Remove(result.Length - 1, 1);
        }
        
        // The slot is chosen by domain, so pinging any domain other than AppConfig.WebUrl_Domain
        // writes mPingResult1.
        if (domain == AppConfig.WebUrl_Domain)
        {
            mPingResult2 = result;
        }
        else
        {
            mPingResult1 = result;
        }

        mIsPinging = false;
    }

    // 获取DNS服务器地址  
    public IPAddressCollection GetDnsAddresses()  
    {  
        NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();  
        
        foreach (NetworkInterface adapter in networkInterfaces)  
        {  
            IPInterfaceProperties properties = adapter.GetIPProperties();  
        
            // The return inside the loop means only the first interface listed is read, whatever
            // its kind or state; null comes back only when there are no interfaces.
            return properties.DnsAddresses;
        }  
        
        return null;
    }
    
    
    public string GetDeviceIdentifier()
    {
        // Also used as the Mac header on gate probes and as the MAC form field and sign part of
        // the report.
        return SystemInfo.deviceUniqueIdentifier;
    }
    
    public string StrToMD5(string str)
    {
        // Hashes the UTF-8 bytes and writes each of the 16 digest bytes as two lowercase hex
        // digits, giving 32 characters.
        byte[] stringBytes = Encoding.UTF8.GetBytes (str);
        MD5 md5 = new MD5CryptoServiceProvider ();
        byte[] data = md5.ComputeHash (stringBytes);
        string res = string.Empty;
        for (int i = 0; i < data.Length; i ++) {
            res += data [i].ToString ("x2");
        }
        return res.ToLower();
    }

    string GetNetLogUrl()
    {
        return "http://netlog.example/other/netLog.do";
    }

    public static long GetTimeStamp()
    {
        // Seconds since the Unix epoch, rounded to the nearest whole second by Convert.ToInt64;
        // CheckNetworkInfo compares two such values against 3600.
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
    }
}
