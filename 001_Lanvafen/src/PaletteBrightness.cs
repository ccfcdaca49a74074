/*
 * A UI graphic that draws a brightness gradient for the graphic's current hue and saturation as
 * six quads. Horizontal mode fades from full brightness at the left to zero at the right. Vertical
 * mode rises from zero at the bottom to full at the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaletteBrightness : MaskableGraphic
{
    private HSBColor hsbColor;
    public bool horizontal;
    private Vector2 local = new Vector2();
    private UIVertex[] verts = new UIVertex[4];

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        // Converts the assigned color to HSB so only hue and saturation are reused and brightness
        // is replaced per band.
        hsbColor = color;
        var rect = GetPixelAdjustedRect();
        // Vertex positions are relative to the pivot, so subtracting pivot times size turns
        // rect-corner coordinates into local ones.
        local.x = rectTransform.pivot.x * rect.width;
        local.y = rectTransform.pivot.y * rect.height;
        if (horizontal)
        {
            for (int i = 0; i < 6; i++)
            {
                // Band i spans brightness 1 - i/6 to 1 - (i+1)/6. For example, band 0 goes from 1
                // to about 0.83.
                verts[0].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, 1 - (i / 6f));
                verts[0].position = new Vector2((float) i / 6 * rect.width, 0) - local;
                verts[1].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, 1 - ((i + 1) / 6f));
                verts[1].position = new Vector2((float) (i + 1) / 6 * rect.width, 0) - local;
                verts[2].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, 1 - ((i + 1) / 6f));
                verts[2].position = new Vector2((float) (i + 1) / 6 * rect.width, rect.height) - local;
                verts[3].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, 1 - (i / 6f));
                verts[3].position = new Vector2((float) i / 6 * rect.width, rect.height) - local;
                vh.AddUIVertexQuad(verts);
            }
        }
        else
        {
            for (int i = 0; i < 6; i++)
            {
                // Band i spans brightness i/6 at its lower edge to (i+1)/6 at its upper edge.
                verts[0].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, i / 6f);
                verts[0].position = new Vector2(0, i / 6f * rect.height) - local;
                verts[1].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, (i + 1) / 6f);
                verts[1].position = new Vector2(0, (i + 1) / 6f * rect.height) - local;
                verts[2].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, (i + 1) / 6f);
                verts[2].position = new Vector2(rect.width, (i + 1) / 6f * rect.height) - local;
                verts[3].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, i / 6f);
                verts[3].position = new Vector2(rect.width, i / 6f * rect.height) - local;
                vh.AddUIVertexQuad(verts);
            }
        }
    }
}
