/*
 * Shows one design work's details: name, view count, description and a scrollable gallery, with
 * style and layout labels filled in later from a separate plan-info request. PassValue takes the
 * DesignWorkInfo, clears the picture cache and fills the view. Clicking a gallery item loads its
 * full picture, which is cached by item index in dicThumb. The go-ahead button fetches plan info
 * and then the plan itself before opening it.
 */
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class DesignInfoController : UIController {
    private Lanvafen.MelvoVio.Models.DesignWorkInfo designInfo;

    private int styleID;

    private string houseType;
    private MJTextureLoader texLoader = new MJTextureLoader();
    /// <summary>
    /// Full gallery pictures keyed by the scroll item's sibling index, which is also its index in
    /// designInfo.Gallerys.
    /// </summary>
    private Dictionary<int, Texture> dicThumb = new Dictionary<int, Texture>();

    public DesignInfoController() : base(UIType.DesignInfoView, UILayer.Forward, UIDepth.Forward) {
    }

    /// <summary>
    /// Expects args[0] to be a DesignWorkInfo. The cache is cleared first because its indexes
    /// belong to the previously shown design.
    /// </summary>
    public override void PassValue(object[] args) {
        if (view != null && args != null && args.Length > 0) {
            designInfo = (DesignWorkInfo) args[0];
            dicThumb.Clear();
            FillInfo(designInfo);

            (view as DesignInfoView).designWorkInfo = designInfo;
        }
    }

    protected override void SetView() {
        if (null != view) {
            (view as DesignInfoView).rawImageScrollView.itemClick += RawImageScrollClick;
            (view as DesignInfoView).goAhead.button.onClick.AddListener(Click);
            (view as DesignInfoView).back.AddClickListener(Back);
            (view as DesignInfoView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
        }
    }

    /// <summary>
    /// Removes the scroll-item and go-ahead handlers added in SetView, then hands off to the base
    /// teardown.
    /// </summary>
    public override void DestroyView(System.Action callback = null) {
        if (null != view) {
            (view as DesignInfoView).rawImageScrollView.itemClick -= RawImageScrollClick;
            (view as DesignInfoView).goAhead.button.onClick.RemoveListener(Click);
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go) {
        dicThumb.Clear();
        Singleton<UIManager>.Instance.BackUI();
    }

    private void FillInfo(DesignWorkInfo info) {
        if (info != null) {
            // The reply arrives asynchronously, so style and layout appear after the name, count,
            // description and gallery set below.
            APIHelper.GetDesignWorkPlanInfo(designInfo.Id, (r, status) => {
                if (status == HTTPStatus.OK) {
                    string style = string.Empty;
                    string layout = string.Empty;
                    var s = ConfigHelper.Category.Styles.Find(m => m.Id == r.StyleId);
                    style = s != null ? s.Name : "未知";
                    // An empty layout string shows the same placeholder as a style id with no
                    // matching entry in ConfigHelper.Category.Styles.
                    layout = r.HouseLayout == string.Empty ? "未知" : r.HouseLayout;
                    (view as DesignInfoView).style.text = string.Format("风格: <color=#FF6700FF>" + style + "</color>");
                    (view as DesignInfoView).layout.text = string.Format("户型: <color=#FF6700FF>" + layout + "</color>");
                }
            });

            (view as DesignInfoView).infoName.text = info.Name;
            (view as DesignInfoView).viewCount.TextContent = info.Browsers.ToString();
            (view as DesignInfoView).description.TextContent = info.Description;

            // Thumbnail paths are copied in gallery order, so scroll item i shows
            // Gallerys[i].Thumb.
            var items = new string[info.Gallerys.Count];
            for (var i = 0; i < items.Length; i++) items[i] = info.Gallerys[i].Thumb;

            (view as DesignInfoView).rawImageScrollView.Images = items;
            (view as DesignInfoView).rawImageScrollView.DownLoadImageFill();
            (view as DesignInfoView).rawImageScrollView.ForceSelect(0);
        }
    }

    /// <summary>
    /// The plan opens only if the capacity check passes and both chained requests return OK. The
    /// second request uses the Id from the first reply.
    /// </summary>
    public void Click() {
        if (!Singleton<MainModel>.Instance.CheckCapacity()) return;

        APIHelper.DoWaiting();
        APIHelper.GetDesignWorkPlanInfo(designInfo.Id, (info, status) => {
            if (status == HTTPStatus.OK) {
                APIHelper.GetDesignWorkPlan(info.Id,
                    (plan, s) => {
                        if (s == HTTPStatus.OK) {
                            GlobalFunc.OpenPlan(info, plan, true);
                        }
                    });
            }
        });
    }

    private void RawImageScrollClick(GameObject obj) {
        // The sibling index doubles as the gallery index, so the scroll items must stay in
        // Gallerys order.
        var id = obj.transform.GetSiblingIndex();
        (view as DesignInfoView).picname.TextContent = designInfo.Gallerys[id].Name;
        if (dicThumb.ContainsKey(id)) {
            (view as DesignInfoView).picture.RawImageTexture = dicThumb[id];
        }
        else {
            (view as DesignInfoView).picture.RawImageTexture = texLoader[
                ConfigHelper.WebConfig.PicturePath + designInfo.Gallerys[id].Picture,
                delegate(Texture2D x) {
                    (view as DesignInfoView).picture.RawImageTexture = x;
                    dicThumb[id] = x;
                }];
        }

        // The hover overlay is reparented to the clicked item and stretched to fill it: anchors
        // 0..1 with zero offsets.
        var trans = (view as DesignInfoView).hover.MyTransform;
        trans.SetParent(obj.transform, false);
        trans.anchorMin = Vector2.zero;
        trans.anchorMax = Vector2.one;
        trans.offsetMin = Vector2.zero;
        trans.offsetMax = Vector2.zero;
    }
}
