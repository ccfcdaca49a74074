// Stand-in for NPinyin (NPinyin.Pinyin): no pinyin table is here, so Han characters are kept as they are; other characters pass through.
using System.Text;

namespace NPinyin
{
    public static class Pinyin
    {
        /// <summary>The first letter of each syllable; without a table each character stands for itself.</summary>
        public static string GetInitials(string text)
        {
            return text ?? string.Empty;
        }

        /// <summary>The syllables joined by separator; characters that are not Han stay together unseparated.</summary>
        public static string GetPinyin(string text, string separator)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            StringBuilder sb = new StringBuilder(text.Length * 2);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                bool han = IsHan(c);
                if (han && sb.Length > 0) sb.Append(separator);
                sb.Append(c);
                if (han && i + 1 < text.Length && !IsHan(text[i + 1])) sb.Append(separator);
            }
            return sb.ToString();
        }

        static bool IsHan(char c)
        {
            return c >= '\u4e00' && c <= '\u9fa5';
        }
    }
}
