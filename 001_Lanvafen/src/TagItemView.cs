/*
 * One tag chip that shows its name, reveals a close button on hover and turns into an input field
 * on click for renaming. Rename and delete go back to the owner through the two callbacks set in
 * FillItem. For a rename, the callback runs only after TagManager answers.
 */
using System;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TagItemView : ViewPresenter
{
    public int ID;
    private Text text;
    private Button closeBtn;
    private InputField inputField;
    private TagItem tagItem;

    /// <summary>
    /// Called with the tag id and this object when the close button is pressed.
    /// </summary>
    public Action<int, GameObject> closeAction;
    /// <summary>
    /// Called after a rename, so the owner can re-layout for the new text width.
    /// </summary>
    public Action<GameObject> modiefAction;

    public Color SelectColor = new Color(1, 140 / 255f, 19 / 255f);
    public Color NormalColor = new Color(0.4f, 0.4f, 0.4f);
    
    /// <summary>
    /// Finds child objects by fixed names and starts in display mode, with the input and close
    /// button hidden.
    /// </summary>
    void Awake ()
    {
        UIClickListener.Get(this.gameObject).MouseEnterHandler = MouseEnterHandler;
        UIClickListener.Get(this.gameObject).MouseExitHandler = MouseExitHandler;
        UIClickListener.Get(this.gameObject).ClickHandler = ClickHandler;
        text = transform.Find("Text").GetComponent<Text>();
        closeBtn = transform.Find("Close").GetComponent<Button>();
        inputField = transform.Find("InputField").GetComponent<InputField>();
        inputField.onEndEdit.AddListener(OnEndEditHandler);
        inputField.gameObject.SetActive(false);
        closeBtn.onClick.AddListener(CloseBtnClick);
        closeBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unchanged or empty input just returns to display mode. Otherwise the rename goes to
    /// TagManager, and the label and owner are updated in its callback.
    /// </summary>
    private void OnEndEditHandler(string value)
    {
        if (inputField.text == text.text || string.IsNullOrEmpty(inputField.text))
        {
            text.gameObject.SetActive(true);
            inputField.gameObject.SetActive(false);
            return;
        }

        TagManager.Instance.ModifyTag(tagItem.Id, inputField.text, (HTTPStatus state) =>
        {
            text.text = inputField.text;
            modiefAction(this.gameObject);
            text.gameObject.SetActive(true);
            inputField.gameObject.SetActive(false);
        });
    }

    private void MouseEnterHandler(GameObject obj)
    {
        // Hover is ignored while editing, so the close button cannot appear over the input.
        if (inputField.gameObject.activeSelf) return;
        closeBtn.gameObject.SetActive(true);
        GetComponent<Image>().color = SelectColor;
    }

    private void MouseExitHandler(GameObject obj)
    {
        closeBtn.gameObject.SetActive(false);
        GetComponent<Image>().color = NormalColor;
    }

    /// <summary>
    /// Enters edit mode: hides the label and close button, shows and focuses the input.
    /// </summary>
    private void ClickHandler(GameObject obj)
    {
        closeBtn.gameObject.SetActive(false);
        text.gameObject.SetActive(false);
        inputField.gameObject.SetActive(true);
        inputField.Select();
        GetComponent<Image>().color = NormalColor;
    }

    void CloseBtnClick()
    {
        if (closeAction != null) {
            closeAction(tagItem.Id,this.gameObject);
        }
    }

    /// <summary>
    /// Must run after Awake, because it writes to the child text and input found there. The input
    /// is pre-filled so that confirming without edits counts as unchanged.
    /// </summary>
    public void FillItem(TagItem tagItem,Action<int,GameObject> closeAction,Action<GameObject> modiefAction)
    {
        this.closeAction = closeAction;
        this.modiefAction = modiefAction;
        this.tagItem = tagItem;
        text.text = tagItem.Name;
        inputField.text = tagItem.Name;
    }
    public Text textName()
    {
        return text;
    }
	
	void Update () {
		
	}
}
