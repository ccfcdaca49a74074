using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Base of both APIHelper facades. It holds the server address, the storage key, the device id and
/// the token, turns a key list and its values into a form, posts it through HTTPRequest and hands
/// the reply, parsed from QueryResult&lt;T&gt;, to the caller as (msg, HTTPStatus).
/// </summary>
public class PrisaVan
{
    /// <summary>
    /// Server address set by Bind, e.g. http://127.0.0.1/; endpoint paths are appended to it.
    /// </summary>
    private string address;
    /// <summary>
    /// Key of an encrypted reply (XXTEA, the same key as local storage).
    /// </summary>
    private string key;
    private string deviceId;
    /// <summary>
    /// The request sent last, so that abortPrevious can drop it.
    /// </summary>
    private HTTPRequest previous;

    /// <summary>
    /// Token of the signed-in user; null or empty sends requests unsigned.
    /// </summary>
    public string accessToken { get; set; }

    /// <summary>
    /// One-shot: the next request shows the waiting overlay (HTTPEvents start/end waiting), then
    /// the flag turns itself off.
    /// </summary>
    public bool doWaiting { get; set; }

    /// <summary>
    /// One-shot: the next request first drops the request sent before it, whose callback then gets
    /// HTTPStatus.Abort.
    /// </summary>
    public bool abortPrevious { get; set; }

    /// <summary>
    /// Upload and download progress of the requests that follow, until it is replaced.
    /// </summary>
    public Action<float, float> onProgress { get; set; }

    public void Bind(string url, string key, string deviceId)
    {
        this.address = url;
        this.key = key;
        this.deviceId = deviceId;
    }

    /// <summary>
    /// Endpoint on the bound server.
    /// </summary>
    public string GetUrl(string path)
    {
        return GetUrl(address, path);
    }

    /// <summary>
    /// Endpoint on another server, e.g. an upload host; exactly one '/' joins the two parts.
    /// </summary>
    public string GetUrl(string url, string path)
    {
        if (string.IsNullOrEmpty(url))
        {
            return path;
        }
        if (string.IsNullOrEmpty(path))
        {
            return url;
        }
        return url.TrimEnd('/') + "/" + path.TrimStart('/');
    }

    /// <summary>
    /// Pairs the comma-separated names with the values by position; null names give an empty form.
    /// </summary>
    public Dictionary<string, object> ConvertToDic(string keys, params object[] values)
    {
        var dic = new Dictionary<string, object>();
        if (string.IsNullOrEmpty(keys))
        {
            return dic;
        }
        string[] names = keys.Split(',');
        int count = values == null ? 0 : values.Length;
        if (names.Length != count)
        {
            throw new ArgumentException(string.Format("{0} names but {1} values: {2}", names.Length, count, keys));
        }
        for (int i = 0; i < names.Length; i++)
        {
            dic[names[i].Trim()] = values[i];
        }
        return dic;
    }

    /// <summary>
    /// Posts the form to url. With signed the request carries the token (HTTPRequest adds the
    /// timestamp, noncestr and sign headers); without it only the device id goes along.
    /// </summary>
    public HTTPRequest Post<T>(string url, Action<T, HTTPStatus> callback, bool signed, Dictionary<string, object> data)
    {
        bool waiting = BeginRequest();
        WWWForm form = new WWWForm();
        if (data != null)
        {
            foreach (var pair in data)
            {
                // A null value is left out of the form; the server reads a missing field as empty.
                if (pair.Value == null)
                {
                    continue;
                }
                byte[] bytes = pair.Value as byte[];
                if (bytes != null)
                {
                    form.AddBinaryData(pair.Key, bytes, pair.Key, "application/octet-stream");
                }
                else
                {
                    form.AddField(pair.Key, ToFormText(pair.Value));
                }
            }
        }
        string token = signed ? accessToken : null;
        HTTPRequest request = new HTTPRequest(url, (text) => OnReply(text, callback, waiting), token, deviceId, form, onProgress);
        previous = request;
        return request;
    }

