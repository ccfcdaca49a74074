/*
 * Shows one design as a list item with its thumbnail and name, and shows the name and a mask with
 * an add button while the pointer is over it. Clicking add sends the design's id to
 * QuickDecorateData.UpdateSamplePlan. Drag events go to the nearest parent ScrollRect, so dragging
 * on an item still scrolls the list. FillItem must run after Awake, because Awake finds the image
 * and text it writes to.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Lanvafen.MelvoVio.Models;

public class PlaneItemView : ViewPresenter, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler
{
    private RawImage rawImage;
    private DesignWork designWork;
    private Text designName;
    private GameObject maskObj;

    private Button addBtn;

    private RectTransform m_Transform;

    private ScrollRect scrollRect;

    public PlaneItemView()
    {

    }

    public void Awake()
    {
        
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();
        designName = transform.Find("Text").GetComponent<Text>();
        maskObj = transform.Find("Mask").gameObject;

        addBtn = maskObj.transform.Find("addBtn").GetComponent<Button>();

        addBtn.onClick.AddListener(AddBtnClick);

        UIClickListener.Get(gameObject).MouseEnterHandler = MaskObjMouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = MaskObjMouseExit;
        // The name starts hidden and appears only while the pointer is over the item, along with
        // the mask.
        designName.gameObject.SetActive(false);

        m_Transform = transform as RectTransform;
    }

    private void AddBtnClick()
    {
        ImageEndDrag(gameObject);
    }

    private void Update()
    {
        
    }

    private void Start()
    {
        // The ScrollRect is looked up in Start, so the drag handlers rely on Start having run.
        scrollRect = GetComponentInParent<ScrollRect>();
    }


    void ImageEndDrag(GameObject obj)
    {
        Debug.Log("Go的Name" + designWork.Id);
        int id;
        // The Id goes through its string form and must parse as an int; otherwise the plan is not
        // updated.
        if (int.TryParse(designWork.Id.ToString(), out id))
        {
           QuickDecorateData.UpdateSamplePlan(id);
        }
    }

    void MaskObjMouseExit(GameObject obj)
    {
        designName.gameObject.SetActive(false);
        maskObj.SetActive(false);
    }

    void MaskObjMouseEnter(GameObject obj)
    {
        designName.gameObject.SetActive(true);
        maskObj.SetActive(true);
    }

    public void FillItem(DesignWork designWork)
    {
        this.designWork = designWork;

        // The RawImage object is renamed to the design id.
        rawImage.transform.name = designWork.Id.ToString();
        
        // Loads the thumbnail into rawImage through the shared manager, with a 16x9 placeholder.
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, designWork.Thumb, rawImage, false, null, PlaceHolderType.X16x9);

        designName.text = designWork.Name;
    }




    public void OnDrag(PointerEventData eventData)
    {
        scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        scrollRect.OnEndDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
       
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollRect.OnBeginDrag(eventData);
    }
}
