/*
 * Drives one tile in an asset library grid. It fills the tile from an AssetItem, shows hover
 * controls, toggles the favourite flag through APIHelper, and turns pointer gestures into either
 * list scrolling or placing the asset in the scene. Pointer down hands the gesture to a DragPanel,
 * which Update ticks each frame and which reports drag start and end back through ImageBeginDrag
 * and ImageEndDrag. While no dragging icon exists, drags are also forwarded to the parent
 * ScrollRect so the list still scrolls. Scene placement waits for AssetHelper.SyncAssetDetail to
 * return the detail, then raises DragModelToScene or InstantiateModel on EventDispatcher.
 */
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WaterElectricityItem : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler
{
    private RawImage rawImage;
    private Text sortName;
    private ButtonView info;
    private GameObject mask;
    private Button addBtn;
    /// <summary>
    /// True means the current item counts as favourited; CollectBtnClick reads it to choose which
    /// request to send, and the request callbacks flip it.
    /// </summary>
    private bool isCollect = true;
    private bool isCollectView = true;
    private GameObject bor;
    public DragPanel dragItem;
    private RectTransform m_Transform;
    private AssetItem item;
    private ScrollRect scrollRect;
    private Button collectBtn;
    private Button commentBtn;
    /// <summary>
    /// Gates only the favourite button on hover; the comment button shows regardless.
    /// </summary>
    private bool show = true;
    private Action<GameObject, AssetItem, bool> InfoViewAction;
    private Action<int> deleteAction;
    /// <summary>
    /// Id of the item last bound by FillItem, compared against in the thumbnail callback.
    /// </summary>
    private string sendName;
    private int index;

    private void Awake()
    {
        // Each child is looked up by name, so each must exist under this tile or Find returns null
        // and GetComponent throws.
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();
        info = transform.Find("Info").GetComponent<ButtonView>();
        mask = transform.Find("Mask").gameObject;
        addBtn = mask.transform.Find("addBtn").GetComponent<Button>();
        bor = transform.Find("bor").gameObject;
        sortName = transform.Find("Name").GetComponent<Text>();
        collectBtn = transform.Find("CollectBtn").GetComponent<Button>();
        commentBtn = transform.Find("CommentBtn").GetComponent<Button>();

        m_Transform = transform as RectTransform;
        // The DragPanel works on this tile's own RectTransform, and its begin and end hooks lead
        // into the asset-detail lookups below.
        dragItem = new DragPanel(m_Transform, Direction.Honrizontal, false);

        dragItem.OnEndDrag = (item) =>
        {
            ImageEndDrag(item);
        };
        dragItem.OnBeginDrag = (item) =>
        {
            ImageBeginDrag(item);
        };

        info.button.onClick.AddListener(InfoClick);
        collectBtn.onClick.AddListener(CollectBtnClick);
        commentBtn.onClick.AddListener(CommentBtnClick);

        UIClickListener.Get(collectBtn.gameObject).MouseEnterHandler = BtnMouseEnter;
        UIClickListener.Get(collectBtn.gameObject).MouseExitHandler = BtnMouseExit;

        UIClickListener.Get(commentBtn.gameObject).MouseEnterHandler = BtnMouseEnter;
        UIClickListener.Get(commentBtn.gameObject).MouseExitHandler = BtnMouseExit;
        // Both hover buttons start hidden; MouseEnter reveals them.
        commentBtn.gameObject.SetActive(false);
        collectBtn.gameObject.SetActive(false);
    }

    private void BtnMouseExit(GameObject obj)
    {
        // Same near-black colour as on enter, with alpha 100/255 at rest against 200/255 under the
        // pointer.
        obj.GetComponent<Image>().color = new Color(3f / 255f, 3f / 255f, 3f / 255f, 100f / 255f);
    }

    private void BtnMouseEnter(GameObject obj)
    {
        obj.GetComponent<Image>().color = new Color(3f / 255f, 3f / 255f, 3f / 255f, 200f / 255f);
    }

    private void CommentBtnClick()
    {
        Debug.Log("评论窗口");
        Singleton<UIManager>.Instance.ShowUI(UIType.CommentView, null, item, Input.GetKey(KeyCode.LeftShift));
    }

    private void CollectBtnClick()
    {
        if (!isCollect)
        {
            APIHelper.FavoriteAsset(item.Id, (s, status) =>
            {
                collectBtn.transform.Find("Image").GetComponent<Image>().color = new Color(250f / 255f, 130f / 255f, 20f / 255f);
                isCollect = true;
            });
        }
        else
        {
            APIHelper.UnfavoriteAsset(item.Id, (empty, status) =>
            {
                // Unfavouriting changes the star and flag only on HTTPStatus.Success; on any other
                // status both stay as they were.
                if (status == HTTPStatus.Success)
                {
                    collectBtn.transform.Find("Image").GetComponent<Image>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
                    isCollect = false;
                }
            });
        }
    }

    private void Start()
    {
        // Nearest ScrollRect up the hierarchy; the drag handlers forward events to it.
        scrollRect = GetComponentInParent<ScrollRect>();
    }

    private void Update()
    {
        if (dragItem != null)
        {
            // The DragPanel is ticked once per frame while it exists.
            dragItem.Update();
        }
    }

    private void ImageEndDrag(GameObject go)
    {
        Vector2 pos = Vector2.one;

        // Maps the mouse into the UI root's local space through the UI camera, so it can be
        // compared with a fixed x bound.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<UIManager>.Instance.uiRoot.transform as RectTransform, Input.mousePosition, Singleton<UIManager>.Instance.uiCamera, out pos);

        // A release left of this bound places nothing: pos.x = -700 returns here, pos.x = 0 goes
        // on to fetch the detail.
        if (pos.x < -670)
        {
            return;
        }
        AssetHelper.SyncAssetDetail(item, detail =>
        {
            var goodsItem = (GoodsItem)detail;
            if (goodsItem != null)
            {
                Ray ray;
                // In VR the ray runs from the left controller toward the first cursor; otherwise
                // it is cast from the main camera through the mouse.
                if (CameraControl.Instance.CurrentView == CameraView.VRView)
                {
                    ViveControllerInput vcInput = ViveControllerInput.Instance;
                    ray = new Ray(vcInput.ControllerManager.left.transform.position, (vcInput.Cursors[0].position - vcInput.ControllerManager.left.transform.position).normalized);
                }
                else
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                }

                if (goodsItem.Parts != null)
                {
                    //缓存附加品
                    GlobalValue.CacheAddOns(goodsItem.Parts);
                }

                // Layers MD and CK, and in VR any ResType above 10, go through DragModelToScene;
                // every other asset is instantiated along the ray.
                if (goodsItem.Layer == "MD" || goodsItem.Layer == "CK" || (CameraControl.Instance.CurrentView == CameraView.VRView && goodsItem.ResType > 10))
                {
                    //如果是门窗
                    EventDispatcher.TriggerEvent(MyEventType.DragModelToScene, goodsItem);
                }
                else
                {
                    EventDispatcher.TriggerEvent(MyEventType.InstantiateModel, goodsItem, ray);
                }
            }
        });
    }

    private void ImageBeginDrag(GameObject go)
    {
        // Assets with ResType above 10, outside MD and CK and outside VR, are placed as soon as
        // the drag begins, and the dragging icon is destroyed so no image follows the pointer;
        // other assets are left to the end-of-drag path.
        AssetHelper.SyncAssetDetail(item, detail =>
        {
            var goodsItem = (GoodsItem)detail;
            //如果是附加品、整体背景
            if (goodsItem.ResType > 10 &&
                goodsItem.Layer != "MD" && goodsItem.Layer != "CK" && CameraControl.Instance.CurrentView != CameraView.VRView)
            {
                if (goodsItem.Parts != null)
                {
                    //缓存附加品
                    GlobalValue.CacheAddOns(goodsItem.Parts);
                }
                EventDispatcher.TriggerEvent(MyEventType.DragModelToScene, goodsItem);
                Destroy(dragItem.m_DraggingIcon);
            }
        });
    }

    public void FillItem(AssetItem item, int index, Action<GameObject, AssetItem, bool> action)
    {
        //默认白色
        collectBtn.transform.Find("Image").GetComponent<Image>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);

        // Rebinds a possibly reused tile to a new item: stores the index and info callback, names
        // the objects by index and id, and requests the thumbnail.
        this.index = index;
        InfoViewAction = action;
        // The library lists no favourites, so each fill starts the star white, whatever the tile
        // showed before.
        isCollect = false;
        isCollectView = isCollect;
        this.item = item;
        gameObject.name = index.ToString();
        // The displayed name is cut by StringUtility.CutString with a length of 12.
        sortName.text = StringUtility.CutString(item.Name, 12, true);
        rawImage.transform.name = item.Id.ToString();
        sendName = item.Id.ToString();
        if (isCollect)
        {
            collectBtn.transform.Find("Image").GetComponent<Image>().color = new Color(250f / 255f, 130f / 255f, 20f / 255f);
        }
        // The texture arrives later; the name check against sendName keeps a late texture for an
        // earlier item from being drawn after the tile has been refilled.
        Singleton<MaterialLibraryModel>.Instance.LoadTexture(index, item.Thumb, item.Id.ToString(), rawImage, (text, name) =>
         {
             if (sendName.Equals(name))
             {
                 rawImage.texture = text;
             }
         });

        // The handlers are assigned rather than added, so refilling the same tile replaces them
        // instead of stacking them.
        UIClickListener.Get(gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = MouseExit;
        UIClickListener.Get(addBtn.gameObject).ClickHandler = PutInfo;
    }

    private void InfoClick()
    {
        if (InfoViewAction != null)
        {
            // Whether LeftShift is held at click time goes to the callback as the third argument.
            InfoViewAction(info.gameObject, item, Input.GetKey(KeyCode.LeftShift));
        }
    }

    private void PutInfo(GameObject obj)
    {
        // Builds the dragging image from the current thumbnail, as a plain click does in
        // OnPointerUp, with 512 as the last argument.
        dragItem.CreateImage(rawImage.rectTransform, rawImage.texture, 512);
    }

    private void MouseExit(GameObject obj)
    {
        mask.gameObject.SetActive(false);
        // Alpha 0 hides the border; MouseEnter restores an opaque orange one.
        bor.GetComponent<Image>().color = new Color(185f / 255f, 185f / 255f, 185f / 255f, 0f);
        collectBtn.gameObject.SetActive(false);
        commentBtn.gameObject.SetActive(false);
    }

    private void MouseEnter(GameObject obj)
    {
        mask.gameObject.SetActive(true);
        bor.GetComponent<Image>().color = new Color(250f / 255f, 140f / 255f, 20f / 255f);
        commentBtn.gameObject.SetActive(true);
        if (show)
        {
            collectBtn.gameObject.SetActive(true);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Until a dragging icon exists the gesture scrolls the list; once one is created the
        // ScrollRect gets no more OnDrag calls, while DragPanel still gets every one.
        if (!dragItem.m_DraggingIcon)
        {
            scrollRect.OnDrag(eventData);
        }
        //拖出来之后会触发拖拽

        isDraging = true;
        // Unity calls OnPointerUp before OnEndDrag, so this flag is still set on the release that
        // ends a drag and OnPointerUp does not treat it as a click.
        dragItem.Drag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The ScrollRect gets end-of-drag on every drag, even one that became an icon, because
        // OnBeginDrag always began it.
        scrollRect.OnEndDrag(eventData);

        isDraging = false;
        dragItem.EndDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // DragPanel begins on press, before Unity's drag threshold is passed and OnBeginDrag
        // fires.
        dragItem.BeginDrag(eventData);
    }

    private bool isDraging;

    public void OnPointerUp(PointerEventData eventData)//点击事件，尝试着放到场景
    {
        // A click without a drag applies the same ResType, layer and VR rule as ImageBeginDrag:
        // those assets are placed at once, and any other asset gets a dragging image made from the
        // thumbnail.
        if (!isDraging)
        {
            AssetHelper.SyncAssetDetail(item, detail =>
            {
                var goodsItem = (GoodsItem)detail;

                //如果是附加品、整体背景
                if (goodsItem.ResType > 10 &&
                    goodsItem.Layer != "MD" && goodsItem.Layer != "CK" && CameraControl.Instance.CurrentView != CameraView.VRView)
                {
                    if (goodsItem.Parts != null)
                    {
                        //缓存附加品
                        GlobalValue.CacheAddOns(goodsItem.Parts);
                    }
                    EventDispatcher.TriggerEvent(MyEventType.DragModelToScene, goodsItem);
                    Destroy(dragItem.m_DraggingIcon);
                }
                else
                {
                    dragItem.CreateImage(rawImage.rectTransform, rawImage.texture, 512);
                }
            });
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only the ScrollRect is told here; the DragPanel's drag already began in OnPointerDown.
        scrollRect.OnBeginDrag(eventData);
    }
}
