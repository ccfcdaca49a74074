// Stand-in for the Unity engine (UnityEngine.WWW): the old download object, over the UnityWebRequest stand-in (real HTTP and
// file:// reads); a coroutine can yield it and resumes once the answer is in.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private UnityWebRequest m_Request;
        private Texture2D m_Texture;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public WWW(string url, WWWForm form)
        {
            m_Request = UnityWebRequest.Post(url, form);
            m_Request.SendWebRequest();
        }

        public WWW(string url, byte[] postData)
        {
            m_Request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(),
                postData != null ? new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" } : null);
            m_Request.SendWebRequest();
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            string verb = postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST;
            m_Request = new UnityWebRequest(url, verb, new DownloadHandlerBuffer(), postData != null ? new UploadHandlerRaw(postData) : null);
            if (headers != null)
                foreach (var h in headers) m_Request.SetRequestHeader(h.Key, h.Value);
            m_Request.SendWebRequest();
        }

        public override bool keepWaiting => m_Request != null && !m_Request.isDone;

        public bool isDone => m_Request == null || m_Request.isDone;

        public string url => m_Request?.url;

        /// <summary>Null on success; for an HTTP failure the status ("404 Not Found"), else the connection error.</summary>
        public string error
        {
            get
            {
                if (m_Request == null || !m_Request.isDone) return null;
                if (m_Request.isNetworkError) return m_Request.error;
                if (m_Request.responseCode >= 400)
                {
                    string e = m_Request.error ?? string.Empty;
                    int sp = e.IndexOf(' ');
                    return e.StartsWith("HTTP/") && sp > 0 ? e.Substring(sp + 1) : e;
                }
                return null;
            }
        }

        public float progress
        {
            get
            {
                if (m_Request == null) return 1f;
                float p = m_Request.downloadProgress;
                return p < 0f ? 0f : p;
            }
        }

        public float uploadProgress
        {
            get
            {
                if (m_Request == null) return 1f;
                float p = m_Request.uploadProgress;
                return p < 0f ? 0f : p;
            }
        }

        public int bytesDownloaded => m_Request != null ? (int)m_Request.downloadedBytes : 0;

        public byte[] bytes
        {
            get
            {
                if (m_Request == null || !m_Request.isDone) return new byte[0];
                return m_Request.downloadHandler?.data ?? new byte[0];
            }
        }

        public string text
        {
            get
            {
                if (m_Request == null || !m_Request.isDone) return string.Empty;
                return m_Request.downloadHandler?.text ?? string.Empty;
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get
            {
                if (m_Request == null || !m_Request.isDone) return new Dictionary<string, string>();
                return m_Request.GetResponseHeaders() ?? new Dictionary<string, string>();
            }
        }

        /// <summary>The answer decoded as an image (PNG/JPG); a new texture each time it is read, as Unity does.</summary>
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                LoadImageIntoTexture(tex);
                return tex;
            }
        }

        public Texture2D textureNonReadable => texture;

        public void LoadImageIntoTexture(Texture2D tex)
        {
            byte[] data = bytes;
            if (data.Length > 0) tex.LoadImage(data);
        }

        public void Dispose()
        {
            if (m_Request == null) return;
            m_Request.Dispose();
            m_Request = null;
        }

        public static string EscapeURL(string s)
        {
            return EscapeURL(s, Encoding.UTF8);
        }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s == string.Empty) return string.Empty;
            byte[] escaped = WebUtility.UrlEncodeToBytes((e ?? Encoding.UTF8).GetBytes(s), 0, (e ?? Encoding.UTF8).GetByteCount(s));
            return Encoding.ASCII.GetString(escaped);
        }

        public static string UnEscapeURL(string s)
        {
            return s == null ? null : WebUtility.UrlDecode(s);
        }

        public static string UnEscapeURL(string s, Encoding e)
        {
            return UnEscapeURL(s);
        }
    }
}
