/*
 * Wires the close button of the shortcut-key popup so that clicking it asks UIManager to destroy
 * that view.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShortcutKeyController : UIController
{
    public ShortcutKeyController() : base(UIType.ShortcutKeyView, UILayer.Top, UIDepth.Forward) { }

    protected override void SetView()
    { 
        (view as ShortcutKeyView).close.onClick.AddListener(CloseBtnClick);
    }

    void CloseBtnClick() {
        Singleton<UIManager>.Instance.DestroyUI(UIType.ShortcutKeyView);
    }
}
