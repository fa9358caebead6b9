// Stand-in for the Unity engine: UnityEngine.WWW and WWWForm, the members the game calls. A WWW sends
// real HTTP (GET, or POST with a form) and is done at the end of the frame it was made in.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpTransfer transfer;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            transfer = new HttpTransfer { url = url, method = postData == null ? "GET" : "POST", body = postData };
            if (headers != null) foreach (KeyValuePair<string, string> h in headers) transfer.headers[h.Key] = h.Value;
            transfer.Start(null);
        }

        public string url { get; }
        public bool isDone { get { return transfer.done; } }
        public override bool keepWaiting { get { return !transfer.done; } }
        public string error { get { return transfer.done ? transfer.error : null; } }
        public byte[] bytes { get { return transfer.done ? transfer.data : new byte[0]; } }
        public string text { get { return transfer.done ? Encoding.UTF8.GetString(transfer.data) : ""; } }

        /// <summary>
        /// Unity decodes the downloaded image, but here each read gives a new texture with only the
        /// PNG or JPEG size of the data. It stays 2 by 2 while the request is pending or when the
        /// data is no such image.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                if (transfer.done) tex.LoadImage(transfer.data);
                return tex;
            }
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        public void Dispose() { transfer.Abort(); }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
