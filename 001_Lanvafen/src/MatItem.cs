/*
 * Drives one tile in a scrolling asset list: FillItem binds an AssetItem to it, loads its
 * thumbnail, wires hover and click handlers and builds the DragPanel that all drag handling goes
 * through. Pointer events go both to the parent ScrollRect, so the list can scroll, and to the
 * DragPanel, which moves a floating icon. When a drag leaves the panel or ends, the asset detail
 * is fetched and an event hands the goods to the scene. The collect button toggles the favorite
 * state through APIHelper, and in a favorites list it removes the tile through deleteAction. Awake
 * must run before FillItem, and FillItem before any pointer event, because dragItem only exists
 * after FillItem.
 */
using System;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MatItem : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler
{
    private RawImage rawImage;
    private Text sortName;
    private ButtonView info;
    private GameObject mask;
    private Button addBtn;
    private GameObject bor;
    /// <summary>
    /// Stays null until FillItem runs; Update checks for null, but the pointer handlers do not.
    /// </summary>
    public DragPanel dragItem;
    private RectTransform m_Transform;
    private AssetItem item;
    private ScrollRect scrollRect;

    private Button collectBtn;
    private Button commentBtn;
    private Action<GameObject, AssetItem, bool> InfoViewAction;
    /// <summary>
    /// Receives the tile's index, which is read back from gameObject.name as set in FillItem.
    /// </summary>
    private Action<int> deleteAction;
    /// <summary>
    /// Holds the id of the item bound most recently, so a thumbnail that finishes loading for an
    /// earlier item is ignored.
    /// </summary>
    private string sendName;
    /// <summary>
    /// Set in OnDrag and cleared in OnEndDrag; OnPointerUp uses it to tell a click from a drag.
    /// </summary>
    private bool isDraging;
    private bool isCollect = true;
    /// <summary>
    /// Fixed at fill time, while isCollect changes with each toggle; it decides whether
    /// unfavoriting removes the tile.
    /// </summary>
    private bool isCollectView = true;
    /// <summary>
    /// False for private items, which keeps the collect button hidden on hover.
    /// </summary>
    private bool show = true;
    private int index;
    private void Awake()
    {
        // Children are looked up by exact name, so renaming them in the prefab makes these lookups
        // fail.
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();
        info = transform.Find("Info").GetComponent<ButtonView>();
        this.mask = transform.Find("Mask").gameObject;
        this.addBtn = mask.transform.Find("addBtn").GetComponent<Button>();
        bor = transform.Find("bor").gameObject;
        sortName = transform.Find("Name").GetComponent<Text>();
        collectBtn = transform.Find("CollectBtn").GetComponent<Button>();
        commentBtn = transform.Find("CommentBtn").GetComponent<Button>();
        this.m_Transform = this.transform as RectTransform;

        info.button.onClick.AddListener(InfoClick);
        collectBtn.onClick.AddListener(CollectBtnClick);
        commentBtn.onClick.AddListener(CommentBtnClick);
        UIClickListener.Get(collectBtn.gameObject).MouseEnterHandler = BtnMouseEnter;
        UIClickListener.Get(collectBtn.gameObject).MouseExitHandler = BtnMouseExit;
        UIClickListener.Get(commentBtn.gameObject).MouseEnterHandler = BtnMouseEnter;
        UIClickListener.Get(commentBtn.gameObject).MouseExitHandler = BtnMouseExit;
        commentBtn.gameObject.SetActive(false);
        collectBtn.gameObject.SetActive(false);
    }
    /// <summary>
    /// DragPanel calls this when the icon leaves the panel. Goods with ResType above 10, on a layer
    /// other than MD or CK, and outside VR view go to the scene at once and the floating icon is
    /// destroyed. ImageEndDrag handles the other cases.
    /// </summary>
    private void OutPanelAction(GameObject obj)
    {
        AssetHelper.SyncAssetDetail(item, (detail) =>
        {
            GoodsItem good = (GoodsItem)detail;
            if (good != null && good.ResType > 10 && good.Layer != "MD" && good.Layer != "CK" && CameraControl.Instance.CurrentView != CameraView.VRView)
            {
                if(good.Parts!=null)
                {
                    GlobalValue.CacheAddOns(good.Parts);
                }
                EventDispatcher.TriggerEvent(MyEventType.DragModelToScene, good);
                Destroy(dragItem.m_DraggingIcon);
            }
        });
        
    }
    private void BtnMouseExit(GameObject obj)
    {
        // Same colour as on enter; only the alpha differs, about 0.39 here and 0.78 there, so
        // hovering darkens the button.
        obj.GetComponent<Image>().color = new Color(0.011764706f, 0.011764706f, 0.011764706f, 0.39215687f);
    }
    private void BtnMouseEnter(GameObject obj)
    {
        obj.GetComponent<Image>().color = new Color(0.011764706f, 0.011764706f, 0.011764706f, 0.78431374f);
    }
    private void CommentBtnClick()
    {
        Debug.Log("评论窗口");
        Singleton<UIManager>.Instance.ShowUI(UIType.CommentView, null, item, Input.GetKey(KeyCode.LeftShift));
    }
    private void CollectBtnClick()
    {
        // isCollect false means the item is not a favorite yet, so the click adds it.
        if (!isCollect)
        {
            APIHelper.FavoriteAsset(item.Id, (s, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    Debug.Log("收藏成功");
                }
                collectBtn.transform.Find("Image").GetComponent<Image>().color = new Color(250 / 255f, 130 / 255f, 20 / 255f);
                isCollect = true;
            });
        }
        else
        {
            APIHelper.UnfavoriteAsset(item.Id, (empty, status) =>
            {
                // State and colour change only on an OK status; on any other status the button
                // stays as it was.
                if (status == HTTPStatus.OK)
                {
                    collectBtn.transform.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1);
                    isCollect = false;
                    Debug.Log("取消收藏");
                    if (isCollectView)
                    {
                        // The index parsed from the object name is passed back so the owner can
                        // drop this tile from the favorites list.
                        deleteAction(int.Parse(this.gameObject.name));
                    }
                }
            });
        }
    }

    void Start()
    {
        scrollRect = GetComponentInParent<ScrollRect>();
    }
    void Update()
    {
        if (dragItem != null)
        {
            // dragItem is created with new, not added as a component, so it is ticked from here
            // each frame.
            dragItem.Update();
        }
    }
    private void ImageEndDrag(GameObject go)
    {
        Vector2 out1 = new Vector2(1, 1);
        // Converts the mouse position into the UI root's local space. A drop with local x below
        // -670 is ignored: x = -700 returns here, while x = -600 goes on.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<UIManager>.Instance.uiRoot.transform as RectTransform, Input.mousePosition, Singleton<UIManager>.Instance.uiCamera, out out1);
        if (out1.x < -670)
        {
            return;
        }
        AssetHelper.SyncAssetDetail(item, (detail) =>
        {
            GoodsItem good = (GoodsItem)detail;
           
            if (good != null)
            {
                // MD and CK layers, and goods with ResType above 10 in VR view, go through
                // DragModelToScene; all other goods are instantiated along a ray.
                if (good.Layer == "MD" || good.Layer == "CK" || (CameraControl.Instance.CurrentView == CameraView.VRView && good.ResType > 10))
                {
                     if(good.Parts!=null)
                     {
                       GlobalValue.CacheAddOns(good.Parts);
                     }
                    EventDispatcher.TriggerEvent(MyEventType.DragModelToScene, good);
                }
                else
                {
                    Ray ray;
                    if (CameraControl.Instance.CurrentView == CameraView.VRView)
                    {
                        ViveControllerInput vm = ViveControllerInput.Instance;
                        // In VR the ray starts at the left controller and points, normalized,
                        // toward the first cursor.
                        ray = new Ray(vm.ControllerManager.left.transform.position, (vm.Cursors[0].position - vm.ControllerManager.left.transform.position).normalized);
                    }
                    else
                    {
                        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    }
                    EventDispatcher.TriggerEvent(MyEventType.InstantiateModel, good, ray);
                    
                }
               
            }
        });
    }
    private void ImageBeginDrag(GameObject go)
    {

    }
    /// <summary>
    /// Can be called again on the same tile: the collect icon is reset to white first so the
    /// previous item's colour does not remain. isCollect sets both the favorite state and the
    /// favorites-view flag.
    /// </summary>
    public void FillItem(AssetItem item, int index, bool isPrivate, bool isCollect, Action<GameObject, AssetItem, bool> action, Action<int> deleteAction)
    {
        collectBtn.transform.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        this.index = index;
        this.deleteAction = deleteAction;
        this.InfoViewAction = action;
        this.isCollect = isCollect;
        this.isCollectView = isCollect;
        this.item = item;
        // CollectBtnClick parses this name back into an int for deleteAction.
        this.gameObject.name = index.ToString();
        sortName.text = StringUtility.CutString(item.Name, 12, true);
        rawImage.transform.name = item.Id.ToString();
        sendName = item.Id.ToString();
        if (isPrivate)
        {
            show = false;
        }
        else
        {
            show = true;
        }
        if (isCollect)
        {
            collectBtn.transform.Find("Image").GetComponent<Image>().color = new Color(250 / 255f, 130 / 255f, 20 / 255f);
        }
        // The callback compares the loaded name with sendName, so a texture for an item that has
        // since been replaced is dropped.
        Singleton<MaterialLibraryModel>.Instance.LoadTexture(index, item.Thumb, item.Id.ToString(), this.rawImage, (text, name) =>
        {
            if (this.sendName.Equals(name))
            {
                rawImage.texture = text;
            }
        });
       
        //绑定回调
        UIClickListener.Get(this.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(this.gameObject).MouseExitHandler = MouseExit;
        UIClickListener.Get(addBtn.gameObject).ClickHandler = PutInfo;

        // Every FillItem call replaces the DragPanel, which uses the RectTransform three levels up
        // as its panel.
        this.dragItem = new DragPanel(this.m_Transform.parent.parent.parent as RectTransform, Direction.Honrizontal, false);
        this.dragItem.panel = this.m_Transform.parent.parent.parent as RectTransform;
        this.dragItem.OnEndDrag = ImageEndDrag;
        this.dragItem.OnBeginDrag = ImageBeginDrag;
        this.dragItem.OnOutPanel = OutPanelAction;
    }
    private void InfoClick()
    {
        InfoViewAction?.Invoke(info.gameObject, item, Input.GetKey(KeyCode.LeftShift));
    }
    private void PutInfo(GameObject obj)
    {
        // Clicking the add button creates the floating icon at size 512 without a drag.
        dragItem.CreateImage(rawImage.rectTransform, rawImage.texture, 512);
    }
    private void MouseExit(GameObject obj)
    {
        mask.gameObject.SetActive(false);
        bor.GetComponent<Image>().color = new Color(185 / 255f, 185 / 255f, 185 / 255f, 0);
        collectBtn.gameObject.SetActive(false);
        commentBtn.gameObject.SetActive(false);
    }
    private void MouseEnter(GameObject obj)
    {
        mask.gameObject.SetActive(true);
        bor.GetComponent<Image>().color = new Color(250 / 255f, 140 / 255f, 20 / 255f);
        commentBtn.gameObject.SetActive(true);
        if (show)
        {
            collectBtn.gameObject.SetActive(true);
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        // While no dragging icon exists, the drag also scrolls the list; once the icon appears,
        // scrolling stops.
        if (!this.dragItem.m_DraggingIcon)
            scrollRect.OnDrag(eventData);
        isDraging = true;
        this.dragItem.Drag(eventData);
    }

    /*结束拖拽图片*/
    public void OnEndDrag(PointerEventData eventData)
    {
        // Always forwarded so the ScrollRect finishes its own drag even if the icon was used.
        scrollRect.OnEndDrag(eventData);
        isDraging = false;
        this.dragItem.EndDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Pointer down starts the DragPanel drag before Unity reports any begin-drag.
        this.dragItem.BeginDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Unity's input module sends pointer-up before end-drag, so after a real drag isDraging is
        // still true here and no icon is created; a plain click creates it, as PutInfo does.
        if (!isDraging)
        {
            dragItem.CreateImage(rawImage.rectTransform, rawImage.texture, 512);
        }
    }

    /*开始拖拽当前view*/
    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollRect.OnBeginDrag(eventData);
    }
}
