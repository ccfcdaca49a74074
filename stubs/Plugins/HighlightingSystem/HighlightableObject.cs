// Stand-in for the Highlighting System asset (HighlightableObject, HighlightingEffect): keeps the highlight state set on an object; nothing is drawn.
using UnityEngine;

/// <summary>Highlight state of one object: constant colour, flashing between two colours, or off.</summary>
public class HighlightableObject : MonoBehaviour
{
    public bool constantly { get; private set; }
    public bool flashing { get; private set; }
    public Color constantColor { get; private set; } = Color.yellow;
    public Color flashingColorMin { get; private set; } = new Color(0f, 1f, 1f, 0f);
    public Color flashingColorMax { get; private set; } = new Color(0f, 1f, 1f, 1f);
    public float flashingFreq { get; private set; } = 2f;
    /// <summary>How many times the renderers' materials were collected again (ReinitMaterials).</summary>
    public int materialsVersion { get; private set; }

    public void ConstantOn(Color color)
    {
        constantColor = color;
        constantly = true;
    }

    public void FlashingOn()
    {
        flashing = true;
    }

    public void FlashingOn(Color color1, Color color2)
    {
        flashingColorMin = color1;
        flashingColorMax = color2;
        flashing = true;
    }

    public void FlashingOff()
    {
        flashing = false;
    }

    public void FlashingSwitch()
    {
        flashing = !flashing;
    }

    public void FlashingParams(Color color1, Color color2, float freq)
    {
        flashingColorMin = color1;
        flashingColorMax = color2;
        flashingFreq = freq;
    }

    /// <summary>Turns every highlight mode off.</summary>
    public void Off()
    {
        constantly = false;
        flashing = false;
    }

    /// <summary>Called after the object's renderers or materials change.</summary>
    public void ReinitMaterials()
    {
        materialsVersion++;
    }
}

/// <summary>The camera effect that draws highlights; here it only holds its settings.</summary>
public class HighlightingEffect : MonoBehaviour
{
    public int downsampleFactor = 4;
    public int iterations = 2;
    public float blurMinSpread = 0.65f;
    public float blurSpread = 0.25f;
    public float blurIntensity = 0.3f;
}
