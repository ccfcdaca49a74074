/*
 * Tag picker panel. On Start it finds its template, grid and input field, and FillTag asks
 * TagManager for tags of tagType, putting up to tagLimit toggles into the grid. Text typed into
 * the input field creates a tag through TagManager and appends it. Each toggle's click runs
 * OnTagClick, which caps selections at selectMax and mirrors them in selectTags, keyed by the id
 * kept in the toggle's object name.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class AddTagPanel : MonoBehaviour {

    /// <summary>
    /// Raised by OnConfirmBtnClick with the text of every active ToggleButton under the grid.
    /// </summary>
    public event Action<List<string>> onConfirmAction;
    //标签列表
    Dictionary<int, TagItem> TagList = new Dictionary<int, TagItem>();

    private GameObject tagTemplate;

    //标签池
    private List<GameObject> tagPool;

    //内容
    private Transform content;

    private int activeCount = 0;

    private int tagLimit = 20;
    public int tagType = 0;
    public int selectMax = 3;

    private GameObject addTagBtn;

    /// <summary>
    /// Selected tags by id; AddTagSelect hands this same dictionary to its sure-button callback.
    /// </summary>
    public Dictionary<int, TagItem> selectTags = new Dictionary<int, TagItem>();

    void Start() {
        tagTemplate = transform.Find("Tag").gameObject;
        tagPool = new List<GameObject>();
        content = transform.Find("Template/Grid");
        addTagBtn = transform.Find("AddTagBtn").gameObject;
        addTagBtn.GetComponent<InputField>().onEndEdit.AddListener(OnEndInput);

        FillTag();
    }

    private void OnCloseBtnClick(GameObject go){
        gameObject.SetActive(false);
    }

    private void OnConfirmBtnClick(GameObject go){
        List<string> tags = new List<string>();
        ToggleButton[] tbs = content.GetComponentsInChildren<ToggleButton>();
        for(int i = 0;i < tbs.Length;i ++){
            if(tbs[i].isActive){
                tags.Add(tbs[i].gameObject.GetComponentInChildren<Text>().text);
            }
        }

        onConfirmAction?.Invoke(tags);
        gameObject.SetActive(false);
    }

    #region 操作
    private void OnEndInput(string value) {
        if(string.IsNullOrEmpty(value)){
            return;
        }
        // The add button also sits in the grid, so 20 tags plus the button, 21 children, already
        // reaches the limit of 20.
        if (content.childCount >= tagLimit + 1) {
            addTagBtn.GetComponent<InputField>().text = string.Empty;
            HTTPEvents.ErrorHandle(-1, string.Format(InfoStr.Create_A_Few_Tags_At_Most, tagLimit));
            return;
        }

        Singleton<TagManager>.Instance.AddTag(tagType, value, (r) => {
            // Take the add button out of the grid so the new tag lands before it; re-parenting it
            // afterwards puts it back as the last child.
            addTagBtn.transform.SetParent(transform, false);
            GameObject tagGo = AddTag(value, r.Id);
            tagGo.SetActive(true);
            TagItem ti = new TagItem();
            ti.Id = r.Id;Debug.Log(r.Id);
            ti.Name = value;
            // Dictionary.Add throws if the returned id is already in TagList.
            TagList.Add(r.Id, ti);
            UIClickListener.Get(tagGo).GetComponent<MyToggle>().ClickAction = OnTagClick;
            addTagBtn.GetComponent<InputField>().text = string.Empty;
            addTagBtn.transform.SetParent(content, false);
        });
    }

    #endregion

    private void FillTag() {
        Singleton<TagManager>.Instance.GetTags(tagType, (r) => {
            int count = r.Count >= tagLimit ? tagLimit : r.Count;
            for (int i = 0; i < count; i++) {
                GameObject tagGo = AddTag(r[i].Name, r[i].Id);
                TagList.Add(r[i].Id, r[i]);
                UIClickListener.Get(tagGo).GetComponent<MyToggle>().ClickAction = OnTagClick;
                tagGo.SetActive(true);
            }

            // Height is ((count + 1) / 4 + 1) * 70 with integer division, the +1 counting the add
            // button; for example 7 tags give (8 / 4 + 1) * 70 = 210.
            content.GetComponent<RectTransform>().sizeDelta = new Vector2(content.GetComponent<RectTransform>().sizeDelta.x, ((count + 1) / 4 + 1 )* 70);
            content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -178);
            addTagBtn.transform.SetParent(content, false);
        });
    }
    GameObject AddTag(string content, int ID) {
        GameObject go = GetNewOption(ID);
        go.transform.SetParent(this.content, false);
        go.transform.Find("Content").GetComponent<Text>().text = content;

        return go;
    }

    /// <summary>
    /// Reuses the first pooled object if there is one, or else clones the template and names it
    /// after the id, which OnTagClick reads back with Int32.Parse.
    /// </summary>
    public GameObject GetNewOption(int Id) {
        GameObject go;
        if (tagPool.Count > 0) {
            go = tagPool[0];
            tagPool.Remove(go);
        } else {
            go = MonoBehaviour.Instantiate(tagTemplate);
            go.name = Id.ToString();
        }
        return go;
    }

    void OnTagClick(GameObject go){
        int id = Int32.Parse(go.name);
        // With selectMax 3 and three already on, a toggle that reports on is switched back off and
        // the limit message shown, so the count and selectTags stay unchanged.
        if(activeCount >= selectMax){
            if(IsTurnOn(go.GetComponent<MyToggle>())){
                TurnOff(go.GetComponent<MyToggle>());
                HTTPEvents.ErrorHandle(-1, string.Format(LanguageHelper.GetInfoString(InfoStr.Select_A_Few_Tags_At_Most), selectMax));
                return;
            }
        }

        // Otherwise the toggle's current state decides whether it is added to or removed from
        // selectTags; Add throws if the id is already selected.
        if (go.GetComponent<MyToggle>().isActive) {
            activeCount++;
            selectTags.Add(id, TagList[id]);
        } else {
            activeCount--;
            selectTags.Remove(id);
        }
    }

    //是否开启
    bool IsTurnOn(MyToggle tb) {
        return tb.isActive;
    }

    //关闭
    void TurnOff(MyToggle tb) {
        if (tb.isActive) {
            tb.IsOn(false);
        }
    }

    //打开
    void TurnOn(ToggleButton tb) {
        if (!tb.isActive) {
            tb.IsOn(true);
        }
    }
}
