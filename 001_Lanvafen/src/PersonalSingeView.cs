/*
 * Binds one house plan to a cell in the work-selection scroll list. Clicking the cell adds the
 * plan's id to the shared PersonalModel.recommendWorksList or removes it, and the cell's checkmark
 * shows which. FillData sets that checkmark from the list. It also moves topped plans to the front
 * and marks plans whose AccessLevel is not 3 with a "保密" overlay. Drag events are passed to the
 * parent ScrollRect, so the list still scrolls when a drag starts on a cell.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PersonalSingeView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private HousePlanInfo info;
    private ScrollRect scrollRect;
    private Text personalName;
    private RawImage personalRaw;
    private Transform checkedBox;   

    private Transform unableSelectFlag;
    private Text unableSelectText;

    public void Awake()
    {
        // The child lookups assume the prefab has Title, RawImage, UnableSelectFlag,
        // UnableSelectFlag/Text and UnableSelectFlag2 children. If any is missing, the matching
        // GetComponent call fails here.
        scrollRect = transform.GetComponentInParent<ScrollRect>();
        personalName = transform.Find("Title").GetComponent<Text>();
        personalRaw = transform.Find("RawImage").GetComponent<RawImage>();
        checkedBox = transform.Find("UnableSelectFlag2");
        unableSelectFlag = transform.Find("UnableSelectFlag");     
        unableSelectText = transform.Find("UnableSelectFlag/Text").GetComponent<Text>();
    }

    void Start()
    {
        UIClickListener.Get(transform.gameObject).ClickHandler = OnWorkClick;
    }

    public void FillData(HousePlanInfo info)
    {      
        this.info = info;
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, personalRaw, false, null, PlaceHolderType.X4x3);        
        personalName.text = info.Name;
        // Both overlays are reset before this plan's state is applied, so a cell filled again does
        // not keep flags from its previous plan.
        checkedBox.gameObject.SetActive(false);
        unableSelectFlag.gameObject.SetActive(false);        
        UIClickListener.Get(transform.gameObject).ClickHandler = OnWorkClick;
        if (IsRecommendWork(info.Id))
        {
            checkedBox.gameObject.SetActive(true);
        }
        if(info.Topped== 1)
        {
            // A topped plan is moved to the first sibling position, above the cells filled before
            // it.
            transform.SetAsFirstSibling();
        }

        if (info.AccessLevel != 3) //查看权限
        {
            unableSelectFlag.gameObject.SetActive(true);
            unableSelectText.text =  "保密" ;
        }
    }

    private bool IsRecommendWork(string id)
    {
        bool result = false;
        foreach (var Id in Singleton<PersonalModel>.Instance.recommendWorksList)
        {
            if (Id == id)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Toggles the plan in or out of the shared recommendWorksList. The five-item check applies
    /// only when adding a plan, so unselecting is always allowed.
    /// </summary>
    private void OnWorkClick(GameObject go)
    {
        if (Singleton<PersonalModel>.Instance.recommendWorksList.Count >= 5 && !IsRecommendWork(info.Id))
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Restricted_Works_Added,
                string.Empty, MessageInfoStr.Sure, string.Empty);
            return;
        }

        // The checkmark's visibility decides whether the id is added or removed, so it must match
        // the list; FillData sets it that way.
        GameObject checkedBoxObject = go.transform.Find("UnableSelectFlag2").gameObject;

        Debug.Log(info.CityId + "   " + info.EstateId + "   " + info.HouseLayoutId + "  " + info.StyleId + "   " + info.Id);
        if (!checkedBoxObject.activeSelf)
        {
            checkedBoxObject.SetActive(true);
            Singleton<PersonalModel>.Instance.recommendWorksList.Add(info.Id);
        }
        else
        {
            checkedBoxObject.SetActive(false);
            Singleton<PersonalModel>.Instance.recommendWorksList.Remove(info.Id);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The parent ScrollRect is looked up again when each drag starts. OnDrag and OnEndDrag
        // then use that result.
        scrollRect = transform.GetComponentInParent<ScrollRect>();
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
