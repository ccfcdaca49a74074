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
        private bool m_IsDone;

        /// <summary>The body of the answer (null before it has arrived).</summary>
        public byte[] data => GetData();

        /// <summary>The body decoded as text: the charset the server named, else UTF-8 (a byte-order mark is skipped).</summary>
        public string text => GetText();

        public bool isDone => m_IsDone;

        protected virtual byte[] GetData() => m_Data;

        protected virtual string GetText()
        {
            byte[] d = GetData();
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
        internal virtual void Receive(byte[] body, string contentType)
        {
            m_Data = body ?? new byte[0];
            m_ContentType = contentType;
            m_IsDone = true;
            CompleteContent();
        }

        protected virtual void CompleteContent() { }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }

        public static string GetContent(UnityWebRequest www) => www.downloadHandler != null ? www.downloadHandler.text : null;
    }

    /// <summary>Decodes the answer into a Texture2D (PNG/JPG) the first time the texture is asked for.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private readonly bool m_Readable;
        private Texture2D m_Texture;

        public DownloadHandlerTexture() : this(true) { }

        public DownloadHandlerTexture(bool readable)
        {
            m_Readable = readable;
        }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && data != null)
                {
                    var tex = new Texture2D(2, 2);
                    if (tex.LoadImage(data)) m_Texture = tex;
                }
                return m_Texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    /// <summary>Writes the answer to a file.</summary>
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        private readonly string m_Path;

        public DownloadHandlerFile(string path)
        {
            m_Path = path;
        }

        public bool removeFileOnAbort { get; set; }

        protected override void CompleteContent()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(m_Path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(m_Path, base.GetData());
        }

        protected override byte[] GetData() => null;
        protected override string GetText() => null;
    }

    public class UploadHandler : IDisposable
    {
        protected byte[] m_Data;
        private string m_ContentType;

        public byte[] data => GetData();

        /// <summary>Content-Type sent with the body (application/octet-stream when not set).</summary>
        public string contentType
        {
            get { return m_ContentType; }
            set { m_ContentType = value; }
        }

        public float progress { get; internal set; }

        protected virtual byte[] GetData() => m_Data;

        /// <summary>The bytes to send, read when the request goes out (on the request's worker thread).</summary>
        internal virtual byte[] ReadBody() => GetData() ?? new byte[0];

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

        protected override byte[] GetData() => null;

        internal override byte[] ReadBody() => File.ReadAllBytes(m_FilePath);
    }
}
