/*
 * Drives the bottom toolbar and offers static helpers for the floor-plan copy drawing and for wall
 * and doorway heights. ShowCopyDraw toggles the background plane. It asks for an upload when the
 * plan has no picture, and loads the texture on first display, scaling it from PlanInfo.Scale or
 * opening the scale dialog when Scale is 0. UpdateWallHeight and UpdateDoorWay close the current
 * view, then change walls and doorways of the current plan through their managers.
 */
using Lanvafen.MelvoVio;
using UnityEngine;

public class NewBottomController : UIController
{
    public NewBottomController() : base(UIType.NewBottomView, UILayer.Back, UIDepth.LastDepth)
    { }

    /// <summary>
    /// Write-only and forwarded to the view, which must already exist.
    /// </summary>
    public bool is3DView
    {
        set
        {
            (view as NewBottomView).is3DView = value;
        }
    }

    /// <summary>
    /// Setting isOn to false fires the toggle's onValueChanged if it was on.
    /// </summary>
    public void CloseLightingManager()
    {
        (view as NewBottomView).lightsToggle.isOn = false;
    }
    public override void Refresh()
    {
        NewBottomView _view = view as NewBottomView;
        _view.RefreshUI();
    }

    public static void UploadCopyDraw()
    {
        // Cleared before the upload window is raised.
        TakePic.isNewDesign = false;
        //显示上传窗口
        EventDispatcher.TriggerEvent(MyEventType.UploadButton);
    }

    public static void ShowCopyDraw()
    {
        Renderer render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        // A visible plane is hidden. A hidden one is shown once its texture is present.
        if (!render.enabled)
        {
            if (string.IsNullOrEmpty(HousePlanHelper.PlanInfo.Picture))
            {
                UploadCopyDraw();
            }
            else
            {
                if (render.material.mainTexture == null)
                {
                    Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.CopyPic, HousePlanHelper.PlanInfo.Picture, tex =>
                    {
                        render.material.mainTexture = tex;
                        render.enabled = true;
                        Singleton<RoomManager>.Instance.RenderEnable(true);
                        // Scale 0 means no scale is set: the top camera size is set to 6.5 and the
                        // scale dialog opens.
                        if (HousePlanHelper.PlanInfo.Scale == 0f)
                        {
                            (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).OrthographicSize = 6.5f;

                            Singleton<UIManager>.Instance.ShowUI(UIType.PlottingTableScaleView, null, HousePlanHelper.PlanInfo.Picture);
                        }
                        else
                        {
                            // For a 1000×800 image with Scale 20, scaleV = 800/200 = 4, which
                            // gives localScale (5, 4, 4) and keeps the image's aspect.
                            float scaleV = tex.height / (10f * HousePlanHelper.PlanInfo.Scale);
                            render.transform.localScale = new Vector3(scaleV * tex.width / tex.height * 1f, scaleV, scaleV);
                        }
                    });
                }
                else
                {
                    render.enabled = true;
                }
            }
        }
        else
        {
            render.enabled = false;
        }
    }

    public static void ChangeCopyDrawAlpha(float alpha)
    {
        Renderer render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        // Keeps a white tint, so only the transparency changes.
        render.material.color = new Color(1f, 1f, 1f, alpha);
    }

    public static void UpdateWallHeight(float height)
    {
        ViewHelper.Close();
        WallController wallCrl = null;
        WallSurfacesController wsCrl = null;
        foreach (var wall in HousePlanHelper.Plan.Walls)
        {
            // Lowers walls taller than the new height and also sets walls at exactly the floor
            // height. Walls with no controller for this plan are skipped.
            if (wall.Height > height || wall.Height == HousePlanHelper.FloorHeight)
            {
                if (Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(wall.Id))
                {
                    wallCrl = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][wall.Id];
                    wallCrl.UpdateHeight(height);

                    // The matching wall surface is found by WallFaceId, and its model height is
                    // set too.
                    wsCrl = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][wall.WallFaceId];
                    wsCrl.Model.Height = height;
                }
            }
        }
    }

    public static void UpdateDoorWay(float height)
    {
        ViewHelper.Close();
        DoorwayController crl = null;
        for (int i = 0, count = HousePlanHelper.Plan.Doorways.Count; i < count; i++)
        {
            crl = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][HousePlanHelper.Plan.Doorways[i].Id];
            crl.SetDockPosition(height);
            // The limit is height - 0.1. With height 2.8, a 2.8 doorway is deleted, while a 2.1
            // doorway at Distance 0.8 reaches 2.9 and moves down to 0.6.
            if (HousePlanHelper.Plan.Doorways[i].Size.Y - (height - 0.1f) > 0.05f)
            {
                crl.Delete();
                // Lowering both i and count makes the loop look at index i again and stop one
                // element earlier.
                i--;
                count--;
            }
            else
            {
                if (HousePlanHelper.Plan.Doorways[i].Size.Y + HousePlanHelper.Plan.Doorways[i].Distance > height - 0.1f)
                    crl.Distance(height - 0.1f - HousePlanHelper.Plan.Doorways[i].Size.Y);
            }
        }
    }
}
