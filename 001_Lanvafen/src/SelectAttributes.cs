/*
 * Builds a tag-style picker for the attribute options of the current asset's category, with at
 * most one option kept per attribute group. Start runs GetAttributes, which clones a row for each
 * attribute and a toggle for each option under the grid. It pre-selects the saved ids from
 * UploadModelManager's personalAssetDetail. OnAttributeClick keeps atriButeInfos as the current
 * choice for each group, and the confirm button writes the joined ids and names back through
 * UpdateAttributesInfo. GetSelectTx separately turns the saved ids into display text.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using UnityEngine.UI;

public class SelectAttributes : MonoBehaviour {

    /// <summary>
    /// Hidden template that is cloned once for each option; "AttributesClass" is the template
    /// cloned once for each attribute row.
    /// </summary>
    private GameObject item;
    private GameObject attributesClassPanel;
    private Transform grid;

    private GameObject colseBtn;
    private GameObject sureBtn;

    /// <summary>
    /// Maps an attribute (parent) id to the option tag currently selected in that group, which is
    /// what keeps the choice to one option per group.
    /// </summary>
    private Dictionary<int, GameObject> atriButeInfos = new Dictionary<int, GameObject>();

    private void Awake()
    {
        item = transform.Find("Tag").gameObject;
        attributesClassPanel = transform.Find("AttributesClass").gameObject;
        grid = transform.Find("AttributesView/Grid");

        colseBtn = transform.Find("CloseBtn").gameObject;
        sureBtn = transform.Find("Ensure").gameObject;

    }

    void Start()
    {
        GetAttributes();

        AddListener();
    }

    void AddListener()
    {
        UIClickListener.Get(colseBtn).ClickHandler += ColseBtnClick;
        UIClickListener.Get(sureBtn).ClickHandler += SureBtnClick;
    }

    /// <summary>
    /// Hides the panel and then commits the current selection; UpdateAttributesInfo still runs
    /// after SetActive(false) because the method carries on.
    /// </summary>
    void SureBtnClick(GameObject obj)
    {
        this.gameObject.SetActive(false);
        UpdateAttributesInfo();
    }

    /// <summary>
    /// Walks every option of every filter attribute in category order and joins the names of the
    /// saved ones with "."; for example, saved options Oak and Matte give "Oak.Matte". A null or
    /// empty saved list returns an empty string.
    /// </summary>
    public string GetSelectTx()
    {
        List<int> sattributes = Singleton<UploadModelManager>.Instance.personalAssetDetail.Attributes;
        string attributesTx = string.Empty;
        if(sattributes == null)
        {
            return attributesTx;
        }
        if (sattributes.Count > 0)
        {
            Category category = WebConfigHelper.Category.Categorys.Find(m => m.Id ==
                Singleton<UploadModelManager>.Instance.personalAssetDetail.Category);
            List<CategoryAttribute> attributes = WebConfigHelper.GetFilters(category);
            for (int i = 0, length = attributes.Count; i< length; i++)
            {
                for (int j = 0; j < attributes[i].Options.Count; j++)
                {
                    AttributeOption option = attributes[i].Options[j];
                    // Find returns the matching id itself, or 0 when nothing matches, so a
                    // non-zero result means the option is among the saved attributes.
                    int index = sattributes.Find(x => x == option.Id);
                    if (index != 0)
                    {
                        if (string.IsNullOrEmpty(attributesTx))
                        {
                            attributesTx = option.Name;
                        }
                        else
                        {
                            attributesTx = attributesTx + "." + option.Name;
                        }
                    }
                }
            }
        }
        return attributesTx;
    }

    /// <summary>
    /// Joins the chosen ids with "_" and their names with "."; for example, ids 12 and 40 named Oak
    /// and Matte give "12_40" and "Oak.Matte". Both are empty when nothing is chosen.
    /// </summary>
    void UpdateAttributesInfo()
    {
        string attributesId = string.Empty;
        string attributesContent = string.Empty;
        foreach (GameObject obj in atriButeInfos.Values)
        {
            AttriButeInfo info = obj.GetComponent<AttriButeInfo>();
            if (string.IsNullOrEmpty(attributesId))
            {
                attributesId = info.Id.ToString();
                attributesContent = info.Name;
            }
            else
            {
                attributesId = attributesId + "_" + info.Id.ToString();
                attributesContent = attributesContent + "." + info.Name;
            }

        }
        // Stores the id string on the upload manager and shows the names in the sibling
        // "OtherInfoTx" text under this panel's parent.
        Singleton<UploadModelManager>.Instance.AddAttributes = attributesId;
        transform.parent.Find("OtherInfoTx").GetComponent<Text>().text = attributesContent;

    }

    void ColseBtnClick(GameObject obj)
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 获取属性
    /// </summary>
    void GetAttributes()
    {

        // The saved ids are read once here to pre-select options; a null list skips pre-selection
        // but still builds every tag.
        List<int> sattributes = Singleton<UploadModelManager>.Instance.personalAssetDetail.Attributes;
        Category category = WebConfigHelper.Category.Categorys.Find(m => m.Id ==
            Singleton<UploadModelManager>.Instance.personalAssetDetail.Category);
        List<CategoryAttribute> attributes = WebConfigHelper.GetFilters(category);
        float posY = 0;
        for (int i = 0, length = attributes.Count; i < length; i++)
        {
            GameObject itemWork = GameObject.Instantiate(attributesClassPanel);
            itemWork.SetActive(true);
            itemWork.transform.SetParent(grid, false);
            itemWork.transform.localScale = Vector3.one;
            RectTransform rect = itemWork.GetComponent<RectTransform>();
            itemWork.GetComponent<Text>().text = attributes[i].Name +" :";
            // Each row sits below the combined height of the rows before it, plus a 10-unit gap.
            rect.anchoredPosition = new Vector3(0, -posY - 10);

            RectTransform rect2 = itemWork.transform.GetChild(0).GetComponent<RectTransform>();
            // Gives the option area of the row one 60-unit line for every five options, plus one
            // line, using integer division; for example, 7 options give (1 + 1) * 60 = 120. With
            // heights 120 and 60, the second row sits at -130.
            rect2.sizeDelta = new Vector2(rect2.sizeDelta.x, (attributes[i].Options.Count / 5 +1) * 60);
            posY += rect2.sizeDelta.y;
            //创建属性 Tag
            for (int j = 0, length_ = attributes[i].Options.Count; j < length_; j++)
            {
                GameObject instance = GameObject.Instantiate(item);
                instance.SetActive(true);
                instance.transform.SetParent(itemWork.transform.GetChild(0), false);
                instance.transform.localScale = Vector3.one;
                AttributeOption option = attributes[i].Options[j];
                instance.transform.Find("Content").GetComponent<Text>().text = option.Name;
                AttriButeInfo info = instance.AddComponent<AttriButeInfo>();
                info.Id = option.Id;
                info.Name = option.Name;
                info.ParentId = attributes[i].Id;
                info.ParentName = attributes[i].Name;
                UIClickListener.Get(instance).GetComponent<MyToggle>().ClickAction = OnAttributeClick;
                if (sattributes == null)
                {
                    continue;
                }
                if (sattributes.Count > 0)
                {
                    // Find returns the matching id, or 0 when there is no match.
                    int index = sattributes.Find(x => x == option.Id);
                    if (index != 0)
                    {
                        instance.GetComponent<MyToggle>().IsOn(true);

                        atriButeInfos.Add(attributes[i].Id,instance);
                    }
                }
            }
        }
        // Grows the scroll content to the summed row heights plus 60, so every row can be scrolled
        // into view.
        RectTransform rect1 = grid.GetComponent<RectTransform>();
        rect1.sizeDelta = new Vector2(rect1.sizeDelta.x, posY + 60);
    }

    /// <summary>
    /// Gives each attribute group radio behaviour: switching an option on turns off and replaces
    /// the one stored for the same parent id, and switching it off removes the group's entry.
    /// </summary>
    void OnAttributeClick(GameObject obj)
    {
        AttriButeInfo info = obj.GetComponent<AttriButeInfo>();
        bool isActive = obj.GetComponent<MyToggle>().isActive;
        if (isActive)
        {
            // The earlier choice is turned off and removed before the Add below, because
            // Dictionary.Add throws on a key that is already present.
            if (atriButeInfos.ContainsKey(info.ParentId))
            {
                atriButeInfos[info.ParentId].GetComponent<MyToggle>().IsOn(false);

                atriButeInfos.Remove(info.ParentId);
            }
            atriButeInfos.Add(info.ParentId, obj);
        }
        else
        {
            // Remove does nothing when the key is absent.
            atriButeInfos.Remove(info.ParentId);
        }
    }

}
