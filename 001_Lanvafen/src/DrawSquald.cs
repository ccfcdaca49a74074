/*
 * UI graphic that draws a fan mirrored about the positive x axis, whose spread grows with
 * FillAmount. Setting FillAmount or texture marks the vertices dirty, and OnPopulateMesh then
 * rebuilds the mesh as two halves, one turning toward negative angles and one toward positive.
 * With fill on, each step adds a triangle to the centre. With fill off, each step adds a quad
 * between the outer radius and an inner radius that is thickness units larger.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawSquald : MaskableGraphic
{
    [SerializeField]
    private Texture m_Texture;

    [Range(0, 1), SerializeField]
    private float fillAmount;

    public bool fill = true;
    public int thickness = 5;
    [Range(0, 360)]
    public int segments = 360;
    /// <summary>
    /// Scratch buffers reused for every step; they are overwritten each time and copied into the
    /// mesh by AddVert.
    /// </summary>
    private UIVertex[] uiVertices = new UIVertex[4];
    private Vector2[] uvs = new Vector2[4];
    private Vector2[] pos = new Vector2[4];

    public float FillAmount
    {
        get { return fillAmount; }
        set
        {
            fillAmount = value;
            SetVerticesDirty();
        }
    }

    public override Texture mainTexture
    {
        get
        {
            // Falls back to the white texture, so the graphic still shows its colour without a
            // texture.
            return m_Texture == null ? s_WhiteTexture : m_Texture;
        }
    }

    public Texture texture
    {
        get
        {
            return m_Texture;
        }

        set
        {
            if (m_Texture == value)
                return;

            m_Texture = value;
            SetVerticesDirty();
            SetMaterialDirty();
        }
    }


    protected override void Start()
    {
        uvs[0] = new Vector2(0, 1);
        uvs[1] = new Vector2(1, 1);
        uvs[2] = new Vector2(1, 0);
        uvs[3] = new Vector2(0, 0);
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        // The radius is the distance from the pivot to the left edge; for example, pivot 0.5 and
        // width 200 give 100.
        float outer = rectTransform.pivot.x * rectTransform.rect.width;
        float inner = rectTransform.pivot.x * rectTransform.rect.width + thickness;

        // DrawSemiCircle halves this angle, so each step widens a side by 40/segments degrees.
        float deltaAngle = (80f / segments);
        // For example, with segments 360 and fillAmount 0.5, fa = (int)(361*0.8) = 288. The last
        // point then sits at 287*40/360 ≈ 31.9 degrees per side, about 64 degrees in total.
        // fillAmount 0 gives about 24 degrees and fillAmount 1 about 104.
        int fa = (int)((segments + 1) * (fillAmount + 0.3f));

        vh.Clear();
        
        //每次循环到的x 坐标和y坐标 无论左右都是一样的
        float x = outer * Mathf.Cos(0);
        float y = outer * Mathf.Sin(0);
        Vector2 prevX = new Vector2(x, y);

        x = inner * Mathf.Cos(0);
        y = inner * Mathf.Sin(0);
        Vector2 prevY = new Vector2(x, y);

        // The Vector2 values are passed by value, so both halves start from the same edge at angle
        // 0.
        DrawSemiCircle(vh, fa, deltaAngle, prevX, prevY, outer, inner, -1);
        DrawSemiCircle(vh, fa, deltaAngle, prevX, prevY, outer, inner, 1);
    }

    private void DrawSemiCircle(VertexHelper vh, int fa, float degrees, Vector2 prevX, Vector2 prevY, float outer, float inner, int k)
    {
        // This makes fa-1 steps, each reaching one increment further from the axis.
        for (int i = 0; i < fa - 1; i++)
        {
            float deltaAngle = k * Mathf.Deg2Rad * ((i + 1) * degrees);
            float cos = Mathf.Cos(deltaAngle / 2);
            float sin = Mathf.Sin(deltaAngle / 2);

            pos[0] = prevX;
            pos[1] = new Vector2(outer * cos, outer * sin);
            if (fill)
            {
                pos[2] = Vector2.zero;
                pos[3] = Vector2.zero;
            }
            else
            {
                pos[2] = new Vector2(inner * cos, inner * sin);
                pos[3] = prevY;
            }

            for (var j = 0; j < 4; j++)
            {
                uiVertices[j].color = color;
                uiVertices[j].position = pos[j];
                uiVertices[j].uv0 = uvs[j];
            }

            //构建三角形
            var idx = vh.currentVertCount;
            vh.AddVert(uiVertices[0]);
            vh.AddVert(uiVertices[1]);
            vh.AddVert(uiVertices[2]);
            // The two halves turn opposite ways, so they wind opposite ways.
            vh.AddTriangle(idx, idx + 2, idx + 1);
            if (!fill)
            {
                vh.AddVert(uiVertices[3]);
                vh.AddTriangle(idx, idx + 3, idx + 2);
            }
            // The new edge becomes the shared start of the next step. With fill on, prevY becomes
            // the centre, but that case never reads it.
            prevX = pos[1];
            prevY = pos[2];
        }
    }
}
