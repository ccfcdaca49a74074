/*
 * Animates the personal panel. Show slides it from x = -180 to 0 while fading alpha from 0 to 1
 * over 0.5 seconds. Hide runs the reverse. A Show while the panel already sits at x = 0 returns
 * without restarting the tween. The Guide button clicks the Home toggle, scrolls the RichHomeView
 * clone to its top and opens GuideView if GuideController.guide is false.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PurePersonalView : ViewPresenter
{
    public MyToggleGroup toggleGroup;
    public RawImageView avatar;

    private const float TO = 0;
    private const float FROM = -180;

    protected override void WhenAwake()
    {
        // Starts transparent so the first Show fades in from zero.
        ViewGroup.alpha = 0;
        // The true argument includes inactive toggles in the group.
        ToggleButton[] toggleBtns = m_transform.GetComponentsInChildren<ToggleButton>(true);
        toggleGroup = new MyToggleGroup(toggleBtns);
        UIClickListener.Get(transform.Find("Guide").gameObject).ClickHandler += (go) =>
        {
            GameObject panel = Singleton<UIManager>.Instance.uiForward.Find("PurePersonalView(Clone)").gameObject;
            panel.transform.Find("Home").GetComponent<ToggleButton>().OnClick();
            GameObject recharge = Singleton<UIManager>.Instance.uiForward.Find("RichHomeView(Clone)").gameObject;
            // A verticalNormalizedPosition of 1 is the top of a ScrollRect.
            recharge.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            if (!GuideController.guide)
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.GuideView, null, 0);
            }
        };
    }

    public override void Show(System.Action callback = null)
    {
        if (m_transform.anchoredPosition.x == TO)
        {
            return;
        }
        // Snapping to FROM first makes every slide start from -180, wherever a previous tween left
        // the panel.
        m_transform.anchoredPosition = new Vector2(FROM, 0);
        ShowTween = DOTween.Sequence().
            Append(ViewGroup.DOFade(1, 0.5f)).
            Join(m_transform.DOAnchorPos(new Vector2(TO, 0), 0.5f));
        base.Show(callback);
    }

    public override void Hide(System.Action callback = null)
    {
        HideTween = DOTween.Sequence().
            Append(ViewGroup.DOFade(0, 0.5f)).
            Join(m_transform.DOAnchorPos(new Vector2(FROM, 0), 0.5f));
        base.Hide(callback);
    }

    public void DesignerFader(float endValue)
    {
    }
}
