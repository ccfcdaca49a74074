/*
 * Drives one entry in a list of the user's uploaded assets. FillData binds a PersonalAsset to the
 * entry, loads its main thumbnail and a row of per-style thumbnails, fetches goods details for the
 * first style, and sets the status overlay from the asset's numeric status. Hovering a style
 * thumbnail makes that style current, so the preview, name, brand/price/link texts, curStyleID and
 * selectGoodsDetails all follow the last hovered style. Edit, tag, delete and price actions report
 * back through the delegates passed to FillData. Drags on the entry go to the enclosing
 * ScrollRect, drags on thumbnails go to the inner GoodItemList ScrollRect, and language changes
 * rewrite child Text components from a filtered table.
 */
using DG.Tweening;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Expects a fixed child hierarchy (RawImage, Name, DeleteAndEditView, StatusImg, Commodity,
/// ModelDownload, GoodItemList with Content and RawImageitem). Awake, FillData and the scroll
/// handlers look these up by path, so renaming a child in the prefab makes them throw.
/// </summary>
public class MyGood : GoodBase, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    public Lanvafen.MelvoVio.Models.GoodsStyle selectGoodsStyle;
    MJTextureLoader loader;
    private PersonalAsset personalAsset;

    private RawImage rawImage;
    private string txName;
    private Transform deleteAndEditView;
    private bool isShowDeleteAndEditView = false;
    private Button editBtn;
    private Button tagBtn;
    private Button deleteBtn;
    private Button leftMoveBtn;
    private Button rightMoveBtn;

    public Text goodName;
    public Text brand;
    public Text price;
    public Text link;
    public Text personalAssetGuid;
    private Button editPriceBtn;

    /// <summary>
    /// Holds the goods details of the currently selected style. It is refilled by FillData and on
    /// each thumbnail hover, and handed to EditBrandAndPriceHandler when the price edit button is
    /// clicked.
    /// </summary>
    private GoodDetails selectGoodsDetails = new GoodDetails();

    private GameObject modelDownload;
    private Image modelDownloadProgress;
    private Text modelDownloadValue;
    private Button modelDownloadClose;

    public DragPanel dragItem;
    private RectTransform m_Transform;
    private Image statusImg;
    private Text handleStatus;
    private Text waitStatus;
    private Text failStatus;
    private Image commodity;
    private string sendName;
    /// <summary>
    /// List position given by FillData; it is passed back unchanged to DeleteAction after a
    /// successful delete.
    /// </summary>
    private int index;

    /// <summary>
    /// Caches child components and wires all click and hover handlers once. The overlays stay
    /// hidden until FillData or a hover decides to show them.
    /// </summary>
    private void Awake()
    {
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();
        goodName = transform.Find("Name").GetComponent<Text>();

        deleteAndEditView = transform.Find("DeleteAndEditView");

        editBtn = deleteAndEditView.Find("EditBtn").GetComponent<Button>();
        tagBtn = deleteAndEditView.Find("TagBtn").GetComponent<Button>();
        deleteBtn = deleteAndEditView.Find("DeleteBtn").GetComponent<Button>();

        leftMoveBtn = transform.Find("LeftMoveBtn").GetComponent<Button>();
        UIClickListener.Get(leftMoveBtn.gameObject).ClickHandler = LeftMoveBtnHandler;
        rightMoveBtn = transform.Find("RightMoveBtn").GetComponent<Button>();
        UIClickListener.Get(rightMoveBtn.gameObject).ClickHandler = RightMoveBtnHandler;

        brand = deleteAndEditView.Find("BrandAndPrice/Brand").GetComponent<Text>();
        price = deleteAndEditView.Find("BrandAndPrice/Price").GetComponent<Text>();
        link = deleteAndEditView.Find("BrandAndPrice/Link").GetComponent<Text>();

        personalAssetGuid = deleteAndEditView.Find("BrandAndPrice/Guid").GetComponent<Text>();

        editPriceBtn = deleteAndEditView.Find("BrandAndPrice/Edit").GetComponent<Button>();
        UIClickListener.Get(editPriceBtn.gameObject).ClickHandler = EditPriceBtnHandler;

        statusImg = transform.Find("StatusImg").GetComponent<Image>();
        handleStatus = statusImg.transform.Find("HandleStatus").GetComponent<Text>();
        waitStatus = statusImg.transform.Find("WaitStatus").GetComponent<Text>();
        failStatus = statusImg.transform.Find("FailStatus").GetComponent<Text>();
        statusImg.gameObject.SetActive(false);

        commodity = transform.Find("Commodity").GetComponent<Image>();

        modelDownload = transform.Find("ModelDownload").gameObject;
        modelDownloadProgress = transform.Find("ModelDownload/Progress").GetComponent<Image>();
        modelDownloadValue = transform.Find("ModelDownload/Progress/Value").GetComponent<Text>();
        modelDownloadClose = transform.Find("ModelDownload/Close").GetComponent<Button>();
        modelDownload.SetActive(false);
        UIClickListener.Get(modelDownloadClose.gameObject).ClickHandler = ModelDownloadCloseHandler;

        deleteAndEditView.gameObject.SetActive(false);

        // Hovering the whole entry opens or closes the edit panel, subject to the
        // isShowDeleteAndEditView and isDownloadSuccess gates checked in MouseEnter.
        UIClickListener.Get(gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = MouseExit;

        editBtn.onClick.AddListener(EditBtnClick);
        UIClickListener.Get(editBtn.gameObject).MouseEnterHandler = EditBtnMouseEnterHandler;
        UIClickListener.Get(editBtn.gameObject).MouseExitHandler = EditMouseExitHandler;

        deleteBtn.onClick.AddListener(DeldeteBtnClick);
        UIClickListener.Get(deleteBtn.gameObject).MouseEnterHandler = DeleteBtnMouseEnterHandler;
        UIClickListener.Get(deleteBtn.gameObject).MouseExitHandler = DeleteBtnMouseExitHandler;

        tagBtn.onClick.AddListener(TagSelectBtnClick);
        UIClickListener.Get(tagBtn.gameObject).MouseEnterHandler = TagBtnMouseEnter;
        UIClickListener.Get(tagBtn.gameObject).MouseExitHandler = TagBtnMouseExit;

        UIClickListener.Get(handleStatus.gameObject).ClickHandler = HandleStatusClickHandler;

        // Horizontal DragPanel on this entry's own RectTransform; Update advances it every frame.
        m_Transform = transform as RectTransform;
        dragItem = new DragPanel(m_Transform, Direction.Honrizontal, false);

        // Subscribed for the lifetime of the object; OnDestroy removes the same handler so the
        // dispatcher stops calling into a destroyed entry.
        EventDispatcher.AddListener<LauguageType>(MyEventType.ChangeLanguage, ChangeLanguageEvent);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener<LauguageType>(MyEventType.ChangeLanguage, ChangeLanguageEvent);
    }

    /// <summary>
    /// Clicking the processing text asks the server again for the asset's status and redraws the
    /// overlay with the same rules as FillData's status switch.
    /// </summary>
    private void HandleStatusClickHandler(GameObject obj)
    {
        APIHelper.DoWaiting();
        // Reads personalAsset.Id when the click happens, so FillData must have run first. A non-OK
        // reply leaves the overlay as it was.
        APIHelper.GetAssetStatus(personalAsset.Id, (assetProcessingStatus, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // A status outside -1..2 changes nothing. This handler only ever sets
                // isShowDeleteAndEditView to true; it never clears it.
                switch (assetProcessingStatus.Status)
                {
                    case -1:
                        isShowDeleteAndEditView = true;
                        statusImg.gameObject.SetActive(false);
                        commodity.gameObject.SetActive(true);
                        break;
                    case 0:// 加载中
                        statusImg.gameObject.SetActive(true);
                        handleStatus.gameObject.SetActive(true);
                        waitStatus.gameObject.SetActive(false);
                        failStatus.gameObject.SetActive(false);
                        break;
                    case 1:// 待审核
                        statusImg.gameObject.SetActive(true);
                        handleStatus.gameObject.SetActive(false);
                        waitStatus.gameObject.SetActive(true);
                        failStatus.gameObject.SetActive(false);
                        break;
                    case 2:// 失败
                        isShowDeleteAndEditView = true;
                        statusImg.gameObject.SetActive(true);
                        handleStatus.gameObject.SetActive(false);
                        waitStatus.gameObject.SetActive(false);
                        failStatus.gameObject.SetActive(true);
                        UITipListener.Get(failStatus.gameObject).SetTextInfo(personalAsset.Tips, 0.2f);
                        break;
                }
            }
        });
    }

    /// <summary>
    /// Subset of the active language table whose keys contain the GoodTemplate prefix. It is
    /// rebuilt on every language change.
    /// </summary>
    Dictionary<string, string> dicLauguageCache = new Dictionary<string, string>();
    /// <summary>
    /// Chinese reads DicLauguageCache_CN and every other language reads DicLauguageCache. The
    /// result is then applied to the whole child tree starting at this entry.
    /// </summary>
    private void ChangeLanguageEvent(LauguageType lauguageType)
    {
        // Cleared first because Dictionary.Add throws on a duplicate key, and the same keys come
        // back on each change.
        dicLauguageCache.Clear();
        if (lauguageType == LauguageType.Chinese)
        {
            foreach (var item in Singleton<LanguageManager>.Instance.DicLauguageCache_CN)
            {
                if (item.Key.Contains("MyGoodView.SupScrollView.GoodTemplate."))
                    dicLauguageCache.Add(item.Key, item.Value);
            }
        }
        else
        {
            foreach (var item in Singleton<LanguageManager>.Instance.DicLauguageCache)
            {
                if (item.Key.Contains("MyGoodView.SupScrollView.GoodTemplate."))
                    dicLauguageCache.Add(item.Key, item.Value);
            }
        }
        ChangeLauguage(transform, null);
    }

    /// <summary>
    /// Walks every descendant and gives each Text a translated value when a table key matches its
    /// path. The path is built as dot-joined object names, starting with the name of the transform
    /// first passed in. Children are visited before the Text check on the same node, so a Text that
    /// has children is still handled. The transform passed in at the top is only a path prefix; its
    /// own Text is never checked.
    /// </summary>
    public void ChangeLauguage(Transform trasform, string path = null)
    {
        // With a null path and a root named R, localPath is "R."; recursing into child
        // DeleteAndEditView gives "R.DeleteAndEditView.", and so on.
        string localPath = path + trasform.name + ".";
        foreach (Transform transform in trasform)
        {
            if (transform.childCount > 0)
                ChangeLauguage(transform, localPath);

            Text text = transform.GetComponent<Text>();
            if (text != null)
            {
                foreach (var item in dicLauguageCache)
                {
                    // Drops everything up to the first dot, i.e. the root name. Example:
                    // "R.DeleteAndEditView.BrandAndPrice.Brand" becomes
                    // "DeleteAndEditView.BrandAndPrice.Brand".
                    string key = (localPath + text.gameObject.name).Substring((localPath + text.gameObject.name).IndexOf('.') + 1);
                    // Last dot segment of the table key. For
                    // "MyGoodView.SupScrollView.GoodTemplate.DeleteAndEditView.BrandAndPrice.Brand"
                    // this is "Brand".
                    string _key = item.Key.Split('.')[item.Key.Split('.').Length - 1];
                    // Requires both that the key contains the relative path and that its last
                    // segment equals the object name. This stops a Text named "Name" matching a
                    // key that merely contains "Name" somewhere in the middle.
                    if (item.Key.Contains(key) && _key.Equals(text.gameObject.name))
                    {
                        // An empty translation keeps the current text, but the loop still stops at
                        // the first matching key.
                        if (!string.IsNullOrEmpty(item.Value))
                            text.text = item.Value;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the drag panel, and shows the asset GUID only while Ctrl is held and the edit panel is
    /// open. If the panel is closed, the GUID's visibility is left untouched.
    /// </summary>
    private void Update()
    {
        if (dragItem != null)
        {
            dragItem.Update();
        }

        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (deleteAndEditView.gameObject.activeSelf)
            {
                personalAssetGuid.gameObject.SetActive(true);
            }
        }
        else
        {
            if (deleteAndEditView.gameObject.activeSelf)
            {
                personalAssetGuid.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// These four callbacks are replaced on every FillData call. Edit, tag and price call them
    /// without a null check, so they must be supplied.
    /// </summary>
    public Action<int> DeleteAction;
    public Action<string, EditType> EditAction;
    public Action<List<int>> TagSelectHandler;
    public Action<GoodDetails> EditBrandAndPriceHandler;

    /// <summary>
    /// False while the asset editor is being opened from EditBtnClick; in that state MouseEnter
    /// refuses to show the edit panel.
    /// </summary>
    bool isDownloadSuccess = true;

    /// <summary>
    /// Cancels an editor open in progress. It hides the progress overlay, lets hovering show the
    /// panel again, and closes the asset editor.
    /// </summary>
    private void ModelDownloadCloseHandler(GameObject obj)
    {
        modelDownload.SetActive(false);
        isDownloadSuccess = true;
        AssetEditorHelper.Close();
    }

    private void EditPriceBtnHandler(GameObject obj)
    {
        // Registers this entry as the current item in MyGoodModel before the handler runs, so
        // whatever the handler opens can reach back to it.
        Singleton<MyGoodModel>.Instance.myGood = this;
        EditBrandAndPriceHandler(this.selectGoodsDetails);
    }

    /// <summary>
    /// Same registration as the price edit, then passes the asset's current tag id list to the
    /// owner.
    /// </summary>
    private void TagSelectBtnClick()
    {
        Singleton<MyGoodModel>.Instance.myGood = this;
        TagSelectHandler(personalAsset.TagIds);
    }

    /// <summary>
    /// Asks for confirmation with the current style name, then deletes on the server. Local state
    /// is touched only after an OK reply.
    /// </summary>
    private void DeldeteBtnClick()
    {
        // Copied into a local so that the confirmation and request callbacks use the asset that
        // was shown when the button was clicked, even if FillData rebinds the entry meanwhile.
        string assetId = personalAsset.Id;
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Deletions + "：" + txName, MessageInfoStr.Sure, MessageInfoStr.Cancel, string.Empty, () =>
         {
             Debug.Log(assetId);
             APIHelper.DeleteAsset(assetId, (r, s) =>
             {
                 if (s == HTTPStatus.OK)
                 {
                     Debug.Log("删除成功");
                     // Drops the matching upload record by guid. If none matches, Find yields null
                     // and List.Remove simply returns false.
                     Singleton<UploadResourceModel>.Instance.ResourceItemList.Remove(Singleton<UploadResourceModel>.Instance.ResourceItemList.Find(c => c.guid == assetId));
                     DeleteAction?.Invoke(index);
                 }
             });
         });
    }

    /// <summary>
    /// Closes the panel only if it could have been opened, i.e. the status gate is set.
    /// </summary>
    private void MouseExit(GameObject obj)
    {
        if (isShowDeleteAndEditView)
            deleteAndEditView.gameObject.SetActive(false);
    }

    private void MouseEnter(GameObject obj)
    {
        if (isShowDeleteAndEditView)
        {
            if (isDownloadSuccess)
            {
                deleteAndEditView.gameObject.SetActive(true);
                // Moves the entry to the end of its parent's children, so Unity UI draws it and
                // its panel on top of neighbouring entries.
                transform.SetAsLastSibling();
            }
        }
    }

    #region UIClickListener
    /// <summary>
    /// The three buttons' labels turn white on hover and return to grey (193 of 255 per channel) on
    /// exit.
    /// </summary>
    private void EditBtnMouseEnterHandler(GameObject obj)
    {
        editBtn.GetComponentInChildren<Text>().color = new Color(1f, 1f, 1f);
    }


    private void EditMouseExitHandler(GameObject obj)
    {
        editBtn.GetComponentInChildren<Text>().color = new Color(193f / 255f, 193f / 255f, 193f / 255f);
    }

    private void DeleteBtnMouseEnterHandler(GameObject obj)
    {
        deleteBtn.GetComponentInChildren<Text>().color = new Color(1f, 1f, 1f);
    }


    private void DeleteBtnMouseExitHandler(GameObject obj)
    {
        deleteBtn.GetComponentInChildren<Text>().color = new Color(193f / 255f, 193f / 255f, 193f / 255f);
    }

    private void TagBtnMouseEnter(GameObject obj)
    {
        tagBtn.GetComponentInChildren<Text>().color = new Color(1f, 1f, 1f);
    }


    private void TagBtnMouseExit(GameObject obj)
    {
        tagBtn.GetComponentInChildren<Text>().color = new Color(193f / 255f, 193f / 255f, 193f / 255f);
    }
    #endregion

    private Color successingColor = new Color(1f, 1f, 1f);
    private Color waitColor = new Color(125f / 255, 217f / 255, 58f / 255);
    private Color failColor = new Color(243f / 255, 8f / 255, 0f / 255);

    /// <summary>
    /// Opens the asset editor for this asset with a progress overlay. On success it tells the owner
    /// which style to edit. While it runs, the hover panel is hidden and blocked.
    /// </summary>
    public void EditBtnClick()
    {
        if (isShowDeleteAndEditView)
            deleteAndEditView.gameObject.SetActive(false);
        isDownloadSuccess = false;

        // Both ids are captured now, so hovering another thumbnail during the download does not
        // change which style EditAction receives.
        string assetId = personalAsset.Id;
        string styleID = curStyleID;
        modelDownload.SetActive(true);
        modelDownloadProgress.fillAmount = 0;
        modelDownloadValue.text = "0%";
        AssetEditorHelper.Open(assetId, (status, progress) =>
        {
            // The entry may be destroyed while the download runs; Unity's overloaded null check
            // then reports the Image as null and the update is skipped.
            if (modelDownloadProgress == null)
            {
                return;
            }

            if (status == AssetStatus.Downloading)
            {
                modelDownloadProgress.fillAmount = progress;
                // Progress is rounded to two decimals and scaled, e.g. 0.25 shows "25%".
                modelDownloadValue.text = Math.Round(progress, 2) * 100 + "%";
            }
            else
            {
                // Any status other than Downloading shows a loading text and re-creates the
                // LanguageItem on that label.
                modelDownloadValue.text = "加载中...";
                if (modelDownloadValue.gameObject.GetComponent<LanguageItem>())
                {
                    GameObject.Destroy(modelDownloadValue.gameObject.GetComponent<LanguageItem>());
                }
                modelDownloadValue.gameObject.AddComponent<LanguageItem>();
            }
        },
        (y) =>
        {
            // Runs on both success and failure, so hovering is unblocked and the overlay is hidden
            // either way.
            isDownloadSuccess = true;
            modelDownload.SetActive(false);
            if (!y)
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.Open_Material_Failure);
                return;
            }

            // Sets the edit mode on ModelEditModel before calling EditAction, so the owner sees
            // Edit mode when it runs.
            Singleton<ModelEditModel>.Instance.editType = EditType.Edit;
            EditAction(styleID, EditType.Edit);
        });
    }

    /// <summary>
    /// Binds the entry to an asset. It resets the gates and overlays so state from an earlier
    /// binding does not carry over, then sets up the name, thumbnails, goods details and status.
    /// The first style is the initial selection.
    /// </summary>
    public void FillData(MJTextureLoader loader, int index, PersonalAsset personalAsset, Action<int> DeleteAction, Action<string, EditType> EditAction, Action<List<int>> TagSelectHandler, Action<GoodDetails> EditBrandAndPriceHandler)
    {
        isDownloadSuccess = true;
        isShowDeleteAndEditView = false;
        statusImg.gameObject.SetActive(false);
        commodity.gameObject.SetActive(false);

        // Enclosing ScrollRect used by OnBeginDrag/OnDrag/OnEndDrag; drags on the entry before
        // FillData find no ScrollRect.
        scrollRect = this.GetComponentInParent<ScrollRect>();
        this.index = index;
        this.personalAsset = personalAsset;
        this.loader = loader;
        this.DeleteAction = DeleteAction;
        this.EditAction = EditAction;
        this.TagSelectHandler = TagSelectHandler;
        this.EditBrandAndPriceHandler = EditBrandAndPriceHandler;

        personalAssetGuid.text = personalAsset.Id;

        // txName is the name shown in the delete confirmation; it falls back to empty when there
        // are no styles.
        if (personalAsset.Styles != null && personalAsset.Styles.Count > 0)
            txName = personalAsset.Styles[0].Name;
        else
            txName = string.Empty;

        // Fewer than five styles hides the arrow buttons and shifts the strip to x = -47. Five or
        // more puts it back at x = 0 and shows the arrows. The y position is kept in both cases.
        if (personalAsset.Styles.Count < 5)
        {
            leftMoveBtn.gameObject.SetActive(false);
            rightMoveBtn.gameObject.SetActive(false);
            transform.Find("GoodItemList").GetComponent<RectTransform>().anchoredPosition = new Vector2(-47f, transform.Find("GoodItemList").GetComponent<RectTransform>().anchoredPosition.y);
        }
        else
        {
            transform.Find("GoodItemList").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, transform.Find("GoodItemList").GetComponent<RectTransform>().anchoredPosition.y);
            leftMoveBtn.gameObject.SetActive(true);
            rightMoveBtn.gameObject.SetActive(true);
        }
        if (this.personalAsset.Styles.Count != 0)
        {
            goodName.text = personalAsset.Styles[0].Name;
            // curStyleID is what EditBtnClick sends to EditAction; sendName tags the pending
            // thumbnail request.
            curStyleID = personalAsset.Styles[0].Id;
            sendName = personalAsset.Styles[0].Id.ToString();

            selectGoodsDetails.assetStyleId = personalAsset.Styles[0].Id;
            selectGoodsDetails.Name = personalAsset.Styles[0].Name;

            // The callback compares against sendName as it is when the texture arrives. If the
            // entry has been rebound to another style since, the late texture is ignored.
            Singleton<MyGoodModel>.Instance.LoadTexture(index, personalAsset.Styles[0].Thumb, personalAsset.Styles[0].Id.ToString(), rawImage, (text, name) =>
            {
                if (sendName.Equals(name))
                {
                    rawImage.texture = text;
                }
            });

            // A style with no GoodsId gets its details reset to empty values and price "0" instead
            // of a server lookup.
            if (!string.IsNullOrEmpty(personalAsset.Styles[0].GoodsId))
            {
                APIHelper.GetGoodsDetails(personalAsset.Styles[0].GoodsId, (GoodsDetails goodsDetails, HTTPStatus httpStatus) =>
                {
                    if (httpStatus == HTTPStatus.OK)
                    {
                        // Copies the reply into selectGoodsDetails and shows the brand as
                        // "Brand-Sort", or just Brand when there is no sort name.
                        this.selectGoodsDetails.Id = goodsDetails.Id;
                        this.selectGoodsDetails.SKU = goodsDetails.SKU;
                        this.selectGoodsDetails.BrandId = goodsDetails.BrandId;
                        this.selectGoodsDetails.BrandName = goodsDetails.BrandName;
                        this.selectGoodsDetails.BrandSortId = goodsDetails.BrandSortId;
                        this.selectGoodsDetails.BrandSortName = goodsDetails.BrandSortName;
                        this.selectGoodsDetails.Price = goodsDetails.Price.ToString();
                        this.selectGoodsDetails.Link = goodsDetails.Link;

                        brand.text = string.IsNullOrEmpty(goodsDetails.BrandSortName) ? goodsDetails.BrandName : goodsDetails.BrandName + "-" + goodsDetails.BrandSortName;
                        price.text = goodsDetails.Price.ToString();
                        link.text = goodsDetails.Link;
                    }
                });
            }
            else
            {
                this.selectGoodsDetails.Id = string.Empty;
                this.selectGoodsDetails.SKU = string.Empty;
                this.selectGoodsDetails.BrandId = 0;
                this.selectGoodsDetails.BrandName = string.Empty;
                this.selectGoodsDetails.BrandSortId = 0;
                this.selectGoodsDetails.BrandSortName = string.Empty;
                this.selectGoodsDetails.Price = "0";
                this.selectGoodsDetails.Link = string.Empty;

                brand.text = string.Empty;
                price.text = string.Empty;
                link.text = string.Empty;
            }
        }
        else
        {
            // An asset without styles shows its own name and the "no_tex" sprite, and no goods
            // lookup is made.
            goodName.text = personalAsset.Name;
            rawImage.texture = Singleton<UIManager>.Instance.GetSprite("no_tex").texture;
        }

        // Only -1 and 2 enable the hover panel. -1 shows the commodity mark and no overlay; 0, 1
        // and 2 each show one overlay text. For 2, the fail text shows personalAsset.Tips as a
        // tooltip. Other values leave the overlays hidden, as reset at the top.
        switch (personalAsset.Status)
        {
            case -1:
                isShowDeleteAndEditView = true;
                statusImg.gameObject.SetActive(false);
                commodity.gameObject.SetActive(true);
                break;
            case 0:// 加载中
                statusImg.gameObject.SetActive(true);
                handleStatus.gameObject.SetActive(true);
                waitStatus.gameObject.SetActive(false);
                failStatus.gameObject.SetActive(false);
                break;
            case 1:// 待审核
                statusImg.gameObject.SetActive(true);
                handleStatus.gameObject.SetActive(false);
                waitStatus.gameObject.SetActive(true);
                failStatus.gameObject.SetActive(false);
                break;
            case 2:// 失败
                isShowDeleteAndEditView = true;
                statusImg.gameObject.SetActive(true);
                handleStatus.gameObject.SetActive(false);
                waitStatus.gameObject.SetActive(false);
                failStatus.gameObject.SetActive(true);
                UITipListener.Get(failStatus.gameObject).SetTextInfo(personalAsset.Tips, 0.2f);
                break;
        }

        // Runs last, so curgoodItemStyle ends up as the first style of the new asset.
        CreateStylesImage(personalAsset);
    }

    private void StatusMouseExit(GameObject obj)
    {

    }
    private void StatusMouseEnter(GameObject obj)
    {

    }

    private string curStyleID;
    public GoodItemStyle curgoodItemStyle;
    /// <summary>
    /// Rebuilds the thumbnail strip under GoodItemList/Content from the RawImageitem template, one
    /// clone per style in list order.
    /// </summary>
    private void CreateStylesImage(PersonalAsset goodsDetail)
    {
        // Clears clones left by an earlier binding.
        Transform goodsDetailContent = transform.Find("GoodItemList/Content");
        foreach (Transform objects in goodsDetailContent)
        {
            UnityEngine.Object.Destroy(objects.gameObject);
        }

        Transform goodsRawImage = transform.Find("GoodItemList/RawImageitem");
        for (int i = 0; i < goodsDetail.Styles.Count; i++)
        {
            //创建小图预设
            GameObject RawImageitem = UnityEngine.Object.Instantiate(goodsRawImage.gameObject, goodsDetailContent);
            RawImage rawImage = RawImageitem.transform.GetComponent<RawImage>();
            var goodItemStyle = RawImageitem.GetComponent<GoodItemStyle>();
            RawImageitem.SetActive(true);
            // Each clone gets its own AssetStyle built from the style's fields. Hover handlers
            // read style data from the clone, not from personalAsset.
            goodItemStyle.goodsStyle = new AssetStyle();
            goodItemStyle.goodsStyle.Thumb = goodsDetail.Styles[i].Thumb;
            goodItemStyle.goodsStyle.Id = goodsDetail.Styles[i].Id;
            goodItemStyle.goodsStyle.Name = goodsDetail.Styles[i].Name;
            goodItemStyle.goodsStyle.GoodsId = goodsDetail.Styles[i].GoodsId;
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.ModelBase, goodsDetail.Styles[i].Thumb, rawImage);
            // The first clone is highlighted orange and becomes curgoodItemStyle, matching the
            // selection made in FillData.
            if (i == 0)
            {
                RawImageitem.transform.Find("Image").GetComponent<Image>().color = new Color(250f / 255, 140f / 255, 19f / 255);
                curgoodItemStyle = goodItemStyle;
            }

            // Hover selects the style. Drag events are forwarded to the strip's ScrollRect so
            // dragging a thumbnail scrolls the strip.
            UIClickListener.Get(RawImageitem).MouseEnterHandler = GoodsDetailStyleMouseEnter;
            UIDragListener.Get(RawImageitem).DragHandler = GoodsDetailStyleOnDragHandler;
            UIDragListener.Get(RawImageitem).BeginDragHandler = GoodsDetailStyleOnBeginDragHandler;
            UIDragListener.Get(RawImageitem).EndDragHandler = GoodsDetailStyleOnEndDragDragHandler;
        }
    }

    /// <summary>
    /// Makes the hovered thumbnail the current style. The preview, name, goods details and
    /// curStyleID all follow it, and the other thumbnails are greyed.
    /// </summary>
    private void GoodsDetailStyleMouseEnter(GameObject obj)
    {
        // Thumbnail → Content → GoodItemList → this entry, so this finds the entry's own large
        // preview image.
        RawImage rawImage = obj.transform.parent.parent.parent.Find("RawImage").transform.GetComponent<RawImage>();

        GoodItemStyle goodItemStyle = obj.GetComponent<GoodItemStyle>();
        curgoodItemStyle = goodItemStyle;
        string path = goodItemStyle.goodsStyle.Thumb;
        // The delete confirmation then names the hovered style.
        txName = goodItemStyle.goodsStyle.Name;
        obj.transform.Find("Image").GetComponent<Image>().color = new Color(250f / 255, 140f / 255, 19f / 255);
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.ModelBase, path, rawImage);

        selectGoodsDetails.assetStyleId = goodItemStyle.goodsStyle.Id;
        selectGoodsDetails.Name = goodItemStyle.goodsStyle.Name;
        goodName.text = selectGoodsDetails.Name;

        // Same lookup and reset as in FillData, now keyed on the hovered style's GoodsId.
        if (!string.IsNullOrEmpty(goodItemStyle.goodsStyle.GoodsId))
        {
            APIHelper.GetGoodsDetails(goodItemStyle.goodsStyle.GoodsId, (GoodsDetails goodsDetails, HTTPStatus httpStatus) =>
            {
                if (httpStatus == HTTPStatus.OK)
                {
                    this.selectGoodsDetails.Id = goodsDetails.Id;
                    this.selectGoodsDetails.SKU = goodsDetails.SKU;
                    this.selectGoodsDetails.BrandId = goodsDetails.BrandId;
                    this.selectGoodsDetails.BrandName = goodsDetails.BrandName;
                    this.selectGoodsDetails.BrandSortId = goodsDetails.BrandSortId;
                    this.selectGoodsDetails.BrandSortName = goodsDetails.BrandSortName;
                    this.selectGoodsDetails.Price = goodsDetails.Price.ToString();
                    this.selectGoodsDetails.Link = goodsDetails.Link;

                    brand.text = string.IsNullOrEmpty(goodsDetails.BrandSortName) ? goodsDetails.BrandName : goodsDetails.BrandName + "-" + goodsDetails.BrandSortName;
                    price.text = goodsDetails.Price.ToString();
                    link.text = goodsDetails.Link;
                }
            });
        }
        else
        {
            this.selectGoodsDetails.Id = string.Empty;
            this.selectGoodsDetails.SKU = string.Empty;
            this.selectGoodsDetails.BrandId = 0;
            this.selectGoodsDetails.BrandName = string.Empty;
            this.selectGoodsDetails.BrandSortId = 0;
            this.selectGoodsDetails.BrandSortName = string.Empty;
            this.selectGoodsDetails.Price = "0";
            this.selectGoodsDetails.Link = string.Empty;

            brand.text = string.Empty;
            price.text = string.Empty;
            link.text = string.Empty;
        }

        // From here on, EditBtnClick opens this style.
        curStyleID = goodItemStyle.goodsStyle.Id;
        ChangeNoSelectStyleColor(obj);
    }

    private void ChangeNoSelectStyleColor(GameObject obj)
    {
        // Greys every sibling under Content except the hovered one (163 of 255 per channel).
        foreach (Transform trans in obj.transform.parent)
        {
            if (obj.transform != trans)
            {
                trans.transform.Find("Image").GetComponent<Image>().color = new Color(163f / 255, 163f / 255, 163f / 255);
            }
        }
    }

    private ScrollRect scrollRect;
    /// <summary>
    /// Unity delivers a drag to the nearest drag handler, so this entry would otherwise swallow
    /// drags; passing them on lets the outer list scroll.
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

    /// <summary>
    /// Forwards thumbnail drags to the inner strip's ScrollRect, found again by path on every
    /// event.
    /// </summary>
    public void GoodsDetailStyleOnDragHandler(PointerEventData eventData)
    {
        transform.Find("GoodItemList").GetComponent<ScrollRect>().OnDrag(eventData);
    }

    public void GoodsDetailStyleOnBeginDragHandler(PointerEventData eventData)
    {
        transform.Find("GoodItemList").GetComponent<ScrollRect>().OnBeginDrag(eventData);
    }

    public void GoodsDetailStyleOnEndDragDragHandler(PointerEventData eventData)
    {
        transform.Find("GoodItemList").GetComponent<ScrollRect>().OnEndDrag(eventData);
    }

    /// <summary>
    /// Each click tweens the strip content 44 units over 0.1 s. Left adds 44 (e.g. x = -88 becomes
    /// -44), and right subtracts 44.
    /// </summary>
    private void LeftMoveBtnHandler(GameObject obj)
    {
        float a = transform.Find("GoodItemList").GetComponent<ScrollRect>().content.GetComponent<RectTransform>().anchoredPosition.x;
        transform.Find("GoodItemList").GetComponent<ScrollRect>().content.GetComponent<RectTransform>().DOAnchorPosX(a + 44f, 0.1f).Play();
    }

    private void RightMoveBtnHandler(GameObject obj)
    {
        float a = transform.Find("GoodItemList").GetComponent<ScrollRect>().content.GetComponent<RectTransform>().anchoredPosition.x;
        transform.Find("GoodItemList").GetComponent<ScrollRect>().content.GetComponent<RectTransform>().DOAnchorPosX(a - 44f, 0.1f).Play();
    }
}
