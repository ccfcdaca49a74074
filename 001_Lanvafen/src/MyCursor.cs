/*
 * Holds shared cursor settings in a singleton whose Init sets width 0.12, the Mid line state, and
 * alignment and orthographic mode on.
 */
using UnityEngine;

public class MyCursor : Singleton<MyCursor> {
    protected override void Init() {
        Width = 0.12f;
        LineState = LineState.Mid;
        Align = true;
        Orthographic = true;
    }

    public float Width { get; set; }
    public LineState LineState { get; set; }
    public bool Align { get; set; }
    public bool Orthographic { get; set; }
}
