/*
 * Drives the plan's tools bar. Its buttons show, upload and scale the copy drawing, a picture on
 * GlobalValue.BgPlane. The picture's texture is loaded on first use through RawImageManager. If
 * the plan has no scale yet, the plotting scale view is opened. Otherwise the plane is sized from
 * the texture and HousePlanHelper.PlanInfo.Scale. Static helpers set the picture's transparency
 * and cap the heights of walls and doorways.
 */
using UnityEngine;
using Lanvafen.MelvoVio;
using UnityEngine.Events;

public class ToolsController : UIController
{
    /// <summary>
    /// The bar lives on the Back layer at LastDepth.
    /// </summary>
    public ToolsController() : base(UIType.ToolsView, UILayer.Back, UIDepth.LastDepth)
    {
        // Resident, as the plan's other bars are, so closing a page over the plan keeps it.
        resident = true;
    }

    protected override void SetView()
    {
        (view as ToolsView).DisplayButton.onClick.AddListener(ShowCopyDraw);
        (view as ToolsView).UploadButton.onClick.AddListener(UploadCopyDraw);
        (view as ToolsView).ScaleButton.onClick.AddListener(SetCopyDrawScale);
    }

    /// <summary>
    /// Write-only; the value is forwarded to the view.
    /// </summary>
    public bool Is3DView
    {
        set
        {
            (view as ToolsView).Is3DView = value;
        }
    }

    public override void Refresh()
    {
        ToolsView toolsView = view as ToolsView;
        toolsView.RefreshUI();
    }

    private void UploadCopyDraw()
    {
        // Clears TakePic.isNewDesign before the upload event fires.
        TakePic.isNewDesign = false;
        EventDispatcher.TriggerEvent(MyEventType.UploadButton);
    }

