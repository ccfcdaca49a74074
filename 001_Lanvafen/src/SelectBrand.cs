/*
 * Lets the user pick a brand and then a brand sort for the asset being uploaded, either from tags
 * for the current category or by typing with a live search. Typing runs ShowBrand, which queries
 * APIHelper.GetBrands and fills a dropdown; picking from it sets brandId and brandName and caches
 * brandSortList. Clicking the sort field opens a second dropdown, filled from that cache or from a
 * fresh query. Update closes an open dropdown on a mouse press through UIUtility.IsHitUI and
 * matches the typed text against the server, keeping id -1 and the typed name when there is no
 * exact match. OnEnable clears every selection each time the panel is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;

public class SelectBrand : MonoBehaviour {

    public InputField brandInputField;
    private Transform brandGrid;
    private GameObject tagTemplate;
    private List<GameObject> tagPool;
    public string brandName;
    /// <summary>
    /// -1 means no known brand; brandName may still hold free text in that case.
    /// </summary>
    public int brandId = -1;

    /// <summary>
    /// Sorts of the chosen brand, cached so reopening the sort dropdown needs no request.
    /// </summary>
    public List<BrandSort> brandSortList = new List<BrandSort>();
    public int brandSortId = -1;


    private List<Brand> brandsByCategorys;

    private RectTransform selectPanel;
    private Action<int, string> brandAction;
    private GameObject selectItem;
    private float selectItemHeight;

    /// <summary>
    /// Last search result, kept so BrandClick can find the Sorts of the clicked brand by id.
    /// </summary>
    private List<Brand> curBrandList = new List<Brand>();

    public InputField brandSortInputField;
    public RectTransform brandSortPanel;
    public GameObject brandSortItem;
    public float brandSortItemHeight;
    public string brandSortName;

    /// <summary>
    /// True while the matching dropdown is shown; Update only watches for outside clicks while
    /// these are set.
    /// </summary>
    private bool isOpenBrandPanel = false;
    private bool isOpenBrandSortPanel = false;

    private void Awake()
    {
        brandInputField = transform.Find("BrandInputField").GetComponentInChildren<InputField>();
        brandGrid = transform.Find("BrandView/Grid");
        tagTemplate = transform.Find("Tag").gameObject;
        selectPanel = transform.Find("SelectPanel") as RectTransform;
        selectItem = transform.Find("SelectItem").gameObject;
        // Template heights set the spacing and the panel size in CreateBrands and
        // CreateBrandSorts.
        selectItemHeight = (selectItem.transform as RectTransform).sizeDelta.y;

        brandSortInputField = transform.Find("BrandSort/BrandSortInputField").GetComponentInChildren<InputField>();
        brandSortPanel = transform.Find("BrandSort/BrandSortPanel") as RectTransform;
        brandSortItem = transform.Find("BrandSort/BrandSortItem").gameObject;
        brandSortItemHeight = (brandSortItem.transform as RectTransform).sizeDelta.y;

        tagPool = new List<GameObject>();
    }

    private void Start()
    {
        AddListener();
        InitBrandList();
        GetAllBrand();
    }

    void AddListener()
    {
        brandInputField.onValueChanged.AddListener(OnBrandInputChanged);
        brandInputField.onEndEdit.AddListener(OnBrandInputEndEdit);

        UIClickListener.Get(brandSortInputField.gameObject).ClickHandler = BrandSortInputFieldClick;
    }

    void InitBrandList()
    {
        Category category = WebConfigHelper.Category.Categorys.Find(m => m.Id ==
            Singleton<UploadModelManager>.Instance.personalAssetDetail.Category);
        // With no matching category or no brands for it, no brand tags are built.
        if(category == null)
        {
            return;
        }
        brandsByCategorys = WebConfigHelper.GetBrandsByCategorys(category);
        if(brandsByCategorys == null || brandsByCategorys.Count==0)
        {
            return;
        }
        UploadBrand(brandsByCategorys);
    }

    // Update is called once per frame
    void Update ()
    {

		// Runs the check on the press frame, and only while the brand dropdown is open.
		if(isOpenBrandPanel && Input.GetMouseButtonDown(0))
        {
            // The callback closes the dropdown and then resolves whatever is in the input field.
            UIUtility.IsHitUI((selectPanel).transform, null, ()=>
            {
                isOpenBrandPanel = false;

                (selectPanel).gameObject.SetActive(false);

                //校验input
                if(string.IsNullOrEmpty(brandInputField.text))
                {
                    // Empty input clears the brand selection without a request.
                    brandId = -1;
                    brandName = string.Empty;
                    return;
                }
                // The server is queried with the typed text; only an exact name match gives a real
                // id.
                APIHelper.GetBrands(brandInputField.text, (List<Brand> list,HTTPStatus status)=> {
                    if(status == HTTPStatus.OK)
                    {
                        //查找符合的品牌
                        Brand model = list.Find(x => x.Name == brandInputField.text);
                        if(model != null)
                        {
                            brandId = model.Id;
                            brandName = model.Name;

                        }
                        else
                        {
                            // No exact match: the typed text is kept as a custom brand name with
                            // id -1.
                            brandId = -1;
                            brandName = brandInputField.text;
                        }
                    }
                });

            });
        }
        // Same outside-click handling for the sort dropdown.
        if(Input.GetMouseButtonDown(0) && isOpenBrandSortPanel)
        {
            UIUtility.IsHitUI((brandSortPanel).transform,null, ()=> {
                isOpenBrandSortPanel = false;
                (brandSortPanel).gameObject.SetActive(false);
                
                if (string.IsNullOrEmpty(brandSortInputField.text))
                {
                    brandSortId = -1;
                    brandSortName = string.Empty;
                    return;
                }
                // With no known brand id there are no server sorts to match, so the text is kept
                // as a custom sort.
                if(brandId == -1)
                {
                    brandSortId = -1;
                    brandSortName = brandSortInputField.text;
                    return;
                }
                // The brand is looked up again by its typed name to reach its Sorts list.
                APIHelper.GetBrands(brandInputField.text, (List<Brand> list, HTTPStatus status) => {
                    if (status == HTTPStatus.OK)
                    {
                        //查找符合的品牌
                        Brand model = list.Find(x => x.Name == brandInputField.text);
                        if (model != null)
                        {
                            // Needs an exact name match among the brand's sorts; otherwise the
                            // typed text stays with id -1.
                            BrandSort brandSort = model.Sorts.Find(c => c.Name == brandSortInputField.text);
                            if(brandSort != null)
                            {
                                brandSortId = brandSort.Id;
                                brandSortName = brandSort.Name;
                            }
                            else
                            {
                                brandSortId = -1;
                                brandSortName = brandSortInputField.text;
                            }
                        }
                        else
                        {
                            brandSortId = -1;
                            brandSortName = brandSortInputField.text;
                        }
                    }
                });
            });
        }
    }

    private void OnEnable()
    {
        // On later enables this fires onValueChanged, so ShowBrand also hides the dropdown and
        // disables the sort field.
        brandInputField.text = string.Empty;
        brandId = -1;
        brandName = string.Empty;
        brandSortId = -1;
        brandSortName = string.Empty;
        brandSortList.Clear();
        curBrandList.Clear();
    }

    void GetAllBrand()
    {
    }

    public void FillInfo(Action<int, string> brandAction)
    {
    }

    /// <summary>
    /// Hides every existing child and returns it to tagPool, then takes one tag for each brand from
    /// the pool or a fresh clone.
    /// </summary>
    void UploadBrand(List<Brand> brands)
    {
        int count = brands.Count;
        tagPool.Clear();
        for (int i = 0; i < brandGrid.childCount; i++)
        {
            GameObject option0 = brandGrid.GetChild(i).gameObject;
            option0.SetActive(false);
            tagPool.Add(option0);
        }
        for (int i = 0; i < count; i++)
        {
            GameObject option = AddTag(brands[i].Name,brands[i].Id);

            UIClickListener.Get(option).GetComponent<MyToggle>().ClickAction = OnBrandClick;
            option.SetActive(true);
        }
    }

    /// <summary>
    /// 选择品牌
    /// </summary>
    /// <param name="obj"></param>
    void OnBrandClick(GameObject obj)
    {
        // Radio behaviour: every other tag is switched off, and the clicked tag's state sets or
        // clears the selection.
        for (int i = 0; i < brandGrid.childCount; i++)
        {
            GameObject instance0 = brandGrid.GetChild(i).gameObject;
            MyToggle toggle = instance0.GetComponent<MyToggle>();
            if (obj.name.Equals(instance0.name))
            {
                if (toggle.isActive)
                {
                    // Reads the brand id from the tag's GameObject name.
                    brandId = int.Parse(obj.name);
                    brandName = obj.GetComponentInChildren<Text>().text;

                }
                else
                {
                    brandId = -1;
                    brandName = string.Empty;
                }
            }
            else
            {
                instance0.GetComponent<MyToggle>().IsOn(false);
            }
        }
    }

    #region Tag

    public GameObject GetNewOption(int Id)
    {
        GameObject instance = null;

        // Takes the first pooled tag while any remain; only fresh clones are named after the id
        // here.
        if (tagPool.Count > 0)
        {
            instance = tagPool[0];
            tagPool.Remove(instance);
        }
        else
        {
            instance = GameObject.Instantiate(tagTemplate);
            instance.name = Id.ToString();

        }
        return instance;
    }


    GameObject AddTag(string content, int ID)
    {
        GameObject instance = GetNewOption(ID);
        instance.transform.SetParent(brandGrid, false);
        instance.transform.Find("Content").GetComponent<Text>().text = content;
        return instance;
    }

    #endregion

    void OnBrandSortInputEndEdit(string value)
    {

    }

    /// <summary>
    /// The sort dropdown opens only after some brand text is entered.
    /// </summary>
    private void BrandSortInputFieldClick(GameObject obj)
    {
        //校验
        if (string.IsNullOrEmpty(brandInputField.text))
        {
            return;
        }

        isOpenBrandSortPanel = true;
        (brandSortPanel).gameObject.SetActive(true);

        //填充数据
        if (brandSortList == null || brandSortList.Count == 0)
        {
            //网络请求数据
            APIHelper.GetBrands(brandInputField.text, (List<Brand> list, HTTPStatus status) => {
                if (status == HTTPStatus.OK)
                {
                    if (list == null || list.Count == 0)
                    {
                        return;
                    }
                    else
                    {
                        Brand brand = list.Find(x => x.Name == brandInputField.text);
                        if (brand == null)
                        {
                            return;
                        }
                        // The response is cached so later clicks skip the request.
                        brandSortList = brand.Sorts;
                        CreateBrandSorts(brandSortList);
                    }
                }
            });
        }
        else
        {
            CreateBrandSorts(brandSortList);
        }
    }

    /// <summary>
    /// Broadcasts the chosen brand id and name as a BrandSelect event, then hides the panel.
    /// </summary>
    void SureBtnClick(GameObject obj)
    {
        EventDispatcher.TriggerEvent<int, string>(ModelEventType.BrandSelect, brandId, brandName);

        Debug.Log(brandId);
        Debug.Log(brandName);

        this.gameObject.SetActive(false);
    }

    void ColseBtnClick(GameObject obj)
    {
        this.gameObject.SetActive(false);
    }
    //搜索品牌
    void OnBrandInputChanged(string key)
    {
        ShowBrand(key);
    }

    void OnBrandInputEndEdit(string value)
    {
    }

    void ShowBrand(string value)
    {
        // Any change to the brand text drops the sort choice and its cache, because sorts belong
        // to one brand.
        brandSortInputField.text = string.Empty;
        brandSortId = -1;
        brandSortName = string.Empty;
        brandSortList = new List<BrandSort>();
        // An empty brand makes the sort field uninteractable; it is enabled again in the non-empty
        // branch below.
        if (string.IsNullOrEmpty(value))
        {
            brandSortInputField.interactable = false;
        }
        //显示相关品牌
        //这里是从web请求中的品牌信息里面匹配的

        //存在值才能创建标签
        if (string.IsNullOrEmpty(value)
            || !brandInputField.isFocused)
        {
            (selectPanel).gameObject.SetActive(false);
            isOpenBrandPanel = false;
        }
        else
        {
            brandSortInputField.interactable = true;

            isOpenBrandPanel = true;
            (selectPanel).gameObject.SetActive(true);

            //从网络请求数据
            APIHelper.GetBrands(value, (List<Brand> list, HTTPStatus status) => {
                if (status == HTTPStatus.OK)
                {
                    CreateBrands(list);
                }
            });
        }

    }

    /// <summary>
    /// Rebuilds the dropdown from scratch: item i sits at y = -i * selectItemHeight, so with height
    /// 40 the third item sits at -80, and the panel grows to 3 * 40 = 120 for three items.
    /// </summary>
    void CreateBrands(List<Brand> brands)
    {
        ClearItem();
        curBrandList = brands;

        for (int i = 0; i < brands.Count; i++)
        {
            GameObject instanceItem = GameObject.Instantiate(this.selectItem, this.selectPanel);
            instanceItem.gameObject.SetActive(true);
            (instanceItem.transform as RectTransform).anchoredPosition = new Vector2(0, i * -selectItemHeight);
            instanceItem.transform.Find("Text").GetComponent<Text>().text = brands[i].Name;
            instanceItem.name = brands[i].Id.ToString();
            UIClickListener.Get(instanceItem).ClickHandler = BrandClick;
        }
        ChangeSelectPanel(brands.Count);
    }

    void BrandClick(GameObject obj)
    {
        Debug.Log("现在选中的品牌:" +obj.transform.Find("Text").GetComponent<Text>().text);
        // Setting the text fires onValueChanged, so ShowBrand runs here, clears brandSortList and,
        // since focus is elsewhere, closes the dropdown.
        brandInputField.text = obj.transform.Find("Text").GetComponent<Text>().text;
        brandName = brandInputField.text;
        brandId = int.Parse( obj.name);

        // Assigned after the text change so the ShowBrand reset above does not wipe it; the id
        // comes from the item's name.
        brandSortList = curBrandList.Find(x => x.Id == brandId).Sorts;
        (selectPanel).gameObject.SetActive(false);
        isOpenBrandPanel = false;
    }

    void ClearItem()
    {
        // Destroys children in reverse order; Destroy is deferred, so childCount still counts them
        // in the resize below, and the caller resizes again afterwards.
        for (int i = this.selectPanel.childCount - 1; i > -1; i--)
        {
            GameObject.Destroy(this.selectPanel.GetChild(i).gameObject);
        }

        ChangeSelectPanel(this.selectPanel.childCount);

    }

    /// <summary>
    /// For example, 5 items of height 40 give a panel 200 units tall.
    /// </summary>
    void ChangeSelectPanel(int count)
    {
        // Sizes the panel to hold count items of the template height.
        selectPanel.sizeDelta = new Vector2(selectPanel.sizeDelta.x, count * selectItemHeight);
    }

    /// <summary>
    /// Same layout as CreateBrands, using the sort item template and panel.
    /// </summary>
    void CreateBrandSorts(List<BrandSort> brandSorts)
    {
        ClearSortItem();

        for (int i = 0; i < brandSorts.Count; i++)
        {
            GameObject instanceItem = GameObject.Instantiate(this.brandSortItem, this.brandSortPanel);
            instanceItem.gameObject.SetActive(true);
            (instanceItem.transform as RectTransform).anchoredPosition = new Vector2(0, i * -brandSortItemHeight);
            instanceItem.transform.Find("Text").GetComponent<Text>().text = brandSorts[i].Name;
            instanceItem.name = brandSorts[i].Id.ToString();
            UIClickListener.Get(instanceItem).ClickHandler = BrandSortClick;
        }
        ChangeBrandSortPanel(brandSorts.Count);
    }

    /// <summary>
    /// Copies the clicked sort into the field and selection, reading the id from the item's name,
    /// and closes the dropdown.
    /// </summary>
    void BrandSortClick(GameObject obj)
    {
        Debug.Log("现在选中的品牌分类:" + obj.transform.Find("Text").GetComponent<Text>().text);
        brandSortInputField.text = obj.transform.Find("Text").GetComponent<Text>().text;
        brandSortName = brandSortInputField.text;
        brandSortId = int.Parse(obj.name);
        (brandSortPanel).gameObject.SetActive(false);
        isOpenBrandSortPanel = false;
    }

    /// <summary>
    /// Same deferred-destroy clearing as ClearItem, applied to the sort panel.
    /// </summary>
    void ClearSortItem()
    {
        for (int i = this.brandSortPanel.childCount - 1; i > -1; i--)
        {
            GameObject.Destroy(this.brandSortPanel.GetChild(i).gameObject);
        }

        ChangeBrandSortPanel(this.brandSortPanel.childCount);

    }

    void ChangeBrandSortPanel(int count)
    {
        brandSortPanel.sizeDelta = new Vector2(brandSortPanel.sizeDelta.x, count * brandSortItemHeight);
    }

}
