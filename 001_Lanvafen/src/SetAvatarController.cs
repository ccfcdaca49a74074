/*
 * Sets the user's avatar from a locally picked image. SelectPhoto opens the picker through
 * GetLocalPic. Its callback encodes the chosen texture as PNG and uploads it with
 * APIHelper.ModifyAvatar. A zero status closes this view and refreshes MyInfoView. The take-photo
 * button only logs a message.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SetAvatarController : UIController
{
    private GetLocalPic getPic;

    public SetAvatarController() : base(UIType.SetAvatarView, UILayer.Forward, UIDepth.LastDepth) { }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as SetAvatarView).takePhoto.button.onClick.AddListener(TakePhoto);
            (view as SetAvatarView).selectPhoto.button.onClick.AddListener(SelectPhoto);
            (view as SetAvatarView).cancel.button.onClick.AddListener(Cancle);

            getPic = new GetLocalPic();
            // Runs once a picture is chosen; DoWaiting is called before the upload request is
            // sent.
            getPic.callback = (t) =>
            {
                APIHelper.DoWaiting();

                APIHelper.ModifyAvatar(t.EncodeToPNG(), (e, s) =>
                {
                    if (s == 0)
                    {
                        DestroyView();
                        Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
                    }
                });
            };
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as SetAvatarView).takePhoto.button.onClick.RemoveListener(TakePhoto);
            (view as SetAvatarView).selectPhoto.button.onClick.RemoveListener(SelectPhoto);
            (view as SetAvatarView).cancel.button.onClick.RemoveListener(Cancle);
            // getPic is created in SetView, so this call expects SetView to have run first.
            getPic.Destroy();
            base.DestroyView(callback);
        }
    }

    void TakePhoto()
    {
        Debug.Log("拍照");
    }

    void SelectPhoto()
    {
        if (getPic != null)
        {
            getPic.SelectFile();
        }
    }

    void Cancle()
    {
        DestroyView();
    }
}
