/*
 * Release notes panel whose close button, wired in Start, asks UIManager to destroy this view.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine.UI;
using UnityEngine;

public class ReleaseNotesView : ViewPresenter
{
    public Button close;

    void Start()
    {
        close.onClick.AddListener(() =>
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.ReleaseNotesView);
        });
    }
}
