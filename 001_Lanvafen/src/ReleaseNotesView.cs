using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Utility;
using UIWidgets;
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
