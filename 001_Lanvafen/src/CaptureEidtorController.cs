/*
 * Runs the editor shown after a capture. PassValue takes a Texture2D and an EffectPicture, shows
 * the texture, and stores both in PhotoEditorModel. It then wires the buttons to the model and to
 * local handlers and calls Save, which gives the model the QR-code image. The view stays hidden
 * until the model's effectPictureAction hands back the stored picture; until then effectPicture is
 * null, and delete and set-cover do nothing. DestroyView unhooks the handlers and clears the
 * model's texture.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;

public class CaptureEidtorController : UIController
{
    /// <summary>
    /// Set by SetView and read by PassValue, so SetView must run first.
    /// </summary>
    private CaptureEditorView captureEditorView;
    private Color normalColor = new Color(1f, 1f, 1f);
    /// <summary>
    /// Color takes floats from 0 to 1, hence the division by 255.
    /// </summary>
    private Color selectColor = new Color(250f / 255f, 140f / 255f, 19f / 255f);
    private string curDescript = string.Empty;
    private EffectPicture effectPicture;
    public CaptureEidtorController() : base(UIType.CaptureEditorView, UILayer.Top, UIDepth.Forward)
    {

    }
    public override void PassValue(params object[] args)
    {
        // args[0] is cast to Texture2D and args[1] to EffectPicture, so a caller must pass both,
        // in that order.
        if (args != null && args.Length > 0 && view != null)
        {
            Texture2D texture = (Texture2D)args[0];
            if (texture)
            {
                captureEditorView.capture.RawImageTexture = texture;
                RawImage node = captureEditorView.capture.rawImage;
                RectTransform canvas = node.transform.parent as RectTransform;
            }
            // Stored even when null; the listeners below are then skipped, but Save still runs.
            Singleton<PhotoEditorModel>.Instance.curPic = (EffectPicture)args[1];
            if (Singleton<PhotoEditorModel>.Instance.curPic != null)
            {
                Singleton<PhotoEditorModel>.Instance.tex = texture;
                // The model calls this back with the stored picture, which supplies effectPicture
                // for delete, cover, description and share; the effect page's own handler, which
                // lists the new picture, is called too.
                Singleton<PhotoEditorModel>.Instance.effectPictureAction += EffectPictureAction;
                captureEditorView.share.button.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Share);
                captureEditorView.download.onClick.AddListener(Singleton<PhotoEditorModel>.Instance.Download);
                captureEditorView.save.button.onClick.AddListener(Save);
                captureEditorView.descript.onEndEdit.AddListener(Descript);
                captureEditorView.close.onClick.AddListener(CloseCallback);
                captureEditorView.deleteBtn.onClick.AddListener(Delete);
                captureEditorView.setCoverBtn.onClick.AddListener(SetCover);
                captureEditorView.openUrlBtn.onClick.AddListener(OpenUrl);
                captureEditorView.sendMessageBtn.onClick.AddListener(SendMessage);
                captureEditorView.shareToggle.onValueChanged.AddListener(ShareToggleOnValueChange);
            }
            Save();
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            captureEditorView = View as CaptureEditorView;
            // Keeps the model's texture null until PassValue supplies one.
            Singleton<PhotoEditorModel>.Instance.tex = null;

        }
    }

    private void CloseCallback()
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.CaptureEditorView, null);
    }
    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            Singleton<PhotoEditorModel>.Instance.closeCallback -= CloseCallback;
            Singleton<PhotoEditorModel>.Instance.effectPictureAction -= EffectPictureAction;
            captureEditorView.share.button.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Share);
            captureEditorView.download.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Download);
            captureEditorView.save.button.onClick.RemoveListener(Save);
            captureEditorView.giveup.button.onClick.RemoveListener(Singleton<PhotoEditorModel>.Instance.Giveup);
            captureEditorView.descript.onEndEdit.RemoveListener(Descript);
            Singleton<PhotoEditorModel>.Instance.tex = null;
            base.DestroyView(callback);
        }
    }

    private void Save()
    {
        Singleton<PhotoEditorModel>.Instance.Save(captureEditorView.qrCode);
    }
    private void EffectPictureAction(EffectPicture noUse, EffectPicture effectPicture, int noUseId)
    {
        this.effectPicture = effectPicture;
        // Fades in, over 0.4 s, the view that was made transparent at wake.
        captureEditorView.ViewGroup.DOFade(1f, 0.4f).Play();
        captureEditorView.roomNameTxt.text = effectPicture.Name;
        captureEditorView.roomNameTxt.gameObject.AddComponent<LanguageItem>();
        captureEditorView.roomNameTxt.text = captureEditorView.roomNameTxt.text + ":";
    }
    private void Delete()
    {
        if (effectPicture == null)
        {
            return;
        }
        // Shows the waiting state before the request. Only an OK status closes the editor; any
        // other status leaves it open.
        APIHelper.DoWaiting();
        APIHelper.DeleteEffectPicture(effectPicture.Id, (Empty e, HTTPStatus status) =>
         {
             if (status == HTTPStatus.OK)
             {
                 CloseCallback();
             }
         });

    }
    private void SetCover()
    {
        if (effectPicture == null)
        {
            return;
        }
        APIHelper.DoWaiting();
        // Makes this picture the cover of the current house plan; on OK the design list is
        // refreshed with a callback that does nothing.
        APIHelper.ApplyHousePlanCover(HousePlanHelper.PlanInfo.Id, effectPicture.Id, (Empty e, HTTPStatus status) =>
         {
             if (status == HTTPStatus.OK)
             {
                 Singleton<PersonalModel>.Instance.UpdateDesignList((list) => { });
             }
         });
    }
    private void Descript(string value)
    {
        // curDescript starts empty, so the first non-empty entry is always sent. An empty field is
        // never sent, so a description cannot be cleared here. The name is sent unchanged and the
        // reply is ignored.
        if (string.IsNullOrEmpty(value) || curDescript.Equals(value))
        {
            return;
        }
        curDescript = value;                                                           //       存储当前图集的描述

        APIHelper.ModifyEffectPicture(effectPicture.Id, effectPicture.Name, value, (Empty empty, HTTPStatus status) =>
        {

        });
    }

    private void OpenUrl()
    {
        // The URL is the configured picture path with the picture's Picture value appended
        // directly.
        Application.OpenURL(ConfigHelper.WebConfig.PicturePath + effectPicture.Picture);
    }

    private void SendMessage()
    {
        // The share view gets the picture and a title made of the plan name, a space and the
        // picture name.
        Singleton<UIManager>.Instance.ShowUI(UIType.MessageShareView, null, new object[] { effectPicture, HousePlanHelper.PlanInfo.Name + " " + effectPicture.Name });
    }

    private void ShareToggleOnValueChange(bool value)
    {
        if (value)
        {
            // Switching on slides the QR panel to anchored x -154, and switching off slides it to
            // x 1000, each over 0.4 s.
            captureEditorView.qrCodePanel.GetComponent<RectTransform>().DOAnchorPosX(-154f, 0.4f).Play();
        }
        else
        {
            captureEditorView.qrCodePanel.GetComponent<RectTransform>().DOAnchorPosX(1000f, 0.4f).Play();
        }
    }
}
