/// <summary>
/// Whether a 2D drawing tool is busy. The wall tool (LineDraw, DrawState) and the paving tool
/// (AreaDraw, DrawAreaState) keep their own state enums; both convert to this, so a caller can ask
/// either tool "is anything being drawn?" the same way: LineDraw.State != LineDrawState.NONE.
/// </summary>
public struct LineDrawState
{
    /// <summary>
    /// No tool is drawing or dragging (the "none" member of either enum).
    /// </summary>
    public static readonly LineDrawState NONE = new LineDrawState(false);

    private readonly bool busy;

    private LineDrawState(bool busy)
    {
        this.busy = busy;
    }

    public static implicit operator LineDrawState(DrawState state)
    {
        return new LineDrawState(state != DrawState.none);
    }

    public static implicit operator LineDrawState(DrawAreaState state)
    {
        return new LineDrawState(state != DrawAreaState.none);
    }

    public static bool operator ==(LineDrawState a, LineDrawState b)
    {
        return a.busy == b.busy;
    }

    public static bool operator !=(LineDrawState a, LineDrawState b)
    {
        return a.busy != b.busy;
    }

    public override bool Equals(object obj)
    {
        return obj is LineDrawState other && other.busy == busy;
    }

    public override int GetHashCode()
    {
        return busy.GetHashCode();
    }
}
