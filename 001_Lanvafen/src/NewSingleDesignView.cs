/*
 * Presents one saved house design as a list card. FillData binds a HousePlanInfo to the thumbnail,
 * name, area line, time and a row of coloured access, style and tag chips, and Start wires hover
 * and click handlers that pass each action to the MyDesignModel singleton. Copy, delete, pin and
 * unpin also edit PersonalModel.designList, the shared list in which this code keeps pinned
 * entries (Topped == 1) ahead of unpinned ones. Those handlers then report back through CopyOne,
 * DeleteOne or the static StickUp callback. Language changes arrive through EventDispatcher,
 * filter the language tables down to this card's keys and rewrite matching Text labels by their
 * hierarchy path, while drag events are handed to the enclosing ScrollRect.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NewSingleDesignView : ViewPresenter, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RawImage pic;
    public Text planName;
    public Text zoneInfo;
    public Text time;
    public Image bordeColor;

    public HousePlanInfo info;//此视图对应的设计信息

    /// <summary>
    /// Chip colours for the access-level label: screatColor for 私有 and screatColor1 for 公开. The
    /// alpha 0.7843 is 200/255 and is shared by all five colours.
    /// </summary>
    public Color screatColor = new Color(220/255f, 60 / 255f, 20 / 255f, 0.78431372549019607843137254901961f);
    public Color screatColor1 = new Color(20 / 255f, 160 / 255f, 240 / 255f, 0.78431372549019607843137254901961f);
    public Color styleColor = new Color(50 / 255f, 180 / 255f, 140 / 255f, 0.78431372549019607843137254901961f);
    public Color tagColor = new Color(230 / 255f, 100 / 255f, 10 / 255f, 0.78431372549019607843137254901961f);
    public Color tagColor1 = new Color(40 / 255f, 210 / 255f, 60 / 255f, 0.78431372549019607843137254901961f);

    /// <summary>
    /// Awake fills this with styleColor, tagColor and tagColor1 in that order, and FillData cycles
    /// through it for every chip after the access-level one.
    /// </summary>
    public List<Color> colorList = new List<Color>();

    public static Action<List<HousePlanInfo>> DeleteDesign;
    /// <summary>
    /// StickEvent and CancelEvent invoke this directly with the refreshed design list, so a
    /// listener must be assigned before either pin control is clicked.
    /// </summary>
    public static Action<List<HousePlanInfo>> StickUp;

 

    /// <summary>
    /// Static, so all cards share it: the first FillData stores the prefab's initial texture here,
    /// and UpdateThumb falls back to it when a plan has no thumbnail.
    /// </summary>
    private static Texture noPic;

    /// <summary>
    /// Set per card by FillData; DeleteOne and CopyOne receive this card's TableViewItem index only
    /// after the model finishes the operation.
    /// </summary>
    public Action<int, HousePlanInfo> DeleteOne;
    public Action<int> CopyOne;




    public Image startDesign;    
    public Image know;
    public Image form;
    public Image export;
    public Image drawing;



    public Transform copyAndDelete;
    public Image copy;
    public Image delete;



    public Text stick;
    public Text cancelStick;
    public TagGroupBox styleAndTags;


    /// <summary>
    /// Resolves every child widget by a fixed path, so renaming a child in the prefab breaks the
    /// lookup here. The form field takes the child named Export and export takes the child named
    /// Form; Start wires handlers by field, so the Export child opens the decoration list and the
    /// Form child runs the file export.
    /// </summary>
    void Awake()
    {
        pic = transform.Find("Pic/RawImage").GetComponent<RawImage>();
        planName = transform.Find("PlanName").GetComponent<Text>();
        zoneInfo = transform.Find("ZoneInfo").GetComponent<Text>();
        time = transform.Find("Time").GetComponent<Text>();

        startDesign = transform.Find("StartDesign").GetComponent<Image>();
        know = transform.Find("Know").GetComponent<Image>();
        form= transform.Find("Export").GetComponent<Image>();
        export = transform.Find("Form").GetComponent<Image>();
        drawing = transform.Find("Drawing").GetComponent<Image>();

        copyAndDelete = transform.Find("CopyAndDelete");

        copy= copyAndDelete.Find("Copy").GetComponent<Image>();
        delete = copyAndDelete.Find("Delete").GetComponent<Image>();

        stick= transform.Find("Stick").GetComponent<Text>();

        cancelStick = transform.Find("CancelStick").GetComponent<Text>();
        styleAndTags = transform.Find("StyleAndTags").GetComponent<TagGroupBox>();

        colorList.Add(styleColor);
        colorList.Add(tagColor);
        colorList.Add(tagColor1);
    }


    void Start()
    {

        UIClickListener.Get(gameObject).MouseEnterHandler = MouseEnterHandler;
        UIClickListener.Get(gameObject).MouseExitHandler = MouseExitHandler;

        UIClickListener.Get(startDesign.gameObject).ClickHandler = OpenPlan;
        UIClickListener.Get(pic.transform.parent.gameObject).ClickHandler = OpenPic;


        UIClickListener.Get(know.gameObject).ClickHandler = EditPlan;
        UIClickListener.Get(know.gameObject).MouseEnterHandler = EditPlanMouseEnter;
        UIClickListener.Get(know.gameObject).MouseExitHandler = EditPlanMouseExit;



        UIClickListener.Get(form.gameObject).ClickHandler = OnDecorationListButtonClick;
        UIClickListener.Get(form.gameObject).MouseEnterHandler = OnDecorationMouseEnter;
        UIClickListener.Get(form.gameObject).MouseExitHandler = OnDecorationMouseExit;

        UIClickListener.Get(export.gameObject).ClickHandler = ExportPlan;
        UIClickListener.Get(export.gameObject).MouseEnterHandler = ExportPlanMouseEnter;
        UIClickListener.Get(export.gameObject).MouseExitHandler = ExportPlanMouseExit;

        UIClickListener.Get(copy.gameObject).ClickHandler = CopyPlan;

        UIClickListener.Get(delete.gameObject).ClickHandler = DeletePlan;

        UIClickListener.Get(stick.gameObject).ClickHandler = StickEvent;

        UIClickListener.Get(cancelStick.gameObject).ClickHandler = CancelEvent;

        UIClickListener.Get(drawing.gameObject).ClickHandler = DrawingEvent;
        UIClickListener.Get(drawing.gameObject).MouseEnterHandler = DrawingMouseEnter;
        UIClickListener.Get(drawing.gameObject).MouseExitHandler = DrawingMouseExit;
        // Only a pinned plan (Topped == 1) shows the unpin text; the pin text stays hidden until
        // the pointer enters the card.
        if (info != null)
        {
            if (info.Topped == 1)
            {
                cancelStick.gameObject.SetActive(true);
            }
            else
            {
                cancelStick.gameObject.SetActive(false);
            }
        }
        else
        {
            cancelStick.gameObject.SetActive(false);
        }
        stick.gameObject.SetActive(false);
       

        // Registered here and removed in OnDestroy, so the dispatcher stops calling this card once
        // it is destroyed.
        EventDispatcher.AddListener<LauguageType>(MyEventType.ChangeLanguage, ChangeLanguageEvent);


    }





    //中英切换后重写语言

    private Dictionary<string, string> dicLauguageCache = new Dictionary<string, string>();//传入名字和key，解析key最后的内容，判断是否是名字的内容，是的话添加到字典

    /// <summary>
    /// Rebuilds the cache from scratch on every switch. Only entries whose key contains the
    /// InitDesign prefix are kept, taken from DicLauguageCache_CN for Chinese and from
    /// DicLauguageCache for any other language, and then the card's whole hierarchy is relabelled.
    /// </summary>
    private void ChangeLanguageEvent(LauguageType lauguageType)
    {
        dicLauguageCache.Clear();
        if (lauguageType == LauguageType.Chinese)
        {
            foreach (var kvp in Singleton<LanguageManager>.Instance.DicLauguageCache_CN)
            {
                if (kvp.Key.Contains("NewMyDesignView.ScrollView.InitDesign."))
                {
                    dicLauguageCache.Add(kvp.Key, kvp.Value);
                }

            }
        }
        else
        {
            foreach (var kvp in Singleton<LanguageManager>.Instance.DicLauguageCache)
            {
                if (kvp.Key.Contains("NewMyDesignView.ScrollView.InitDesign."))
                {
                    dicLauguageCache.Add(kvp.Key, kvp.Value);
                }
            }
        }

        ChangeLauguage(transform);
    }

    /// <summary>
    /// 更换语言
    /// </summary>
    /// <param name="trasform"></param>
    /// <param name="path"></param>
    public void ChangeLauguage(Transform trasform, string path = null)
    {
        // The path grows by one node name and a dot per level. At the top call path is null, and
        // null concatenates as empty, so a root named Root gives "Root.".
        string checkPath = path + trasform.name + ".";

        // A child that has children is both descended into and checked for a Text of its own.
        foreach (Transform item in trasform)
        {
            //如果这个节点包含子节点，递归调用
            if (item.childCount > 0)
            {
                ChangeLauguage(item, checkPath);
            }

            Text text = item.GetComponent<Text>();
            if (text != null)
            {
                foreach (var kvp in dicLauguageCache)
                {
                    // str drops the first path segment, the card's own root name, so matching does
                    // not depend on the clone's name. Example: root Root, node Know and text Label
                    // give checkPath "Root.Know." and str "Know.Label". A key ending in
                    // "InitDesign.Know.Label" contains str and its last segment equals Label, so
                    // it matches.
                    string str = (checkPath + text.gameObject.name).Substring((checkPath + text.gameObject.name).IndexOf('.') + 1);
                    string strName = kvp.Key.Split('.')[kvp.Key.Split('.').Length - 1];

                    if (kvp.Key.Contains(str) && strName.Equals(text.gameObject.name))
                    {

                        // An empty translation leaves the current text as it is; either way the
                        // break stops at the first matching key.
                        if (!string.IsNullOrEmpty(kvp.Value))
                        {
                            text.text = kvp.Value;
                        }

                        break;
                    }
                }
            }
        }
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveListener<LauguageType>(MyEventType.ChangeLanguage, ChangeLanguageEvent);
    }



    //编辑按钮上的文字颜色变化
    private void EditPlanMouseEnter(GameObject obj)
    {
        // Hovering turns the label white and leaving restores grey 193/255; the form, export and
        // drawing buttons use the same pair.
        know.GetComponentInChildren<Text>().color = new Color(255/255f,255/255f,255/255f);
    }

    private void EditPlanMouseExit(GameObject obj)
    {
        know.GetComponentInChildren<Text>().color = new Color(193 / 255f, 193 / 255f, 193 / 255f);
    }

    //装修按钮上的文字颜色
    private void OnDecorationMouseEnter(GameObject obj)
    {
        form.GetComponentInChildren<Text>().color = new Color(255/255f, 255/255f, 255/255f);
    }

    private void OnDecorationMouseExit(GameObject obj)
    {
        form.GetComponentInChildren<Text>().color = new Color(193 / 255f, 193 / 255f, 193 / 255f);
    }


    //导出的文字颜色变化
    private void ExportPlanMouseEnter(GameObject obj)
    {
        export.GetComponentInChildren<Text>().color = new Color(255/255f, 255/255f, 255/255f);
    }

    private void ExportPlanMouseExit(GameObject obj)
    {
        export.GetComponentInChildren<Text>().color = new Color(193 / 255f, 193 / 255f, 193 / 255f);
    }


    private void DrawingMouseEnter(GameObject obj)
    {
        drawing.GetComponentInChildren<Text>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
    }

    private void DrawingMouseExit(GameObject obj)
    {
        drawing.GetComponentInChildren<Text>().color = new Color(193 / 255f, 193 / 255f, 193 / 255f);
    }

    /// <summary>
    /// Hovering shows copy and delete, and shows the pin text only while the unpin text is hidden,
    /// so a pinned card offers unpin instead of pin.
    /// </summary>
    private void MouseEnterHandler(GameObject obj)
    {
        copyAndDelete.gameObject.SetActive(true);
        if (!cancelStick.gameObject.activeSelf)
        {
            stick.gameObject.SetActive(true);
        }
            
    }

    private void MouseExitHandler(GameObject obj)
    {
        copyAndDelete.gameObject.SetActive(false);
        if (stick.gameObject.activeSelf)
        {
            stick.gameObject.SetActive(false);
        }
            
    }

    private void DrawingEvent(GameObject obj)
    {
        Singleton<MyDesignModel>.Instance.ExportWorksPlans(info.Id);
    }


    /// <summary>
    /// Reads info, so it needs FillData to have run. It reloads the thumbnail and resizes the image
    /// once loading completes, or shows the shared noPic when Thumb is empty.
    /// </summary>
    public void UpdateThumb()
    {
        if (!string.IsNullOrEmpty(info.Thumb))
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic, false, () =>
            {
                UIUtility.ImageResize(pic);
            },PlaceHolderType.X16x9);
        }
        else
        {
            pic.texture = noPic;
        }
    }



    /// <summary>
    /// Must run before UpdateThumb and the click handlers, which all read info. The first call
    /// captures the prefab texture into noPic before SetRawImage can replace it, and the GameObject
    /// is renamed to the plan id.
    /// </summary>
    public void FillData(HousePlanInfo info, Action<int, HousePlanInfo> DeleteOne = null, Action<int> CopyOne = null)
    {
        if(noPic == null)
        {
            noPic = pic.texture;
        }
        this.info = info;
        name = info.Id;
        this.DeleteOne = DeleteOne;
        this.CopyOne = CopyOne;
        if(info != null)
        {
            if (info.Topped == 1)
            {
                cancelStick.gameObject.SetActive(true);
            }
            else
            {
                cancelStick.gameObject.SetActive(false);
            }
        }
        else
        {
            cancelStick.gameObject.SetActive(false);
        }
        
        // The hover-only controls start hidden, and the pointer handlers reveal them.
        stick.gameObject.SetActive(false);
        copyAndDelete.gameObject.SetActive(false);

        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic, false,null, PlaceHolderType.X16x9);

        planName.text = this.info.Name;


        #region 填充属性框      
        foreach (var item in WebConfigHelper.DecorStyles)
        {
            if (item.Id == info.StyleId)
            {
                continue;
                
            }
        }
        List<DropBoxItemInfo> info1 = new List<DropBoxItemInfo>();
        styleAndTags.ClearAll();
        DropBoxItemInfo info_Limit = new DropBoxItemInfo();
        // AccessLevel 3 produces the 公开 chip and any other value produces 私有. This chip is always
        // first in info1, which the colour loop below relies on.
        if (info.AccessLevel == 3)
        {
            info_Limit.name = "公开";
            info1.Add(info_Limit);
        }
        else
        {
            info_Limit.name = "私有";
            info1.Add(info_Limit);
        }


        // The style chip is added only when StyleId matches an entry in DecorStyles.
        var s = WebConfigHelper.DecorStyles.Find(c => c.Id == info.StyleId);
        if (s !=null)
        {
            DropBoxItemInfo info_Style = new DropBoxItemInfo();
            info_Style.name = s.Name;
            info1.Add(info_Style);
        }
        // Tag is an underscore-separated list of numeric ids looked up in the tags that GetTags(1,
        // ...) returns. Empty, non-numeric or unknown segments are skipped: "3__7" splits into
        // "3", "" and "7", which gives at most two tag chips.
        if (info.Tag != null)
        {
            if (info.Tag.Split('_').Length > 0)
            {
                Singleton<TagManager>.Instance.GetTags(1, (List<TagItem> tagsItem) =>
                {
                    for (int i = 0; i < info.Tag.Split('_').Length; i++)
                    {
                        if (string.IsNullOrEmpty( info.Tag.Split('_')[i]))
                        {
                            continue;
                        }
                        DropBoxItemInfo info_Tag = new DropBoxItemInfo();
                        if(int.TryParse(info.Tag.Split('_')[i], out info_Tag.id))
                        {
                            var tag=  tagsItem.Find(x => x.Id == info_Tag.id);
                            if (tag != null)
                            {
                                info_Tag.name = tag.Name;
                                info1.Add(info_Tag);
                            }
                        }
                       
                    }
                });
            }
        }
        styleAndTags.FillItem(info1);


        #region 字体颜色变化
        // At most five chips are coloured, because the loop breaks at i == 5. The access chip at
        // index 0 takes screatColor or screatColor1. Any index i >= 1 takes colorList[(i - 1) %
        // 3], so i = 1, 2 and 3 give styleColor, tagColor and tagColor1, and i = 4 wraps back to
        // styleColor.
        for (int i = 0; i < info1.Count; i++)
        {
            if(i == 5)
            {
                break;
            }
            if (info1[i].name.Equals("私有"))
            {
                styleAndTags.toggleList[i].transform.Find("Background").GetComponent<Image>().color = screatColor;
                styleAndTags.toggleList[i].GetComponentInChildren<Text>().color = screatColor;
            }
            else
            if (info1[i].name.Equals("公开"))
            {
                styleAndTags.toggleList[i].transform.Find("Background").GetComponent<Image>().color = screatColor1;
                styleAndTags.toggleList[i].GetComponentInChildren<Text>().color = screatColor1;
            }
            else
            {
                styleAndTags.toggleList[i].transform.Find("Background").GetComponent<Image>().color = colorList[(i - 1) % colorList.Count];
                styleAndTags.toggleList[i].GetComponentInChildren<Text>().color = colorList[(i - 1) % colorList.Count];
            }
           

        }
        #endregion


        #endregion

        #region 户型信息

        string cache_strBuildName = string.Empty;

        // The city name falls back to 无 when CityId is not among WebConfigHelper.HotCities.
        Lanvafen.HouseBox.Models.City cache_modelCity = WebConfigHelper.HotCities.Find(c => c.Id == info.CityId);

        string str_CityName = "无";
        if (cache_modelCity != null)
        {
            str_CityName = cache_modelCity.Name;
        }



        if (!string.IsNullOrEmpty(this.info.EstateName))
        {
            cache_strBuildName += "-" + this.info.EstateName;
        }

        if (!string.IsNullOrEmpty(this.info.HouseLayoutName))
        {
            cache_strBuildName += "-" + this.info.HouseLayoutName;//户型信息
        }


        if (cache_modelCity == null)
        {
            if (cache_strBuildName.Length > 0)
            {
                string cache_Str = cache_strBuildName.Substring(1, cache_strBuildName.Length - 1);
                cache_strBuildName = cache_Str;
            }
        }
        // InnerArea is shown with two decimals, so 89.5 becomes "89.50㎡", with two spaces on each
        // side.
        zoneInfo.text = str_CityName + "  " + info.InnerArea.ToString("F2") + "㎡" + "  " + info.HouseLayout;
        time.text = info.ModifyTime;

        #endregion
    }

    #region 按钮事件
    /// <summary>
    /// Each action handler ignores the click while no plan is bound.
    /// </summary>
    private void EditPlan(GameObject go)
    {
        if (info != null)
        {
            Singleton<MyDesignModel>.Instance.NewEditPlan(info);
        }

    }

    private void OpenPlan(GameObject go)
    {
        if (info != null)
        {
            Singleton<MyDesignModel>.Instance.OpenPlan(info);
        }

    }
    private void OpenPic(GameObject go)
    {
        if (info != null)
        {
            Singleton<MyDesignModel>.Instance.OpenPic(info);
        }

    }

    private void OnDecorationListButtonClick(GameObject go)
    {
        if (info != null)
        {
            Singleton<MyDesignModel>.Instance.DecorationPlan(info);
        }
    }
    private void ExportPlan(GameObject go)
    {
        if (info != null)
        {
            // The filter uses the NUL-separated description and pattern form and proposes the plan
            // name plus ".m3d". An empty returned path skips the export.
            string filePath = FileBrowser.SaveFileDialog("设计方案(*.m3d)\0*.m3d", "导出方案", info.Name + ".m3d");
            if (!string.IsNullOrEmpty(filePath))
            {
                Singleton<MyDesignModel>.Instance.ExportPlan(info, filePath, string.Empty);
            }
        }
    }
    private void CopyPlan(GameObject go)
    {
        if (info != null)
        {
            // The duplicate keeps the source's CreateTime. A pinned source puts the copy, also
            // pinned, at the head of designList; otherwise the copy goes in at the first unpinned
            // position, which is the top of the unpinned block. The owner is then told this card's
            // TableViewItem index.
            Singleton<MyDesignModel>.Instance.CopyPlan(info, (HousePlanInfo copyInfo) =>
            {
                copyInfo.CreateTime = info.CreateTime;
                if (info.Topped == 1)
                {
                    Singleton<PersonalModel>.Instance.designList.Insert(0, copyInfo);
                    copyInfo.Topped = 1;
                }
                else
                {
                    int index = Singleton<PersonalModel>.Instance.designList.FindIndex(x => x.Topped == 0);
                    Singleton<PersonalModel>.Instance.designList.Insert(index, copyInfo);
                }

                if (CopyOne != null)
                {
                    int index = GetComponent<TableViewItem>().Index;
                    CopyOne(index);
                }

            });
        }
    }
    private void DeletePlan(GameObject go)
    {
        if (info != null)
        {
            // The shared list and the owner are updated only inside the model's completion
            // callback.
            Singleton<MyDesignModel>.Instance.DeletePlan(info, () =>
            {
                if (Singleton<PersonalModel>.Instance.designList.Remove(info))
                {
                    Debug.Log(info.Id);
                }
                if (DeleteOne != null)
                {
                    int index = GetComponent<TableViewItem>().Index;
                    DeleteOne(index, info);
                }

            });
        }
    }

    //置顶
    private void StickEvent(GameObject go)
    {
        // The model call gets no callback, so the local list is changed at once. The loop keeps
        // the last entry with a matching Id, or index 0 if none matches, and that entry is moved
        // to the head and marked pinned.
        Singleton<MyDesignModel>.Instance.Top(info, null);
        int index = 0;
        for (int i = 0; i < Singleton<PersonalModel>.Instance.designList.Count; i++)
        {
            if(info.Id == Singleton<PersonalModel>.Instance.designList[i].Id)
            {
                index =i;
            }
        }
        info.Topped = 1;
        Singleton<PersonalModel>.Instance.designList.RemoveAt(index);
        Singleton<PersonalModel>.Instance.designList.Insert(0, info);
       List<HousePlanInfo> list=new List<HousePlanInfo>();
        // The list is refiltered into list using NewMyDesignView's current static filter settings,
        // and StickUp receives that result.
        Singleton<PersonalModel>.Instance.ScreenInfo(NewMyDesignView.designStyleId, NewMyDesignView.isSort, NewMyDesignView.designLimitId, NewMyDesignView.designTagID, list);

        StickUp(list);//刷新列表
    }
    //取消置顶
    private void CancelEvent(GameObject go)
    {
        
        // index is the first unpinned position, or Count when every plan is pinned; index1 is this
        // plan's position.
        Singleton<MyDesignModel>.Instance.Canceltop(info, null);
        int index = Singleton<PersonalModel>.Instance.designList.FindIndex(x => x.Topped == 0);
        if (index < 0) index = Singleton<PersonalModel>.Instance.designList.Count;
        int index1 = Singleton<PersonalModel>.Instance.designList.FindIndex(x => x.Id == info.Id);
        Singleton<PersonalModel>.Instance.designList[index1].Topped = 0;
        // The unpinned tail plus this plan is sorted newest CreateTime first and written back.
        // Example: unpinning B in [A*, B*, C, D] gives index 2 and index1 1, and the tail [C, D]
        // plus B is sorted. RemoveRange leaves [A, B], RemoveAt(1) leaves [A], and the sorted
        // three are appended. RemoveRange runs first so that index1, which lies before index,
        // still points at the plan.
        List<HousePlanInfo> listInfo = Singleton<PersonalModel>.Instance.designList.GetRange(index, Singleton<PersonalModel>.Instance.designList.Count - index);
        listInfo.Add(Singleton<PersonalModel>.Instance.designList[index1]);
        //重新给这部分排序
        listInfo.Sort((x, y) => { return y.CreateTime.CompareTo(x.CreateTime); });
        //取消这部分的内容重新添加
        Singleton<PersonalModel>.Instance.designList.RemoveRange(index, Singleton<PersonalModel>.Instance.designList.Count - index);

        Singleton<PersonalModel>.Instance.designList.RemoveAt(index1);
        Singleton<PersonalModel>.Instance.designList.AddRange(listInfo);
        (Singleton<UIManager>.Instance.GetController(UIType.NewMyDesignView) as NewMyDesignController).UpdateDesignList();

        StickUp(Singleton<PersonalModel>.Instance.designList);//刷新列表
    }
    #endregion


    #region OnBeginDrag, OnDrag, OnEndDrag

    /// <summary>
    /// Each drag event is handed to the nearest ScrollRect above, so dragging on a card scrolls the
    /// list instead of stopping at this handler.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
        scrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
        scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
        scrollRect.OnEndDrag(eventData);
    }
    #endregion
}
