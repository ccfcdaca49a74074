using UnityEngine;

/// <summary>
/// Axis-aligned rectangle on the plan: full width (along x) and height (along y) around center.
/// Used to find free spots in a room (MiniModel) and to test whether two paving edges lie side by
/// side (PavingGenerator).
/// </summary>
public class Rectangle
{
    public float width;
    public float height;
    public Vector2 center;

    public Rectangle(float width, float height, Vector2 center)
    {
        this.width = width;
        this.height = height;
        this.center = center;
    }

    public float xMin { get { return center.x - width * 0.5f; } }
    public float yMin { get { return center.y - height * 0.5f; } }

    /// <summary>
    /// True when the two rectangles overlap or touch.
    /// </summary>
    public bool intersection(Rectangle other)
    {
        if (other == null)
        {
            return false;
        }
        return Mathf.Abs(center.x - other.center.x) <= (width + other.width) * 0.5f
            && Mathf.Abs(center.y - other.center.y) <= (height + other.height) * 0.5f;
    }

    /// <summary>
    /// Cuts src into num x num equal cells, row by row from the lower left corner. Neighbouring
    /// cells are one cell width (or height) apart. Fewer than one cell gives src itself.
    /// </summary>
    public static Rectangle[] Spilt(Rectangle src, int num)
    {
        if (src == null)
        {
            return new Rectangle[0];
        }
        if (num < 1)
        {
            return new Rectangle[] { new Rectangle(src.width, src.height, src.center) };
        }
        float w = src.width / num;
        float h = src.height / num;
        float x0 = src.xMin + w * 0.5f;
        float y0 = src.yMin + h * 0.5f;
        var cells = new Rectangle[num * num];
        for (int row = 0; row < num; row++)
        {
            for (int col = 0; col < num; col++)
            {
                cells[row * num + col] = new Rectangle(w, h, new Vector2(x0 + col * w, y0 + row * h));
            }
        }
        return cells;
    }
}
