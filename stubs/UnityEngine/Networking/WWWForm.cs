// Stand-in for the Unity engine (UnityEngine.WWWForm): builds a real form body, application/x-www-form-urlencoded, or
// multipart/form-data once binary data has been added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private sealed class Field
        {
            public string Name;
            public byte[] Data;
            public string FileName;   // null for a text field
            public string MimeType;
        }

        private readonly List<Field> m_Fields = new List<Field>();
        private readonly string m_Boundary;
        private bool m_ContainsFiles;

        public WWWForm()
        {
            const string chars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            var rnd = new System.Random();
            var sb = new StringBuilder(40);
            for (int i = 0; i < 40; i++) sb.Append(chars[rnd.Next(chars.Length)]);
            m_Boundary = sb.ToString();
        }

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new Field
            {
                Name = fieldName,
                Data = Encoding.UTF8.GetBytes(value ?? string.Empty),
                MimeType = "text/plain; charset=\"" + Encoding.UTF8.WebName + "\""
            });
        }

        /// <summary>A file part: the file name defaults to the field name + ".dat", the type to application/octet-stream.</summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_ContainsFiles = true;
            m_Fields.Add(new Field
            {
                Name = fieldName,
                Data = contents ?? new byte[0],
                FileName = string.IsNullOrEmpty(fileName) ? fieldName + ".dat" : fileName,
                MimeType = string.IsNullOrEmpty(mimeType) ? "application/octet-stream" : mimeType
            });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var h = new Dictionary<string, string>();
                h["Content-Type"] = m_ContainsFiles
                    ? "multipart/form-data; boundary=\"" + m_Boundary + "\""
                    : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                using (var ms = new MemoryStream())
                {
                    if (m_ContainsFiles)
                    {
                        foreach (var f in m_Fields)
                        {
                            Write(ms, "--" + m_Boundary + "\r\n");
                            Write(ms, "Content-Type: " + f.MimeType + "\r\n");
                            string fileName = f.FileName == null ? "" : "; filename=\"" + f.FileName + "\"";
                            Write(ms, "Content-Disposition: form-data; name=\"" + f.Name + "\"" + fileName + "\r\n\r\n");
                            ms.Write(f.Data, 0, f.Data.Length);
                            Write(ms, "\r\n");
                        }
                        Write(ms, "--" + m_Boundary + "--\r\n");
                    }
                    else
                    {
                        bool first = true;
                        foreach (var f in m_Fields)
                        {
                            if (!first) Write(ms, "&");
                            first = false;
                            Write(ms, UrlEncode(f.Name));
                            Write(ms, "=");
                            byte[] escaped = WebUtility.UrlEncodeToBytes(f.Data, 0, f.Data.Length);
                            ms.Write(escaped, 0, escaped.Length);
                        }
                    }
                    return ms.ToArray();
                }
            }
        }

        private static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }

        /// <summary>Form escaping: spaces as '+', other reserved characters as %XX of their UTF-8 bytes.</summary>
        internal static string UrlEncode(string s)
        {
            return WebUtility.UrlEncode(s ?? string.Empty);
        }
    }
}
