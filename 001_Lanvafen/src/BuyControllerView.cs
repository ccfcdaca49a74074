/*
 * Shows a purchase panel for one good and its alternative styles. FillInfo requests the style list
 * for a style id and picks the style whose Id matches that id, or else the first one. It fills the
 * name, brand, size, price and an optional link button, and clones `item` once per style under
 * `content`. Hovering a clone makes its style the current selection and updates the preview, and
 * clicking the mask loads that style's detail and raises ReplaceGoodItem. curGoodsStyleID holds
 * the applied style and curSelectGoodItem the viewed one; when they differ, the mask and add
 * button are offered.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;




public class BuyControllerView : ViewPresenter
{
    public RawImage rawImage;
    public ScrollRect styleItemList;
    public Button leftBtn;
    public Button rightBtn;
    public Text nameText;
    public Text brand;
    public Text size;
    public Text infoPrice;
    public Transform content;
    public GameObject item;
    public Button mask;
    public Transform selected;
    public GameObject addBtn;
    public Button button;


    /// <summary>
    /// The running fade; Visible kills it before starting another, so two fades never drive the
    /// CanvasGroup alpha at once.
    /// </summary>
    private Tweener tweener;


    /// <summary>
    /// Id of the style currently applied, set by FillInfo and RawImageClick and compared against
    /// hovered entries.
    /// </summary>
    string curGoodsStyleID;

    /// <summary>
    /// Style shown in the preview; it stays null until FillInfo's response arrives, and
    /// RawImageClick and RawImageMouseEnter read its Id.
    /// </summary>
    AssetStyle curSelectGoodItem;
    /// <summary>
    /// Name of the first style, used for styles without a name and restored by OnDisable.
    /// </summary>
    public string goodName;

    [HideInInspector]
    public string id;

    /// <summary>
    /// Keeps the styleID passed to FillInfo, used for the left-Alt id prefix on the name.
    /// </summary>
    public string curStyleId;

    protected override void WhenStart()
    {
        // Found by child name and kept hidden until FillInfo learns whether the first style has a
        // link.
        button = transform.Find("Button").gameObject.GetComponent<Button>();
        button.gameObject.SetActive(false);
        leftBtn.onClick.AddListener(LeftBtnClick);
        rightBtn.onClick.AddListener(RightBtnClick);
        mask.onClick.AddListener(RawImageClick);
        base.WhenStart();
    }



    void RawImageClick()
    {
        // Recording the id first makes the selection count as applied, so hovering its entry
        // afterwards hides the mask and add button.
        curGoodsStyleID = curSelectGoodItem.Id;
        var asset = new AssetItem()
        {
            Id = curSelectGoodItem.Id,
            Flag = curSelectGoodItem.Flag,
            Name = curSelectGoodItem.Name,
            Thumb = curSelectGoodItem.Thumb
        };
        // SyncAssetDetail takes an AssetItem, so one is built from the style's fields; the result
        // is cast to GoodsItem before it is dispatched.
        AssetHelper.SyncAssetDetail(asset, detail =>
        {
            GoodsItem goodsItem = (GoodsItem)detail;
            EventDispatcher.TriggerEvent(MyEventType.ReplaceGoodItem, goodsItem);
        });
    }

    void RawImageMouseExit(GameObject obj)
    {
        mask.gameObject.SetActive(false);
    }

    private void RawImageMouseEnter(GameObject obj)
    {
        // The mask is offered only for a style other than the applied one.
        if (curSelectGoodItem.Id != curGoodsStyleID)
        {
            mask.gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("相同的id");
        }
    }

    private void OnDisable()
    {
        // Resets the name to goodName, dropping any id prefix added while left Alt was held.
        nameText.text = goodName;
    }

    void OnEnable()
    {
        // Holding left Alt while the panel enables prefixes the style id, for example "12 Sofa".
        if (Input.GetKey(KeyCode.LeftAlt))
        {
            nameText.text = curStyleId + " " + nameText.text;
        }
    }

    public void FillInfo(string id, string styleID)
    {
        // Both fields start equal; curGoodsStyleID moves with later applies while curStyleId keeps
        // the requested id.
        curGoodsStyleID = styleID;
        curStyleId = styleID;
        selected.gameObject.SetActive(true);
        Debug.Log(id + " 款式ID " + styleID );
        // The reply is asynchronous; on a failed status or a null list nothing is changed.
        APIHelper.GetAssetStyles(styleID, delegate (List<AssetStyle> detail, HTTPStatus status)
        {
            if (HTTPStatus.OK == status && null != detail)
            {
                // With fewer than four styles the scroll arrows are hidden; both branches place
                // the list at the same position.
                if (detail.Count < 4)
                {
                    leftBtn.gameObject.SetActive(false);
                    rightBtn.gameObject.SetActive(false);
                    (styleItemList.transform as RectTransform).anchoredPosition = new Vector2(-5f, 314f);
                }
                else
                {
                    leftBtn.gameObject.SetActive(true);
                    rightBtn.gameObject.SetActive(true);
                    (styleItemList.transform as RectTransform).anchoredPosition = new Vector2(-5f, 314f);
                }
                // Defaults to the first style and switches to the one whose Id equals styleID:
                // with styles A, B, C and styleID "B", B is shown; with an empty styleID, A.
                curSelectGoodItem = detail[0];
                if (!string.IsNullOrEmpty(styleID))
                {
                    for (int i = 0; i < detail.Count; i++)
                    {
                        if (detail[i].Id == styleID.ToString())
                        {
                            curSelectGoodItem = detail[i];
                            break;
                        }
                    }
                }

                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods, curSelectGoodItem.Thumb, rawImage);
                // Brand, size, price and link always come from the first style; only the name and
                // thumbnail follow the matched style.
                goodName = detail[0].Name;
                if (string.IsNullOrEmpty(curSelectGoodItem.Name))
                {
                    nameText.text = detail[0].Name;
                }
                else
                {
                    nameText.text = curSelectGoodItem.Name;
                }
                if (Input.GetKey(KeyCode.LeftAlt))
                {
                    nameText.text = curStyleId + " " + nameText.text;
                }
                brand.text = "品牌：" + (string.IsNullOrEmpty(detail[0].Brand) ? "无" : detail[0].Brand);
                size.text = "尺寸：" + detail[0].Size;
                string temp = string.Empty;
                // A price of 0 leaves the price text empty.
                if (detail[0].Price != 0)
                {
                    temp = "¥  " + detail[0].Price;
                }
                infoPrice.text = temp;
                if (string.IsNullOrEmpty(detail[0].Link))
                {
                    button.gameObject.SetActive(false);
                }
                else
                {
                    button.gameObject.SetActive(true);
                    // SytleItemMouseEnter later removes this listener before adding its own.
                    button.onClick.AddListener(delegate {
                        WWW www = new WWW(detail[0].Link);
                        Application.OpenURL(www.url);
                    });
                }
                for (int i = 0; i < detail.Count; i++)
                {
                    // One clone per style; the style is stored in AssetStyleItem.item and read
                    // back on hover.
                    GameObject go = GameObject.Instantiate<GameObject>(item, content);
                    go.gameObject.SetActive(true);
                    AssetStyleItem goodItemStyle = go.GetComponent<AssetStyleItem>();
                    goodItemStyle.item = detail[i];
                    RawImage rawImage = go.transform.Find("RawImage").GetComponent<RawImage>();
                    Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods, detail[i].Thumb, rawImage);
                    UIClickListener.Get(go).MouseEnterHandler = SytleItemMouseEnter;
                }
            }

        });

    }

    /// <summary>
    /// 控制界面的显示和隐藏
    /// </summary>
    /// <param name="show">是否显示</param>
    public void Visible(bool show)
    {
        // Kill(true) completes the running fade first, so a pending hide finishes before a show
        // reactivates the object.
        if (tweener != null)
        {
            tweener.Kill(true);
        }
        CanvasGroup group = GetComponent<CanvasGroup>();
        if (show)
        {
            gameObject.SetActive(true);
            tweener = group.DOFade(1, 0.5f).Play();
        }
        else
        {
            // The object is deactivated only once the 0.5 s fade-out ends.
            tweener = group.DOFade(0, 0.5f).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                }).Play();
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // The callback passed to UIUtility.IsHitUI destroys this view through UIManager.
            UIUtility.IsHitUI(transform, null, () => {
                Singleton<UIManager>.Instance.DestroyUI(UIType.BuyControlView);
            });
        }
    }

    private void SytleItemMouseEnter(GameObject obj)
    {
        AssetStyleItem goodItemStyle = obj.GetComponent<AssetStyleItem>();

        // For the applied style the selection marker shows and the mask and add button hide; any
        // other style gets the reverse.
        if (curGoodsStyleID==goodItemStyle.item.Id)
        {
            selected.gameObject.SetActive(true);
            mask .gameObject.SetActive(false);
            addBtn.SetActive(false);
        }
        else
        { 
           selected.gameObject.SetActive(false);
           mask .gameObject.SetActive(true);
           addBtn.SetActive(true);
        }
       
        curSelectGoodItem = goodItemStyle.item;
        string temp = goodItemStyle.item.Thumb;
        string temp1 = string.Empty;
        if (goodItemStyle.item.Price != 0)
        {
            temp1 = "¥  " + goodItemStyle.item.Price;
        }
        infoPrice.text = temp1;
        if (string.IsNullOrEmpty(goodItemStyle.item.Name))
        {
            nameText.text = goodName;
        }
        else
        {
            nameText.text = goodItemStyle.item.Name;
        }
        // Clearing first leaves the link button bound to the hovered style only.
        button.onClick.RemoveAllListeners();
        if (string.IsNullOrEmpty(goodItemStyle.item.Link))
        {
            button.gameObject.SetActive(false);
        }
        else
        {
            button.gameObject.SetActive(true);
            button.onClick.AddListener(delegate
            {
                WWW www = new WWW(goodItemStyle.item.Link);
                Application.OpenURL(www.url);
            });
        }
        UnityEngine.Debug.Log(goodItemStyle.item.Price);
        // The hovered entry's Image turns blue and every sibling under the same parent turns grey.
        obj.transform.Find("Image").GetComponent<Image>().color = new Color(106f / 255, 152f / 255, 241f / 255);
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods, temp, rawImage);
        foreach (Transform trans in obj.transform.parent)
        {
            if (trans.gameObject != obj)
            {
                trans.Find("Image").GetComponent<Image>().color = new Color(163 / 255f, 163 / 255f, 163 / 255f);
            }
        }
    }

    /// <summary>
    /// Shifts the style row 88 units left, bringing later entries into view; LeftBtnClick shifts it
    /// back by the same amount.
    /// </summary>
    private void RightBtnClick()
    {
        (content as RectTransform).anchoredPosition = new Vector2((content as RectTransform).anchoredPosition.x - 88f, (content as RectTransform).anchoredPosition.y);
    }

    private void LeftBtnClick()
    {
        (content as RectTransform).anchoredPosition = new Vector2((content as RectTransform).anchoredPosition.x + 88f, (content as RectTransform).anchoredPosition.y);
    }
}
