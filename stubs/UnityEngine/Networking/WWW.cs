// Stand-in for the Unity engine (UnityEngine.WWW): the old download object, over the UnityWebRequest stand-in (real HTTP and
// file:// reads); a coroutine can yield it and resumes once the answer is in.
using System;
using System.Net;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private UnityWebRequest m_Request;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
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

        public byte[] bytes
        {
            get
            {
                if (m_Request == null || !m_Request.isDone) return new byte[0];
                return m_Request.downloadHandler?.data ?? new byte[0];
            }
        }

        /// <summary>The answer decoded as an image (PNG/JPG); a new texture each time it is read, as Unity does.</summary>
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                byte[] data = bytes;
                if (data.Length > 0) tex.LoadImage(data);
                return tex;
            }
        }

        public void Dispose()
        {
            if (m_Request == null) return;
            m_Request.Dispose();
            m_Request = null;
        }

        /// <summary>Form escaping of the UTF-8 bytes (spaces as '+'); null stays null.</summary>
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}
