/*
 * Reads a DXF-style text file as a sequence of code/value pairs, two lines per pair.
 */
using System;
using System.IO;

namespace Loader
{
    /// <summary>
    /// 从磁盘文件读取数据
    /// </summary>
    public class DiskFile : ILoader, IDisposable
    {
        protected StreamReader FStream;
        /// <summary>
        /// Number of lines read so far, advanced by two per pair.
        /// </summary>
        protected int ReadLine;
        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="encoding">编码格式</param>
        public DiskFile(string fileName, System.Text.Encoding encoding)
        {
            if (FStream == null)
            {
                FStream = new StreamReader(fileName, encoding);
            }
        }

        public Property Next()
        {
            // End of file is checked only before the code line, so if the file ends right after
            // it, Value is null. A non-numeric code line makes Convert.ToInt32 throw
            // FormatException.
            if (FStream.Peek() >= 0)
            {
                Property property = new Property()
                {
                    Code = Convert.ToInt32(FStream.ReadLine()),
                    Value = FStream.ReadLine()
                };
                ReadLine += 2;
                return property;
            }
            return null;
        }
        /// <summary>
        /// 关闭数据流
        /// </summary>
        public void Dispose()
        {
            if (FStream != null)
            {
                FStream.Close();
            }
        }
    }
}
