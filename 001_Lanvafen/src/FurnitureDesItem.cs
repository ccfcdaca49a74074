/*
 * Drives one decor row in a room list: it shows the decor name, highlights and picks the scene
 * item on hover, and toggles or removes it through DecorateManager. Every frame it reads the
 * item's scene object from Common.DM to set its buttons, and it destroys itself once that item can
 * no longer be found.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class FurnitureDesItem :MonoBehaviour
{
    public Text furnitureName;

    public Button closeDisplayBtn;

    public Button OpenDisplayBtn;

    public Button deleteBtn;

    public DecorAssetItem decorItem;

    public string id;

    ScrollRect scrollView;

    void Awake()
    {
        furnitureName = transform.Find("FurnitureName").GetComponent<Text>();
        closeDisplayBtn = transform.Find("CloseDisplayBtn").GetComponent<Button>();
        OpenDisplayBtn = transform.Find("OpenDisplayBtn").GetComponent<Button>();
        deleteBtn = transform.Find("DeleteBtn").GetComponent<Button>();
        UIClickListener.Get(gameObject).MouseEnterHandler = FurnMouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = FurnMouseExit;
        // Drag events on the row are forwarded to the scroll view set by FillFurnitureDesItem, so
        // dragging a row still scrolls the list.
        UIDragListener.Get(this.gameObject).DragHandler = (PointerEventData eventData) => { scrollView.OnDrag(eventData); };

        UIDragListener.Get(this.gameObject).BeginDragHandler = (PointerEventData eventData) => { scrollView.OnBeginDrag(eventData); };

        UIDragListener.Get(this.gameObject).EndDragHandler = (PointerEventData eventData) => { scrollView.OnEndDrag(eventData); };

        closeDisplayBtn.onClick.AddListener(OnClickCloseDisPlay);

        OpenDisplayBtn.onClick.AddListener(OnClickOpenDisplay);

        deleteBtn.onClick.AddListener(OnClickDelete);
    }

    private void Update()
    {
        // Button state follows the scene object every frame, so clicks only change what
        // DecorateManager does; a missing item removes the row.
        if (Common.DM.FindAItem(decorItem.Id)==null)
        {
            Destroy(gameObject);
        }

        else
        {
            if (Common.DM.FindAItem(decorItem.Id).itemgameobj.activeSelf)
            {
                ShowDisplayEvent(true);
            }
            else
            {
                ShowDisplayEvent(false);
            }
        }

    }

    private void FurnMouseExit(GameObject obj)
    {
        furnitureName.color = new Color32(153,153,153, 255);
        DecorateManager.MenuPickedItem(decorItem.Id, false);
    }

    private void FurnMouseEnter(GameObject obj)
    {
        furnitureName.color = new Color32(255, 140, 0, 255);
        DecorateManager.MenuPickedItem(decorItem.Id, true);
    }

    /// <summary>
    /// Must be called after Awake and before any drag, since the drag handlers use scrollView.
    /// </summary>
    public void FillFurnitureDesItem(DecorAssetItem decorItem, ScrollRect scrollView)
    {
        id = decorItem.Id;
        this.furnitureName.text = decorItem.Name;
        this.decorItem = decorItem;
        this.scrollView = scrollView;
    }

    private void OnClickDelete()
    {
        // Destroy takes effect at the end of the frame, so decorItem is still readable for the
        // DecorateManager call that follows.
        DeleteSelf();
        DecorateManager.MenuRemoveItem(decorItem.Id, false);
    }

    private void OnClickOpenDisplay()
    {
        ShowDisplayEvent(false);
        DecorateManager.MenuShowItem(decorItem.Id,true);
    }

    private void OnClickCloseDisPlay()
    {
        ShowDisplayEvent(true);
        DecorateManager.MenuShowItem(decorItem.Id, false);
    }

    /// <summary>
    /// true shows OpenDisplayBtn and hides the close button; false does the reverse and turns the
    /// name red. The name colour is not reset on true.
    /// </summary>
    public void ShowDisplayEvent(bool isShow)
    {
        OpenDisplayBtn.gameObject.SetActive(isShow);
        closeDisplayBtn.gameObject.SetActive(!isShow);
        if (!isShow)
        {
            furnitureName.color = new Color32(183, 57, 57, 255);
        }
    }

    public void DeleteSelf()
    {
        Destroy(gameObject);
    }
}
