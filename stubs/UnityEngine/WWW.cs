// Stand-in of Unity's WWW (not Unity): real HTTP, synchronous; WWW_SERVER, when set, takes every request in place of the URL's host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
        public string text = "";
        public string error;
        /// <summary>
        /// Always true here because the constructor blocks until the response or error is in,
        /// whereas Unity's WWW fetches asynchronously and sets isDone only when the download ends.
        /// </summary>
        public bool isDone = true;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            try
            {
                var uri = new Uri(url);
                string server = Environment.GetEnvironmentVariable("WWW_SERVER");
                string host = string.IsNullOrEmpty(server) ? uri.Scheme + "://" + uri.Authority : server.TrimEnd('/');
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, host + uri.PathAndQuery);
                if (uri.UserInfo != "")
                    request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(Uri.UnescapeDataString(uri.UserInfo))));
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using (HttpResponseMessage response = client.Send(request))
                {
                    string body = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                    if (response.IsSuccessStatusCode) text = body;
                    else error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }
}
