/*
 * Represents one room in the display list: it clones a row per decor item and keeps the room's
 * show-all and hide-all buttons in step with the scene. Update scans the rows every frame through
 * Common.DM, while DisplayView adds or removes single rows through CreateEvent and
 * DeleteFurnitureDesItem. The id field is what DisplayView matches against room ids.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RoomItem : MonoBehaviour
{
    public Text roomNameTxt;

    public GameObject furnitureDesItem;

    public Button closeDisplayAllBtn;

    public Button OpenDisplayAllBtn;

    public List<DecorAssetItem> decorList;

    /// <summary>
    /// Rows created by FillRoomItem and CreateEvent; DeleteFurnitureDesItem removes entries.
    /// </summary>
    public List<FurnitureDesItem> furniturnList;

    public string id;

    void Awake()
    {
        roomNameTxt = transform.Find("RoomNameTxt").GetComponent<Text>();

        furnitureDesItem = transform.Find("FurnitureDesItem ").gameObject;

        closeDisplayAllBtn = transform.Find("RoomNameTxt/CloseDisplayAllBtn").GetComponent<Button>(); 

        OpenDisplayAllBtn = transform.Find("RoomNameTxt/OpenDisplayAllBtn").GetComponent<Button>();

        decorList = new List<DecorAssetItem>();
        furniturnList = new List<FurnitureDesItem>();

        closeDisplayAllBtn.onClick.AddListener(OnClickCloseDisPlayAll);

        OpenDisplayAllBtn.onClick.AddListener(OnClickOpenDisplayAll);
    }

    private void Update()
    {
        if (furniturnList.Count != 0)
        {
            // count holds rows whose scene item exists and is inactive; rows whose item Common.DM
            // cannot find are not counted, so they keep the room in the mixed state.
            var count = 0;
            foreach (var item in furniturnList)
            {
                if (Common.DM.FindAItem(item.id) != null)
                {
                    if (GameobjectManager.Furniture!=null&&!string.IsNullOrEmpty(GameobjectManager.Furniture.decitem.itemid))
                    {
                        // The row of the currently selected furniture is moved to child index 2
                        // while its scene object is inactive.
                        if (item.id==GameobjectManager.Furniture.decitem.itemid&&!Common.DM.FindAItem(item.id).itemgameobj.activeSelf)
                        {
                            item.gameObject.transform.SetSiblingIndex(2);
                        }                           
                    }

                    if (!Common.DM.FindAItem(item.id).itemgameobj.activeSelf)
                    {
                        count++;
                    }
                }
            }
            // E.g. three rows, all inactive, give ShowBtn(true); two of three inactive give
            // ShowBtn(false).
            if (count == furniturnList.Count)
            {
                ShowBtn(true);
            }

            else
            {
                ShowBtn(false);
            }
        }
        else
        {
            // With no rows, both room buttons are hidden instead of toggled.
            OpenDisplayAllBtn.gameObject.SetActive(false);
            closeDisplayAllBtn.gameObject.SetActive(false);
        }
    }

    public void SelectFurniturn(string id)
    {
        foreach (var item in furniturnList)
        {
            // Rows are matched against the selected furniture's item id, so
            // GameobjectManager.Furniture must be non-null here.
            if (item.id == GameobjectManager.Furniture.decitem.itemid)
            {
                item.gameObject.transform.SetAsFirstSibling();
            }
        }
    }

    private void OnClickCloseDisPlayAll()
    {
        ShowBtn(false);
        foreach (var item in furniturnList)
        {
            item.ShowDisplayEvent(true);
            DecorateManager.MenuShowItem(item.id, false);
            item.furnitureName.color = new Color32(153, 153, 153, 255);
        }
    }

    private void OnClickOpenDisplayAll()
    {
        ShowBtn(true);
        foreach (var item in furniturnList)
        {
            item.ShowDisplayEvent(false);
            DecorateManager.MenuShowItem(item.id, true);
        }
    }

    /// <summary>
    /// 一个房间，要么显示全部，要么都隐藏
    /// </summary>
    /// <param name="isShow"></param>
    private void ShowBtn(bool isShow)
    {
        // Exactly one of the two room buttons is visible after this call.
        closeDisplayAllBtn.gameObject.SetActive(isShow);
        OpenDisplayAllBtn.gameObject.SetActive(!isShow);
   
    }
    public void FillRoomItem(List<DecorAssetItem> DecorLists,string name,string Id,ScrollRect scrollView)
    {
        decorList = DecorLists;
        roomNameTxt.text =  name ;
        for (int i = 0; i < DecorLists.Count; i++)
        {
            // id is assigned inside the loop, so an empty list leaves it unset until CreateEvent
            // runs.
            id = Id;
            GameObject fut = Instantiate(furnitureDesItem, gameObject.transform);
            fut.gameObject.SetActive(true);
            var furnitur = fut.GetComponent<FurnitureDesItem>();
            furnitur.FillFurnitureDesItem(DecorLists[i],scrollView);
            furniturnList.Add(furnitur);
            // Rows whose item Common.DM cannot find keep the template's button state.
            if (Common.DM.FindAItem(DecorLists[i].Id) != null)
            {
                if (Common.DM.FindAItem(DecorLists[i].Id).itemgameobj.activeSelf)
                {
                    furnitur.ShowDisplayEvent(true);
                }

                else
                {
                    furnitur.ShowDisplayEvent(false);
                }
            }
        }

    }
    public void DeleteFurnitureDesItem(DecorAssetItem DecorList)
    {
        for (int i = 0; i < furniturnList.Count; i++)
        {
            // A null DecorList matches nothing, since the null check comes first.
            if (DecorList!=null&&furniturnList[i].id == DecorList.Id&&furniturnList[i]!=null)
            {
                furniturnList[i].DeleteSelf();
                furniturnList.Remove(furniturnList[i]);
            }
        }
    }

    public void CreateEvent(DecorAssetItem DecorList,string Id)
    {
        // id is stored before the null check, so a null item still tags this room with its id.
        id = Id;
        if (DecorList==null)
        {
            return;
        }
        GameObject fut = Instantiate(furnitureDesItem, gameObject.transform);
        fut.gameObject.SetActive(true);
        var furnitur = fut.GetComponent<FurnitureDesItem>();
        Debug.Log(furnitur);
        furnitur.furnitureName.text = DecorList.Name;
        furnitur.decorItem = DecorList;
        furnitur.id = DecorList.Id;
        furniturnList.Add(furnitur);
        // New rows take their button state from the scene object's activeSelf, as in FillRoomItem.
        if (Common.DM.FindAItem(DecorList.Id).itemgameobj.activeSelf)
        {
            furnitur.ShowDisplayEvent(true);
        }

        else
        {
            furnitur.ShowDisplayEvent(false);
        }
    }

}
