using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The library search box ("SearchInputField/InputField" and "SearchBtn/Button"). When an edit
/// ends with a text that is exactly a category name the type handler gets the category id, exactly
/// a brand name the brand handler gets the brand id, and any other text goes to the keyword
/// handler. searchTypeName names what is searched ("素材", "方案") in the field's placeholder.
/// </summary>
public class SearchInfoBox : MonoBehaviour
{
    public InputField searchInput;
    public string searchTypeName = string.Empty;

    private Action<string> keywordHandler;
    private Action<int> typeHandler;
    private Action<int> brandHandler;
    private Text placeholder;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (searchInput)
        {
            return;
        }
        Transform input = transform.Find("SearchInputField/InputField");
        searchInput = input ? input.GetComponent<InputField>() : GetComponentInChildren<InputField>(true);
        if (searchInput)
        {
            searchInput.onEndEdit.AddListener(Search);
            placeholder = searchInput.placeholder as Text;
        }
    }

    public void FillInfo(Action<string> keywordHandler, Action<int> typeHandler, Action<int> brandHandler, string searchTypeName)
    {
        Init();
        this.keywordHandler = keywordHandler;
        this.typeHandler = typeHandler;
        this.brandHandler = brandHandler;
        this.searchTypeName = searchTypeName;
        if (placeholder)
        {
            placeholder.text = LanguageHelper.Lang("搜索") + LanguageHelper.Lang(searchTypeName);
        }
    }

    private void Search(string text)
    {
        text = text == null ? string.Empty : text.Trim();
        if (!string.IsNullOrEmpty(text) && WebConfigHelper.Category != null)
        {
            if (WebConfigHelper.Category.Categorys != null && typeHandler != null)
            {
                var category = WebConfigHelper.Category.Categorys.Find(m => m.Name == text);
                if (category != null)
                {
                    typeHandler(category.Id);
                    return;
                }
            }
            if (WebConfigHelper.Category.Brands != null && brandHandler != null)
            {
                var brand = WebConfigHelper.Category.Brands.Find(m => m.Name == text);
                if (brand != null)
                {
                    brandHandler(brand.Id);
                    return;
                }
            }
        }
        if (keywordHandler != null)
        {
            keywordHandler(text);
        }
    }
}
