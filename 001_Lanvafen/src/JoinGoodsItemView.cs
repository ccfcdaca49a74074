/*
 * A list cell for one asset. FillItem stores the asset and two callbacks, shows the truncated name
 * and loads the thumbnail through JoinGoodsModel. Clicking the cell or its info tip passes the
 * asset to the matching callback. Hovering toggles a mask, and drag events go on to the enclosing
 * ScrollRect.
 */
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JoinGoodsItemView : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    RawImage rawImage;
    AssetItem goodsItem;
    Transform mask;

    Text joinName;

    ScrollRect scrollRect;

    Transform infoTip;
    Action<GameObject, AssetItem> InfoTipAction;
    Action<RawImage, AssetItem> ItemClickAction;

    void Awake()
    {
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();
        mask = transform.Find("Mask");
        infoTip = transform.Find("infoTip");
        joinName = transform.Find("Name").GetComponent<Text>();

        mask.gameObject.SetActive(false);

        UIClickListener.Get(gameObject).MouseEnterHandler = MaskMouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = MaskMouseExit;
        UIClickListener.Get(infoTip.gameObject).ClickHandler = InfoTipClick;

        UIClickListener.Get(gameObject).ClickHandler = Clicke;
    }

    void Clicke(GameObject obj)
    {
        if (ItemClickAction != null)
        {
            ItemClickAction(rawImage, goodsItem);
        }
    }

    void InfoTipClick(GameObject obj)
    {
        if (InfoTipAction != null)
        {
            InfoTipAction(gameObject, goodsItem);
        }
    }

    void MaskMouseExit(GameObject obj)
    {
        mask.gameObject.SetActive(false);
    }

    void MaskMouseEnter(GameObject obj)
    {
        mask.gameObject.SetActive(true);
    }

    string sendName;
    public void FillItem(int index, AssetItem goodsItem, Action<GameObject, AssetItem> InfoTipAction, Action<RawImage, AssetItem> ItemClickAction)
    {
        // The parent ScrollRect is found here, so the drag forwarding below works only after
        // FillItem has run.
        scrollRect = GetComponentInParent<ScrollRect>();
        this.goodsItem = goodsItem;
        this.InfoTipAction = InfoTipAction;
        this.ItemClickAction = ItemClickAction;

        if (joinName != null)
        {
            joinName.text = StringUtility.CutString(goodsItem.Name, 10, true);
        }

        sendName = goodsItem.Id.ToString();

        // The texture callback is applied only if sendName still equals the id it was loaded for.
        // A cell that was refilled with another asset therefore ignores a late texture for the old
        // one.
        Singleton<JoinGoodsModel>.Instance.LoadTexture(index, goodsItem.Thumb, goodsItem.Id.ToString(), rawImage, (text, name) =>
        {
            if (sendName.Equals(name))
            {
                rawImage.texture = text;
            }
        });


    }

    /// <summary>
    /// The cell implements the drag interfaces and passes every drag event on to the ScrollRect, so
    /// dragging over a cell still scrolls the list.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        scrollRect.OnEndDrag(eventData);
    }

}
