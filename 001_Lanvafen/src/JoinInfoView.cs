/*
 * Shows one catalogue asset's details in a popup and lets the user drag the asset into the scene
 * or onto a paving area. FillInfo moves the panel beside the clicked object, clears the style
 * list, and fills the name, size, brand and one tile per style from an asynchronous request.
 * Hovering a style tile replaces the current asset item. A click or the start of a drag on the
 * large image calls StartDrag, which loads details and starts a coroutine that waits on
 * mousePosition. Ending the drag in ImageEndDrag sets mousePosition, which releases that
 * coroutine, and also raises a model placement event.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using DG.Tweening;

public class JoinInfoView: ViewPresenter
{
    /// <summary>
    /// conent and content both refer to StyleItemList/Content: conent is the GameObject whose
    /// children are the style tiles, and content is its RectTransform, which the arrow buttons
    /// move.
    /// </summary>
    GameObject conent;
    GameObject rawImage;
    RawImage goodImage;
    Text goodName;
    Text goodSize;
    Text goodBrand;
    Text goodPrice;

    private Button leftBtn;
    private Button rightBtn;
    private GameObject mask;

    public DragPanel dragItem;

    private RectTransform m_Transform;

    RectTransform content;

    /// <summary>
    /// The asset that the next drag uses; FillInfo sets it, and SytleItemMouseEnter replaces it
    /// when a style tile is hovered.
    /// </summary>
    private AssetItem assetItem;

    /// <summary>
    /// Null while a paving drag is pending; StartDrag clears it and ImageEndDrag fills it, which
    /// lets YieldAddPaving proceed.
    /// </summary>
    private Lanvafen.MelvoVio.Models.IVector3 mousePosition;

    private static Action<AssetDetail> detailHandler;

    /// <summary>
    /// Incremented on each FillInfo call so that only the callback of the latest style request
    /// updates the panel.
    /// </summary>
    private int styleRequestId;

    /// <summary>
    /// Every child path must exist under this transform; a missing child makes Find return null,
    /// and the following GetComponent or gameObject access then throws.
    /// </summary>
    private void Awake()
    {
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
        content = transform.Find("StyleItemList/Content").GetComponent<RectTransform>();
        UIClickListener.Get(leftBtn.gameObject).ClickHandler = LeftBtnClick;
        UIClickListener.Get(rightBtn.gameObject).ClickHandler = RightBtnXClick;
        m_Transform = goodImage.transform as RectTransform;

        // The drag panel works on the large thumbnail's RectTransform, in the Honrizontal
        // direction.
        dragItem = new DragPanel(m_Transform, Direction.Honrizontal);
        dragItem.OnEndDrag = ImageEndDrag;
        dragItem.OnBeginDrag = ImageBeginDrag;

        // Hands ClickUpAction to SortRawImageView together with the drag panel and the image.
        goodImage.GetComponent<SortRawImageView>().FillItem(dragItem, goodImage,ClickUpAction);
    }

    #region 拖拽
    private void ClickUpAction()
    {
        // Builds the floating drag icon from the texture currently shown, then starts the same
        // paving flow as a real drag.
        dragItem.CreateImage(goodImage.rectTransform, goodImage.texture, 512);
        StartDrag();
    }

    private void ImageBeginDrag(GameObject go)
    {
        StartDrag();
    }
    #endregion

    public void FillInfo(GameObject obj, AssetItem info, bool isDown)
    {
        assetItem = info;

        // Follows the clicked object's world Y but never goes below -4.5; for example, an object
        // at Y -6 puts the panel at -4.5. The move is tweened over half a second.
        float v3 = obj.transform.position.y;
        if (obj.transform.position.y < -4.5f)
        {
            v3 = -4.5f;
        }

        transform.DOMoveY(v3, 0.5f).Play();

        gameObject.SetActive(true);

        // Old style tiles are destroyed before the request, so the list is rebuilt from scratch.
        foreach (Transform item in conent.transform)
        {
            Destroy(item.gameObject);
        }

        // Capturing the incremented id lets the callback compare it with the field: if FillInfo
        // runs twice before the first reply arrives, that reply sees 1 against 2 and is dropped.
        int requestId = ++styleRequestId;
        APIHelper.GetAssetStyles(info.Id, (detail, status) =>
        {
            // On a non-OK status or a null detail nothing is filled in, and the panel stays active
            // with its tiles cleared.
            if (requestId == styleRequestId && status == HTTPStatus.OK && detail != null)
            {
                RawImageManager.Instance.SetRawImage(RawImageFlag.Goods, info.Thumb, goodImage);
                goodImage.name = info.Id.ToString();
                string price = string.Empty;
                goodPrice.text = price;
                // The first style supplies the name, size and brand; when the list is empty these
                // labels keep their previous text.
                if (detail.Count > 0)
                {
                    var name = detail[0].Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = info.Name;
                    }
                    // When isDown is set, the asset id is placed before the name.
                    if (isDown)
                    {
                        goodName.text = info.Id + " " + name;
                    }
                    else
                    {
                        goodName.text = name;
                    }
                    string count = RetainCountStr();
                    // Each size component is multiplied by the unit factor, divided by 100 and
                    // formatted with RetainCountStr; with unit "m", a scaled value of 1.234 prints
                    // as 1.23.
                    goodSize.text = "尺寸：" + (Lanvafen.HouseBox.Models.IVector3.Parse(detail[0].Size).X * ConfigHelper.Unit.Factor / 100f).ToString(count) + "x" + (Lanvafen.HouseBox.Models.IVector3.Parse(detail[0].Size).Y * ConfigHelper.Unit.Factor / 100f).ToString(count) + "x" + (Lanvafen.HouseBox.Models.IVector3.Parse(detail[0].Size).Z * ConfigHelper.Unit.Factor / 100f).ToString(count) + "(" + ConfigHelper.Unit.Unit + ")";
                    goodBrand.text = "品牌：" + (string.IsNullOrEmpty(detail[0].Brand) ? "无" : detail[0].Brand);
                }
                // With fewer than five styles the arrows are hidden and the list's parent sits at
                // x -35; otherwise the arrows show and it sits at x -2.
                if (detail.Count < 5)//  显示左右按钮
                {
                    leftBtn.gameObject.SetActive(false);
                    rightBtn.gameObject.SetActive(false);
                    (content.parent as RectTransform).anchoredPosition = new Vector2(-35, -127);
                }
                else
                {
                    leftBtn.gameObject.SetActive(true);
                    rightBtn.gameObject.SetActive(true);
                    (content.parent as RectTransform).anchoredPosition = new Vector2(-2, -127);
                }

                for (int i = 0; i < detail.Count; i++)
                {
                    // Each tile is a clone of the RawImageitem template, activated and bound to
                    // its style; hovering a tile calls SytleItemMouseEnter.
                    GameObject go = Instantiate(rawImage, conent.transform);
                    go.gameObject.SetActive(true);
                    AssetStyleItem item = go.GetComponent<AssetStyleItem>();
                    RawImage rimage = item.transform.Find("RawImage").GetComponent<RawImage>();
                    item.item = detail[i];
                    RawImageManager.Instance.SetRawImage(RawImageFlag.Goods, detail[i].Thumb, rimage);
                    UIClickListener.Get(go).MouseEnterHandler = SytleItemMouseEnter;
                }
            }
        });
    }

    /// <summary>
    /// Picks the number format for the display unit: "mm" gives F0, "cm" F1, "m" F2, and any other
    /// unit F0.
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
    /// True while DragPanel holds a drag icon.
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
        // Records the release point first, so a YieldAddPaving coroutine waiting since StartDrag
        // can fire, and then loads the detail for assetItem.
        this.mousePosition = Input.mousePosition;
        AssetHelper.SyncAssetDetail(assetItem, detail =>
        {
            // The detail is cast to GoodsItem; a null result places nothing.
            GoodsItem item = (GoodsItem)detail;
            if (item != null)
            {
                Ray ray;
                // In VR the ray starts at the left controller and points at the first cursor;
                // otherwise it is cast from the main camera through the mouse position.
                if (CameraControl.Instance.CurrentView == CameraView.VRView)
                {
                    var controllerInput = ViveControllerInput.Instance;
                    Vector3 origin = controllerInput.ControllerManager.left.transform.position;
                    Vector3 dir = controllerInput.Cursors[0].position - controllerInput.ControllerManager.left.transform.position;
                    ray = new Ray(origin, dir.normalized);
                }
                else
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                }
               //CacheAddOnsParts
                if (item.Parts!=null)
                {
                    GlobalValue.CacheAddOns(item.Parts);
                }
                // Layers MD and CK, and in VR any ResType above 10, go through DragModelToScene
                // without the ray; every other item is instantiated along the ray.
                if (item.Layer == "MD" || item.Layer == "CK" || (CameraControl.Instance.CurrentView == CameraView.VRView && item.ResType > 10))
                {
                    EventDispatcher.TriggerEvent(MyEventType.DragModelToScene, item);
                }
                else
                {
                    EventDispatcher.TriggerEvent(MyEventType.InstantiateModel, item, ray);
                }
            }
        });
    }

    private void Update()
    {
        // Ticks the drag panel every frame while it exists.
        if (dragItem != null)
        {
            dragItem.Update();
        }
    }

    private void SytleItemMouseEnter(GameObject obj)
    {
        AssetStyleItem item = obj.GetComponent<AssetStyleItem>();

        // Replaces the asset used by later drags with the hovered style, copying only Id, Flag,
        // Name and Thumb.
        this.assetItem = new AssetItem()
        {
            Id = item.item.Id,
            Flag = item.item.Flag,
            Name = item.item.Name,
            Thumb = item.item.Thumb
        };

        string thumb = item.item.Thumb;
        string price = string.Empty;
        goodPrice.text = price;
        goodName.text = item.item.Name;

        // The hovered tile turns blue and every sibling turns grey, so one tile is highlighted;
        // each sibling needs an "Image" child.
        obj.transform.Find("Image").GetComponent<Image>().color = new Color32(106, 152, 241, 255);
        RawImageManager.Instance.SetRawImage(RawImageFlag.Goods, thumb, goodImage);

        foreach (Transform child in obj.transform.parent)
        {
            if (child.gameObject != obj)
            {
                child.Find("Image").GetComponent<Image>().color = new Color32(163, 163, 163, 255);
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
        // Shifts the style list 73 units left; LeftBtnClick shifts it back by the same step.
        content.anchoredPosition = new Vector2(content.anchoredPosition.x - 73, content.anchoredPosition.y); ;
    }

    private void LeftBtnClick(GameObject obj)
    {
        content.anchoredPosition = new Vector2(content.anchoredPosition.x + 73, content.anchoredPosition.y);
    }

    public void StartDrag()
    {
        // Clearing the position makes YieldAddPaving wait until ImageEndDrag sets it again.
        mousePosition = null;
        AssetHelper.SyncAssetDetail(assetItem, detail =>
        {
            string pavingname = JoinToolModel.Instance.selectPavingName;
            // CZ maps to StackBond and DB to StackBondFloor; other names pass unchanged.
            if (JoinToolModel.Instance.selectPavingName == "CZ")
            {
                pavingname = "StackBond";
            }
            if (JoinToolModel.Instance.selectPavingName == "DB")
            {
                pavingname = "StackBondFloor";
            }

            // For a single-brick paving with more than one style, all style details are synced
            // before the coroutine starts; with exactly one style the coroutine starts at once.
            if (PavingWayType.singleBrick.Contains(pavingname))
            {
                AssetHelper.GetAssetStyles(detail.Detail.Id, (styles) =>
                {
                    if (styles.Count == 1)
                    {
                        StartCoroutine(YieldAddPaving(detail, pavingname));
                    }
                    else
                    {
                        var fataPrams = new List<AssetSubItem>();
                        foreach (var style in styles)
                        {
                            fataPrams.Add(new AssetSubItem() { Id = style.Id, Flag = string.Empty });
                        }
                        AssetHelper.SyncAssetDetails(fataPrams, (success) =>
                        {
                            StartCoroutine(YieldAddPaving(detail, pavingname));
                        });
                    }
                });
            }
            else
            {
                StartCoroutine(YieldAddPaving(detail, pavingname));
            }
        });
    }

    /// <summary>
    /// Waits for the drag to end, then raises AddPaving with the detail, the drop position and the
    /// mapped paving name; a null detail raises nothing.
    /// </summary>
    private System.Collections.IEnumerator YieldAddPaving(AssetDetail pavingCell, string pavingName)
    {
        yield return new WaitUntil(() => mousePosition != null);
        if (pavingCell != null)
        {
            EventDispatcher.TriggerEvent(MyEventType.AddPaving, pavingCell, mousePosition, pavingName);
        }
    }
}
