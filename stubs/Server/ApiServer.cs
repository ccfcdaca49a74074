// Stand-in for the product's web API server: the HTTP side (listener, form reading, sign check, reply shape).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanvafenServer
{
    /// <summary>Status codes of the reply, as the client's HTTPError reads them.</summary>
    public static class Codes
    {
        public const int Ok = 0;
        public const int Failed = 1;
        public const int Unauthorized = 401;
        public const int NotFound = 404;
        public const int ServerError = 10000;
    }

    /// <summary>A refused request: its status and message go back in the reply.</summary>
    public class ApiError : Exception
    {
        public int Code { get; }
        public ApiError(int code, string message) : base(message) { Code = code; }
        public ApiError(string message) : this(Codes.Failed, message) { }
    }

    /// <summary>One field of a posted form: text, or a file with its bytes.</summary>
    public class FormValue
    {
        public string Text;
        public byte[] Bytes;
        public string FileName;
    }

    /// <summary>
    /// A reply whose data the client stored encrypted (with its own key): it goes back as it came, in
    /// "text" with "encrypted": true, and the client decrypts it.
    /// </summary>
    public class EncryptedText
    {
        public string Text;
    }

    /// <summary>What a handler sees of a request.</summary>
    public class ApiRequest
    {
        public string DeviceId;
        public Dictionary<string, FormValue> Form = new Dictionary<string, FormValue>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The signed-in account, when the request carried a valid sign.</summary>
        public Account Account;

        public string Str(string name)
        {
            FormValue v;
            if (Form.TryGetValue(name, out v) && v.Text != null) return v.Text;
            return string.Empty;
        }

        public int Int(string name, int fallback = 0)
        {
            int i;
            string s = Str(name);
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            float f;
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return (int)f;
            return fallback;
        }

        public float Float(string name)
        {
            float f;
            return float.TryParse(Str(name), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
        }

        public byte[] Bytes(string name)
        {
            FormValue v;
            if (!Form.TryGetValue(name, out v)) return null;
            if (v.Bytes != null) return v.Bytes;
            return v.Text == null ? null : Encoding.UTF8.GetBytes(v.Text);
        }

        /// <summary>The signed-in account; refuses the request when there is none.</summary>
        public Account Me
        {
            get
            {
                if (Account == null) throw new ApiError(Codes.Unauthorized, "请先登录");
                return Account;
            }
        }
    }

    public class ApiServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly TextWriter log;
        readonly Store store;
        readonly Dictionary<string, Func<ApiRequest, object>> endpoints = new Dictionary<string, Func<ApiRequest, object>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Endpoints that answer without a signed-in user (a sign, when sent, is still checked).</summary>
        readonly HashSet<string> open = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Nonces already used per device, with when they were seen, so a signed request can't be replayed.</summary>
        readonly Dictionary<string, DateTime> nonces = new Dictionary<string, DateTime>();
        static readonly TimeSpan Skew = TimeSpan.FromMinutes(10);
        CancellationTokenSource cts;

        public string BaseUrl { get; }
        public Store Store { get { return store; } }

        public ApiServer(int port, TextWriter log)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            this.log = log ?? TextWriter.Null;
            store = new Store(BaseUrl, this.log);
            listener.Prefixes.Add(BaseUrl);
            listener.Prefixes.Add("http://localhost:" + port + "/");
            Endpoints.Register(this, store);
        }

        public void Map(string name, Func<ApiRequest, object> handler, bool needsNoUser = false)
        {
            endpoints["Api/" + name] = handler;
            if (needsNoUser) open.Add("Api/" + name);
        }

        public void Start()
        {
            listener.Start();
            cts = new CancellationTokenSource();
            Task.Run(() => Loop(cts.Token));
        }

        public void Stop()
        {
            cts?.Cancel();
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        async Task Loop(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { if (token.IsCancellationRequested || !listener.IsListening) return; continue; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
                if (ctx.Request.HttpMethod == "GET")
                {
                    ServeFile(ctx, path);
                    return;
                }
                byte[] body = ReadAll(ctx.Request.InputStream);
                string json = Handle(path, ctx.Request.Headers, ctx.Request.ContentType, body);
                Write(ctx.Response, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
            }
            catch (Exception e)
            {
                log.WriteLine("error " + e);
                try { Write(ctx.Response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
            }
        }

        /// <summary>Answers one API request with the reply text (always the QueryResult shape).</summary>
        public string Handle(string path, System.Collections.Specialized.NameValueCollection headers, string contentType, byte[] body)
        {
            int code = Codes.Ok;
            string error = null;
            object msg = null;
            try
            {
                Func<ApiRequest, object> handler;
                if (!endpoints.TryGetValue(path, out handler))
                {
                    throw new ApiError(Codes.NotFound, "接口不存在: " + path);
                }
                var req = new ApiRequest { DeviceId = headers["deviceid"] ?? string.Empty };
                FormReader.Read(contentType, body, req.Form);
                lock (store)
                {
                    req.Account = Authenticate(headers, req.DeviceId);
                    if (req.Account == null && !open.Contains(path))
                    {
                        throw new ApiError(Codes.Unauthorized, "请先登录");
                    }
                    msg = handler(req);
                }
            }
            catch (ApiError e)
            {
                code = e.Code;
                error = e.Message;
            }
            catch (Exception e)
            {
                log.WriteLine("error in " + path + ": " + e);
                code = Codes.ServerError;
                error = "服务器内部错误";
            }
            log.WriteLine(string.Format("{0} {1} -> {2}{3}", DateTime.Now.ToString("HH:mm:ss"), path, code, error == null ? "" : " " + error));
            var encrypted = msg as EncryptedText;
            var reply = new JObject
            {
                ["status"] = code.ToString(CultureInfo.InvariantCulture),
                ["error"] = error,
                ["msg"] = msg == null || encrypted != null ? JValue.CreateNull() : JToken.FromObject(msg, Json.Serializer),
                ["encrypted"] = encrypted != null,
                ["text"] = encrypted != null ? encrypted.Text : null
            };
            return reply.ToString(Formatting.None);
        }

        /// <summary>
        /// A request with a sign must carry the device id, a timestamp within ten minutes, an unused
        /// nonce and the MD5 the client computes over deviceid, noncestr, timestamp and the token that
        /// this device was given at sign-in. Without a sign the request is anonymous.
        /// </summary>
        Account Authenticate(System.Collections.Specialized.NameValueCollection headers, string deviceId)
        {
            string sign = headers["sign"];
            if (string.IsNullOrEmpty(sign))
            {
                return null;
            }
            string timestamp = headers["timestamp"] ?? string.Empty;
            string nonce = headers["noncestr"] ?? string.Empty;
            string token = store.TokenOfDevice(deviceId);
            if (token == null)
            {
                throw new ApiError(Codes.Unauthorized, "登录已失效，请重新登录");
            }
            DateTime time;
            if (!DateTime.TryParseExact(timestamp, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out time)
                || (DateTime.Now - time).Duration() > Skew)
            {
                throw new ApiError(Codes.Unauthorized, "请求已过期");
            }
            string expected = MakeSign("deviceid=" + deviceId + "&noncestr=" + nonce + "&timestamp=" + timestamp + "&token=" + token);
            if (!string.Equals(expected, sign, StringComparison.Ordinal))
            {
                throw new ApiError(Codes.Unauthorized, "签名错误");
            }
            string key = deviceId + "|" + nonce;
            DateTime now = DateTime.Now;
            if (nonces.ContainsKey(key))
            {
                throw new ApiError(Codes.Unauthorized, "重复的请求");
            }
            nonces[key] = now;
            if (nonces.Count > 10000)
            {
                var old = new List<string>();
                foreach (var pair in nonces) if (now - pair.Value > Skew) old.Add(pair.Key);
                foreach (var k in old) nonces.Remove(k);
            }
            return store.AccountOfToken(token);
        }

        /// <summary>Upper-case hex MD5 of the UTF-8 text, as the client's HTTPRequest.MakeSign.</summary>
        public static string MakeSign(string text)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text))) sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }

        /// <summary>GET: stored files (pictures, asset files, bundles) and the panorama pages.</summary>
        void ServeFile(HttpListenerContext ctx, string path)
        {
            byte[] data;
            string type;
            lock (store)
            {
                data = store.ReadPublicFile(path, out type);
            }
            if (data == null)
            {
                Write(ctx.Response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                return;
            }
            Write(ctx.Response, 200, type, data);
        }

        static byte[] ReadAll(Stream s)
        {
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        static void Write(HttpListenerResponse r, int status, string type, byte[] data)
        {
            r.StatusCode = status;
            r.ContentType = type;
            r.ContentLength64 = data.Length;
            r.OutputStream.Write(data, 0, data.Length);
            r.OutputStream.Close();
        }
    }

    /// <summary>Reads application/x-www-form-urlencoded and multipart/form-data bodies.</summary>
    public static class FormReader
    {
        public static void Read(string contentType, byte[] body, Dictionary<string, FormValue> form)
        {
            if (body == null || body.Length == 0 || string.IsNullOrEmpty(contentType)) return;
            string lower = contentType.ToLowerInvariant();
            if (lower.StartsWith("multipart/form-data"))
            {
                string boundary = Parameter(contentType, "boundary");
                if (boundary != null) ReadMultipart(body, boundary, form);
            }
            else if (lower.StartsWith("application/x-www-form-urlencoded"))
            {
                foreach (string pair in Encoding.UTF8.GetString(body).Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int eq = pair.IndexOf('=');
                    string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                    string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
                    form[name] = new FormValue { Text = value };
                }
            }
        }

        static string Parameter(string header, string name)
        {
            foreach (string part in header.Split(';'))
            {
                string p = part.Trim();
                if (p.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase))
                {
                    return p.Substring(name.Length + 1).Trim('"');
                }
            }
            return null;
        }

        static void ReadMultipart(byte[] body, string boundary, Dictionary<string, FormValue> form)
        {
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(body, delimiter, 0);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                // Skip the line break after the delimiter.
                if (start + 1 < body.Length && body[start] == '\r' && body[start + 1] == '\n') start += 2;
                int next = IndexOf(body, delimiter, start);
                if (next < 0) break;
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headerEnd < 0 || headerEnd > next) { pos = next; continue; }
                string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                int dataStart = headerEnd + 4;
                int dataEnd = next - 2; // the CRLF before the next delimiter
                if (dataEnd < dataStart) dataEnd = dataStart;
                byte[] data = new byte[dataEnd - dataStart];
                Buffer.BlockCopy(body, dataStart, data, 0, data.Length);

                string name = null, fileName = null;
                bool binary = false;
                foreach (string line in headers.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (line.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase))
                    {
                        name = Parameter(line, "name");
                        fileName = Parameter(line, "filename");
                    }
                    else if (line.StartsWith("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        binary = !line.ToLowerInvariant().Contains("text/");
                    }
                }
                if (name != null)
                {
                    var value = new FormValue { FileName = fileName };
                    if (fileName != null || binary) value.Bytes = data;
                    else value.Text = Encoding.UTF8.GetString(data);
                    form[name] = value;
                }
                pos = next;
            }
        }

        static int IndexOf(byte[] haystack, byte[] needle, int from)
        {
            for (int i = from; i <= haystack.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && haystack[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }
    }

    /// <summary>JSON settings of the replies: property names as the client's models have them.</summary>
    public static class Json
    {
        public static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Include,
        });
    }
}
