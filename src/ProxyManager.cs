/*
 * Sends HTTP requests through the proxy at AppConfig.ProxyAddress without blocking the caller.
 * DoRequest posts one form field and DoDownload fetches raw bytes, each by BeginInvoke on a
 * delegate that runs Commit or Download. CallbackMethod then calls EndInvoke. Results reach the
 * caller only through the supplied callback, which runs off the main thread, with a null error
 * string on HTTP 200 and otherwise the status name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;

public class ProxyManager
{
    private static ProxyManager mInstance = null;

    /// <summary>
    /// Created on first use, with a single shared instance for all callers.
    /// </summary>
    public static ProxyManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ProxyManager();
            }
            return mInstance;
        }
    }
    public delegate void Asyncdelegate(WebProxy proxy,string url,string para,OnResponseDelegate callback);
    public delegate void AsyncDownloaddelegate(WebProxy proxy, string url, OnDownloadDelegate callback);

    /// <summary>
    /// The delegate itself is passed as the async state, so the type test picks the matching
    /// EndInvoke. EndInvoke completes the call and rethrows any exception it raised.
    /// </summary>
    void CallbackMethod(IAsyncResult ar)
    {
        Asyncdelegate dlgt = ar.AsyncState as Asyncdelegate;
        if (dlgt != null)
        {
            dlgt.EndInvoke(ar);
            return;
        }
        AsyncDownloaddelegate downloadDlgt = ar.AsyncState as AsyncDownloaddelegate;
        if (downloadDlgt != null)
        {
            downloadDlgt.EndInvoke(ar);
        }
    }

    public delegate void OnResponseDelegate(string responseText,string responseError);
    public delegate void OnDownloadDelegate(byte[] downloadByte, string responseError);

    public virtual void DoRequest(string url, string para, OnResponseDelegate callback)
    {
        WebProxy proxy = new WebProxy(AppConfig.ProxyAddress);
        Asyncdelegate dlgt = new Asyncdelegate(Commit);
        dlgt.BeginInvoke(proxy, url, para, callback, new AsyncCallback(CallbackMethod), dlgt);
    }

    public virtual void Commit(WebProxy proxy = null,string url = "",string para = "", OnResponseDelegate callback = null)
    {
        int ErrorCode = (int)HttpStatusCode.OK;
        string responseText = string.Empty;

        try
        {
            HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            httpRequest.Method = "POST";
            // 30000 ms, so a stalled request fails after 30 seconds with a WebException.
            httpRequest.Timeout = 30000;
            httpRequest.ContentType = "application/x-www-form-urlencoded";
            // Sends the body at once instead of waiting for a 100-Continue reply.
            httpRequest.ServicePoint.Expect100Continue = false;
            if(proxy != null)
            httpRequest.Proxy = proxy;
            
            // The parameter is appended without encoding. For example, para "abc" sends "&m=abc"
            // as UTF-8.
            byte[] bs = Encoding.UTF8.GetBytes("&m=" + para);
            httpRequest.ContentLength = bs.Length;
            Stream stream = httpRequest.GetRequestStream();
            stream.Write(bs, 0, bs.Length);
            stream.Close();

            WebResponse httpResponse = httpRequest.GetResponse();
            stream = httpResponse.GetResponseStream();
            StreamReader sr = new StreamReader(stream);
            responseText = sr.ReadToEnd();
            ErrorCode = (int)(httpResponse as HttpWebResponse).StatusCode;

            sr.Close();
            stream.Close();
            httpResponse.Close();
        }
        catch (WebException we)
        {
            // ErrorCode here holds a WebExceptionStatus, not an HTTP code. The callback receives
            // its name, such as Timeout or ConnectFailure, with empty text, and the early return
            // keeps it from being called twice.
            ErrorCode = (int)we.Status;
            if (we.Response != null)
            {
                we.Response.Close();
            }
            Debug.Log("Request Exception:" + we.ToString());
            if (callback != null)
            {
                string responseError = we.Status.ToString();
                callback(responseText, responseError);
            }
            return;
        }

        if (callback != null)
        {
            string responseError = null;
            // A successful status other than 200 still counts as an error. For example, 201
            // reports "Created" along with the body.
            if (ErrorCode != (int)HttpStatusCode.OK)
            {
                responseError = ((HttpStatusCode)ErrorCode).ToString();
            }
            callback(responseText, responseError);
        }
    }


    public virtual void DoDownload(string url, OnDownloadDelegate callback)
    {
        WebProxy proxy = new WebProxy(AppConfig.ProxyAddress);
        AsyncDownloaddelegate dlgt = new AsyncDownloaddelegate(Download);
        dlgt.BeginInvoke(proxy, url, callback, new AsyncCallback(CallbackMethod), dlgt);
    }

    /// <summary>
    /// Reads in 4096-byte chunks, trimmed to the declared length when it is known. With
    /// ContentLength 10000 the reads ask for 4096, 4096, 1808 and then 0, which ends the loop. With
    /// ContentLength -1 it reads until the stream returns 0.
    /// </summary>
    public virtual void Download(WebProxy proxy = null, string url = "", OnDownloadDelegate callback = null)
    {
        int ErrorCode = (int)HttpStatusCode.OK;
        byte[] downloadByte = new byte[0];
        WebResponse httpResponse = null;

        try
        {
            HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            httpRequest.Method = "GET";
            if (proxy != null)
                httpRequest.Proxy = proxy;

            httpResponse = (httpRequest.GetResponse() as HttpWebResponse);

            Stream responseStream = httpResponse.GetResponseStream();
            long contentLength = httpResponse.ContentLength;
            Debug.Log("length = " + contentLength);
            MemoryStream received = new MemoryStream();
            byte[] tmpArray = new byte[4096];
            int length = 0;
            long readSize = 0;
            do
            {
                int needsize = tmpArray.Length;
                if (contentLength >= 0 && (readSize + needsize) >= contentLength)
                {
                    needsize = (int)(contentLength - readSize);
                }
                length = needsize > 0 ? responseStream.Read(tmpArray, 0, needsize) : 0;
                received.Write(tmpArray, 0, length);
                readSize += length;
            } while (length > 0);
            downloadByte = received.ToArray();

            Debug.Log("readSize = " + readSize);
            ErrorCode = (int)(httpResponse as HttpWebResponse).StatusCode;

            responseStream.Close();
            httpResponse.Close();
        }
        catch (Exception we)
        {
            WebException wex = we as WebException;
            // Any failure reports 503 unless a WebException carries a response, in which case that
            // response's status is used.
            ErrorCode = (int)HttpStatusCode.ServiceUnavailable;
            // Closing a response closes its stream too.
            if (wex != null && wex.Response != null)
            {
                ErrorCode = (int)(wex.Response as HttpWebResponse).StatusCode;
                wex.Response.Close();
            }
            if (httpResponse != null)
            {
                httpResponse.Close();
            }
            Debug.Log("Download Exception:" + we.ToString());
        }

        if (callback != null)
        {
            string responseError = null;
            if (ErrorCode != (int)HttpStatusCode.OK)
            {
                responseError = ((HttpStatusCode)ErrorCode).ToString();
            }
            callback(downloadByte, responseError);
        }
    }
}
