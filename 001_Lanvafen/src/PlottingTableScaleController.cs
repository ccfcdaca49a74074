/*
 * Sets the background plane's image scale from a temporary red wall that is handed to the view
 * through InitWall, in a dialog that asks for confirmation before closing. ShowView creates the
 * view on demand, passes the picture argument and shows it. SetView builds the wall, raises
 * GlobalValue.copySetting and adds hover effects to the start and end point elements. Sure parses
 * the length, rescales plane and camera, and records the picture or uploads the texture. It then
 * removes the wall and destroys the UI; Cancel and the leave confirmation hide the plane instead.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
/// <summary>
/// 桌布布置定比例尺
/// </summary>
public class PlottingTableScaleController : UIController
{
    System.Action sureCallback;
    Wall tempWall;
    Transform targetObj;
    string picture;
    public PlottingTableScaleController() : base(UIType.PlottingTableScaleView, UILayer.Back, UIDepth.LastDepth)
    {
        isJudgeClose = true;
    }

    public override void NeedJudgeView(System.Action callback = null)
    {
        // The delegate given here hides the background plane, destroys this UI and then runs
        // callback. Callback is invoked without a null check, so one must be supplied.
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Leave_Cur_View, MessageInfoStr.Cancel, MessageInfoStr.Sign_Out, string.Empty,null, delegate ()
        {
            (targetObj.GetComponent<MeshRenderer>()).enabled = false;
            Singleton<UIManager>.Instance.DestroyUI(UIType.PlottingTableScaleView);
            callback();
        }, null);
    }

    /// <summary>
    /// The view is created only when missing, or when Unity reports the old one destroyed.
    /// PassValue runs before Show so that picture is already set.
    /// </summary>
    public override void ShowView(System.Action callback, object[] args)
    {
        sureCallback = callback;
        if (!view)
        {
            CreateView();
        }
        PassValue(args);
        view.Show();
    }

    public override void PassValue(object[] args)
    {
        if (args != null && args.Length > 0)
        {
            picture = args[0] as string;
        }
    }
    protected override void SetView()
    {
        if (view != null)
        {
            (view as PlottingTableScaleView).SureButton.onClick.AddListener(Sure);
            (view as PlottingTableScaleView).CancelButton.onClick.AddListener(Cancel);

            (view as PlottingTableScaleView).UnitText.text = ConfigHelper.Unit.Unit;

            targetObj = GlobalValue.BgPlane;

            Vertex v1 = new Vertex();
            v1.Id = GUIDUtility.GUID;
            v1.Data = new IVector2(-0.5f, 0);
            Vertex v2 = new Vertex();
            v2.Id = GUIDUtility.GUID;
            v2.Data = new IVector2(0.5f, 0);

            string wallId = GUIDUtility.GUID;
            // copySetting is raised before the wall is created and lowered again in Sure and
            // DestroyView.
            GlobalValue.copySetting = true;
            Singleton<WallManager>.Instance.CreateWall(wallId, v1, v2);
            Singleton<DataGenerator>.Instance.DrawDone();
            // The new wall is found by its generated Id in WallManager.walls under the current
            // plan Id and in WallsParent. It is then drawn red, its first child is hidden and a
            // MeshFlash is attached.
            Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][wallId].ForceSetColor(Color.red);
            Singleton<DataController>.Instance.WallsParent.Find(wallId).GetChild(0).gameObject.SetActive(false);
            Singleton<DataController>.Instance.WallsParent.Find(wallId).gameObject.AddComponent<MeshFlash>();
            tempWall = HousePlanHelper.Plan.Walls.Find(w => w.Id == wallId);
            (view as PlottingTableScaleView).InitWall(tempWall);

            // Each point element turns fully transparent while the pointer is over it and opaque
            // again when the pointer leaves.
            AddTriggersListener((view as PlottingTableScaleView).startPointRectTransform.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
            AddTriggersListener((view as PlottingTableScaleView).startPointRectTransform.gameObject, EventTriggerType.PointerExit, OnPointExit);
            AddTriggersListener((view as PlottingTableScaleView).endPointRectTransform.gameObject, EventTriggerType.PointerEnter, OnPointEnter);
            AddTriggersListener((view as PlottingTableScaleView).endPointRectTransform.gameObject, EventTriggerType.PointerExit, OnPointExit);
        }
    }
    #region 上传图片到服务器
    void UploadImage(byte[] image)
    {
        APIHelper.UploadFile(image, "jpg", (map, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                UpdatePlanInfo(map.Link);
                var md5 = Md5Hash.GetMd5Hash(IOHandle.GetFileName(map.Link));
                IOHandle.Save(image, MJPath.TemporaryCacheFilePath + md5);
            }
        });
    }

    private void UpdatePlanInfo(string pictureLink)
    {
        HousePlanHelper.PlanInfo.Picture = pictureLink;
        if (Singleton<PersonalModel>.Instance.designList != null)
        {
            HousePlanInfo small = Singleton<PersonalModel>.Instance.designList.Find(m => m.Id == HousePlanHelper.PlanInfo.Id);
            if (small != null)
            {
                small.Picture = pictureLink;
                HousePlanHelper.PlanInfo.Modified = true;
            }
        }
    }
    #endregion
    void Sure()
    {
        InputField scale = (view as PlottingTableScaleView).PhsicalLengthInputField;
        // This reads the input's text component, the displayed text, rather than InputField.text;
        // an empty display is overwritten with 1.
        if (string.IsNullOrEmpty(scale.textComponent.text))
        {
            scale.textComponent.text = 1.0f.ToString();
        }

        Texture2D tex = (targetObj.GetComponent<MeshRenderer>()).material.mainTexture as Texture2D;
        float value;
        // A value that does not parse shows the view's error prompt and returns, leaving the
        // dialog, wall and listeners in place.
        if (float.TryParse(scale.textComponent.text, out value))
        {
            value = value / ConfigHelper.Unit.Factor;
        }
        else
        {
            (view as PlottingTableScaleView).ShowErrorPromptText();
            return;
        }
        // The scale is applied while tempWall still exists, since PlottingScaleSetting reads its
        // length and the wall is deleted further down.
        PlottingScaleSetting(value, tex);

        if (!string.IsNullOrEmpty(picture))
        {
            UpdatePlanInfo(picture);
        }
        else
        {
            UploadImage(tex.EncodeToJPG(90));
        }

        (view as PlottingTableScaleView).SureButton.onClick.RemoveListener(Sure);
        (view as PlottingTableScaleView).CancelButton.onClick.RemoveListener(Cancel);
        Singleton<WallManager>.Instance.DeleteWall(tempWall);
        GlobalValue.copySetting = false;
        Singleton<UIManager>.Instance.DestroyUI(UIType.PlottingTableScaleView);
    }
    void Cancel()
    {
        (targetObj.GetComponent<MeshRenderer>()).enabled = false;
        Singleton<UIManager>.Instance.DestroyUI(UIType.PlottingTableScaleView);
    }

    /// <summary>
    /// 贴图比例尺设置
    /// </summary>
    void PlottingScaleSetting(float value, Texture2D tex)
    {
        // distance is the entered value per unit of wall length. For value 2 and len 0.5, distance
        // is 4; a 1000×500 texture then gets localScale (8, 4, 4), orthographic size 26 and Scale
        // 500 / 40 = 12.5.
        float len = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][tempWall.Id].GetWallLength();
        float distance = value / len;
        targetObj.localScale = new Vector3(distance * tex.width * 1f / tex.height, distance, distance);
        (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).OrthographicSize = 6.5f * distance;
        HousePlanHelper.PlanInfo.Scale = tex.height / (10 * distance);

    }
    void OnPointEnter(GameObject obj)
    {
        obj.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
    }
    void OnPointExit(GameObject obj)
    {
        obj.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
    }
    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as PlottingTableScaleView).SureButton.onClick.RemoveListener(Sure);
            (view as PlottingTableScaleView).CancelButton.onClick.RemoveListener(Cancel);
            Singleton<WallManager>.Instance.DeleteWall(tempWall);
            GlobalValue.copySetting = false;
            base.DestroyView(callback);
        }
    }
    /// <summary>
    /// Gets or adds the EventTrigger on obj and appends one entry for eventType whose callback
    /// ignores the event data and passes obj to action. Entries are never replaced, so repeated
    /// calls for the same object and event stack up.
    /// </summary>
    private void AddTriggersListener(GameObject obj, EventTriggerType eventType, UnityAction<GameObject> action)
    {
        EventTrigger trigger = obj.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = obj.AddComponent<EventTrigger>();
        }
        if (trigger.triggers.Count == 0)
        {
            trigger.triggers = new List<EventTrigger.Entry>();
        }
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        UnityAction<GameObject> callback = new UnityAction<GameObject>(action);
        entry.callback.AddListener(delegate (BaseEventData arg0) { callback(obj); });
        trigger.triggers.Add(entry);
    }
}
