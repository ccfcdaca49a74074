/*
 * Holds the scale input, OK and cancel buttons and unit label that the controller wires up. The
 * view group starts transparent and fades to full or zero alpha over 0.5 seconds on show and hide.
 */
using DG.Tweening;
using UnityEngine.UI;

public class PlottingScaleView : ViewPresenter
{
    public InputFieldView scale;
    public ButtonView ok;
    public ButtonView cancel;
    public Text unit;

    protected override void WhenAwake()
    {
        ViewGroup.alpha = 0;
    }

    public override void Show(System.Action callback = null)
    {
        ShowTween = ShortcutExtensions46.DOFade(ViewGroup, 1, 0.5f);
        base.Show(callback);
    }

    public override void Hide(System.Action callback = null)
    {
        HideTween = ShortcutExtensions46.DOFade(ViewGroup, 0, 0.5f);
        base.Hide(callback);
    }
}
