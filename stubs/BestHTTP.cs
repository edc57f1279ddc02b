// Stand-in for the BestHTTP plugin (namespaces BestHTTP, BestHTTP.Cookies): a small replacement over
// System.Net.Http. Requests run on the pool; their callbacks are handed back to the game loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Cookies;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    public enum HTTPRequestStates { Initial, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string DataAsText { get; internal set; }
    }

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        readonly Uri uri;
        readonly HTTPMethods method;
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        readonly CancellationTokenSource aborted = new CancellationTokenSource();

        public OnRequestFinishedDelegate Callback;
        public bool DisableCache;
        public TimeSpan Timeout = TimeSpan.FromSeconds(60);
        public TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get) { }
        public HTTPRequest(Uri uri, HTTPMethods method) { this.uri = uri; this.method = method; }

        public HTTPRequestStates State { get; private set; }

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); }

        public HTTPRequest Send()
        {
            var message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
            if (method == HTTPMethods.Post) message.Content = new FormUrlEncodedContent(fields);
            foreach (var header in headers) message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            if (DisableCache) message.Headers.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue { NoCache = true };
            string cookies = string.Join("; ", CookieJar.GetAll().Select(c => c.Name + "=" + c.Value));
            if (cookies != "") message.Headers.Add("Cookie", cookies);
            State = HTTPRequestStates.Processing;
            Task<HTTPResponse> task = Run(message);
            Engine.Pending(task, () => Callback?.Invoke(this, task.Result));
            return this;
        }

        async Task<HTTPResponse> Run(HttpRequestMessage message)
        {
            // This ConnectTimeout runs until the response headers arrive, not just until the
            // connection is made as in BestHTTP. A lapse in that span ends as ConnectionTimedOut.
            using (var connect = new CancellationTokenSource(ConnectTimeout))
            using (var timeout = new CancellationTokenSource(Timeout))
            using (var token = CancellationTokenSource.CreateLinkedTokenSource(aborted.Token, timeout.Token, connect.Token))
            {
                try
                {
                    HttpResponseMessage answer = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token.Token);
                    connect.Dispose();
                    IEnumerable<string> setCookies;
                    if (answer.Headers.TryGetValues("Set-Cookie", out setCookies)) CookieJar.Set(setCookies);
                    var response = new HTTPResponse { StatusCode = (int)answer.StatusCode, DataAsText = await answer.Content.ReadAsStringAsync(token.Token) };
                    State = HTTPRequestStates.Finished;
                    return response;
                }
                catch (OperationCanceledException)
                {
                    State = aborted.IsCancellationRequested ? HTTPRequestStates.Aborted
                        : timeout.IsCancellationRequested ? HTTPRequestStates.TimedOut : HTTPRequestStates.ConnectionTimedOut;
                }
                catch (HttpRequestException)
                {
                    State = HTTPRequestStates.Error;
                }
                return null;
            }
        }

        public void Abort()
        {
            aborted.Cancel();
            State = HTTPRequestStates.Aborted;
        }
    }
}

namespace BestHTTP.Cookies
{
    public class Cookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    // Filled from the responses' Set-Cookie headers and sent back with every request.
    public static class CookieJar
    {
        static readonly List<Cookie> cookies = new List<Cookie>();

        internal static void Set(IEnumerable<string> setCookies)
        {
            lock (cookies)
                foreach (string header in setCookies)
                {
                    // Only name=value is kept. Path, Domain and expiry are dropped, and every
                    // cookie goes to every host, unlike BestHTTP's jar, which matches cookies by
                    // domain and path.
                    string[] pair = header.Split(';')[0].Split(new[] { '=' }, 2);
                    cookies.RemoveAll(c => c.Name == pair[0].Trim());
                    cookies.Add(new Cookie { Name = pair[0].Trim(), Value = pair.Length > 1 ? pair[1].Trim() : "" });
                }
        }

        public static List<Cookie> GetAll() { lock (cookies) return new List<Cookie>(cookies); }
        public static void Clear() { lock (cookies) cookies.Clear(); }
    }
}
