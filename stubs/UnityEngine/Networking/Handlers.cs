// Stand-in for the Unity engine (UnityEngine.Networking upload/download handlers): hold the request body and the answer.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private byte[] m_Data;
        private string m_ContentType;

        /// <summary>The body of the answer (null before it has arrived).</summary>
        public byte[] data => m_Data;

        /// <summary>The body decoded as text: the charset the server named, else UTF-8 (a byte-order mark is skipped).</summary>
        public string text => GetText();

        private string GetText()
        {
            byte[] d = m_Data;
            if (d == null) return null;
            Encoding enc = Encoding.UTF8;
            string ct = m_ContentType;
            int i = ct != null ? ct.IndexOf("charset=", StringComparison.OrdinalIgnoreCase) : -1;
            if (i >= 0)
            {
                string name = ct.Substring(i + 8).Trim().Trim('"', '\'');
                int semi = name.IndexOf(';');
                if (semi >= 0) name = name.Substring(0, semi).Trim();
                try { enc = Encoding.GetEncoding(name); } catch (ArgumentException) { enc = Encoding.UTF8; }
            }
            int skip = enc is UTF8Encoding && d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
            return enc.GetString(d, skip, d.Length - skip);
        }

        /// <summary>Called on the loop's thread when the whole answer is in.</summary>
        internal void Receive(byte[] body, string contentType)
        {
            m_Data = body ?? new byte[0];
            m_ContentType = contentType;
        }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
    }

    public class UploadHandler : IDisposable
    {
        protected byte[] m_Data;
        private string m_ContentType;

        /// <summary>Content-Type sent with the body (application/octet-stream when not set).</summary>
        public string contentType
        {
            get { return m_ContentType; }
            set { m_ContentType = value; }
        }

        /// <summary>The bytes to send, read when the request goes out (on the request's worker thread).</summary>
        internal virtual byte[] ReadBody() => m_Data ?? new byte[0];

        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            m_Data = data;
        }
    }

    /// <summary>Sends a file's bytes; the file is read when the request is sent.</summary>
    public sealed class UploadHandlerFile : UploadHandler
    {
        private readonly string m_FilePath;

        public UploadHandlerFile(string filePath)
        {
            m_FilePath = filePath;
        }

        internal override byte[] ReadBody() => File.ReadAllBytes(m_FilePath);
    }
}
