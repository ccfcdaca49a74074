/*
 * Handles one entry in a scrollable list of recommended works; the entry's GameObject name is the
 * work code kept in PersonalModel.recommendWorksList. Hovering shows its delete and pin buttons.
 * Deleting removes the code and the entry, and pinning moves both to the front. Either action then
 * sends the whole list, joined with '_', to the designer-home API together with the profile fields
 * held in PersonalHomeModel. Drag events are passed on to the enclosing ScrollRect so that
 * dragging an entry still scrolls the list.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;


public class RecommendSingeWork : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    GameObject addTransWorkview;
    private Transform recommendContent;
    private Button deleteObj;
    private Button stickObj;
    private ScrollRect scrollRect;
    void Awake()
    {
        scrollRect = GetComponentInParent<ScrollRect>();
        deleteObj = transform.Find("Delete").GetComponent<Button>();
        stickObj = transform.Find("Stick").GetComponent<Button>();
        recommendContent = transform.parent;
        // Reached by walking up from the list content, so this depends on the exact hierarchy
        // above it.
        addTransWorkview = recommendContent.parent.parent.parent.transform.Find("Production/TextView/ImageView").gameObject;
    }
    void Start()
    {
        UIClickListener.Get(gameObject).MouseEnterHandler = EnterButtonOpen;
        UIClickListener.Get(gameObject).MouseExitHandler = ExitButtonOff;
        deleteObj.onClick.AddListener(SetDeleteClick);
        stickObj.onClick.AddListener(SetStickClick);
        Debug.Log(addTransWorkview.name);
    }
    void SetDeleteClick()
    {
        Debug.Log("删除");
        // One child or fewer means this is the last entry, so the empty-list view is shown.
        // Unity's Destroy is deferred, so this entry is still counted here.
        if (recommendContent.childCount <= 1)
        {
            addTransWorkview.SetActive(true);
        }
        // Removes the first matching code, and does nothing if the code is absent.
        Singleton<PersonalModel>.Instance.recommendWorksList.Remove(transform.name);
        OnSubmitBtnClick();
        Destroy(transform.gameObject);
    }
    void SetStickClick()
    {
        Debug.Log("置顶");
        // When the name is not in the list this yields 0, and the move below leaves the list
        // unchanged.
        int index = GetIndexToRecomedList();
        string changeWorksCode = string.Empty;
        // Shifts rather than swaps: this item moves to the front and the others move down, e.g.
        // [a,b,c] pinning c gives [c,a,b].
        changeWorksCode = Singleton<PersonalModel>.Instance.recommendWorksList[index];
        Singleton<PersonalModel>.Instance.recommendWorksList.RemoveAt(index);
        Singleton<PersonalModel>.Instance.recommendWorksList.Insert(0, changeWorksCode);
        OnSubmitBtnClick();
        // The view likewise moves this item to the front and shifts the others, matching the list.
        transform.SetAsFirstSibling();
    }
    private int GetIndexToRecomedList()
    {
        for (int i = 0; i < Singleton<PersonalModel>.Instance.recommendWorksList.Count; i++)
        {
            if (Singleton<PersonalModel>.Instance.recommendWorksList[i] == transform.name)
            {
                return i;
            }
        }
        return 0;
    }
    void OnSubmitBtnClick()
    {
        // Joining [a,b,c] gives "a_b_c_", which is trimmed to "a_b_c"; an empty list sends an
        // empty string.
        string str = string.Empty;
        foreach (var t in Singleton<PersonalModel>.Instance.recommendWorksList)
        {
            str += t + "_";
        }
        str = str.TrimEnd('_');
        Debug.Log(str + " 所有作品");
        // All other fields are sent again from PersonalHomeModel, and the reply is ignored.
        APIHelper.ModifyDesignerHome(Singleton<PersonalHomeModel>.Instance.Profile, Singleton<PersonalHomeModel>.Instance.year, Singleton<PersonalHomeModel>.Instance.StyleIds, str, Singleton<PersonalHomeModel>.Instance.Company, Singleton<PersonalHomeModel>.Instance.ServedAreas, (Empty r, HTTPStatus s) => { });

    }

    void ExitButtonOff(GameObject obj)
    {
        deleteObj.gameObject.SetActive(false);
        stickObj.gameObject.SetActive(false);
    }
    void EnterButtonOpen(GameObject obj)
    {
        deleteObj.gameObject.SetActive(true);
        stickObj.gameObject.SetActive(true);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // This entry implements the drag handlers, so it receives the drag itself; each event is
        // passed on to the ScrollRect to keep the list scrolling.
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
