/*
 * Keeps the camera navigation buttons' look in step with the current language. SetView applies the
 * current language once and then subscribes to the language-change event, and DestroyView removes
 * that subscription. For Chinese or Traditional Chinese, each button shows its white text label on
 * a transparent background and has no tooltip. For any other language, the label is hidden, the
 * button turns grey, and the label text becomes a hover tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraNavController : UIController {
    private CameraNavView cameraNavView;

    public CameraNavController()
        : base(UIType.CameraNavView, UILayer.Back, UIDepth.Back)
    {

    }

    protected override void SetView() {
        if (view != null) {
            cameraNavView = View as CameraNavView;
            // The current language is applied right away, because the listener added below fires
            // only on later changes.
            ChangeLanguageEvent(Singleton<LanguageManager>.Instance.Lauguage);
            EventDispatcher.AddListener<LauguageType>(MyEventType.ChangeLanguage, ChangeLanguageEvent);
        }
    }

    private void ChangeLanguageEvent(LauguageType lauguageType) {
        foreach (Button item in cameraNavView.views) {
            if (lauguageType == LauguageType.Chinese || lauguageType==LauguageType.ChineseTraditional) {
                Object.Destroy(item.GetComponent<UITipListener>());

                item.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                item.GetComponentInChildren<Text>(true).color = new Color(1f, 1f, 1f, 1f);
            }
            else {
                // The label text is read before the label is made transparent, so the tip gets the
                // real caption.
                UITipListener.Get(item.gameObject).SetTextInfo(item.GetComponentInChildren<Text>(true).text, 0.2f);

                item.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 1f);
                item.GetComponentInChildren<Text>(true).color = new Color(0, 0, 0, 0f);
            }
           
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        base.DestroyView(callback);
        // Without this removal, the dispatcher would keep calling into a controller whose view is
        // gone.
        EventDispatcher.RemoveListener<LauguageType>(MyEventType.ChangeLanguage, ChangeLanguageEvent);
    }
}
