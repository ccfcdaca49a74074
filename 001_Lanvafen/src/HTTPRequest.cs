/*
 * Wraps one UnityWebRequest per instance. A constructor builds either a signed form POST or a file
 * PUT and starts the StartQuery coroutine on the MiniMonoBehaviour singleton. The coroutine always
 * ends by passing one string to the callback: the response body on success, or one of three fixed
 * JSON strings shaped like QueryResult. AbortQuery only clears the www field, and StartQuery
 * checks that field once the send completes to decide on the abort result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 网络请求类
/// </summary>
public class HTTPRequest
{

    UnityWebRequest www;

    /// <summary>
    /// Fixed fallback bodies with the same fields as QueryResult, so callers can parse them like
    /// server replies. Status 10000 marks connection problems and -10000 marks an abort.
    /// </summary>
    readonly string CON_ERROR_TEXT_WWW = "{\"status\":\"10000\",\"error\":\"无法正常访问服务器！\",\"msg\":null,\"encrypted\":false,\"text\":null}";
    readonly string CON_NotReachable_TEXT_WWW = "{\"status\":\"10000\",\"error\":\"无法连接到互联网！\",\"msg\":null,\"encrypted\":false,\"text\":null}";
    readonly string CON_Abort_TEXT_WWW = "{\"status\":\"-10000\",\"error\":null,\"msg\":null,\"encrypted\":false,\"text\":null}";

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="url">地址</param>
    /// <param name="callback">处理结果</param>
    /// <param name="accessToken">token</param>
    /// <param name="form">表单对象</param>
    public HTTPRequest(string url, System.Action<string> callback, string accessToken, string deviceId, WWWForm form, System.Action<float, float> progress)
    {
        // With no network the callback runs synchronously inside the constructor, and no request
        // or coroutine is created.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            callback(CON_NotReachable_TEXT_WWW);
            return;
        }

        www = UnityWebRequest.Post(url, form);
        www.chunkedTransfer = true;

        if (!string.IsNullOrEmpty(accessToken))
        {
            // Local time formatted as 14 digits, such as 20240101093000, which is sent both as a
            // header and inside the signed string.
            string timestamp = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            string noncestr = MakeNonce();

            www.SetRequestHeader("timestamp", timestamp);
            www.SetRequestHeader("noncestr", noncestr);

            // The signed fields are in a fixed order: deviceid, noncestr, timestamp, token. The
            // token goes into the hash only and is not sent as a header of its own.
            string signttstr = "deviceid=" + deviceId + "&noncestr=" + noncestr + "&timestamp=" + timestamp + "&token=" + accessToken;

            www.SetRequestHeader("sign", MakeSign(signttstr));
        }

        // Sent on every POST, including unsigned ones without a token.
        www.SetRequestHeader("deviceid", deviceId);

        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(StartQuery(callback, progress));
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="url">地址</param>
    /// <param name="filePath">上传文件路径</param>
    /// <param name="callback">处理结果</param>
    public HTTPRequest(string url, string filePath, System.Action<string> callback, System.Action<float, float> progress)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            callback(CON_NotReachable_TEXT_WWW);
            return;
        }

        // Uploads the file at filePath as the raw PUT body. This path sets no signing or deviceid
        // headers.
        www = new UnityWebRequest(url, "PUT");
        www.chunkedTransfer = true;
        www.uploadHandler = new UploadHandlerFile(filePath);
        www.downloadHandler = new DownloadHandlerBuffer();
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(StartQuery(callback, progress));
    }

    /// <summary>
    /// 开始请求数据
    /// </summary>
    /// <param name="callback">处理方法</param>
    /// <param name="progress">进度方法</param>
    /// <returns></returns>
    IEnumerator StartQuery(System.Action<string> callback, System.Action<float, float> progress)
    {
        yield return www.SendWebRequest();

        while ((www != null) && (!www.isDone))
        {
            if (progress != null)
            {
                progress(www.uploadProgress, www.downloadProgress);
            }
            yield return null;
        }

        string result = string.Empty;

        // A null www here means AbortQuery ran while the request was in flight, so the abort body
        // is returned instead of reading a response.
        if (www != null)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                result = www.downloadHandler.text;
            }
            else
            {
                Debug.Log(www.url);
                Debug.Log(www.error);
                result = CON_ERROR_TEXT_WWW;
            }

            // Clearing the field after Dispose means a later AbortQuery call does nothing.
            www.Dispose();
            www = null;
        }
        else
        {
            result = CON_Abort_TEXT_WWW;
        }
        callback(result);
    }

    /// <summary>
    /// 中断网络请求
    /// 安全清理引用
    /// </summary>
    public void AbortQuery()
    {
        if (www != null)
        {
            www = null;
        }
    }

    /// <summary>
    /// MD5 of the UTF-8 bytes, written as two hex digits per byte and then upper-cased, gives a
    /// 32-character uppercase hex string.
    /// </summary>
    public static string MakeSign(string signstr)
    {
        MD5 md5 = MD5.Create();
        byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(signstr));
        var sb = new StringBuilder();
        foreach (var b in bytes)
        {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString().ToUpper();
    }

    static string MakeNonce()
    {
        byte[] bytes = new byte[4];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(bytes);
        }
        // Masking with int.MaxValue clears the sign bit, so the nonce is a non-negative decimal
        // from 0 to 2147483647.
        return (System.BitConverter.ToInt32(bytes, 0) & int.MaxValue).ToString();
    }

}
