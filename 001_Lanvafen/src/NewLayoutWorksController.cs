/*
 * Lists the design works for one house layout in one estate. PassValue takes the layout and estate
 * id and fetches the first 16 works. SetView wires the style drop box, search, close and the
 * scroll view's paging and row callbacks. The style id, keyword and loaded works live in the
 * NewLayoutWorksModel singleton instead of this controller, and every request reads them from
 * there. Requests send this estate and layout with the current style and keyword, and pass zeros
 * and an empty rooms string for the other filters.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class NewLayoutWorksController : UIController {
    private NewLayoutWorksView newLayoutWorksView;

    private HouseLayout houseLayout;

    private int estatesID;//小区ID

    public NewLayoutWorksController() : base(UIType.NewLayoutWorksView, UILayer.Top, UIDepth.Forward) {

    }

    public override void PassValue(object[] args) {
        // args[0] must be a HouseLayout, because a null from the cast fails when its Id is read.
        // args[1] goes through ToString and int.Parse, so an int or a numeric string both work.
        houseLayout = args[0] as HouseLayout;
        estatesID = int.Parse(args[1].ToString());
        FillScrollerItem();
    }

    protected override void SetView() {
        newLayoutWorksView = this.view as NewLayoutWorksView;
        FillDropBoxItem();
        newLayoutWorksView.dropBox.SetMainToggleText("类型");
        newLayoutWorksView.dropBox.selectObjAction = SelectableClick;
        newLayoutWorksView.searchBtn.onClick.AddListener(SearchClick);
        newLayoutWorksView.closeBtn.AddClickListener(CloseBtnClick);
        newLayoutWorksView.supScrollView.BeginChangePage = BeginChangeScrollView;
        // Rows are read by index from the model's dictionary, and a row with no entry yet is left
        // unchanged.
        newLayoutWorksView.supScrollView.FillItem = delegate (int index,Transform tra) {
            NewWorksView work = tra.GetComponent<NewWorksView>();
            if (Singleton<NewLayoutWorksModel>.Instance.designWorKDict.ContainsKey(index))
            {
                work.FillData(RawImageFlag.Plan, Singleton<NewLayoutWorksModel>.Instance.designWorKDict[index]);
            }
        };
    }

    private void BeginChangeScrollView()
    {
        APIHelper.GetDesignWorks(estatesID, Singleton<NewLayoutWorksModel>.Instance.selectId, 0,0,0,string.Empty,Singleton<NewLayoutWorksModel>.Instance.searchName,newLayoutWorksView.supScrollView.CurCount, 16, houseLayout.Id, (list, status) =>
        {
            if (status == 0 && list.Count != 0)
            {
                // New works are keyed after those already held. With 16 loaded, the next ones get
                // keys 16 and up.
                int obj = Singleton<NewLayoutWorksModel>.Instance.designWorKDict.Count;
                for (int i = 0; i < list.Items.Count; i++)
                {
                    Singleton<NewLayoutWorksModel>.Instance.designWorKDict.Add(obj + i, list.Items[i]);
                }
                newLayoutWorksView.supScrollView.CurCount = Singleton<NewLayoutWorksModel>.Instance.designWorKDict.Count;
                newLayoutWorksView.supScrollView.AddNewInfo();
            }
        });
    }

    private void CloseBtnClick(GameObject obj) {
        Singleton<UIManager>.Instance.DestroyUI(UIType.NewLayoutWorksView, null);
    }

    private void SearchClick() {
        string name = newLayoutWorksView.searchInputField.text;
        // The name is kept in the model; every request of the list sends it as the keyword.
        Singleton<NewLayoutWorksModel>.Instance.searchName = name;
        FillScrollerItem();
    }

    private void SelectableClick(int arg1, string arg2) {
        // The chosen style id (-1 for 全部) is stored in the model, so both the first page and later
        // pages filter by it.
        Singleton<NewLayoutWorksModel>.Instance.selectId = arg1;
        FillScrollerItem();
    }

    private void FillScrollerItem() {
        APIHelper.GetDesignWorks(estatesID, Singleton<NewLayoutWorksModel>.Instance.selectId, 0, 0, 0, string.Empty, Singleton<NewLayoutWorksModel>.Instance.searchName, 1, 16,  houseLayout.Id,(list, status) => {
            if (status == 0)
            {
                // A new dictionary replaces the old one only on success, so a failed request
                // leaves the old results in place; the old results' thumbnails are released first.
                Singleton<NewLayoutWorksModel>.Instance.ReleaseTexture();
                Singleton<NewLayoutWorksModel>.Instance.designWorKDict = new System.Collections.Generic.Dictionary<int, DesignWork>();
                for (int i = 0; i < list.Items.Count; i++)
                {
                    Singleton<NewLayoutWorksModel>.Instance.designWorKDict.Add(i, list.Items[i]);
                }
                newLayoutWorksView.supScrollView.FillCurScrollView(list.Count, Singleton<NewLayoutWorksModel>.Instance.designWorKDict.Count);
            }
        });
    }

    private void FillDropBoxItem() {
        System.Collections.Generic.List<DropBoxItemInfo> list = new System.Collections.Generic.List<DropBoxItemInfo>();
        // The 全部 entry uses -1, the same value the model's Init gives selectId.
        DropBoxItemInfo info = new DropBoxItemInfo();
        info.id = -1;
        info.name = "全部";
        list.Add(info);
        // The style options come from NewDecorateMenuModel's styles list.
        for (int i = 0; i < Singleton<NewDecorateMenuModel>.Instance.styles.Count; i++) {
            Lanvafen.MelvoVio.Models.Style style = Singleton<NewDecorateMenuModel>.Instance.styles[i];
            DropBoxItemInfo dropBoxInfo = new DropBoxItemInfo();
            dropBoxInfo.id = style.Id;
            dropBoxInfo.name = style.Name;
            list.Add(dropBoxInfo);
        }
        newLayoutWorksView.dropBox.FillItem(list);
    }
}
