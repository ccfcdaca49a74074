/*
 * Opens HollowOutMaskView on the top layer and moves its highlight child to the position and size
 * passed as the first two arguments.
 */
using UnityEngine;

public class HollowOutMaskController : UIController
{
    private RectTransform highlight;
    public HollowOutMaskController() : base(UIType.HollowOutMaskView, UILayer.Top, UIDepth.Forward)
    {
    }
    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            highlight = (view as HollowOutMaskView).transform.Find("highlight").GetComponent<RectTransform>();
            // HollowOutMask picks up the new values on its next Update and rebuilds the hole.
            highlight.anchoredPosition = (Vector2)(args[0]);
            highlight.sizeDelta = (Vector2)(args[1]);
        }
    }
    protected override void SetView()
    {

    }
}
