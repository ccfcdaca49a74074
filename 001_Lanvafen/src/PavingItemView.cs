/*
 * Shows one paving asset as a scrollable list entry. It displays the asset's thumbnail, shows a
 * mask on hover, reports info-button clicks through a callback, and turns a click or drag into an
 * AddPaving event. FillItem must run before any interaction, because it stores the asset and the
 * callback. Pointer events go both to the parent ScrollRect and to a DragPanel. StartDrag clears
 * mousePosition and loads asset details, then starts a coroutine that waits until the DragPanel's
 * end-drag callback records the mouse position before dispatching. The shared mousePosition field
 * is where those two asynchronous paths meet.
 */
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using IVector3 = Lanvafen.MelvoVio.Models.IVector3;

public class PavingItemView : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler
{
    private AssetItem pavingItem;
    private RawImage rawImage;
    public DragPanel dragItem;
    private RectTransform m_Transform;
    private ScrollRect scrollRect;
    private bool isDraging;
    private Transform mask;

    private Transform infoTip;
    private Button infoTipButton;

    private Transform info;

    private string sendName;

    /// <summary>
    /// Set by FillItem and invoked by InfoMouseEnter, so the info button only works after FillItem
    /// has run.
    /// </summary>
    private Action<GameObject, AssetItem> PavingItemAciton;
    /// <summary>
    /// Null means no drop position is known yet. StartDrag resets it, EndDrag fills it from
    /// Input.mousePosition, and YieldAddPaving waits for it.
    /// </summary>
    private IVector3 mousePosition;

    private void Awake()
    {
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();

        m_Transform = transform as RectTransform;
        // The DragPanel's OnEndDrag callback is what lets a pending YieldAddPaving coroutine
        // proceed.
        dragItem = new DragPanel(m_Transform, Direction.Honrizontal, false);
        dragItem.OnEndDrag = ImageEndDrag;

        mask = transform.Find("Mask");
        infoTip = transform.Find("infoTip");
        infoTipButton = infoTip.GetComponent<Button>();

        UIClickListener.Get(gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = MouseExit;
        infoTipButton.onClick.AddListener(InfoMouseEnter);
    }

    private void InfoMouseEnter()
    {
        PavingItemAciton(gameObject, pavingItem);
    }

    private void MouseExit(GameObject obj)
    {
        mask.gameObject.SetActive(false);
    }

    private void MouseEnter(GameObject obj)
    {
        mask.gameObject.SetActive(true);
    }

    private void Update()
    {
        if (dragItem != null)
        {
            dragItem.Update();
        }
    }

    void ImageEndDrag(GameObject obj)
    {
        EndDrag();
    }

    private void Start()
    {
        // Found in Start. The drag handlers call it without checks, so the item must sit under a
        // ScrollRect.
        scrollRect = GetComponentInParent<ScrollRect>();
    }

    public void FillItem(int index, AssetItem pavingItem,Transform info,Action<GameObject, AssetItem> PavingItemAciton)
    {
        this.info = info;
        this.pavingItem = pavingItem;
        this.PavingItemAciton = PavingItemAciton;
        sendName = pavingItem.Id.ToString();
        // The load can finish after the item has been refilled with another asset. Comparing the
        // returned name with the current sendName drops stale textures: after a refill from id 5
        // to id 7, a late callback for "5" is ignored.
        Singleton<JoinToolModel>.Instance.LoadTexture(index, pavingItem.Thumb, pavingItem.Id.ToString(), rawImage, (text,name) => {
            if (sendName.Equals(name))
            {
                rawImage.texture = text;
            }
        });
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Until DragPanel is dragging its icon, the gesture scrolls the list instead.
        if (!dragItem.m_DraggingIcon)
        {
            scrollRect.OnDrag(eventData);
        }
        isDraging = true;
        dragItem.Drag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        scrollRect.OnEndDrag(eventData);
        isDraging = false;
        dragItem.EndDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        dragItem.BeginDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A release with no drag counts as a click. It builds the drag image from the thumbnail
        // (size argument 512) and starts the same placement flow as a drag.
        if (!isDraging)
        {
            dragItem.CreateImage(rawImage.rectTransform, rawImage.texture, 512);
            StartDrag();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollRect.OnBeginDrag(eventData);
        StartDrag();
    }

    private void EndDrag()
    {
        mousePosition = Input.mousePosition;
    }

    public void StartDrag()
    {
        mousePosition = null;
        AssetHelper.SyncAssetDetail(pavingItem,  (detail) =>
        {
            string pavingName =  Singleton<JoinToolModel>.Instance.selectPavingName;
            // Two selection codes are replaced by layout names, and any other name passes through
            // unchanged.
            if(Singleton<JoinToolModel>.Instance.selectPavingName ==  "CZ")
            {
                pavingName = "StackBond";

            }
            if (Singleton<JoinToolModel>.Instance.selectPavingName == "DB")
            {
                pavingName = "StackBondFloor";
            }
            if (PavingWayType.singleBrick.Contains(pavingName))
            {
                AssetHelper.GetAssetStyles(detail.Detail.Id, (styles) => {
                    // With exactly one style the asset is placed at once. Otherwise the details of
                    // every style are synced first, then the asset is placed.
                    if (styles.Count == 1)
                    {
                        this.StartCoroutine(YieldAddPaving(detail, pavingName));
                    }
                    else
                    {
                        List<AssetSubItem> assetSubItem = new List<AssetSubItem>();
                        foreach (var item in styles)
                        {
                            assetSubItem.Add(new AssetSubItem { Id = item.Id,Flag = string.Empty });
                        }
                        AssetHelper.SyncAssetDetails(assetSubItem, success => {
                            this.StartCoroutine(YieldAddPaving(detail, pavingName));
                        });
                    }
                });
            }
            else
            {
                this.StartCoroutine(YieldAddPaving(detail, pavingName));
            }
            
        });
    }

    private IEnumerator YieldAddPaving(AssetDetail pavingCell, string pavingName)
    {
        // Resumes only after EndDrag records a position. Until then the coroutine keeps waiting.
        yield return new WaitUntil(()=> mousePosition != null);
        if (pavingCell!=null)
        {
            // Nothing is dispatched when the detail came back null.
            EventDispatcher.TriggerEvent(MyEventType.AddPaving, pavingCell, mousePosition, pavingName);
        }
    }
}
