/*
 * Shows one material asset as a list cell with its thumbnail and shortened name, and applies that
 * material when the cell is clicked. A click loads the material's config and textures, files each
 * texture into the shared normal-map or colour-texture dictionary, applies them to the currently
 * selected object and refreshes the material edit view. Drag events are passed on to the parent
 * ScrollRect so the list still scrolls when a drag starts on the cell. FillItem must run before
 * any click, because the click reads the stored item.
 */
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class MaterialModuleItem : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    private RawImage rawImage;
    private Text sortName;
    private GameObject mask;
    private GameObject bor;

    private RectTransform m_Transform;
    private AssetItem item;
    private ScrollRect scrollRect;
    private bool isCollect = true;
    private Action<GameObject, AssetItem, bool> InfoViewAction;
    private Action<int> deleteAction;
    private string sendName;
    // 文本储存的序列
    private int index;

    private void Awake()
    {
        // Each child is looked up by exact name, so a prefab missing "RawImage", "Mask", "bor" or
        // "Name" fails here.
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();
        mask = transform.Find("Mask").gameObject;
        bor = transform.Find("bor").gameObject;
        sortName = transform.Find("Name").GetComponent<Text>();
        m_Transform = transform as RectTransform;
        UIClickListener.Get(gameObject).ClickHandler = ImageClick;
    }

    private void ImageClick(GameObject obj)
    {
        AssetHelper.LoadMaterial(AssetEditorHelper.AssetDetail.Id, item.Id, (status, pross) =>
        {

        }, (config, dict) =>
        {
            foreach (var dictionary in dict)
            {
                // A texture counts as a normal map when its name matches the config's BumpMap or
                // DetailNormalMap, and every other texture goes to listTex; a key already present
                // keeps its first texture.
                if (config.BumpMap == dictionary.Value.name || config.DetailNormalMap == dictionary.Value.name)
                {
                    if (!ModelEditModel.Instance.listNorTex.ContainsKey(dictionary.Key))
                        ModelEditModel.Instance.listNorTex.Add(dictionary.Key, dictionary.Value);
                }
                else
                {
                    if (!ModelEditModel.Instance.listTex.ContainsKey(dictionary.Key))
                        ModelEditModel.Instance.listTex.Add(dictionary.Key, dictionary.Value);
                }
            }
            // This runs only after every texture is filed, because SetMaterialInfo reads both
            // dictionaries.
            ModelEditHelper.SetMaterialInfo(ModelEditModel.Instance.selected, config, ModelEditModel.Instance.listTex, ModelEditModel.Instance.listNorTex);
            (UIManager.Instance.GetController(UIType.MatEditView) as MatEditController).ShowMatInfo(ModelEditModel.Instance.selected);
        });
    }

    /// <summary>
    /// 获取ScrollRect的引用
    /// </summary>
    void Start()
    {
        // All three drag handlers forward to this reference, which stays null if no ancestor has a
        // ScrollRect.
        scrollRect = GetComponentInParent<ScrollRect>();
    }


    public void FillItem(AssetItem item, int index, bool isAll, bool isCollect, Action<GameObject, AssetItem, bool> action)
    {
        this.index = index;
        InfoViewAction = action;
        this.isCollect = isCollect;
        this.item = item;
        gameObject.name = index.ToString();
        sortName.text = StringUtility.CutString(item.Name, 12, true);
        rawImage.transform.name = item.Id + "";
        // sendName holds the id the cell shows now, so if FillItem runs again before an earlier
        // thumbnail arrives, the callback ignores the stale texture.
        sendName = item.Id + "";
        //需要判断name  与ID 对比才正确
        MaterialModuleModel.Instance.LoadTexture(index, item.Thumb, item.Id + "", rawImage, (text, name) =>
        {
            if (sendName.Equals(name))
            {
                rawImage.texture = text;
            }
        });
    }

    #region  IBeginDragHandler实现
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Because this cell handles drags itself, the list scrolls only if the cell passes each
        // drag phase on to the ScrollRect.
        scrollRect.OnBeginDrag(eventData);
    }

    #endregion

    #region IDragHandler实现
    public void OnDrag(PointerEventData eventData)
    {
        scrollRect.OnDrag(eventData);
    }
    #endregion

    #region IEndDragHandler实现
    public void OnEndDrag(PointerEventData eventData)
    {
        scrollRect.OnEndDrag(eventData);
    }
    #endregion
}
