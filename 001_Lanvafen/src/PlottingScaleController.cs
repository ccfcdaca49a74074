/*
 * Sets the real-world scale of the background plane's image by matching it against a temporary red
 * wall. SetView puts that wall on the plan between x = -0.5 and 0.5, raises
 * GlobalValue.copySetting and subscribes to the Clear event, and DestroyView undoes all three.
 * OkAction parses the entered length and rescales the plane and top camera through
 * PlottingScaleSetting. It then tears the view down and records the picture, which is either the
 * link given to PassValue or a freshly uploaded JPEG of the texture.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;

public class PlottingScaleController : UIController
{
    Wall tempWall;
    Transform targetObj;
    string picture;
    public PlottingScaleController() : base(UIType.PlottingScaleView, UILayer.Forward, UIDepth.Forward)
    {

    }

    /// <summary>
    /// Only a non-empty argument array replaces picture, so an earlier value is otherwise kept. If
    /// no value was ever given, picture stays null and OkAction uploads the texture instead.
    /// </summary>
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
            (view as PlottingScaleView).ok.button.onClick.AddListener(OkAction);
            (view as PlottingScaleView).cancel.button.onClick.AddListener(CancelAction);
            (view as PlottingScaleView).unit.text = ConfigHelper.Unit.Unit;
            targetObj = GlobalValue.BgPlane;

            Vertex v1 = new Vertex();
            v1.Id = GUIDUtility.GUID;
            v1.Data = new IVector2(-0.5f, 0);
            Vertex v2 = new Vertex();
            v2.Id = GUIDUtility.GUID;
            v2.Data = new IVector2(0.5f, 0);

            string wallId = GUIDUtility.GUID;
            // The new wall is then found by its generated Id in WallManager.walls under the
            // current plan Id, in WallsParent and in the plan's wall list. It is drawn red, its
            // first child is hidden and a MeshFlash is attached.
            Singleton<WallManager>.Instance.CreateWall(wallId, v1, v2);
            Singleton<DataGenerator>.Instance.DrawDone();
            Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][wallId].ForceSetColor(Color.red);
            Singleton<DataController>.Instance.WallsParent.Find(wallId).GetChild(0).gameObject.SetActive(false);
            Singleton<DataController>.Instance.WallsParent.Find(wallId).gameObject.AddComponent<MeshFlash>();
            tempWall = HousePlanHelper.Plan.Walls.Find(w => w.Id == wallId);
            GlobalValue.copySetting = true;
            // Removed again in DestroyView, so a Clear event while the view is open tears down
            // both the view and the temporary wall.
            EventDispatcher.AddListener<bool>(MyEventType.Clear, DestroyTempWall);
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as PlottingScaleView).ok.button.onClick.RemoveListener(OkAction);
            (view as PlottingScaleView).cancel.button.onClick.RemoveListener(CancelAction);
            Singleton<WallManager>.Instance.DeleteWall(tempWall);
            GlobalValue.copySetting = false;
            EventDispatcher.RemoveListener<bool>(MyEventType.Clear, DestroyTempWall);
            base.DestroyView(callback);
        }
    }

    void OkAction()
    {        
        InputFieldView scale = (view as PlottingScaleView).scale;
        // An empty field counts as 1 in the current unit.
        if (string.IsNullOrEmpty(scale.TextContent))
        {
            scale.TextContent = 1.0f.ToString();
        }
        Texture2D tex = (targetObj.GetComponent<MeshRenderer>()).material.mainTexture as Texture2D;

        // Non-numeric text is rejected and the view stays open for another entry.
        float parsed;
        if (!float.TryParse(scale.TextContent, out parsed))
        {
            return;
        }
        float value = parsed / ConfigHelper.Unit.Factor;
        PlottingScaleSetting(value, tex);
        // PlottingScaleSetting runs before this call because it reads tempWall's length from
        // WallManager, and this call deletes that wall.
        DestroyTempWall(true);
        if (!string.IsNullOrEmpty(picture))
        {
            UpdatePlanInfo(picture);
        }
        else
        {
            UploadImage(tex.EncodeToJPG(90));
        }
    }


    #region 上传图片到服务器

    void UploadImage(byte[] image)
    {
        // A non-OK status does nothing. On success the returned link becomes the plan picture, and
        // the JPEG bytes are cached under the temporary cache path, named by the MD5 hash of the
        // link's file name.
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
        // Modified is set only when the open plan also appears in the loaded design list;
        // otherwise only the plan's Picture changes.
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
    void CancelAction()
    {
        (targetObj.GetComponent<MeshRenderer>()).enabled = false;
        DestroyTempWall(true);
    }

    void DestroyTempWall(bool clearAll)
    {
        // The bool matches the Clear event signature. DestroyView does nothing once view is null,
        // so the wall deletion and flag reset below still run in that case.
        DestroyView();
        Singleton<WallManager>.Instance.DeleteWall(tempWall);
        GlobalValue.copySetting = false;
    }

    /// <summary>
    /// 贴图比例尺设置
    /// </summary>
    void PlottingScaleSetting(float value, Texture2D tex)
    {
        // Worked example: the wall spans -0.5 to 0.5, so len is 1 if unchanged. Value 3 gives
        // distance 3; a 2048×1024 texture then gets localScale (6, 3, 3), orthographic size 19.5
        // and Scale 1024 / 30 ≈ 34.1.
        float len = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][tempWall.Id].GetWallLength();
        float distance = value / len;
        targetObj.localScale = new Vector3(distance * tex.width * 1f / tex.height, distance, distance);
        (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).OrthographicSize = 6.5f * distance;
        HousePlanHelper.PlanInfo.Scale = tex.height / (10 * distance);

    }
}
