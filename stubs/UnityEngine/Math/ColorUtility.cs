// Stand-in for the Unity engine (UnityEngine.ColorUtility): HTML colour strings (#RGB, #RRGGBB, #RGBA, #RRGGBBAA, names) to and from Color.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class ColorUtility
    {
        static readonly Dictionary<string, string> Named = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", "FF0000FF" }, { "cyan", "00FFFFFF" }, { "blue", "0000FFFF" }, { "darkblue", "0000A0FF" },
            { "lightblue", "ADD8E6FF" }, { "purple", "800080FF" }, { "yellow", "FFFF00FF" }, { "lime", "00FF00FF" },
            { "fuchsia", "FF00FFFF" }, { "white", "FFFFFFFF" }, { "silver", "C0C0C0FF" }, { "grey", "808080FF" },
            { "gray", "808080FF" }, { "black", "000000FF" }, { "orange", "FFA500FF" }, { "brown", "A52A2AFF" },
            { "maroon", "800000FF" }, { "green", "008000FF" }, { "olive", "808000FF" }, { "navy", "000080FF" },
            { "teal", "008080FF" }, { "aqua", "00FFFFFF" }, { "magenta", "FF00FFFF" },
        };

        /// <summary>Parses "#RGB", "#RRGGBB", "#RGBA", "#RRGGBBAA" or a colour name; false (and black-transparent) otherwise.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string hex;
            if (htmlString[0] == '#')
            {
                hex = htmlString.Substring(1);
                if (hex.Length == 3 || hex.Length == 4)
                {
                    var sb = new System.Text.StringBuilder();
                    foreach (char ch in hex) sb.Append(ch).Append(ch);
                    hex = sb.ToString();
                }
                if (hex.Length == 6) hex += "FF";
                if (hex.Length != 8) return false;
            }
            else if (!Named.TryGetValue(htmlString, out hex))
            {
                return false;
            }
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v)) return false;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
        }
    }
}