    private void ShowCopyDraw()
    {
        MeshRenderer render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        // Acts as a toggle: a hidden picture is shown, loading it first if needed, and a visible
        // one is hidden.
        if (!render.enabled)
        {
            // With no picture on the plan, the upload flow runs instead.
            if (string.IsNullOrEmpty(HousePlanHelper.PlanInfo.Picture))
            {
                UploadCopyDraw();
                return;
            }
            if (render.material.mainTexture == null)
            {
                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.CopyPic, HousePlanHelper.PlanInfo.Picture, tex =>
                {
                    render.material.mainTexture = tex;
                    render.enabled = true;
                    Singleton<RoomManager>.Instance.RenderEnable(true);
                    // A Scale of 0 means no scale is set. The top camera gets orthographic size
                    // 6.5 and the scale view opens with the picture.
                    if (HousePlanHelper.PlanInfo.Scale == 0)
                    {
                        (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).OrthographicSize = 6.5f;
                        Singleton<UIManager>.Instance.ShowUI(UIType.PlottingTableScaleView, null, HousePlanHelper.PlanInfo.Picture);
                    } 
                    else
                    {
                        // With height 1000, width 1500 and Scale 50, scale is 1000 / 500 = 2 and x
                        // is 2 × 1500 / 1000 = 3. The plane keeps the texture's aspect ratio.
                        float scale = tex.height / (10 * HousePlanHelper.PlanInfo.Scale);
                        render.transform.localScale = new Vector3(scale * tex.width * 1f / tex.height, scale, scale);

                    }
                });
            }
            else
            { 
                // The texture is already loaded, so it is only shown again.
                render.enabled = true;
            }
        }
        else
        {
            render.enabled = false;
        }
    }

    /// <summary>
    /// Unlike ShowCopyDraw, this does not toggle. A loaded picture always opens the scale view.
    /// </summary>
    private void SetCopyDrawScale()
    {
        if (string.IsNullOrEmpty(HousePlanHelper.PlanInfo.Picture))
        {
            UploadCopyDraw();
            return;
        }

        MeshRenderer render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();

        if (render.material.mainTexture == null)
        {
            Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.CopyPic, HousePlanHelper.PlanInfo.Picture, tex =>
            {
                render.material.mainTexture = tex;
                render.enabled = true;
                Singleton<RoomManager>.Instance.RenderEnable(true);
                if (HousePlanHelper.PlanInfo.Scale == 0)
                {
                    (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).OrthographicSize = 6.5f;
                    Singleton<UIManager>.Instance.ShowUI(UIType.PlottingTableScaleView, null, HousePlanHelper.PlanInfo.Picture);
                }
                else
                {
                    float scale = tex.height / (10 * HousePlanHelper.PlanInfo.Scale);
                    render.transform.localScale = new Vector3(scale * tex.width * 1f / tex.height, scale, scale);

                }
            });
        }
        else
        {
            // The action reads PlanInfo.Scale when it runs, so it uses whatever scale is set by
            // then.
            System.Action action = () =>
            {
                render.enabled = true;
                Texture tex = render.material.mainTexture;
                float scale = tex.height / (10 * HousePlanHelper.PlanInfo.Scale);
                render.transform.localScale = new Vector3(scale * tex.width * 1f / tex.height, scale, scale);

            };
            Singleton<UIManager>.Instance.ShowUI(UIType.PlottingTableScaleView, action, HousePlanHelper.PlanInfo.Picture);
        }
    }

    public static void ChangeCopyDrawAlpha(float alpha)
    {
        MeshRenderer render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        // The white tint keeps the picture's colours and changes only its alpha.
        render.material.color = new Color(1, 1, 1, alpha);
    }

    /// <summary>
    /// Walls taller than height, and walls exactly at FloorHeight, are set to height. Walls with no
    /// controller in this plan are skipped. For example, with height 2.6 a 2.8 wall becomes 2.6 and
    /// a 2.4 wall stays.
    /// </summary>
    public static void UpdateWallHeight(float height)
    {
        ViewHelper.Close();

        WallController wallCtrl = null;
        WallSurfacesController surfaceCtrl = null;
        foreach (var wallItem in HousePlanHelper.Plan.Walls)
        {
            if (wallItem.Height > height || wallItem.Height == HousePlanHelper.FloorHeight)
            {
                if (Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(wallItem.Id))
                {
                    wallCtrl = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][wallItem.Id];
                    wallCtrl.UpdateHeight(height);
                    surfaceCtrl = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][wallItem.WallFaceId];
                    // The wall's surface model gets the same height as the wall.
                    surfaceCtrl.Model.Height = height;
                }
            }
        }
    }

    /// <summary>
    /// Each doorway is docked to height. A doorway whose opening is too tall for the limit height
    /// minus 0.1 is deleted, and one whose top passes that limit is lowered.
    /// </summary>
    public static void UpdateDoorWay(float height)
    {
        ViewHelper.Close();

        DoorwayController doorwayCtrl = null;
        for (int i = 0, count = HousePlanHelper.Plan.Doorways.Count; i < count; i++)
        {
            doorwayCtrl = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][HousePlanHelper.Plan.Doorways[i].Id];
            doorwayCtrl.SetDockPosition(height);
            // With height 2.4 the limit is 2.3. A doorway with Size.Y 2.4 exceeds it by 0.1, which
            // is more than 0.05, so it is deleted.
            if (HousePlanHelper.Plan.Doorways[i].Size.Y - (height - 0.1f) > 0.05f)
            {
                doorwayCtrl.Delete();
                // Stepping the index and count back keeps the next doorway from being skipped when
                // Delete removes this one from Plan.Doorways.
                i--;
                count--;
            }
            else if (HousePlanHelper.Plan.Doorways[i].Size.Y + HousePlanHelper.Plan.Doorways[i].Distance > height - 0.1f)
            {
                // With limit 2.3, Size.Y 2.1 and Distance 0.5, the top is at 2.6, so Distance
                // becomes 0.2 and the top sits at 2.3.
                doorwayCtrl.Distance(height - 0.1f - HousePlanHelper.Plan.Doorways[i].Size.Y);
            }
        }
    }
}
