using System.Collections.Generic;
using UnityEngine;

namespace DXFConvert
{
    /// <summary>
    /// AutoCAD颜色索引表（0-255）
    /// </summary>
    public static class ACI
    {
        public static readonly Dictionary<int, Color> aci = Build();

        /// <summary>
        /// 1-9 are the named colours; 10-249 run through 24 hues in steps of 15 degrees, each with
        /// five shades (even: full colour, odd: the same shade washed halfway to grey); 250-255 are
        /// greys. 0 (by block) and 7 draw white.
        /// </summary>
        private static Dictionary<int, Color> Build()
        {
            var table = new Dictionary<int, Color>();
            table[0] = Color.white;
            table[1] = Color.red;
            table[2] = Color.yellow;
            table[3] = Color.green;
            table[4] = Color.cyan;
            table[5] = Color.blue;
            table[6] = Color.magenta;
            table[7] = Color.white;
            table[8] = new Color(0.5f, 0.5f, 0.5f);
            table[9] = new Color(0.75f, 0.75f, 0.75f);
            float[] shades = { 1f, 0.8f, 0.6f, 0.5f, 0.3f };
            for (int i = 10; i < 250; i++)
            {
                float hue = ((i / 10) - 1) * 15f / 360f;
                float value = shades[(i % 10) / 2];
                float saturation = (i % 2 == 0) ? 1f : 0.5f;
                table[i] = Color.HSVToRGB(hue, saturation, value);
            }
            for (int i = 250; i < 256; i++)
            {
                float grey = 0.2f + (i - 250) * 0.16f;
                table[i] = new Color(grey, grey, grey);
            }
            return table;
        }
    }
}
