/*
 * Makes sibling cover-image items act like a radio group. Clicking an unselected item marks its
 * picture as the plan cover, shows its mask and asks the server to apply it. The reply refreshes
 * the edit-plan and design views.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class EditPlanCoverImageItem : MonoBehaviour {
    public EffectPicture effectPicture;
    public GameObject selectMask;
    void Start () {
        selectMask = transform.Find("SelectMask").gameObject;
        if (effectPicture.IsCover) {
            selectMask.SetActive(true);
        }
        UIClickListener.Get(gameObject).ClickHandler = ClickHandler;
    }

    private void ClickHandler (GameObject obj) {
        // Clicking the current cover does nothing, because its mask is already active.
        if (!selectMask.activeSelf) {
            selectMask.SetActive(true);
            effectPicture.IsCover = true;

            APIHelper.ApplyHousePlanCover((Singleton<UIManager>.Instance.GetController(UIType.EditPlanView).View as EditPlanView).housePlanInfo.Id, effectPicture.Id, (Empty e, HTTPStatus status) => {
                (Singleton<UIManager>.Instance.GetController(UIType.EditPlanView) as EditPlanController).UpdateCoverImage(effectPicture.Thumb);
                (Singleton<UIManager>.Instance.GetController(UIType.NewMyDesignView) as NewMyDesignController).UpdateInfo();
            });
            // Other siblings are cleared at once, without waiting for the server reply. Only
            // siblings whose name contains Clone are touched, since each is expected to carry this
            // component.
            foreach (Transform t in transform.parent) {
                if (t != transform && t.name.Contains("Clone")) {
                    t.GetComponent<EditPlanCoverImageItem>().effectPicture.IsCover = false;
                    t.GetComponent<EditPlanCoverImageItem>().selectMask.gameObject.SetActive(false);
                }
            }
        }
    }
}
