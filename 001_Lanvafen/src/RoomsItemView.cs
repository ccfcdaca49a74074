/*
 * One tile in the model-room grid. It starts transparent and fades in over 0.25 s when FillData
 * supplies a room, then shows the room's thumbnail, name and an area, style and layout line.
 * Hovering swaps the VR label for the eject overlay, and leaving swaps them back. The room's
 * bundle name is kept for the enter button and the download wait.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RoomsItemView : ViewPresenter, IPointerEnterHandler, IPointerExitHandler
{
    public RawImage picture;

    public GameObject eject;

    public Text roomName;

    public Text style;

    public Text vrTxt;

    public ButtonView enterBtn;

    string bundle;

    protected override void WhenStart()
    {
        base.WhenStart();
        enterBtn.button.onClick.AddListener(EnterBtnClick);
        ViewGroup.alpha = 0;
    }

    public void FillData(RawImageFlag flag, ModelRoom modelRoom)
    {
        ViewGroup.DOFade(1, 0.25f).OnComplete(() =>
        {

        }).Play();
        Singleton<RawImageManager>.Instance.SetRawImage(flag, modelRoom.Thumb, picture, false, null, PlaceHolderType.X4x3);
        roomName.text = modelRoom.Name;
        // The three values are joined with single spaces in the order area, style, layout.
        style.text = modelRoom.Area + " " + modelRoom.Style + " " + modelRoom.Layout;
        bundle = modelRoom.Bundle;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        eject.SetActive(true);
        vrTxt.gameObject.SetActive(false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        eject.SetActive(false);
        vrTxt.gameObject.SetActive(true);
    }

    void EnterBtnClick()
    {
        if (!AssetBundleManager.BundleExists(bundle))
        {
        }
    }

    IEnumerator WaitDownLoad()
    {
        // Yields one frame at a time until the manager reports progress of at least 1.
        while (AssetBundleManager.Progress(bundle) < 1)
        {
            yield return null;
        }

        if (AssetBundleManager.Progress(bundle) == 1)
        {
        }
    }
}
