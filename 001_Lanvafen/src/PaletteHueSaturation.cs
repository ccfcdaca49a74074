/*
 * A UI graphic that draws a hue-by-saturation plane as a 10×10 grid of quads at the current
 * color's brightness. Hue grows left to right over 0 to 359, and saturation bottom to top over 0
 * to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaletteHueSaturation : MaskableGraphic
{
    private HSBColor hsb;
    private Vector2 local = new Vector2();
    private UIVertex[] verts = new UIVertex[4];


    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        // Only the brightness of the assigned color is used; the grid supplies hue and saturation.
        hsb = color;
        var rect = GetPixelAdjustedRect();
        local.x = rectTransform.pivot.x * rect.width;
        local.y = rectTransform.pivot.y * rect.height;

        int num = 10;

        float totalnum = num * 1f;
        for (int i = 0; i < num; i++)
        {
            for (int j = 0; j < num; j++)
            {
                // Cell (i, j) covers hue i*35.9 to (i+1)*35.9 and saturation j/10 to (j+1)/10.
                // Corner colors are interpolated across each quad.
                verts[0].color = new HSBColor(i / totalnum * 359f, j / totalnum, hsb.Brightness);
                verts[0].position = new Vector2(i / totalnum * rect.width, j / totalnum * rect.height) - local;
                verts[1].color = new HSBColor(i / totalnum * 359f, (j + 1) / totalnum, hsb.Brightness);
                verts[1].position = new Vector2(i / totalnum * rect.width, (j + 1) / totalnum * rect.height) - local;
                verts[2].color = new HSBColor((i + 1) / totalnum * 359f, (j + 1) / totalnum, hsb.Brightness);
                verts[2].position = new Vector2((i + 1) / totalnum * rect.width, (j + 1) / totalnum * rect.height) - local;
                verts[3].color = new HSBColor((i + 1) / totalnum * 359f, j / totalnum, hsb.Brightness);
                verts[3].position = new Vector2((i + 1) / totalnum * rect.width, j / totalnum * rect.height) - local;
                vh.AddUIVertexQuad(verts);
            }
        }
    }
}
