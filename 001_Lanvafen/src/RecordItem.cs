/*
 * Represents one recorded navigation path in a list. Hovering draws a preview of the path through
 * PlanEffectManager and turns on the row's Image, and leaving removes both. Delete drops the path
 * from the current plan and destroys the row; Edit switches to the record-video view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;

public class RecordItem : MonoBehaviour
{
    private Navway navway;

    private Text planName;

    private Button editBtn;

    private Button deleteBtn;

    void Awake()
    {
        editBtn = transform.Find("EditBtn").GetComponent<Button>();
        deleteBtn = transform.Find("DeleteBtn").GetComponent<Button>();

        editBtn.onClick.AddListener(EditBtnClick);
        deleteBtn.onClick.AddListener(DeleteBtnClick);

        UIClickListener.Get(gameObject).MouseEnterHandler = RenderItemMouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = RenderItemMouseExit;
    }

    public void FillInfo(Navway navway)
    {
        this.navway = navway;
        planName = transform.Find("PlanName").GetComponent<Text>();
        planName.text = navway.Name;
    }


    void RenderItemMouseExit(GameObject obj)
    {
        obj.GetComponent<Image>().enabled=false;
        PlanEffectManager.Instance.DeleteRecordItem();
    }


    void RenderItemMouseEnter(GameObject obj)
    {
        // Each stored position is wrapped in a new NavNode for the preview, and the list is
        // rebuilt on every hover.
        PlanEffectManager.Instance.CreateRecordingItem(navway.Nodes.ConvertAll(n => new NavNode { Position = n }));
        obj.GetComponent<Image>().enabled = true;
    }

    void DeleteBtnClick()
    {
        Debug.Log("删除");
        // The path leaves the plan's Navways before the row is destroyed and the preview cleared.
        HousePlanHelper.Plan.Navways.Remove(navway);
        Destroy(gameObject);
        PlanEffectManager.Instance.DeleteRecordItem();
    }

    void EditBtnClick()
    {
        Debug.Log("编辑");

        Debug.Log("进入录制视频页面");
        // Shows the record-video view, hides the decorate view and moves the camera to the record
        // view.
        Singleton<UIManager>.Instance.ShowUI(UIType.RecordVideoView);
        Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
        CameraControl.Instance.SwitchCameraView(CameraView.RecordView);
    }
}
