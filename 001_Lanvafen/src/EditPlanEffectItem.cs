/*
 * Shows one effect picture in the plan editor with an optional selection toggle. Tapping the image
 * opens the photo editor on the whole list. Toggling the checkbox keeps the item's selected flag
 * and a shared on-screen counter in step. FillData must run before either handler, because both
 * read the DTO it stores.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditPlanEffectItem : MonoBehaviour {
    public RawImage rawImage;
    public Text typeName;
    public Toggle selete;
    public EffectPictureDto effectPictureDto;
    void Awake () {
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();
        typeName = transform.Find("Name").GetComponent<Text>();
        selete = transform.Find("Select").GetComponent<Toggle>();

        // Both handlers are wired in Awake, so they exist before FillData is called. The toggle
        // starts hidden until FillData sees that the controller is in select mode.
        UIClickListener.Get(rawImage.gameObject).ClickHandler = RawImageHandler;
        UIClickListener.Get(selete.gameObject).ClickHandler = SelectHandler;
        selete.gameObject.SetActive(false);
    }
    private void RawImageHandler (GameObject obj) {
        List<EffectPicture> list = new List<EffectPicture>();
        foreach (EffectPictureDto dto in (Singleton<UIManager>.Instance.GetController(UIType.EditPlanView) as EditPlanController).editPlanEffectItemList) {
            list.Add(dto.effectPicture);
        }

        // The photo editor model is filled before ShowUI, so the editor sees this plan, every
        // picture in the controller's list and this picture as the current one.
        Singleton<PhotoEditorModel>.Instance.info = (Singleton<UIManager>.Instance.GetController(UIType.EditPlanView).View as EditPlanView).housePlanInfo;
        Singleton<PhotoEditorModel>.Instance.pics = list;
        Singleton<PhotoEditorModel>.Instance.curPic = this.effectPictureDto.effectPicture;

        Singleton<UIManager>.Instance.ShowUI(UIType.PhotoEditorView);
    }
    private void SelectHandler (GameObject obj) {
        if (selete.isOn) {
            effectPictureDto.isSelect = true;
            ChangeSelectNum(1);
        } else {
            effectPictureDto.isSelect = false;
            ChangeSelectNum(-1);
            ((Singleton<UIManager>.Instance.GetController(UIType.EditPlanView) as EditPlanController).View as EditPlanView).allSelect.isOn = false;
        }
    }
    private void ChangeSelectNum (int i) {
        // The counter lives only as the label's text. For example, "3" with i = -1 becomes "2".
        // int.Parse throws if the label is not an integer.
        int num = int.Parse(((Singleton<UIManager>.Instance.GetController(UIType.EditPlanView) as EditPlanController).View as EditPlanView).selectedNum.text);
        num += i;
        ((Singleton<UIManager>.Instance.GetController(UIType.EditPlanView) as EditPlanController).View as EditPlanView).selectedNum.text = num.ToString();
    }
    /// <summary>
    /// Reused rows are resynced: the toggle's state is copied from the DTO only in select mode, and
    /// hidden otherwise.
    /// </summary>
    public void FillData (EffectPictureDto effectPictureDto) {
        this.effectPictureDto = effectPictureDto;
        if ((Singleton<UIManager>.Instance.GetController(UIType.EditPlanView) as EditPlanController).isSelectStatus) {
            selete.gameObject.SetActive(true);
            if (effectPictureDto.isSelect) {
                selete.isOn = true;
            } else {
                selete.isOn = false;
            }
        } else {
            selete.gameObject.SetActive(false);
        }

        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, effectPictureDto.effectPicture.Thumb, rawImage, false, null, PlaceHolderType.X16x9);
        // The label picks the first text when PanoId is 0 and the second otherwise.
        this.typeName.text = (effectPictureDto.effectPicture.PanoId == 0) ? "效果图" : "全景图";
    }
}
