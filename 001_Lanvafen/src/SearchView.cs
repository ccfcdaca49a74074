/*
 * Holds the search screen's widget references and fades the whole view in and out over 0.3 seconds
 * with DOTween.
 */
using DG.Tweening;
using UnityEngine;

public class SearchView : ViewPresenter
{
    public ImageView back;
    public ImageView mainclose;
    public ButtonView find;
    public ButtonView draw;
    public ButtonView upload;
    public ButtonView city;
    public InputFieldView search;

    protected override void WhenAwake() 
    {
        // Starts fully transparent so the fade in Show begins from invisible.
        ViewGroup.alpha = 0;
    }

    public override void Show(System.Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.3f);
        base.Show(callback);
    }
    public override void Hide(System.Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.3f);
        base.Hide(callback);
    }
}
