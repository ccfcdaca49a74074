/*
 * Lays out tags as a wrapping row-by-row flow inside a fixed-width content area, with an add
 * button placed after the last tag. FillContent builds the first layout; adding, renaming and
 * deleting tags each go through TagManager and, in its callback, re-place the affected tags and
 * the add button. Every placement step reads and then advances lastItemPost, the rect the next tag
 * sits beside. Each of these steps therefore depends on lastItemPost pointing at the right tag
 * first. The content height is then recomputed from the lowest placed element.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NewTagView : ViewPresenter {
    public GameObject tagObj;
    public GameObject content;
    public Button addBtn;
    public ImageView close;
    public InputField addInput;
    /// <summary>
    /// The tag that the next placement is measured from; null means the next tag starts the first
    /// row.
    /// </summary>
    private RectTransform lastItemPost;
    private RectTransform contentRect;
    private RectTransform addRect;
    private float TagHeight;
    private float gridWidth;
    private List<GameObject> gameList;
    public int type;
    /// <summary>
    /// The add button's anchored position at wake-up, restored when no tags remain.
    /// </summary>
    private Vector2 oldRect;
    public Action closeAction;

    public Color SelectColor = new Color(1, 140 / 255f, 19 / 255f);
    public Color NormalColor = new Color(0.4f, 0.4f, 0.4f);

    public float padding_Top = 50f;
    public float padding_Bottom = 30f;
    public float padding_Left = 30f;
    public float padding_Right = 30f;
    public float hSpace = 40f;
    public float vSpace = 30f;
    public float textandCon_space = 60f;

    /// <summary>
    /// Reads the sizes from the template tag and the content area, wires the add button's hover and
    /// click, and saves its starting position. Every later layout call uses the cached TagHeight
    /// and gridWidth.
    /// </summary>
    protected override void WhenAwake ()
    {
        gameList = new List<GameObject>();
        TagHeight = tagObj.GetComponent<RectTransform>().sizeDelta.y;
        gridWidth = content.GetComponent<RectTransform>().sizeDelta.x;
        contentRect = content.GetComponent<RectTransform>();
        addRect = addBtn.transform.parent.GetComponent<RectTransform>();
        UIClickListener.Get(addBtn.gameObject).MouseEnterHandler = AddBtnMouseEnterHandler;
        UIClickListener.Get(addBtn.gameObject).MouseExitHandler = AddBtnMouseExitHandler;
        UIClickListener.Get(addBtn.gameObject).ClickHandler = AddBtnClickHandler;
         addInput.onEndEdit.AddListener(OnEndEditHandler);
         oldRect = addRect.anchoredPosition;
    }
    
    void Update () {
		
	}

    /// <summary>
    /// Runs when the add input loses focus. Empty text or a name already in this type's tag list
    /// only swaps the button back. Otherwise the tag is created through TagManager and laid out in
    /// the callback.
    /// </summary>
    void OnEndEditHandler(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            addBtn.gameObject.SetActive(true);
            addInput.gameObject.SetActive(false);
            return;
        }


        // The duplicate check compares exact names within tagsDict[type] only.
        if (TagManager.Instance.tagsDict[type].Find((TagItem c) => { return c.Name == addInput.text; }) != null)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.This_Label_Has_Been_Repeated);
            addBtn.gameObject.SetActive(true);
            addInput.gameObject.SetActive(false);
            return;
        }


        TagManager.Instance.AddTag(type,addInput.text, (TagItem item) => {
             Debug.Log("输入完成");
             GameObject obj = Instantiate(tagObj, content.transform);
             TagItemView tagItemView = obj.GetComponent<TagItemView>();
             obj.SetActive(true);
             tagItemView.FillItem(item, CloseHandler, ModifyHandler);
             gameList.Add(obj);
             // Places the new tag after lastItemPost and then moves the add button after it, so
             // the button always trails the newest tag.
             SetTagRectPostion(obj, tagItemView.textName());
             SetAddTagBtnPosition();
              // Height is the distance from the top to the add button's y plus one tag height,
              // plus bottom padding. For example, y = -50 with a tag height of 40 gives 90 + 30 =
              // 120.
              contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, Mathf.Abs(addRect.anchoredPosition.y - lastItemPost.sizeDelta.y) + padding_Bottom);
              addInput.text = string.Empty;
              addBtn.gameObject.SetActive(true);
              addInput.gameObject.SetActive(false);
        });
       
    }

    private void AddBtnMouseEnterHandler(GameObject obj)
    {
        addBtn.GetComponent<Image>().color = SelectColor;
    }

    private void AddBtnMouseExitHandler(GameObject obj)
    {
       addBtn.GetComponent<Image>().color = NormalColor;
    }
    /// <summary>
    /// Switches the button into the text field and focuses it, so typing can start at once.
    /// </summary>
    private void AddBtnClickHandler(GameObject obj)
    {
        addBtn.GetComponent<Image>().color = NormalColor;
        addBtn.gameObject.SetActive(false);
        addInput.gameObject.SetActive(true);
        addInput.Select();
    }

    /// <summary>
    /// Called after a tag is renamed. Resizes it to its new text, then re-places every later tag
    /// starting from it, because a width change can push later tags onto another row. If the tag is
    /// not found, index stays 0.
    /// </summary>
    private void ModifyHandler(GameObject obj)
    {
        var script = obj.GetComponent<TagItemView>();
        RectTransform rectTransform = obj.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(script.textName().preferredWidth + textandCon_space, TagHeight);
        int index = 0;
        for (int i = 0; i < gameList.Count; i++)
        {
            if (gameList[i] == obj)
            {
                Debug.Log("位置为：" + i);
                index = i;
                break;
            }
        }

        lastItemPost = gameList[index].transform as RectTransform;

        for (int i = index + 1; i < gameList.Count; i++)
        {
            var viewScript = gameList[i].GetComponent<TagItemView>();
            SetTagRectPostion(gameList[i],viewScript.textName());
        }

        SetAddTagBtnPosition();
    }

    /// <summary>
    /// Builds the layout from scratch. lastItemPost is reset so the first tag lands at
    /// (padding_Left, -padding_Top). With no tags the add button is not moved here and the content
    /// height is just padding_Bottom.
    /// </summary>
    public void FillContent(List<TagItem> tags)
    {
        lastItemPost = null;
        for (int i = 0; i < tags.Count; i++)
        {
            GameObject obj = Instantiate(tagObj, content.transform);
            obj.SetActive(true);
            TagItemView tagItemView = obj.GetComponent<TagItemView>();
            tagItemView.FillItem(tags[i], CloseHandler, ModifyHandler);
            SetTagRectPostion(obj,tagItemView.textName());

            gameList.Add(obj);

            if (i == tags.Count - 1)
            {
                 SetAddTagBtnPosition();
            }
        }
        if (lastItemPost == null)
        {
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, padding_Bottom);
        }
        else
        {
            // Uses the last tag's y and height rather than the add button's, so a wrapped add
            // button is not counted here.
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, Mathf.Abs(lastItemPost.anchoredPosition.y - lastItemPost.sizeDelta.y) + padding_Bottom);
        }
    }

    /// <summary>
    /// Asks for confirmation first. Only a successful delete request re-lays out the tags after the
    /// removed one, destroys its object, drops it from gameList and moves the add button.
    /// </summary>
    void CloseHandler(int id,GameObject obj)
    {
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Delete_A_Tap, MessageInfoStr.Delete, MessageInfoStr.Cancel, string.Empty,
                                              delegate
                                              {
                                                  TagManager.Instance.DeleteTag(id, (HTTPStatus status) =>
                                                  {
                                                      Debug.Log("删除的ID" + id);
                                                      if (status == HTTPStatus.Success)
                                                      {
                                                          int index = 0;
                                                          for (int i = 0; i < gameList.Count; i++)
                                                          {
                                                              if (gameList[i] == obj)
                                                              {
                                                                  Debug.Log("位置为：" + i);
                                                                  index = i;
                                                                  break;
                                                              }
                                                          }

                                                          ChangeTagPosition(index);
                                                          UnityEngine.Object.Destroy(obj);
                                                          gameList.Remove(gameList[index]);
                                                          SetAddTagBtnPosition();
                                                      }
                                                  });
                                              });
    }


    /// <summary>
    /// Fetches this type's tags, then walks from the removed index onward. Each following tag is
    /// placed beside lastItemPost, or at lastItemPost's own spot for index 0, and wraps to a new
    /// row when it would overflow the right padding.
    /// </summary>
    private void ChangeTagPosition(int index)
    {
        Debug.Log(index + "索引");
        TagManager.Instance.GetTags(type, (List<TagItem> tags) =>
        {
            if (tags.Count == 0)
            {
                return;
            }

            if (index == 0)
            {
                lastItemPost = gameList[0].GetComponent<RectTransform>();
            }
            else
            {
                lastItemPost = gameList[index - 1].GetComponent<RectTransform>();
            }

            for (int i = index;i < tags.Count; i++)
            {
                RectTransform rect = null;
                if (i != 0)
                {
                    Debug.Log("wwwwwwww" +gameList.Count);
                    rect = gameList[i + 1].GetComponent<RectTransform>();
                    rect.anchoredPosition = new Vector2(lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x + hSpace, lastItemPost.anchoredPosition.y);
                }
                else
                {
                    rect = gameList[i + 1].GetComponent<RectTransform>();
                    rect.anchoredPosition = new Vector2(lastItemPost.anchoredPosition.x, lastItemPost.anchoredPosition.y);
                }


                if (rect.anchoredPosition.x + rect.sizeDelta.x > gridWidth - padding_Right)
                {
                    rect.anchoredPosition = new Vector2(padding_Left, rect.anchoredPosition.y - rect.sizeDelta.y - vSpace);
                }

                lastItemPost = rect;
            }
        });
    }

    /// <summary>
    /// Sizes a tag to its text width plus textandCon_space, places it hSpace to the right of
    /// lastItemPost, and wraps it to the left edge one row lower if it would cross gridWidth -
    /// padding_Right. For example, text 80 gives width 140. With the previous tag at x 300 and
    /// width 140, the new x is 480. If gridWidth is 500, 480 + 140 = 620 exceeds 470, so the tag
    /// moves to x 30 and y = previous y - 140's height - 30.
    /// </summary>
    void SetTagRectPostion(GameObject newTag,Text text)
    {
        RectTransform rectTransform = newTag.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(text.preferredWidth + textandCon_space, TagHeight);
        if (lastItemPost == null)
        {
            rectTransform.anchoredPosition = new Vector2(padding_Left, -padding_Top);
        }
        else
        {
            rectTransform.anchoredPosition = new Vector2(lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x + hSpace, lastItemPost.anchoredPosition.y);
        }

        if (rectTransform.anchoredPosition.x + rectTransform.sizeDelta.x > gridWidth - padding_Right)
        {
            rectTransform.anchoredPosition = new Vector2(padding_Left, rectTransform.anchoredPosition.y - rectTransform.sizeDelta.y - vSpace);
        }

        // Advancing here makes the tag just placed the anchor for the next one.
        lastItemPost = rectTransform;
    }

    /// <summary>
    /// Places the add button after lastItemPost, or on a new row if its width would overflow. This
    /// expects lastItemPost to be set whenever gameList is non-empty. The fit test adds the
    /// button's width without hSpace.
    /// </summary>
    void SetAddTagBtnPosition()
    {
        if (gameList.Count != 0)
        {
            if (lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x + addRect.sizeDelta.x > gridWidth - padding_Right)
            {
                addRect.anchoredPosition = new Vector2(padding_Left, lastItemPost.anchoredPosition.y - lastItemPost.sizeDelta.y - vSpace);
            }
            else
            {
                addRect.anchoredPosition = new Vector2(lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x + hSpace, lastItemPost.anchoredPosition.y);
            }
        }
        else
        {
            addRect.anchoredPosition = oldRect;
        }
    }
}
