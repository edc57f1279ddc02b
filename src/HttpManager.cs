/*
 * Holds server roots and a manager that queues HTTP calls against them. Send and SendInBackground
 * prefix a relative path with the server root and go through SendData. SendData wraps each call in
 * an HttpRequest, reads the JSON field "ec", decodes the "data" field and routes the outcome to
 * the success, logic-failure or system-failure callback. At most maxRequest requests run at once
 * and the rest wait in FIFO order; each finished request removes itself from the active list and
 * starts one waiting request. Callers receive a numeric id that they can pass back to abort a
 * request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using BestHTTP.Cookies;
using LitJson;
using UnityEngine;

public class CommonConstants
{
    /// <summary>
    /// Intervals and limits in seconds or counts; the request timeout HttpManager applies comes
    /// from its own timeOut field (15), not from ENV_SETTING_HTTP_TIMEOUT.
    /// </summary>
    public static readonly float ENV_SETTING_PING_INTERVAL = 5f;
    public static readonly float ENV_SETTING_TCP_RECONNECT_INTERVAL = 3f;
    public static readonly float ENV_SETTING_HTTP_TIMEOUT = 10f;
    public static readonly int ENV_SETTING_HTTP_MAX_CONCURRENT_CONNECT = 3;
    
    // GAME_SERVER_ROOT, where set, replaces the dev server for requests and crash reports alike.
    public static readonly string ENV_SETTING_DEV_HTTP_SERVER_ROOT = Environment.GetEnvironmentVariable("GAME_SERVER_ROOT") ?? "http://192.168.0.32:80/customer";
    public static readonly string ENV_SETTING_QA_HTTP_SERVER_ROOT = "http://192.168.0.32:80/customer";
    public static readonly string ENV_SETTING_PROD_HTTP_SERVER_ROOT = "http://www.game-server.example";
    public static readonly string ENV_SETTING_PROD_ANDRIUD_HTTP_SERVER_ROOT = "http://www.game-server.example";

    /// <summary>
    /// Reads the same environment variable as the dev root, so setting it redirects crash reports
    /// too.
    /// </summary>
    public static readonly string ENV_SETTING_INTERNAL_CRASHREPORT_SERVER = Environment.GetEnvironmentVariable("GAME_SERVER_ROOT") ?? "http://192.168.0.32:80/customer";
    
    /// <summary>
    /// Debug builds use the dev root; release builds use the Android prod root on Android and the
    /// general prod root elsewhere.
    /// </summary>
    public static string HTTPServerRoot => Debug.isDebugBuild ? ENV_SETTING_DEV_HTTP_SERVER_ROOT : Application.platform == RuntimePlatform.Android ? ENV_SETTING_PROD_ANDRIUD_HTTP_SERVER_ROOT : ENV_SETTING_PROD_HTTP_SERVER_ROOT;
}


public class HttpManager : MonoBehaviour
{
    private enum ErrorPopViewType
    {
        NoPop = 0,
        FloatPop = 1
    }

    /// <summary>
    /// Defaults to the shared concurrency limit of 3, but as a public field it can be changed per
    /// component.
    /// </summary>
    public int maxRequest = CommonConstants.ENV_SETTING_HTTP_MAX_CONCURRENT_CONNECT;
    private List<HttpRequest> onRequestQueue = new List<HttpRequest>();
    private List<HttpRequest> waitQueue = new List<HttpRequest>();
    /// <summary>
    /// Resolved once when the component is created, so all later Send calls use this root.
    /// </summary>
    private string _serverRootUrl = CommonConstants.HTTPServerRoot;
    private bool _serverRootUrlInited = false;
    private static HttpManager instance;
    private bool _isDebug = false;

    private void Start()
    {
        // Instance stays null until this component's Start has run.
        instance = this;
    }

    #region public methods

    public static HttpManager Instance
    {
        get { return instance; }
    }

    public String CdnBase { get; set; }

    /**
     * 发送请求
     * @param url api地址
     * @param method 请求方式 "get" "post"
     * @param requestParam 请求参数
     * @param succ 收到请求后的回调函数，参数是JsonData类型，服务器返回的数据都是json格式的字符串
     * @param fail 请求失败的回调，通常是逻辑层的错误，参数是服务器返回的整型错误码
     * @param sysFail 请求失败的回调，通常是网络无法链接或服务器内部发生了错误，参数是一个整型的错误码
     */
    public int Send(string url, String method, Dictionary<string, string> requestParam, Action<JsonData> succ,
        Action<int> fail = null, Action<int> sysFail = null)
    {
        // The path is appended as-is, so it needs its own leading slash, as the UIURLDefs paths
        // have.
        return SendData(_serverRootUrl + url, method, requestParam, succ, fail, sysFail);
    }

    public int SendInBackground(string url, String method, Dictionary<string, string> requestParam, Action<JsonData> succ,
        Action<int> fail = null, Action<int> sysFail = null)
    {
        // Same path as Send, except that the request is marked isBackground.
        return SendData(_serverRootUrl + url, method, requestParam, succ, fail, sysFail, true);
    }

    public bool AbortRequestById(int reqId)
    {
        // Waiting requests were never sent, so removing them from the list is enough; the first
        // matching id ends the search.
        for(int i=0;i<waitQueue.Count;i++)
        {
            if(waitQueue[i].requestId==reqId)
            {
                waitQueue.RemoveAt(i);
                return true;
            }
        }

        for (int i = 0; i < onRequestQueue.Count; i++)
        {
            if (onRequestQueue[i].requestId == reqId)
            {
                // Active requests are aborted and removed here; when the Aborted state is
                // reported, RequestFinishCallback no longer finds the request in the list and only
                // starts a waiting one.
                onRequestQueue[i].Abort();
                onRequestQueue.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public bool AbortRequests(List<int> requestIds)
    {
        for (int i = 0; i < requestIds.Count; i++)
        {
            AbortRequestById(requestIds[i]);
        }
        // Returns true whether or not any id matched.
        return true;
    }
    #endregion

    #region inner methods
    /**
	 * 向二级域名发出HTTP POST请求
	 * @param urlPath url相对路径 , 必填
	 * @param requestParameters 请求参数 , 可选
	 * @param successCallback 请求成功回调 . 可选, 回调参数是LitJSON生成的动态对象
	 * @param failedCallback 请求失败回调 , 可选， 回调参数是请求返回的status（详见http://zh.wikipedia.org/wiki/HTTP%E7%8A%B6%E6%80%81%E7%A0%81#2xx.EF.BC.9A.E6.88.90.E5.8A.9F 里的HTTP_Status-Code）
	 */
	private static int _uniqueId = 0;
	/// <summary>
	/// Static, so a new value applies to every request created afterwards.
	/// </summary>
	public static float timeOut = 15f;
	private int SendData(string url, string method, Dictionary<string, string> requestParameters, Action<JsonData> succ, Action<int> fail, Action<int> sysFail,bool isBackground=false)
	{
		Assert.Be(url != null, "the request url can not be null!");
        // Lowercasing lets "POST" or "Get" through, which matters because HttpRequest.Send
        // compares against the lowercase names.
        method = method.ToLower();
        Assert.Be(method=="post" || method=="get", "unknown request method type :" + method);

        // The counter is static and incremented before use, so ids start at 1 and are shared by
        // all instances.
        _uniqueId++;
        var request = new HttpRequest(url, method, requestParameters, (string json, HttpRequest req, HTTPResponse resp) =>
        {
            if (_isDebug) Debug.Log(json);

            JsonData jsonData = JsonMapper.ToObject(json);
            // The body must be JSON with an integer "ec"; if parsing or this cast throws,
            // HttpRequest's handler logs it and still runs finishCallback.
            int error = (int)jsonData["ec"];
            if (error == 0)
            {
                if (succ != null)
                {
                    // The "data" value is a string that is decoded and then parsed as JSON again;
                    // a response without it still counts as success, with null passed.
                    if (((IDictionary)jsonData).Contains("data"))
                    {
                        string decodeStr = PlayfabManager.DecodeString(jsonData["data"].ToString());
                        succ(JsonMapper.ToObject(decodeStr));
                    }
                    else
                    {
                        succ(null);
                    }
                }
            }
            else
            {
                // A non-zero "ec" is a server-side logic failure and is passed through unchanged.
                if (fail != null)
                    fail(error);
            }
        }, (int ec, HttpRequest req) =>
        {
            // sysFail receives the HTTP status for non-200 replies, or -1, -2 or -3 from
            // HttpRequest for a missing response, a timeout or another state.
            if (sysFail != null)
                sysFail(ec);
        });

        request.finishCallback = RequestFinishCallback;
        request.timeOut = timeOut;

        request.requestId = _uniqueId;
        request.isBackground = isBackground;
        // With maxRequest 3 and three requests in flight, a fourth goes to waitQueue until one of
        // them finishes.
        if (onRequestQueue.Count < maxRequest)
        {
            onRequestQueue.Add(request);
            request.Send();
        }
        else
        {
            waitQueue.Add(request);
        }

        return _uniqueId;
	}

    private void RequestFinishCallback(HttpRequest request)
    {
        // Aborted requests have already been removed, hence the Contains check.
        if(onRequestQueue.Contains(request))
            onRequestQueue.Remove(request);

        SendFromWaitQueue();
    }

    private void SendFromWaitQueue()
    {
        // Each finish starts at most one waiting request, keeping the active count at or below
        // maxRequest.
        if(onRequestQueue.Count>=maxRequest)
        {
            return;
        }
        if(waitQueue.Count==0)
        {
            return;
        }
        HttpRequest request = waitQueue[0];
        waitQueue.RemoveAt(0);
        onRequestQueue.Add(request);
        request.Send();

    }

    public void AbortAll()
    {
        // Waiting requests are dropped without being sent; active ones are aborted and the active
        // list is emptied.
        waitQueue.Clear();

        foreach(HttpRequest request in onRequestQueue)
        {
            request.Abort();
        }
        onRequestQueue.Clear();
    }

    public string GetCookie(string key)
    {
        // Returns the first cookie with a matching name, or an empty string when none matches.
        string ret = "";
        List<Cookie> cookies = BestHTTP.Cookies.CookieJar.GetAll();
        for (int i = 0; i < cookies.Count; i++)
        {
            if (key == cookies[i].Name)
            {
                ret = cookies[i].Value;
                return ret;
            }
        }
        return ret;
    }

    public void ClearCookie()
    {
        BestHTTP.Cookies.CookieJar.Clear();
    }
    #endregion
    #region Dev Tool Server

    private static readonly String _crashReportUrl = CommonConstants.ENV_SETTING_INTERNAL_CRASHREPORT_SERVER;

    /**
	 * post 发送请求成功回调
	 * @param data 服务器返回数据
	 */
	private void PostSuccessCallback(JsonData data)
	{ }
	
	/**
	 * post 发送请求失败回调 
	 * @param errorCode 错误码
	 */
	private void PostFailedCallback(int errorCode)
	{ }

    /**
	 * get 发送请求成功回调
	 * @param data 服务器返回数据
	 */
	private void GetSuccessCallback(string data)
	{ }
	
	/**
	 * get 发送请求失败回调 
	 * @param errorCode 错误码
	 */
	private void GetFailedCallback(int errorCode)
	{ }


	/// <summary>
	/// Uses the full crash-server URL rather than the prefixed root, and sends in background mode.
	/// </summary>
	public void SendCrashReport(string token, string version, string report, Action<JsonData> successCallback = null, Action<int> failedCallback = null)
	{
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("userToken", token);
        parameters.Add("version", version);
        parameters.Add("report", report);

        SendData(_crashReportUrl, "post", parameters, (JsonData data) =>
        {
            PostSuccessCallback(data);
            if (successCallback != null) successCallback(data);
        }, (int errorCode) =>
        {
            // Logic failures and system failures both reach the same failedCallback, so the caller
            // cannot tell a server "ec" from an HTTP or network code.
            PostFailedCallback(errorCode);
            if (failedCallback != null) failedCallback(errorCode);
        }, (int errorCode) =>
        {
            PostFailedCallback(errorCode);
            if (failedCallback != null) failedCallback(errorCode);
        }, true);
	}
    #endregion

    private void OnDestroy()
    {
        // Both lists are emptied and released when the component is destroyed.
        waitQueue.Clear();
        waitQueue = null;
        onRequestQueue.Clear();
        onRequestQueue = null;
    }
}
