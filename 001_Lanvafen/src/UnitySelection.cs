using ProBuilder2.Common;

/// <summary>
/// What the model editor has selected: the built shape (pb) and, when a face is picked, that face
/// of it.
/// </summary>
public class UnitySelection
{
    public pb_Object pb;
    public pb_Face face;

    public UnitySelection(pb_Object pb, pb_Face face)
    {
        this.pb = pb;
        this.face = face;
    }
}
