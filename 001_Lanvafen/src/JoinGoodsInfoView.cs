/*
 * Shows a floating popup for one asset and its style variants. FillInfo moves the popup to the
 * height of the clicked object, clears the old style list and asks for the asset's styles; the
 * reply fills the name, size and brand and clones one cell per style. Hovering a style cell swaps
 * the preview image, name and price, and the arrow buttons slide the style row. The click and drag
 * callbacks wired in Awake read the shared info field, so they act on whichever asset FillInfo set
 * last.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using UnityEngine;
using UnityEngine.UI;
using IVector3 = Lanvafen.MelvoVio.Models.IVector3;

public class JoinGoodsInfoView : MonoBehaviour
{
    GameObject conent;
    /// <summary>
    /// Template for style cells, cloned once per style. It is not a child of the list, so clearing
    /// the list keeps it.
    /// </summary>
    GameObject rawImage;
    RectTransform m_Transform;

    RawImage goodImage;
    Text goodName;
    Text goodPrice;
    Text goodSize;
    Text goodBrand;
    Button leftBtn;
    Button rightBtn;
    GameObject mask;
    RectTransform content;
    /// <summary>
    /// Raised on each FillInfo. A style reply is applied only while its captured id still equals
    /// this counter, so replies for an asset the user has already moved past are dropped.
    /// </summary>
    int styleRequestId;

    void Awake()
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

        // Hovering the preview shows its mask, and clicking it hands the preview and the current
        // asset to the callback that FillInfo supplied.
        UIClickListener.Get(goodImage.gameObject).MouseEnterHandler = RawImageMouseEnter;
        UIClickListener.Get(goodImage.gameObject).MouseExitHandler = RawImageMouseExit;
        UIClickListener.Get(goodImage.gameObject).ClickHandler = StyleAddBtnClick;

        DragPanel tran = new DragPanel(m_Transform, Direction.Honrizontal);

        goodImage.GetComponent<SortRawImageView>().FillItem(tran, goodImage, ClickUpAction);



    }
    /// <summary>
    /// Fetches the full detail for whatever asset info holds at call time and broadcasts it as a
    /// GoodsItem through ReplaceGoodItem.
    /// </summary>
    void ClickUpAction()
    {
        AssetHelper.SyncAssetDetail(info, (detail) =>
        {
            EventDispatcher.TriggerEvent(MyEventType.ReplaceGoodItem, (GoodsItem)detail);
        });
    }
    void StyleAddBtnClick(GameObject obj)
    {
        if (ItemClickAction != null)
        {
            ItemClickAction(goodImage, info);
        }
    }

    AssetItem info;
    Action<RawImage, AssetItem> ItemClickAction;
    public void FillInfo(GameObject obj, AssetItem info, Action<RawImage, AssetItem> ItemClickAction)
    {
        this.info = info;

        // The target height is the clicked object's world y clamped to [-4.5, 3.6]: y = -6 becomes
        // -4.5, y = 5 becomes 3.6, and y = 1.2 is kept.
        var pos = obj.transform.position.y;

        this.ItemClickAction = ItemClickAction;
        Debug.Log(obj.name + "  " + obj.transform.position.y);
        if (obj.transform.position.y < -4.5f)
        {
            pos = -4.5f;
        }

        if (obj.transform.position.y > 3.6f)
        {
            pos = 3.6f;
        }

        transform.DOMoveY(pos, 0.5f).Play();
        gameObject.SetActive(true);

        // Removes the cells of the previous asset before the new reply arrives. Unity's Destroy
        // takes effect at frame end, so the children still exist while the loop walks them.
        foreach (Transform tran in conent.transform)
        {
            Destroy(tran.gameObject);
        }

        // Everything below runs only when the latest style request returns OK with a non-null
        // list; any other reply leaves the popup showing with an empty list.
        int requestId = ++styleRequestId;
        // The counter was raised just before this call, so a second FillInfo made before the reply
        // arrives leaves this callback holding a stale requestId.
        APIHelper.GetAssetStyles(info.Id, (detail, status) =>
        {
            if (requestId == styleRequestId && status == HTTPStatus.OK && detail != null)
            {

                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods, info.Thumb, goodImage);

                goodImage.name = info.Id.ToString();
                string priceStr = string.Empty;
                string name = StringUtility.CutString(detail[0].Name, 10, true);

                // If Left Alt is held when the reply arrives, the first style's id is put in front
                // of the name.
                if (Input.GetKey(KeyCode.LeftAlt))
                {
                    name = detail[0].Id + "  " + name;
                }

                goodName.text = name;

                goodPrice.text = priceStr;
                string countStr = RetainCountStr();
                goodSize.text = "尺寸：" + (IVector3.Parse(detail[0].Size).X * ConfigHelper.Unit.Factor / 100).ToString(countStr) + "x" + (IVector3.Parse(detail[0].Size).Y * ConfigHelper.Unit.Factor / 100).ToString(countStr) + "x" + (IVector3.Parse(detail[0].Size).Z * ConfigHelper.Unit.Factor / 100).ToString(countStr) + "(" + ConfigHelper.Unit.Unit + ")";
                goodBrand.text = "品牌：" + (string.IsNullOrEmpty(detail[0].Brand) ? "无" : detail[0].Brand);

                // With fewer than five styles both arrows are hidden and the list's parent sits at
                // x -35. With five or more the arrows show and it sits at x -2.
                if (detail.Count < 5)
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

                // Each clone keeps its style on GoodItemStyle, and SytleItemMouseEnter reads it
                // back on hover.
                for (int i = 0; i < detail.Count; i++)
                {
                    GameObject temp = Instantiate(rawImage, conent.transform);
                    temp.gameObject.SetActive(true);
                    GoodItemStyle good = temp.GetComponent<GoodItemStyle>();
                    RawImage image = good.transform.Find("RawImage").GetComponent<RawImage>();
                    good.goodsStyle = detail[i];
                    Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods, detail[i].Thumb, image);

                    UIClickListener.Get(temp).MouseEnterHandler = SytleItemMouseEnter;

                }
            }
        });
    }
    /// <summary>
    /// Picks the size format by unit: mm gives F0, cm gives F1, m gives F2, and any other unit
    /// gives F0. For example, 1.5 in m prints as 1.50.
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
    /// Hovering a style cell puts that style's thumbnail, name and price into the header. It paints
    /// the hovered cell's Image blue and every sibling's Image grey.
    /// </summary>
    void SytleItemMouseEnter(GameObject obj)
    {

        GoodItemStyle style = obj.GetComponent<GoodItemStyle>();

        string thumb = style.goodsStyle.Thumb;

        string priceStr = string.Empty;
        string name = StringUtility.CutString(style.goodsStyle.Name, 10, true);

        if (Input.GetKey(KeyCode.LeftAlt))
        {
            name = info.Id + "  " + name;
        }

        goodName.text = name;

        goodName.text = style.goodsStyle.Name;

        if (style.goodsStyle.Price != 0)
        {
            priceStr = "¥  " + style.goodsStyle.Price.ToString();
        }

        goodPrice.text = priceStr;

        obj.transform.Find("Image").GetComponent<Image>().color = new Color(0.41568628f, 0.59607846f, 0.94509804f);

        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods, thumb, goodImage);

        foreach (Transform item in obj.transform.parent)
        {
            if (item.gameObject != obj)
            {
                item.Find("Image").GetComponent<Image>().color = new Color(0.6392157f, 0.6392157f, 0.6392157f);
            }
        }
    }

    /// <summary>
    /// Moving content left by 73 brings later cells into view. LeftBtnClick moves it back by the
    /// same step.
    /// </summary>
    void RightBtnXClick(GameObject obj)
    {
        content.anchoredPosition = new Vector2(content.anchoredPosition.x - 73, content.anchoredPosition.y);
    }
    void LeftBtnClick(GameObject obj)
    {
        content.anchoredPosition = new Vector2(content.anchoredPosition.x + 73, content.anchoredPosition.y);

    }

    void RawImageMouseExit(GameObject obj)
    {
        mask.SetActive(false);
    }

    void RawImageMouseEnter(GameObject obj)
    {
        mask.SetActive(true);
    }


}
