/*
 * Shows one gallery picture at full size with its description and share, download and close
 * buttons. PassValue takes the EffectPicture, stores it as PhotoEditorModel's current picture,
 * wires the buttons and loads the full image, sized 16:9 to its parent's width. DestroyView
 * removes those listeners, frees the loaded texture and clears the model's texture.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class PictureGallerysItemController : UIController
{
    /// <summary>
    /// Saved so that DestroyView can release the texture loaded for this path.
    /// </summary>
    string texPath = string.Empty;
    public PictureGallerysItemController() : base(UIType.PictureGallerysItemView, UILayer.Forward, UIDepth.Forward)
    {
    }
    public override void PassValue(params object[] args)
    {
        // Does nothing unless the view exists and at least one argument was passed.
        if (args!=null && args.Length>0 && view!=null)
        {
            // The cast throws if the argument is not an EffectPicture. A null argument is still
            // stored as curPic.
            EffectPicture pic = (EffectPicture)args[0];
            PhotoEditorModel.Instance.curPic = pic;
            if (pic!=null)
            {
                // Every PassValue call adds another set of listeners. DestroyView removes one of
                // each.
                PhotoEditorModel.Instance.closeCallback = CloseCallback;
                (view as PictureGallerysItemView).share.button.onClick.AddListener(PhotoEditorModel.Instance.Share);
                (view as PictureGallerysItemView).download.button.onClick.AddListener(PhotoEditorModel.Instance.Download);
                (view as PictureGallerysItemView).close.button.onClick.AddListener(CloseCallback);
                (view as PictureGallerysItemView).descript.TextContent = pic.Description;
                texPath = pic.Picture;
                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, pic.Picture, tex => 
                {
                    (view as PictureGallerysItemView).picture.RawImageTexture = tex;
                    UnityEngine.UI.RawImage raw = (view as PictureGallerysItemView).picture.rawImage;
                    RectTransform parent = (raw.transform.parent as RectTransform);
                    float width = parent.rect.width;
                    // Keeps a 1920×1080 aspect ratio, e.g. a parent width of 960 gives a height of
                    // 540.
                    float height = (width * 1.0f / 1920) * 1080;
                    raw.rectTransform.sizeDelta = new Vector2(width, height);
                });
            }
        }
    }

    protected override void SetView()
    {
        Singleton<PhotoEditorModel>.Instance.tex = null;
    }


    void CloseCallback()
    {
        DestroyView();
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            // closeCallback was set with = in PassValue and is removed here with -=.
            PhotoEditorModel.Instance.closeCallback -= CloseCallback;
            (view as PictureGallerysItemView).share.button.onClick.RemoveListener(PhotoEditorModel.Instance.Share);
            (view as PictureGallerysItemView).download.button.onClick.RemoveListener(PhotoEditorModel.Instance.Download);
            (view as PictureGallerysItemView).close.button.onClick.RemoveListener(CloseCallback);
            // The texture is released before base.DestroyView runs.
            Singleton<RawImageManager>.Instance.DestroyTex(texPath);
            Singleton<PhotoEditorModel>.Instance.tex = null;
            base.DestroyView(callback);
        }
    }
}
