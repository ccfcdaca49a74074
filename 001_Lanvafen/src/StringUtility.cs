using System.Text;

/// <summary>
/// Length and cutting of texts as they are laid out: a wide character (Chinese, full-width
/// symbols, anything beyond Latin-1) counts 2, any other 1.
/// </summary>
public static class StringUtility
{
    private const string Ellipsis = "...";

    public static int GetStringLength(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return 0;
        }
        int length = 0;
        foreach (char c in str)
        {
            length += CharWidth(c);
        }
        return length;
    }

    /// <summary>
    /// Cuts the text to at most maxLength width units; with addEllipsis a cut text ends with "...".
    /// </summary>
    public static string CutString(string str, int maxLength, bool addEllipsis)
    {
        if (string.IsNullOrEmpty(str) || GetStringLength(str) <= maxLength)
        {
            return str;
        }
        StringBuilder builder = new StringBuilder();
        int length = 0;
        foreach (char c in str)
        {
            int width = CharWidth(c);
            if (length + width > maxLength)
            {
                break;
            }
            builder.Append(c);
            length += width;
        }
        if (addEllipsis)
        {
            builder.Append(Ellipsis);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Cuts the text to at most maxCount characters; with addEllipsis a cut text ends with "...".
    /// </summary>
    public static string GetString(string str, int maxCount, bool addEllipsis)
    {
        if (string.IsNullOrEmpty(str) || str.Length <= maxCount)
        {
            return str;
        }
        return addEllipsis ? str.Substring(0, maxCount) + Ellipsis : str.Substring(0, maxCount);
    }

    /// <summary>
    /// Pads with spaces on the right up to totalWidth width units, so columns of mixed Chinese and
    /// Latin text line up in a plain text file.
    /// </summary>
    public static string PadRightWhileDouble(string str, int totalWidth)
    {
        str = str ?? string.Empty;
        int length = GetStringLength(str);
        return length >= totalWidth ? str : str + new string(' ', totalWidth - length);
    }

    private static int CharWidth(char c)
    {
        return c > 0xFF ? 2 : 1;
    }
}
