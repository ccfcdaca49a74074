/*
 * Shows a detail panel for one catalog asset and lets the user place that asset in the scene by
 * clicking or dragging its picture. FillInfo slides the panel to the caller's height and fetches
 * the asset's styles. It then fills in the name, size and brand, and builds a scrollable row of
 * style thumbnails; hovering a thumbnail replaces the stored assetItem. The click and drag
 * callbacks are wired to one DragPanel in Awake, and each fetches the stored asset's detail before
 * it either raises a scene event or builds a drag image. Update must keep ticking that DragPanel.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using UnityEngine;
using UnityEngine.UI;
using IVector3 = Lanvafen.MelvoVio.Models.IVector3;
public class SortInfoView : ViewPresenter
{
    /// <summary>
    /// conent and content point at the same StyleItemList/Content object: conent parents and clears
    /// the style clones, content is the RectTransform the arrow buttons shift.
    /// </summary>
    private GameObject conent;
    private GameObject rawImage;
    private RawImage goodImage;
    private Text goodName;
    private Text goodSize;
    private Text goodBrand;
    private Text goodPrice;
    private Button leftBtn;
    private Button rightBtn;
    private GameObject mask;
    public DragPanel dragItem;
    private RectTransform m_Transform;
    private RectTransform content;
    /// <summary>
    /// Asset that the click and drag handlers act on; FillInfo sets it, and SytleItemMouseEnter
    /// replaces it when a style thumbnail is hovered.
    /// </summary>
    private Lanvafen.HouseBox.Models.AssetItem assetItem;
    /// <summary>
    /// Counter of style requests; each FillInfo call takes the next value so that only the newest
    /// response is applied.
    /// </summary>
    private int styleRequestId;
    private void Awake()
    {
        content = transform.Find("StyleItemList/Content").GetComponent<RectTransform>();
        conent = transform.Find("StyleItemList/Content").gameObject;
        rawImage = transform.Find("RawImageitem").gameObject;
        goodImage = transform.Find("RawImage").GetComponent<RawImage>();
        goodName = transform.Find("InfoName").GetComponent<Text>();
        goodPrice = transform.Find("InfoPrice").GetComponent<Text>();
        goodSize = transform.Find("Size").GetComponent<Text>();
        goodBrand = transform.Find("Brand").GetComponent<Text>();
        leftBtn = transform.Find("LeftBtn").GetComponent<Button>();
        rightBtn = transform.Find("RightBtn").GetComponent<Button>();
        mask = transform.Find("RawImage/Mask").gameObject;

        UIClickListener.Get(leftBtn.gameObject).ClickHandler = LeftBtnClick;
        UIClickListener.Get(rightBtn.gameObject).ClickHandler = RightBtnXClick;
        //拖拽

        m_Transform = goodImage.transform as RectTransform;
        // The drag handle moves the main picture horizontally; SortRawImageView gets this same
        // DragPanel plus ClickUpAction, so a plain click and a drag both go through one object.
        dragItem = new DragPanel(m_Transform, Direction.Honrizontal);
        dragItem.OnEndDrag = ImageEndDrag;
        dragItem.OnBeginDrag = ImageBeginDrag;
        goodImage.GetComponent<SortRawImageView>().FillItem(dragItem, goodImage, ClickUpAction);
    }
    private void ClickUpAction()
    {
        // Detail arrives in a callback, so the branch below runs only after the fetch, using the
        // assetItem held when the click happened.
        AssetHelper.SyncAssetDetail(assetItem, model =>
        {
            GoodsItem goods = (GoodsItem)model;

            if (goods.Parts != null)
            {
                GlobalValue.CacheAddOns(goods.Parts);
            }
            // Items with ResType above 10 outside the MD and CK layers and outside VR go straight
            // to the scene, and the floating drag icon is destroyed; every other case gets a 512
            // drag image built from the current texture.
            if (goods.ResType > 10 && goods.Layer != "MD" &&
                    goods.Layer != "CK" &&
              CameraControl.Instance.CurrentView != CameraView.VRView)
            {
                EventDispatcher.TriggerEvent(MyEventType.DragModelToScene, goods as GoodsItem);
                Destroy(dragItem.m_DraggingIcon);
                return;
            }
            else
            {
                dragItem.CreateImage(goodImage.rectTransform, goodImage.texture, 512);
            }
        });
    }
    private void ImageBeginDrag(GameObject go)
    {
        AssetHelper.SyncAssetDetail(assetItem, model =>
        {
            GoodsItem goods = (GoodsItem)model;
            // Same test as ClickUpAction; when it fails nothing happens here and placement is left
            // to ImageEndDrag. Parts are cached only inside this branch.
            if (goods.ResType > 10 && goods.Layer != "MD" &&
                    goods.Layer != "CK" &&
              CameraControl.Instance.CurrentView != CameraView.VRView)
            {
                if (goods.Parts != null)
                {
                    GlobalValue.CacheAddOns(goods.Parts);
                }
                EventDispatcher.TriggerEvent(MyEventType.DragModelToScene, goods as GoodsItem);
                Destroy(dragItem.m_DraggingIcon);
            }
        });


    }
    public void FillInfo(GameObject obj, AssetItem info, bool isDown)
    {
        assetItem = info;

        // The panel follows the clicked object's world y but never goes below -4.5; for example y
        // = -6 tweens to -4.5 over half a second.
        var y = obj.transform.position.y;
        if (obj.transform.position.y < -4.5f)
        {
            y = -4.5f;
        }
        transform.DOMoveY(y, 0.5f).Play();
        gameObject.SetActive(true);

        // Old thumbnails are removed before the request, so a failed or ignored response leaves an
        // empty list rather than the previous asset's styles.
        foreach (Transform child in conent.transform)
        {
            Destroy(child.gameObject);
        }

        // The captured id guards against overlapping calls: if FillInfo runs for asset A (id 1)
        // and then B (id 2), A's late response sees 1 ≠ 2 and is dropped. A failed status or null
        // detail also leaves the texts unchanged.
        var requestId = ++styleRequestId;
        APIHelper.GetAssetStyles(info.Id, (detail, status) =>
        {
            if (status == HTTPStatus.OK && detail != null && requestId == styleRequestId)
            {
                RawImageManager.Instance.SetRawImage(RawImageFlag.Goods, info.Thumb, goodImage);
                goodImage.name = info.Id.ToString();

                string str = string.Empty;
                goodPrice.text = str;
                if (detail.Count > 0)
                {
                    // Texts come from the first style; an empty style name falls back to the list
                    // item's name, and isDown puts the asset id in front.
                    var name = detail[0].Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = info.Name;
                    }
                    if (isDown)
                    {
                        goodName.text = info.Id + " " + name;
                    }
                    else
                    {
                        goodName.text = name;
                    }
                    var strCount = RetainCountStr();
                    // Each Size component is multiplied by the unit factor, divided by 100 and
                    // formatted by RetainCountStr; for example X = 1200 with a factor of 10 in cm
                    // gives 120.0.
                    goodSize.text = "尺寸：" + (IVector3.Parse(detail[0].Size).X * ConfigHelper.Unit.Factor / 100f).ToString(strCount)
                    + "x" + (IVector3.Parse(detail[0].Size).Y * ConfigHelper.Unit.Factor / 100f).ToString(strCount)
                    + "x" + (IVector3.Parse(detail[0].Size).Z * ConfigHelper.Unit.Factor / 100f).ToString(strCount)
                    + "(" + ConfigHelper.Unit.Unit + ")";
                    goodBrand.text = "品牌：" + (string.IsNullOrEmpty(detail[0].Brand) ? "无" : detail[0].Brand);
                          
                    
                }
                // With fewer than five styles the arrows are hidden and the list sits at x = -35;
                // from five upward the arrows show and the list sits at x = -2.
                if (detail.Count < 5)
                {
                    leftBtn.gameObject.SetActive(false);
                    rightBtn.gameObject.SetActive(false);
                    (content.parent as RectTransform).anchoredPosition = new Vector2(-35,-127);
                }
                else
                {
                    leftBtn.gameObject.SetActive(true);
                    rightBtn.gameObject.SetActive(true);
                    (content.parent as RectTransform).anchoredPosition = new Vector2(-2, -127);
                }
                for (int i = 0; i < detail.Count; i++)
                {
                    // Each style clones the RawImageitem template under the list; hovering a clone
                    // makes it the active asset through SytleItemMouseEnter.
                    GameObject go = UnityEngine.Object.Instantiate(rawImage, conent.transform);

                    go.gameObject.SetActive(true);
                    AssetStyleItem item = go.GetComponent<AssetStyleItem>();
                    RawImage raw = item.transform.Find("RawImage").GetComponent<RawImage>();
                    item.item = detail[i];

                    RawImageManager.Instance.SetRawImage(RawImageFlag.Goods, detail[i].Thumb, raw);
                    UIClickListener.Get(go).MouseEnterHandler = SytleItemMouseEnter;

                }
            }
        });
    }
    /// <summary>
    /// Decimal places follow the configured unit: mm and any unknown unit show whole numbers, cm
    /// shows one decimal and m shows two.
    /// </summary>
    public string RetainCountStr()
    {
        switch (ConfigHelper.Unit.Unit)
        {
            case "mm":
                return "F0";
            case "m":
                return "F2";
            case "cm":
                return "F1";
            default:
                return "F0";
        }
    }
    /// <summary>
    /// True while the DragPanel still holds a dragging icon.
    /// </summary>
    public bool IsExitImage()
    {
        if (dragItem.m_DraggingIcon != null)
        {
            return true;
        }
        return false;
    }
    private void ImageEndDrag(GameObject go)
    {
        AssetHelper.SyncAssetDetail(assetItem, model =>
        {
            GoodsItem goodsItem = (GoodsItem)model;
            if (goodsItem != null)
            {
                // Placement ray: in VR it runs from the left controller toward the first cursor,
                // otherwise from the main camera through the mouse position.
                Ray ray;
                if (CameraControl.Instance.CurrentView == CameraView.VRView)
                {

                    var v = ViveControllerInput.Instance;
                    ray = new Ray(
                                    v.ControllerManager.left.transform.position,
                                    (v.Cursors[0].position - v.ControllerManager.left.transform.position).normalized);
                }
                else
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                }
                if (goodsItem.Parts != null)
                {
                    GlobalValue.CacheAddOns(goodsItem.Parts);
                }
                // MD and CK layer items, and in VR any item with ResType above 10, are handed over
                // as scene drags; all others are instantiated with the ray.
                if (goodsItem.Layer == "MD" || goodsItem.Layer == "CK"
                || (CameraControl.Instance.CurrentView == CameraView.VRView && goodsItem.ResType > 10))
                {
                    EventDispatcher.TriggerEvent(MyEventType.DragModelToScene, goodsItem);

                }
                else
                {
                    EventDispatcher.TriggerEvent(MyEventType.InstantiateModel, goodsItem, ray);
                }
            }
        });
    }
    void Update()
    {
        // Ticks the drag handle each frame; dragItem is null only before Awake has run.
        if (dragItem != null)
        {
            dragItem.Update();
        }
    }
    private void SytleItemMouseEnter(GameObject obj)
    {
        AssetStyleItem info = obj.GetComponent<AssetStyleItem>();
        // The hovered style becomes the asset that later clicks and drags use; only Id, Flag, Name
        // and Thumb are copied into it.
        assetItem = new Lanvafen.HouseBox.Models.AssetItem()
        {
            Id = info.item.Id,
            Flag = info.item.Flag,
            Name = info.item.Name,
            Thumb = info.item.Thumb
        };
        var img = info.item.Thumb;
        string str = string.Empty;
        goodPrice.text = str;
        goodName.text = info.item.Name;
        // The hovered frame turns blue and every sibling turns grey, so one highlight remains in
        // the list.
        obj.transform.Find("Image").GetComponent<Image>().color = new Color(106 / 255f, 152 / 255f, 241 / 255f);
        RawImageManager.Instance.SetRawImage(RawImageFlag.Goods, img, goodImage);
        foreach (Transform child in obj.transform.parent)
        {
            if (child.gameObject != obj)
            {
                child.Find("Image").GetComponent<Image>().color = new Color(163 / 255f, 163 / 255f, 163 / 255f);
            }
        }
    }
    void ChangeTextInfo()
    {

    }
    private void RawImageMouseExit(GameObject obj)
    {
        mask.SetActive(false);
    }
    private void RawImageMouseEnter(GameObject obj)
    {
        mask.SetActive(true);
    }
    private void RightBtnXClick(GameObject obj)
    {
        // Each arrow click shifts the style row by 73 units; the right arrow moves the content
        // left and the left arrow moves it right.
        content.anchoredPosition = new Vector2(content.anchoredPosition.x - 73f, content.anchoredPosition.y);
    }
    private void LeftBtnClick(GameObject obj)
    {
        content.anchoredPosition = new Vector2(content.anchoredPosition.x + 73f, content.anchoredPosition.y);
    }
}
