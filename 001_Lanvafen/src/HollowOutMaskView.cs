/*
 * On wake, adds an opaque black HollowOutMask and sets the view group to 0.9 alpha, so the dimming
 * shows at 90%.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HollowOutMaskView : ViewPresenter
{
    private HollowOutMask mask;
    protected override void WhenAwake()
    {
        mask = gameObject.AddComponent<HollowOutMask>();
        mask.color = new Color(0, 0, 0, 1);
        ViewGroup.alpha = 0.9f;
    }
}
