/*
 * Builds a scrollable panel that lists each room of the current house plan with its decor rows.
 * The whole list is rebuilt from HousePlanHelper.Plan on awake and whenever a plan is selected.
 * Create and delete events add or remove single rows, using the room that GetDecorItem stores in
 * roomAdd. Event listeners are added in Start and removed in OnDestroy.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DisplayView : ViewPresenter
{
    public Transform content;
    public GameObject furnitureDesItem;

    public GameObject RoomItem;

    public Button AllShowBtn;

    public ScrollRect scrollRect;

    List<RoomItem> roomitem;

    /// <summary>
    /// Rooms of the plan mapped to their listed decor, replaced on each ShowDisplayViewList.
    /// </summary>
    Dictionary<Lanvafen.MelvoVio.Models.Room, List<DecorAssetItem>> DecoritemsDic;

    /// <summary>
    /// Room of the goods last resolved by GetDecorItem, read by the create and delete handlers
    /// right after that call.
    /// </summary>
    Lanvafen.MelvoVio.Models.Room roomAdd;
    protected override void WhenAwake()
    {
        content = transform.Find("Bottom/Scroll View/Viewport/Content");
        AllShowBtn = transform.Find("Bottom/AllShowBtn").GetComponent<Button>();
        RoomItem = content.Find("RoomItem").gameObject;
        furnitureDesItem = content.Find("RoomItem/FurnitureDesItem ").gameObject;

        scrollRect = transform.Find("Bottom/Scroll View").GetComponent<ScrollRect>();

        DecoritemsDic = new Dictionary<Lanvafen.MelvoVio.Models.Room, List<DecorAssetItem>>();

        roomitem = new List<RoomItem>();

        ShowDisplayViewList();

        AllShowBtn.onClick.AddListener(AllShowClickBtn);
    }

    private void AllShowClickBtn()
    {
        // Applies the same reset as a room's close-all button to every row of every room; each
        // RoomItem's Update then recomputes its own room buttons.
        foreach (var item in roomitem)
        {
            foreach (var itemFun in item.furniturnList)
            {
                itemFun.ShowDisplayEvent(true);
                DecorateManager.MenuShowItem(itemFun.id, false);
                itemFun.furnitureName.color = new Color32(153, 153, 153, 255);
            }
        }
    }

    void Start()
    {
        EventDispatcher.AddListener<string>(MyEventType.MenuCreatedItem, MenuCreatedItem);
        EventDispatcher.AddListener<string>(MyEventType.MenuDeleteItem, MenuDeleteItem);
        EventDispatcher.AddListener<string, string>(MyEventType.SelectRoom, SelectRoom);
        EventDispatcher.AddListener<string>(MyEventType.SelectPlan, SelectPlan);
    }

    private void SelectPlan(string obj)
    {
        // GetComponentsInChildren skips inactive objects by default, so an inactive RoomItem
        // template under content is left in place to be cloned again.
        var roomItems = content.GetComponentsInChildren<RoomItem>();
        foreach (var item in roomItems)
        {
            Destroy(item.gameObject);
        }
        ShowDisplayViewList();
    }

    private void OnEnable()
    {
        // Slides the panel to x = -210 over 0.25 s; OnDisable moves it back to 210.
        gameObject.GetComponent<RectTransform>().DOAnchorPosX(-210f, 0.25f).Play();
    }

    private void SelectRoom(string arg1, string arg2)
    {
        Debug.Log(arg2);
        // Only the second argument, a room id, is used for the lookup; an id not in the plan
        // leaves the list unchanged.
        var index = HousePlanHelper.Plan.Rooms.Find(inds => inds.Id == arg2);
        if (index == null)
        {
            return;
        }
        foreach (var item in roomitem)
        {
            if (item.id == index.Id)
            {
                // Making the room the first child and moving content to y 0 brings it to the top
                // of the list.
                item.gameObject.transform.SetAsFirstSibling();
                content.DOLocalMoveY(0, 0f).Play();
            }
        }
    }

    private void MenuDeleteItem(string obj)
    {
        // GetDecorItem must run first because it sets roomAdd; the row is then removed only from
        // the RoomItem whose id equals that room's id.
        var index = GetDecorItem(obj);
        if (roomAdd == null)
        {
            return;
        }
        foreach (var item in roomitem)
        {
            if (item.id == roomAdd.Id)
            {
                item.DeleteFurnitureDesItem(index);
            }
        }
    }

    private void MenuCreatedItem(string obj)
    {
        var index = GetDecorItem(obj);
        if (roomAdd == null)
        {
            return;
        }
        foreach (var item in roomitem)
        {
            if (item.id == roomAdd.Id)
            {
                item.CreateEvent(index,roomAdd.Id);
            }
        }

    }

    public void ShowDisplayViewList()
    {
        // Only the list of components is cleared here; destroying earlier RoomItem objects is left
        // to the caller, as SelectPlan does.
        roomitem.Clear();
        DecoritemsDic = GetDecorItems();
        foreach (var item in DecoritemsDic.Keys)
        {
            var room = Instantiate(RoomItem, content);
            room.gameObject.SetActive(true);
            var roomItems = room.GetComponent<RoomItem>();
            roomItems.FillRoomItem(DecoritemsDic[item], item.Name, item.Id, scrollRect);
            roomitem.Add(roomItems);
        }
    }

    public Dictionary<Lanvafen.MelvoVio.Models.Room, List<DecorAssetItem>> GetDecorItems()
    {
        Dictionary<Lanvafen.MelvoVio.Models.Room, List<DecorAssetItem>> itemsDic = new Dictionary<Lanvafen.MelvoVio.Models.Room, List<DecorAssetItem>>();
        foreach (var item in HousePlanHelper.Plan.Rooms)
        {
            // Only goods placed in this room with ResType above 10 are listed; e.g. three goods,
            // two above 10, one of them lacking an asset attribute, yield a one-item list.
            var itemList = HousePlanHelper.Plan.DecorateList.FindAll(m => m.RoomId == item.Id && m.ResType > 10);
            List<DecorAssetItem> itemAsset = new List<DecorAssetItem>();
            foreach (var itemFound in itemList)
            {
                var assetAt = AssetHelper.GetAssetAttribute(itemFound.StyleId);
                if (assetAt == null)
                {
                    continue;
                }
                else
                {
                    itemAsset.Add(new DecorAssetItem()
                    {
                        Id = itemFound.Id,
                        Name = assetAt.Name
                    });
                }
            }
            itemsDic.Add(item, itemAsset);
        }
        return itemsDic;
    }

    public DecorAssetItem GetDecorItem(string id)
    {
       
        // Uses the same ResType filter as GetDecorItems, so a goods id at 10 or below returns null
        // without touching roomAdd.
        Goods item = HousePlanHelper.Plan.DecorateList.Find(m => m.Id == id && m.ResType > 10);
        if (item!=null)
        {
            var assetAt = AssetHelper.GetAssetAttribute(item.StyleId);
            if (assetAt == null)
            {
                return null;
            }
            // roomAdd is only updated when both the goods and its asset attribute are found.
            roomAdd = HousePlanHelper.Plan.Rooms.Find(m => m.Id == item.RoomId);
            DecorAssetItem ItemAsset = new DecorAssetItem()
            {
                Id = item.Id,
                Name = assetAt.Name
            };
            return ItemAsset;
        }
        return null;
    }

    public void OnDisable()
    {
        gameObject.GetComponent<RectTransform>().DOAnchorPosX(210, 0.25f).Play();
    }
    private void OnDestroy()
    {
        EventDispatcher.RemoveListener<string>(MyEventType.MenuCreatedItem, MenuCreatedItem);
        EventDispatcher.RemoveListener<string>(MyEventType.MenuDeleteItem, MenuDeleteItem);
        EventDispatcher.RemoveListener<string, string>(MyEventType.SelectRoom, SelectRoom);
        EventDispatcher.RemoveListener<string>(MyEventType.SelectPlan, SelectPlan);
    }
}
