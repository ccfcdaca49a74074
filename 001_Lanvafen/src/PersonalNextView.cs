/*
 * Panel view that starts fully transparent at x 0 and, when shown, fades in while sliding to x 0.1
 * with an overshooting ease over 0.4 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PersonalNextView : ViewPresenter
{
    public ImageView back;

    public ImageView close;

    private float xfrom;

    private float xTo;

    protected override void WhenAwake()
    {
        xfrom = 0;
        xTo = 0.1f;
        m_transform.anchoredPosition = new Vector2(xfrom, m_transform.anchoredPosition.y);
        ViewGroup.alpha = 0;
    }

    private void Update()
    {
    }

    public override void Show(System.Action callback = null)
    {
        // ShowTween is rebuilt only while the panel is away from xTo, and the new sequence is
        // stored before base.Show receives the callback.
        if (m_transform.anchoredPosition.x != xTo)
        {
            ShowTween = DOTween.Sequence();
            (ShowTween as Sequence).Append(ViewGroup.DOFade(1, 0.4f));
            (ShowTween as Sequence).Join(m_transform.DOAnchorPos(new Vector2(xTo, m_transform.anchoredPosition.y), 0.4f).SetEase(Ease.OutBack));
        }
        base.Show(callback);
    }

    public override void Hide(System.Action callback = null)
    {
        base.Hide(callback);
    }
}
