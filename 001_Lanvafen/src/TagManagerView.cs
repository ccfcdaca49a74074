/*
 * A page listing the user's tags, each as a read-only TagItem row with a delete button, followed
 * by one blank row whose add button starts a new tag. Tags are requested once on awake. tagDic
 * maps each row's delete button to its tag ID for DeleteTag. Saving a tag through AddTag turns the
 * blank row into a tag row and appends a new blank one, and each change to the rows calls SetView
 * to resize the grid and turn scrolling on or off.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TagManagerView : PersonalNextView
{
    public Transform grid;

    /// <summary>
    /// Maps each delete button to its tag ID; the blank row's button is added only once its tag is
    /// saved.
    /// </summary>
    private Dictionary<GameObject, int> tagDic = new Dictionary<GameObject, int>();

    /// <summary>
    /// Most characters a tag name may have; checked on each change and again at end of edit.
    /// </summary>
    private int tagCharLimitCount = 6;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        ShowTag();
    }

    private void OnDeleteTagButtonClick(GameObject go)
    {
        // After confirmation the tag is deleted by the ID its button maps to. On success the whole
        // row (the button's parent) is removed with DestroyImmediate, so the childCount that
        // SetView reads already leaves it out.
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Delete_A_Tap, MessageInfoStr.Sure, null, MessageInfoStr.Cancel, delegate
        {
            APIHelper.DeleteTag(tagDic[go], delegate (Empty r, HTTPStatus s)
            {
                if (s == HTTPStatus.Success)
                {
                    UnityEngine.Object.DestroyImmediate(go.transform.parent.gameObject);
                    SetView();
                }
            });
        }, null, null);
    }

    private void OnAddTagButtonClick(GameObject go)
    {
        // Hides the add button and opens the field for typing; old listeners are removed first so
        // repeated clicks on the row do not stack handlers.
        go.gameObject.SetActive(false);
        InputField currentInputField = go.transform.parent.GetComponent<InputField>();
        currentInputField.interactable = true;
        currentInputField.ActivateInputField();
        currentInputField.onValueChanged.RemoveAllListeners();
        currentInputField.onEndEdit.RemoveAllListeners();
        currentInputField.onValueChanged.AddListener(delegate (string currentStr)
        {
            // Over the limit, a message box warns and refocuses the field when confirmed.
            if (currentInputField.text.Length > tagCharLimitCount)
            {
                MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, string.Format(MessageInfoStr.Label_Word_Limit, tagCharLimitCount), MessageInfoStr.Sure, null, null, delegate
                {
                    currentInputField.ActivateInputField();
                }, null, null);
            }
        });
        currentInputField.onEndEdit.AddListener(delegate (string s)
        {
            // An empty entry restores the add button and sends nothing.
            if (currentInputField.text == string.Empty)
            {
                go.gameObject.SetActive(true);
                return;
            }
            if (currentInputField.text.Length > tagCharLimitCount)
            {
                MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, string.Format(MessageInfoStr.Label_Word_Limit, tagCharLimitCount), MessageInfoStr.Sure, null, null, delegate
                {
                    currentInputField.ActivateInputField();
                }, null, null);
                return;
            }
            // On success this row becomes a saved tag: the field is locked, and its delete button
            // is shown and mapped to the new ID. A fresh blank row is then appended.
            APIHelper.AddTag(currentInputField.text, 0, delegate (TagItem result, HTTPStatus status)
            {
                if (status == HTTPStatus.Success)
                {
                    go.transform.parent.Find("DeleteTagButton").gameObject.SetActive(true);
                    currentInputField.interactable = false;
                    tagDic.Add(go.transform.parent.Find("DeleteTagButton").gameObject, result.Id);
                    GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/TagItem")) as GameObject;
                    gameObject.transform.SetParent(grid, false);
                    gameObject.GetComponent<InputField>().interactable = false;
                    UIClickListener.Get(gameObject.transform.Find("DeleteTagButton").gameObject).ClickHandler = OnDeleteTagButtonClick;
                    UIClickListener.Get(gameObject.transform.Find("AddTagButton").gameObject).ClickHandler = OnAddTagButtonClick;
                    gameObject.transform.Find("DeleteTagButton").gameObject.SetActive(false);
                    gameObject.transform.Find("AddTagButton").gameObject.SetActive(true);
                    SetView();
                }
            });
        });
    }

    private void ShowTag()
    {
        APIHelper.GetTags(0, delegate (List<TagItem> r, HTTPStatus s)
        {
            // The page may be closed, and destroyed (as a close over a plan does), before the list
            // arrives.
            if (s == HTTPStatus.Success && this)
            {
                // One locked row per tag, with its delete button mapped to the tag ID and shown.
                for (int i = 0; i < r.Count; i++)
                {
                    GameObject gameObject = (UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/TagItem")) as GameObject);
                    gameObject.transform.SetParent(grid, false);
                    tagDic.Add(gameObject.transform.Find("DeleteTagButton").gameObject, r[i].Id);
                    gameObject.GetComponent<InputField>().interactable = false;
                    gameObject.GetComponent<InputField>().text = r[i].Name;
                    gameObject.transform.Find("DeleteTagButton").gameObject.SetActive(true);
                    gameObject.transform.Find("AddTagButton").gameObject.SetActive(false);
                    UIClickListener.Get(gameObject.transform.Find("DeleteTagButton").gameObject).ClickHandler = OnDeleteTagButtonClick;
                }
                // The blank row comes last; both handlers are bound, but only the add button is
                // visible.
                GameObject gameObject2 = (Instantiate(Resources.Load("UI/Prefabs/TagItem")) as GameObject);
                gameObject2.transform.SetParent(grid, false);
                gameObject2.GetComponent<InputField>().interactable = false;
                UIClickListener.Get(gameObject2.transform.Find("AddTagButton").gameObject).ClickHandler = OnAddTagButtonClick;
                UIClickListener.Get(gameObject2.transform.Find("DeleteTagButton").gameObject).ClickHandler = OnDeleteTagButtonClick;
                gameObject2.transform.Find("DeleteTagButton").gameObject.SetActive(false);
                gameObject2.transform.Find("AddTagButton").gameObject.SetActive(true);
                SetView();
            }
        });
    }

    private void SetView()
    {
        // Seven rows per line, rounded up, at 114.74 units each: 15 rows give 15 / 7 + 1 = 3
        // lines, a height of 344.22, while 14 rows give exactly 2 lines, 229.48.
        float y = (grid.childCount % 7 == 0) ? (grid.childCount / 7 * 114.74f) : ((1 + grid.childCount / 7) * 114.74f);
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(1739f, y);
        // Scrolling is on only beyond 77 rows, that is, more than eleven full lines.
        if (grid.childCount > 77)
        {
            grid.parent.GetComponent<ScrollRect>().enabled = true;
        }
        else
        {
            grid.parent.GetComponent<ScrollRect>().enabled = false;
        }
    }
}
