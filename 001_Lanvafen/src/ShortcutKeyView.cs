/*
 * Sets up the shortcut-key popup: it finds its Close button and Image, and shows the button's own
 * Image only while the mouse hovers over it. Each left click is passed to UIUtility.IsHitUI with
 * the image's transform, and the callback given there destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShortcutKeyView : ViewPresenter
{
    public Button close;
    public Image image;

    protected override void WhenAwake()
    {
        close = transform.Find("Close").GetComponent<Button>();
        image = transform.Find("Image").GetComponent<Image>();

        UIClickListener.Get(close.gameObject).MouseEnterHandler = CloseMouseEnter;
        UIClickListener.Get(close.gameObject).MouseExitHandler = CloseMouseExit;

        base.WhenAwake();
    }

    private void CloseMouseExit(GameObject obj) {
        obj.GetComponent<Image>().enabled = false;
    }
    private void CloseMouseEnter(GameObject obj) {
        obj.GetComponent<Image>().enabled = true;
    }

    private void Update() {
        if (Input.GetMouseButtonDown(0)) {
            // The callback is the third argument, with null as the second, so the popup closes
            // only in the case where IsHitUI calls that callback.
            UIUtility.IsHitUI(image.transform, null, () => {
                Singleton<UIManager>.Instance.DestroyUI(UIType.ShortcutKeyView);
            });
        }
    }
}
