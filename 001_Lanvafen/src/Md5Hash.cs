using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 digests of strings as lower-case hex, used for cache and storage file names.
/// </summary>
public static class Md5Hash
{
    /// <summary>
    /// The 32-character MD5 of the UTF-8 text.
    /// </summary>
    public static string GetMd5Hash(string input)
    {
        byte[] data = MD5.HashData(Encoding.UTF8.GetBytes(input ?? string.Empty));
        StringBuilder builder = new StringBuilder(data.Length * 2);
        for (int i = 0; i < data.Length; i++)
        {
            builder.Append(data[i].ToString("x2"));
        }
        return builder.ToString();
    }

    /// <summary>
    /// The 16-character short form: the middle half of the full hash.
    /// </summary>
    public static string ShortMd5Hash(string input)
    {
        return GetMd5Hash(input).Substring(8, 16);
    }
}
