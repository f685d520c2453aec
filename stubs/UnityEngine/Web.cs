// Stand-in for Unity's WWW and WWWForm (not the engine): a real HTTP/1.1 request on a background
// thread, through the proxy that the http_proxy variable names (but for the hosts in no_proxy), as a
// device's network stack would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// The constructor starts Run on a background thread. Run writes the request and body over one
    /// TCP connection and reads until the server closes it. Parse then fills responseHeaders, bytes
    /// and error, and done is set last, so callers poll isDone before reading any result.
    /// </summary>
    public class WWW
    {
        volatile bool done;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Dictionary<string, string> sent = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
            new Thread(() => Run(url, postData, sent)) { IsBackground = true }.Start();
        }

        public bool isDone { get { return done; } }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }
        /// <summary>Null on success; the status ("404 Not Found") or the failure otherwise.</summary>
        public string error { get; private set; }
        /// <summary>The response's headers with its status line under "STATUS"; null when none came.</summary>
        public Dictionary<string, string> responseHeaders { get; private set; }

        void Run(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri = new Uri(url);
                string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
                string noProxy = Environment.GetEnvironmentVariable("no_proxy") ?? string.Empty;
                if (Array.IndexOf(noProxy.Split(','), uri.Host) >= 0) proxy = null;
                Uri via = string.IsNullOrEmpty(proxy) ? uri : new Uri(proxy.Contains("://") ? proxy : "http://" + proxy);
                string host = headers.ContainsKey("Host") ? headers["Host"] : uri.Authority;
                headers.Remove("Host");
                StringBuilder request = new StringBuilder();
                request.Append(postData == null ? "GET " : "POST ").Append(via == uri ? uri.PathAndQuery : uri.AbsoluteUri).Append(" HTTP/1.1\r\n");
                request.Append("Host: ").Append(host).Append("\r\nConnection: close\r\n");
                if (postData != null)
                {
                    if (!headers.ContainsKey("Content-Type")) headers["Content-Type"] = "application/x-www-form-urlencoded";
                    headers["Content-Length"] = postData.Length.ToString();
                }
                foreach (KeyValuePair<string, string> h in headers) request.Append(h.Key).Append(": ").Append(h.Value).Append("\r\n");
                request.Append("\r\n");

                using (TcpClient client = new TcpClient())
                {
                    client.ReceiveTimeout = 60000;
                    // No TLS is set up, so an https address gets plain HTTP on its port, unlike
                    // Unity's WWW, which speaks HTTPS.
                    client.Connect(via.Host, via.Port);
                    Stream stream = client.GetStream();
                    byte[] head = Encoding.UTF8.GetBytes(request.ToString());
                    stream.Write(head, 0, head.Length);
                    if (postData != null) stream.Write(postData, 0, postData.Length);
                    MemoryStream received = new MemoryStream();
                    stream.CopyTo(received);
                    Parse(received.ToArray());
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }

        void Parse(byte[] response)
        {
            // The head ends at the first blank line; without one, all of it is head.
            int end = response.Length, bodyStart = response.Length;
            for (int i = 0; i + 3 < response.Length; i++)
            {
                if (response[i] == '\r' && response[i + 1] == '\n' && response[i + 2] == '\r' && response[i + 3] == '\n')
                {
                    end = i;
                    bodyStart = i + 4;
                    break;
                }
            }
            string[] lines = Encoding.UTF8.GetString(response, 0, end).Split(new[] { "\r\n" }, StringSplitOptions.None);
            Dictionary<string, string> result = new Dictionary<string, string>();
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0) result[lines[i].Substring(0, colon).Trim().ToUpperInvariant()] = lines[i].Substring(colon + 1).Trim();
            }
            if (lines[0].StartsWith("HTTP/", StringComparison.Ordinal)) result["STATUS"] = lines[0];
            responseHeaders = result;
            // The body is kept exactly as received, so a chunked response keeps its chunk-size
            // lines, where Unity's WWW gives the decoded body.
            bytes = new byte[response.Length - bodyStart];
            Array.Copy(response, bodyStart, bytes, 0, bytes.Length);

            string[] status = lines[0].Split(' ');
            int code;
            if (status.Length < 2 || !int.TryParse(status[1], out code)) error = "Bad response: " + lines[0];
            else if (code < 200 || code >= 300) error = lines[0].Substring(lines[0].IndexOf(' ') + 1);
        }
    }

    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
