/*
 * Runs the design-search screen. SetView fills four filter drop boxes, wires search and close, and
 * resets every filter to "none" (-1 or empty) before asking for page 1. Each filter change or
 * search goes through FillSupScrollViewPage, which replaces DesignWorkDict and requests the first
 * 16 works with the current filters and search text. When the scroll view turns a page,
 * BeginChangeScrollView fetches the next batch and appends it under consecutive keys. The scroll
 * view's FillItem callback then draws each row from the dictionary by its row index.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewFindDesignController : UIController {
    /// <summary>
    /// Keys are row indices starting at 0, in the order the works arrived. FillItem looks rows up
    /// by these keys.
    /// </summary>
    public Dictionary<int,DesignWork> DesignWorkDict = new Dictionary<int, DesignWork>();
    private NewFindDesignView newFindDesignView;
    /// <summary>
    /// In styleId, minArea, maxArea and houseTypeId, -1 means no filter, and an empty rooms string
    /// means no room filter.
    /// </summary>
    private int styleId;
    private string rooms;
    private int minArea, maxArea, houseTypeId;

    public NewFindDesignController() : base(UIType.NewFindDesignView, UILayer.Top, UIDepth.Forward) {
        
    }

    protected override void SetView() {
        DesignWorkDict = new Dictionary<int, DesignWork>();
        newFindDesignView = this.view as NewFindDesignView;
        FillStyleDropBox();
        FillHouseTypeDropBox();
        FillAreaDropBox();
        FillRoomsDropBox();
        FillScrollViewPage();
        newFindDesignView.searchBtn.onClick.AddListener(SearchBtnClick);
        newFindDesignView.close.AddClickListener(CloseBtnClick);
        // The defaults must be set before the first request below, because that request reads
        // every filter field.
        styleId = -1;
        rooms = string.Empty;
        minArea = -1;
        maxArea = -1;
        houseTypeId = -1;
        FillSupScrollViewPage();
        newFindDesignView.supScrollView.BeginChangePage = BeginChangeScrollView;
        // A row whose index has no loaded work yet is left as it was.
        newFindDesignView.supScrollView.FillItem = delegate (int obj,Transform tra) {
            NewWorksView work = tra.GetComponent<NewWorksView>();
            if (DesignWorkDict.ContainsKey(obj))
            {
                work.FillData(RawImageFlag.Plan, DesignWorkDict[obj]);
            }
        };
    }

    private void BeginChangeScrollView()
    {
        // The page number comes from the scroll view's CurPage, with 16 works per request.
        APIHelper.GetDesignWorks(0, styleId, minArea, maxArea, houseTypeId, rooms, newFindDesignView.searchInputField.text, newFindDesignView.supScrollView.CurPage, 16, -1, (list, status) =>
        {
            // A failed or empty reply adds nothing, so the count and the scroll view stay as they
            // were.
            if (status == 0 && list.Count != 0)
            {
                // New keys continue after the ones already held. With 16 works loaded, the next 16
                // get keys 16 to 31.
                int obj = DesignWorkDict.Count;
                for (int i = 0; i < list.Items.Count; i++)
                {
                    DesignWorkDict.Add(obj + i, list.Items[i]);
                }
                newFindDesignView.supScrollView.CurCount = DesignWorkDict.Count;
                newFindDesignView.supScrollView.AddNewInfo();
            }
        });
    }

    private void FillSupScrollViewPage()
    {
        var works = DesignWorkDict = new Dictionary<int, DesignWork>();
        // A new search always starts again from page 1.
        newFindDesignView.supScrollView.CurPage = 1;
        APIHelper.GetDesignWorks(0, styleId, minArea, maxArea, houseTypeId, rooms, newFindDesignView.searchInputField.text, newFindDesignView.supScrollView.CurPage, 16, -1, (list, status) =>
        {
            // A reply to an earlier search that a newer one replaced is dropped.
            if (status == 0 && works == DesignWorkDict)
            {
                for (int i = 0; i < list.Items.Count; i++)
                {
                    DesignWorkDict.Add(i, list.Items[i]);
                }
                // The scroll view gets list.Count together with the number of works now held.
                newFindDesignView.supScrollView.FillCurScrollView(list.Count, DesignWorkDict.Count);
            }
        });
    }

    private void CloseBtnClick(GameObject obj) {
        Singleton<UIManager>.Instance.DestroyUI(UIType.NewFindDesignView, null);
    }

    public override void DestroyView(Action callback = null)
    {
        // The close listener is removed only when a view exists, and the base then tears the view
        // down.
        if (view != null)
        {
            newFindDesignView.close.RemoveClickListener(CloseBtnClick);
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// Index 0 is always "全部" with id -1 (no filter, as SetView starts), and entries after it get
    /// id 0..n-1, one less than their position in the list.
    /// </summary>
    private List<DropBoxItemInfo> CreateDropBoxInfo(string[] infos)
    {
        List<DropBoxItemInfo> list = new List<DropBoxItemInfo>();
        DropBoxItemInfo dropBoxInfo = new DropBoxItemInfo();
        dropBoxInfo.name = "全部";
        dropBoxInfo.id = -1;
        list.Add(dropBoxInfo);
        for (int i = 0; i < infos.Length; i++)
        {
            dropBoxInfo = new DropBoxItemInfo();
            dropBoxInfo.name = infos[i];
            dropBoxInfo.id = i;
            list.Add(dropBoxInfo);
        }
        return list;
    }
    
    private void FillHouseTypeDropBox()
    {
        // HouseTypeName sends the chosen id plus one, the number of bedrooms, so the order of this
        // array is what the request sends.
        string[] houseTypeSrc = new string[] { "一居室", "二居室", "三居室", "四居室", "五居室" };
        newFindDesignView.houseTypeDropBox.SetMainToggleText("房型");
        List<DropBoxItemInfo> list = CreateDropBoxInfo(houseTypeSrc);
        newFindDesignView.houseTypeDropBox.selectObjAction = HouseTypeName;
        newFindDesignView.houseTypeDropBox.FillItem(list);
    }

    private void FillAreaDropBox()
    {
        // AreaName parses these labels. Each must read "min-max㎡" or "min㎡" followed by other
        // text, with whole numbers.
        string[] houseTypeSrc = new string[] { "50-80㎡", "80-100㎡", "100-130㎡", "130㎡以上" };
        newFindDesignView.areaDropBox.SetMainToggleText("面积");
        List<DropBoxItemInfo> list = CreateDropBoxInfo(houseTypeSrc);
        newFindDesignView.areaDropBox.selectObjAction = AreaName;
        newFindDesignView.areaDropBox.FillItem(list);
    }

    private void FillStyleDropBox()
    {
        newFindDesignView.styleDropBox.SetMainToggleText("类型");
        newFindDesignView.styleDropBox.selectObjAction = SelectName;
        List<AttributeOption> decorStyles = WebConfigHelper.DecorStyles;
        List<DropBoxItemInfo> list = new List<DropBoxItemInfo>();
        // Entry 0 is 全部 with id -1, which matches styleId's default. The other ids come from
        // WebConfigHelper.DecorStyles.
        DropBoxItemInfo info = new DropBoxItemInfo();
        info.name = "全部";
        info.id = -1;
        list.Add(info);
        for (int i = 0; i < decorStyles.Count; i++)
        {
            info = new DropBoxItemInfo();
            info.name = decorStyles[i].Name;
            info.id = decorStyles[i].Id;
            list.Add(info);
        }
        newFindDesignView.styleDropBox.FillItem(list);
    }

    private void FillRoomsDropBox()
    {
        newFindDesignView.roomDropBox.SetMainToggleText("房间");
        List<AttributeOption> roomTypes = WebConfigHelper.RoomTypes;
        newFindDesignView.roomDropBox.selectObjAction = RoomName;
        List<DropBoxItemInfo> list = new List<DropBoxItemInfo>();
        // Here the 全部 entry gets no id. The other entries take their id and name from
        // WebConfigHelper.RoomTypes.
        DropBoxItemInfo info = new DropBoxItemInfo();
        info.name = "全部";
        list.Add(info);
        for (int i = 0; i < roomTypes.Count; i++)
        {
            info = new DropBoxItemInfo();
            info.name = roomTypes[i].Name;
            info.id = roomTypes[i].Id;
            list.Add(info);
        }
        newFindDesignView.roomDropBox.FillItem(list);
    }

    private void FillScrollViewPage()
    {
    }

    private void FillItem(Transform nextPage,DesignWorks designWorks)
    {
        for (int i = 0; i < designWorks.Items.Count; i++)
        {
            NewWorksView work = nextPage.GetChild(i).GetComponentsInChildren<NewWorksView>(true)[0];
            work.FillData(RawImageFlag.None, designWorks.Items[i]);
        }
    }

    private void SelectName(int arg1, string arg2)
    {
        // Choosing the style already in use does not send a request again.
        if (styleId == arg1) return;
        styleId = arg1;
        FillSupScrollViewPage();
    }

    private void RoomName(int arg1, string arg2)
    {
        // An arg1 of 0 clears the room filter. Any other choice sends its display name as the
        // rooms text.
        if(arg1 == 0)
        {
            rooms = string.Empty;
        }
        else
        {
            rooms = arg2;
        }
        FillSupScrollViewPage();
        Debug.Log("开个");
    }

    private void AreaName(int arg1, string arg2)
    {
        // A negative arg1 (全部) clears both bounds.
        if(arg1 >= 0)
        {
            int index = arg2.IndexOf('㎡');
            // A number must come before ㎡. Otherwise the bounds stay as they were, though the list
            // is still fetched again.
            if(index > 0)
            {
                // For "80-100㎡", Remove gives "80-100", so min is 80 and max is 100. For "130㎡以上",
                // Remove gives "130", a single part, so min is 130 and max is -1.
                string[] s = arg2.Remove(index).Split('-');
                if(s.Length == 1)
                {
                    minArea = int.Parse(s[0]);
                    maxArea = -1;
                }
                else
                {
                    minArea = int.Parse(s[0]);
                    maxArea = int.Parse(s[1]);
                }
            }
        }
        else
        {
            minArea = -1;
            maxArea = -1;
        }
        FillSupScrollViewPage();
    }

    private void HouseTypeName(int arg1, string arg2)
    {
        // The house type goes as the number of bedrooms (一居室, id 0, sends 1), as 0 means every
        // house type: 全部 (-1) sends 0, as the home screen and the layout works send 0.
        houseTypeId = arg1 + 1;
        FillSupScrollViewPage();
    }

    private void SearchBtnClick()
    {
        // The search reruns with the current filters and whatever text is in the search field.
        FillSupScrollViewPage();
    }
}
