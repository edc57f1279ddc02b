/*
 * Wraps a single BestHTTP request. The constructor only stores the URL, method, parameters and
 * callbacks. Send builds the library request: for post it adds each parameter as an encoded form
 * field plus a Signature header, and for get it sends no parameters. It then attaches a callback
 * that maps library states to success (status 200, body text) or numeric failure codes, adds
 * headers, disables caching, applies timeOut and sends. finishCallback runs after every reported
 * outcome, even when a handler throws, and HttpManager relies on that to advance its queue.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using BestHTTP;
using BestHTTP.Cookies;
using UnityEngine;

public class HttpRequest
{
    public int requestId;
    public Action<HttpRequest> finishCallback;
    /// <summary>
    /// Must be set before Send, which converts it to seconds for both the connect timeout and the
    /// request timeout.
    /// </summary>
    public float timeOut { get; set; }
    public bool isBackground { get; set; }
    
    // 发送的url
	private string _url;
	// 发送方法：get or post
	private string _method;
	// 发送参数
	private Dictionary<string, string> _requestParameters;
	// 成功回调接口
	private Action<string, HttpRequest, HTTPResponse> _successCallback;
	// 失败回调接口
	private Action<int, HttpRequest> _failedCallback;
	
	private HTTPRequest _request;

	public HttpRequest (string url, string method, Dictionary<string, string> requestParameters, Action<string, HttpRequest, HTTPResponse> callback, Action<int, HttpRequest> errorCallback)
	{
		_url = url;
		_method = method;
		_requestParameters = requestParameters;
		_successCallback = callback;
		_failedCallback = errorCallback;
	}

	public string GetUrl()
	{
		return _url;
	}

	/**
	 * 开始发送
	 */
	public void Send()
	{
		if(_method == "post")
		{
			_request = new HTTPRequest(new Uri(_url), HTTPMethods.Post);
            if (_requestParameters != null)
            {
                foreach(var key in _requestParameters.Keys)
                {
                    string value;
                    _requestParameters.TryGetValue(key, out value);
                    // Form fields carry encoded values, while addSignature signs the raw values.
                    _request.AddField(key, PlayfabManager.EncodeString(value));
                }
            }
			
            addSignature();
		}
        else if(_method == "get")
		{
			// A get request ignores _requestParameters, so any query must already be in the URL.
			_request = new HTTPRequest(new Uri(_url));
		}
		else
		{
			// Returns before any library request exists, so neither callback nor finishCallback
			// runs.
			Debug.LogError("invalid send type :" + _method );
			return;
		}

		_request.Callback = (request, response) => {
            try
            {
                switch (request.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        int statusCode = response.StatusCode;
                        // Only status 200 counts as success; for example, a 404 goes to the
                        // failure callback with 404.
                        if (statusCode == 200)
                        {
                            if (_successCallback != null)
                                _successCallback(response.DataAsText, this, response);
                        }
                        else
                        {
                            if (_failedCallback != null)
                                _failedCallback(statusCode, this);
                        }
                        break;
                        // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        // An error with no response is reported as -1, the same code as a request
                        // timeout.
                        var errorCode = response == null ? -1 : response.StatusCode;
                        if (_failedCallback != null)
                            _failedCallback(errorCode, this);
                        break;
                        // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        if (_failedCallback != null)
                            _failedCallback(-2, this);
                        break;
                        // The request didn't finish in the given time.
                    case HTTPRequestStates.TimedOut:
                        if (_failedCallback != null)
                            _failedCallback(-1, this);
                        break;
                        // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        // An abort calls no failure callback; only the log line and finishCallback
                        // run.
                        Debug.LogWarning("http request aborted!");
                        break;
                    default:
                        if (_failedCallback != null)
                            _failedCallback(-3, this);
                        break;
                }
            }
            catch (Exception e)
            {
                // Exceptions from the handlers, such as JSON parsing in HttpManager, are logged
                // here, and the finally block still reports completion.
                Debug.LogError(e.StackTrace);
            }
            finally
            {
                if (finishCallback != null)
                {
                    finishCallback(this);
                }
            }
        };
        

		AddDeviceTypeHead();
        _request.AddHeader("Version", Cheats.version);
        _request.DisableCache = true;
        _request.Timeout = TimeSpan.FromSeconds(timeOut);
        _request.ConnectTimeout = TimeSpan.FromSeconds(timeOut);
        _request.Send();
    }

    public void AddDeviceTypeHead()
    {
        _request.AddHeader("DeviceType", "0");
    }

    public void Abort()
    {
        if (_request != null)
        {
            _request.Abort();
        }
    }

    /// <summary>
    /// Signs the parameters with non-empty values, sorted by key and joined as key=value with
    /// "&amp;", after the secret key. For example, {b:"2", a:"1", c:""} becomes secret +
    /// "a=1&amp;b=2", and c is dropped. With no parameters, the secret alone is hashed.
    /// </summary>
    public void addSignature()
    {
        string requestParam = "";
        if (_requestParameters != null && _requestParameters.Count>0)
        {
            List<KeyValuePair<String, String>> list = new List<KeyValuePair<string, string>>();
            foreach (var item in _requestParameters)
            {
                if(!string.IsNullOrEmpty(item.Value))
                    list.Add(item);
            }
            list.Sort((KeyValuePair<String,String> s1,KeyValuePair<String,String> s2)=> {
                // string.CompareTo is culture-sensitive, so the key order follows the current
                // culture's rules, not ordinal order.
                return s1.Key.CompareTo(s2.Key);
            });

            for (var i = 0; i < list.Count; ++i)
            {
                // Only pairs after the first get the "&" separator.
                if(i>0)
                {
                    requestParam += "&";
                    requestParam += list[i].Key;
                    requestParam += "=";
                    requestParam += list[i].Value;
                }
                else
                {
                    requestParam += list[i].Key;
                    requestParam += "=";
                    requestParam += list[i].Value;
                }
            }
        }

        string prestr = PlayfabManager.titleData.seckey + requestParam;
        string sign = MD5Small(prestr, Encoding.UTF8);

        _request.AddHeader("Signature", sign);
    }

    public String MD5Small(String strValue, Encoding encoding)
    {
        String baseString = "0123456789abcdef";
        MD5 md5 = new MD5CryptoServiceProvider();

        Byte[] bytes = md5.ComputeHash(encoding.GetBytes(strValue));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < bytes.Length; ++i)
        {
            // The high nibble is shifted down and masked to 0-15, then the low nibble is appended;
            // a byte 0xA7 gives "a7", and the 16-byte hash gives 32 lowercase characters.
            sb.Append(baseString.Substring(15 & (bytes[i] >> 4), 1));
            sb.Append(baseString[bytes[i] & 0x0f]);
        }

        return sb.ToString();
    }
}
