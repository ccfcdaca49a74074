/*
 * Samples every pixel of a texture, keeps each one whose alpha is not exactly zero, and sorts each
 * kept pixel by HSV into one named colour bucket. It returns the names of the buckets that hold at
 * least a fifth of the kept pixels. GetColorList stores the kept-pixel count in the static
 * m_Count, and GetMaxColorList reads it for that threshold, so GetMaxColorList gives meaningful
 * results only after GetColorList has set the count for the same pixel list. The value, saturation
 * and hue ranges cover every case, so each kept pixel adds to exactly one bucket. The sum of all
 * bucket sizes therefore equals m_Count.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图片采样
/// </summary>
public class GetColorByHsv
{
    /// <summary>
    /// Static, so it is shared by all calls. It is reset to zero at the start of every GetColorList
    /// call and then read by GetMaxColorList as the denominator of the 20% threshold.
    /// </summary>
    private static int m_Count; //不透明颜色个数
    public GetColorByHsv()
    {
    }
    /// <summary>
    /// Entry point. The texture must be readable for GetPixel to succeed. The returned list holds
    /// colour names, not Color values.
    /// </summary>
    public static List<string> GetColorList(Texture2D tx)
    {
        m_Count = 0;
        List<Color> colorList = new List<Color>();
        List<string> maxColor = new List<string>();
        for (int i = 0; i < tx.width; i++)
        {
            for (int j = 0; j < tx.height; j++)
            {
                Color color = tx.GetPixel(i, j);
                // Only fully transparent pixels are skipped. Semi-transparent pixels count with
                // the same weight as opaque ones.
                if (color.a != 0)
                {
                    colorList.Add(color);
                    m_Count++;
                }
            }
        }

        // If the texture has no pixel with non-zero alpha, colorList is empty and indexing element
        // 0 throws. Callers need at least one such pixel.
        Debug.Log(m_Count + "-----" + colorList[0]);
        maxColor = GetMaxColorList(colorList);
        return maxColor;
    }

    private static List<string> GetMaxColorList(List<Color> ColorList)
    {
        // Maps a representative Color key to a list holding one name entry per pixel in that
        // bucket. The list length is the bucket's pixel count, and every entry in one list is the
        // same string.
        Dictionary<Color, List<string>> collect = new Dictionary<Color, List<string>>();
        List<string> result = new List<string>();
        for (int i = 0; i < ColorList.Count; i++)
        {
            // RGBToHSV yields hue, saturation and value in the 0..1 range. Scaling hue by 360
            // turns it into degrees. For example, (1, 0.5, 0) gives hue 30°, saturation 1 and
            // value 1, which falls in the bright band and the 15–45 bucket (橙色).
            Color.RGBToHSV(ColorList[i], out float hue, out float saturation, out float value);
            // The fresh list is only stored when a key is seen for the first time. Otherwise the
            // pixel's name is appended to the existing list, and this one is discarded.
            List<string> tmplst = new List<string>();
            hue *= 360;
            // Any pixel with value up to 0.15 counts as black, whatever its hue or saturation.
            if (value >= 0.0f && value <= 0.15f)
            {
                if (collect.ContainsKey(Color.black))
                {
                    collect[Color.black].Add("黑色");
                }
                else
                {
                    tmplst.Add("黑色");
                    collect.Add(Color.black, tmplst);
                }
            }
            else if (value >= 0.85f && value <= 1.0f)
            {
                // Within the bright band, saturation below 0.1 means white. Only more saturated
                // pixels are sorted by hue.
                if (saturation < 0.1f)
                {
                    if (collect.ContainsKey(Color.white))
                    {
                        collect[Color.white].Add("白色");
                    }
                    else
                    {
                        tmplst.Add("白色");
                        collect.Add(Color.white, tmplst);
                    }
                }
                else if (hue <= 15 || hue >= 330)
                {
                    if (collect.ContainsKey(Color.red))
                    {
                        collect[Color.red].Add("红色");
                    }
                    else
                    {
                        tmplst.Add("红色");
                        collect.Add(Color.red, tmplst);
                    }
                }
                else if (hue > 15 && hue <= 45)
                {
                    if (collect.ContainsKey(new Color(1, 0.5f, 0)))
                    {
                        collect[new Color(1, 0.5f, 0)].Add("橙色");
                    }
                    else
                    {
                        tmplst.Add("橙色");
                        collect.Add(new Color(1, 0.5f, 0), tmplst);
                    }
                }
                else if (hue > 45 && hue <= 75)
                {
                    if (collect.ContainsKey(new Color(1, 1, 0)))
                    {
                        collect[new Color(1, 1, 0)].Add("黄色");
                    }
                    else
                    {
                        tmplst.Add("黄色");
                        collect.Add(new Color(1, 1, 0), tmplst);
                    }
                }
                else if (hue > 75 && hue <= 135)
                {
                    if (collect.ContainsKey(Color.green))
                    {
                        collect[Color.green].Add("绿色");
                    }
                    else
                    {
                        tmplst.Add("绿色");
                        collect.Add(Color.green, tmplst);
                    }
                }
                else if (hue > 135 && hue <= 195)
                {
                    // Buckets are separated by key, not by name. This range shares the 绿色 label
                    // with the 75–135 range but has its own key, so the two are counted apart and
                    // can each add 绿色 to the result.
                    if (collect.ContainsKey(new Color(1, 0, 1)))
                    {
                        collect[new Color(1, 0, 1)].Add("绿色");
                    }
                    else
                    {
                        tmplst.Add("绿色");
                        collect.Add(new Color(1, 0, 1), tmplst);
                    }
                }
                else if (hue > 195 && hue <= 255)
                {
                    if (collect.ContainsKey(Color.blue))
                    {
                        collect[Color.blue].Add("蓝色");
                    }
                    else
                    {
                        tmplst.Add("蓝色");
                        collect.Add(Color.blue, tmplst);
                    }
                }
                else if (hue > 255 && hue <= 300)
                {
                    if (collect.ContainsKey(new Color(0.75f, 0, 1)))
                    {
                        collect[new Color(0.75f, 0, 1)].Add("紫色");
                    }
                    else
                    {
                        tmplst.Add("紫色");
                        collect.Add(new Color(0.75f, 0, 1), tmplst);
                    }
                }
                else if (hue > 300 && hue <= 330)
                {
                    if (collect.ContainsKey(new Color(1, 0, 0.75f)))
                    {
                        collect[new Color(1, 0, 0.75f)].Add("粉色");
                    }
                    else
                    {
                        tmplst.Add("粉色");
                        collect.Add(new Color(1, 0, 0.75f), tmplst);
                    }
                }

            }

            else if (value > 0.15f && value < 0.85f)
            {
                // In the mid band the grey cutoff is saturation ≤ 0.25, looser than the 0.1 white
                // cutoff in the bright band.
                if (saturation <= 0.25f)
                {
                    if (collect.ContainsKey(Color.grey))
                    {
                        collect[Color.grey].Add("灰色");
                    }
                    else
                    {
                        tmplst.Add("灰色");
                        collect.Add(Color.grey, tmplst);
                    }
                }
                else if ((hue <= 15) || (hue >= 330))
                {
                    if (collect.ContainsKey(Color.red))
                    {
                        collect[Color.red].Add("红色");
                    }
                    else
                    {
                        tmplst.Add("红色");
                        collect.Add(Color.red, tmplst);
                    }
                }
                else if (hue > 15 && hue <= 45)
                {
                    if (collect.ContainsKey(new Color(1, 0.5f, 0)))
                    {
                        collect[new Color(1, 0.5f, 0)].Add("橙色");
                    }
                    else
                    {
                        tmplst.Add("橙色");
                        collect.Add(new Color(1, 0.5f, 0), tmplst);
                    }
                }
                else if (hue > 45 && hue <= 75)
                {
                    if (collect.ContainsKey(new Color(1, 1, 0)))
                    {
                        collect[new Color(1, 1, 0)].Add("黄色");
                    }
                    else
                    {
                        tmplst.Add("黄色");
                        collect.Add(new Color(1, 1, 0), tmplst);
                    }
                }
                else if (hue > 75 && hue <= 135)
                {
                    if (collect.ContainsKey(Color.green))
                    {
                        collect[Color.green].Add("绿色");
                    }
                    else
                    {
                        tmplst.Add("绿色");
                        collect.Add(Color.green, tmplst);
                    }
                }
                else if (hue > 135 && hue <= 195)
                {
                    // This key differs from the one used for the same hue range in the bright
                    // band, so mid and bright pixels of this hue fill separate buckets.
                    if (collect.ContainsKey(new Color(0, 1, 1)))
                    {
                        collect[new Color(0, 1, 1)].Add("绿色");
                    }
                    else
                    {
                        tmplst.Add("绿色");
                        collect.Add(new Color(0, 1, 1), tmplst);
                    }
                }
                else if (hue > 195 && hue <= 255)
                {
                    if (collect.ContainsKey(Color.blue))
                    {
                        collect[Color.blue].Add("蓝色");
                    }
                    else
                    {
                        tmplst.Add("蓝色");
                        collect.Add(Color.blue, tmplst);
                    }
                }
                else if (hue > 255 && hue <= 300)
                {
                    if (collect.ContainsKey(new Color(0.75f, 0, 1)))
                    {
                        collect[new Color(0.75f, 0, 1)].Add("紫色");
                    }
                    else
                    {
                        tmplst.Add("紫色");
                        collect.Add(new Color(0.75f, 0, 1), tmplst);
                    }
                }
                else if (hue > 300 && hue <= 330)
                {
                    if (collect.ContainsKey(new Color(1, 0, 0.75f)))
                    {
                        collect[new Color(1, 0, 0.75f)].Add("粉色");
                    }
                    else
                    {
                        tmplst.Add("粉色");
                        collect.Add(new Color(1, 0, 0.75f), tmplst);
                    }
                }
            }
        }

        foreach (var lst in collect.Values)
        {
            Debug.Log(lst.Count + "______________" + lst[0]);
            // For example, with 1000 kept pixels a bucket needs at least 200 entries. Since bucket
            // sizes sum to m_Count, at most five names can pass. lst[0] is safe because a list is
            // only created with one entry already in it.
            if (lst.Count >= 0.2f * m_Count)
            {
                result.Add(lst[0]);
            }
        }
        return result;
    }
}
