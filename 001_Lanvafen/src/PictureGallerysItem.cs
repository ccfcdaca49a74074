/*
 * Fills one row of the gallery scroll list, either as a picture thumbnail with its name or as a
 * gallery header with name, style and layout. FillData chooses the layout by whether the picture
 * is null. Clicking a row whose thumbnail has loaded opens the picture detail view for that
 * picture. Drag events go on to the parent ScrollRect so the rows do not block scrolling.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PictureGallerysItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    private RawImage rawImage;
    private Text label;
    private bool loadText;
    public EffectPicture effectPicture;
    public float pos;

    private Transform headInfo;
    private Text style;
    private Text layout;
    private Text nameText;
    ScrollRect scrollRect;
    /// <summary>
    /// Id of the picture this row last asked for. Rows are reused, so a thumbnail that arrives late
    /// for an earlier picture is dropped when its name no longer matches.
    /// </summary>
    string sendName;

    void Awake()
    {
        rawImage = GetComponentInChildren<RawImage>();
        label = transform.Find("Button/Text").GetComponent<Text>();
        headInfo = transform.Find("HeadInfo");
        style = headInfo.Find("Style").GetComponent<Text>();
        layout = headInfo.Find("Layout").GetComponent<Text>();
        nameText = headInfo.Find("Name").GetComponent<Text>();
        headInfo.gameObject.SetActive(false);
        UIClickListener.Get(gameObject).ClickHandler = ImageClick;
    }
    void ImageClick(GameObject obj)
    {
        // A header row, or a thumbnail not yet loaded, has a null texture, so the click opens
        // nothing.
        if (rawImage.texture != null)
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.PictureGallerysItemView, null, effectPicture);
        }
    }


    public void FillData(EffectPicture effectPicture, Gallery gallery)
    {
        // The parent ScrollRect is looked up on every fill. The drag handlers need it to be set.
        scrollRect = transform.GetComponentInParent<ScrollRect>();
        if (effectPicture != null)
        {
            headInfo.gameObject.SetActive(false);
            label.transform.parent.gameObject.SetActive(true);
            rawImage.transform.gameObject.SetActive(true);
            this.effectPicture = effectPicture;
            sendName = effectPicture.Id.ToString();
            Singleton<RawImageManager>.Instance.SupSetRawImage(RawImageFlag.Picture, effectPicture.Thumb, effectPicture.Id.ToString(), rawImage, (text, name) =>
             {
                 if (sendName.Equals(name))
                 {
                     rawImage.texture = text;
                 }
             }, PlaceHolderType.X16x9);
            label.text = effectPicture.Name;
        }
        else
        {
            // Clearing the texture stops ImageClick from opening a detail view for a header row.
            rawImage.texture = null;
            sendName = string.Empty;
            headInfo.gameObject.SetActive(true);
            label.transform.parent.gameObject.SetActive(false);
            rawImage.transform.gameObject.SetActive(false);
            Debug.Log("不需要放置图片");
            label.text = gallery.Layout;
            style.text = gallery.Style;
            layout.text = gallery.Layout;
            nameText.text = gallery.Name;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Each drag step goes straight to the ScrollRect, so dragging on a row scrolls the list.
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