    /// <summary>
    /// Sends a local file with PUT; the reply is read the same way as a post's.
    /// </summary>
    public HTTPRequest UploadFile<T>(string url, string filePath, Action<T, HTTPStatus> callback)
    {
        bool waiting = BeginRequest();
        HTTPRequest request = new HTTPRequest(url, filePath, (text) => OnReply(text, callback, waiting), onProgress);
        previous = request;
        return request;
    }

    /// <summary>
    /// Uses up the one-shot flags: drops the previous request and starts the waiting overlay.
    /// Returns whether this request waits.
    /// </summary>
    private bool BeginRequest()
    {
        if (abortPrevious)
        {
            abortPrevious = false;
            if (previous != null)
            {
                previous.AbortQuery();
                previous = null;
            }
        }
        bool waiting = doWaiting;
        doWaiting = false;
        if (waiting)
        {
            HTTPEvents.StartWaitingHandle();
        }
        return waiting;
    }

    private void OnReply<T>(string text, Action<T, HTTPStatus> callback, bool waiting)
    {
        QueryResult<T> result = Parse<T>(text);
        int code = ParseCode(result.status);
        HTTPStatus status;
        if (code == (int)HTTPError.None)
        {
            status = HTTPStatus.OK;
            if (waiting)
            {
                HTTPEvents.EndWaitingHandle(false, null);
            }
        }
        else if (code == (int)HTTPError.Abort)
        {
            // Dropped on purpose: nothing to tell the user.
            status = HTTPStatus.Abort;
            if (waiting)
            {
                HTTPEvents.EndWaitingHandle(false, null);
            }
        }
        else
        {
            status = HTTPStatus.Error;
            string error = string.IsNullOrEmpty(result.error) ? "请求失败(" + code + ")" : result.error;
            if (waiting)
            {
                HTTPEvents.EndWaitingHandle(true, error);
            }
            else
            {
                HTTPEvents.ErrorHandle(code, error);
            }
            if (code == (int)HTTPError.Unauthorized)
            {
                // The token is missing, expired or its sign is wrong: the user has to sign in again.
                HTTPEvents.UnAuthHandle(code, error);
            }
        }
        if (callback != null)
        {
            // Only a successful reply hands on data, so callers can tell success by a non-null
            // result.
            callback(status == HTTPStatus.OK ? result.msg : default(T), status);
        }
    }

    private QueryResult<T> Parse<T>(string text)
    {
        QueryResult<T> result = null;
        try
        {
            result = JsonConvert.DeserializeObject<QueryResult<T>>(text);
            if (result != null && result.encrypted && !string.IsNullOrEmpty(result.text))
            {
                result.msg = JsonConvert.DeserializeObject<T>(XXTEA.NetDecrypt(result.text, key));
            }
        }
        catch (Exception e)
        {
            Debug.LogError("无法解析服务器返回的数据: " + e.Message);
            result = null;
        }
        if (result == null)
        {
            result = new QueryResult<T>()
            {
                status = ((int)HTTPError.Network).ToString(),
                error = "服务器返回的数据无法识别！"
            };
        }
        return result;
    }

    private static int ParseCode(string status)
    {
        int code;
        if (int.TryParse(status, NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
        {
            return code;
        }
        return (int)HTTPError.Other;
    }

    /// <summary>
    /// Numbers go out in invariant form (a dot for decimals) and booleans as true/false.
    /// </summary>
    private static string ToFormText(object value)
    {
        if (value is bool)
        {
            return (bool)value ? "true" : "false";
        }
        if (value is Enum)
        {
            return Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
        }
        IFormattable formattable = value as IFormattable;
        if (formattable != null)
        {
            return formattable.ToString(null, CultureInfo.InvariantCulture);
        }
        return value.ToString();
    }
}
