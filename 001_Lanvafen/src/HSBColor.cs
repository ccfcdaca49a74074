/*
 * Mutable hue/saturation/brightness colour with implicit conversions to and from Unity Color and
 * Color32. Hue is in degrees and saturation and brightness are 0–1. Converting to RGB always gives
 * alpha 1.
 */
using UnityEngine;

public class HSBColor
{
    float _hue = 0f;
    float _saturation = 1f;
    float _brightness = 1f;

    /// <summary>
    /// The third argument is stored as brightness, the V in HSV.
    /// </summary>
    public HSBColor(float hue, float saturation, float lightness)
    {
        _hue = hue;
        _saturation = saturation;
        _brightness = lightness;
    }

    public float Hue
    {
        get
        {
            return _hue;
        }
        set
        {
            _hue = value;
        }
    }

    public float Saturation
    {
        get
        {
            return _saturation;
        }
        set
        {
            _saturation = value;
        }
    }

    public float Brightness
    {
        get
        {
            return _brightness;
        }
        set
        {
            _brightness = value;
        }
    }

    static HSBColor RGBToHSB(Color color)
    {
        float h, s, v;
        float R = color.r;
        float G = color.g;
        float B = color.b;

        float max = Mathf.Max(R, Mathf.Max(G, B));
        float min = Mathf.Min(R, Mathf.Min(G, B));

        // For pure green (0,1,0) max is G, so h = 60 × (0 − 0) / 1 + 120 = 120. For grey, R equals
        // max and G ≥ B, so the zero-range check gives hue 0.
        h = 0;
        if (max == R && G >= B)
        {
            if (max - min == 0)
                h = 0;
            else
                h = 60 * ((G - B) / (max - min));
        }
        else if (max == R && G < B)
        {
            // Here G < B makes the fraction negative, so adding 360 keeps the hue within 0 to
            // below 360.
            h = 60 * ((G - B) / (max - min)) + 360;
        }
        else if (max == G)
        {
            h = 60 * ((B - R) / (max - min) )+ 120;
        }
        else if (max == B)
        {
            h = 60 * ((R - G) / (max - min))+ 240;
        }

        s = max == 0 ? 0 : 1 - (min / max);

        v = max;

        return new HSBColor(h, s, v);
    }

    static Color HSBToRGB(HSBColor hsb)
    {
        float r, g, b;
        float h = hsb._hue, s = hsb._saturation, v = hsb._brightness;
        // Zero saturation is grey, so every channel equals brightness and the hue is ignored.
        if (s == 0)
        {
            r = g = b = v;
        }
        else
        {
            var tick = h / 60f;
            // The sector index is floor(h/60). For h = 120, s = 1, v = 1, i = 2 and f = 0, so p =
            // 0 and t = 0, giving (0, 1, 0).
            var i = (int)Mathf.Floor(tick);
            var f = tick - i;
            var p = v * (1 - s);
            var q = v * (1 - s * f);
            var t = v * (1 - s * (1 - f));
            switch (i)
            {
                case 0:
                    r = v;
                    g = t;
                    b = p;
                    break;
                case 1:
                    r = q;
                    g = v;
                    b = p;
                    break;
                case 2:
                    r = p;
                    g = v;
                    b = t;
                    break;
                case 3:
                    r = p;
                    g = q;
                    b = v;
                    break;
                case 4:
                    r = t;
                    g = p;
                    b = v;
                    break;
                case 5:
                    r = v;
                    g = p;
                    b = q;
                    break;
                // A hue below 0 or of 360 and above gives a sector outside 0–5, which yields
                // black.
                default:
                    r = 0;
                    g = 0;
                    b = 0;
                    break;
            }
        }
        return new Color(r, g, b, 1f);
    }
    public static implicit operator HSBColor(Color32 color)
    {
        return RGBToHSB(color);
    }

    public static implicit operator HSBColor(Color color)
    {
        return RGBToHSB(color);
    }

    public static implicit operator Color32(HSBColor hsb)
    {
        return HSBToRGB(hsb);
    }

    public static implicit operator Color(HSBColor hsb)
    {
        return HSBToRGB(hsb);
    }
}
