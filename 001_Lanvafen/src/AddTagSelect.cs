/*
 * Tag selection dialog. Awake wires the Ensure and CloseBtn children, takes the first OptionBar
 * outside TagPopup as the visible tag bar, and subscribes to the popup's AddTagPanel confirm
 * event. A confirm rebuilds the bar from the confirmed names. Ensure passes the panel's selectTags
 * to OnSureBtnClickAction and hides the dialog.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class AddTagSelect :MonoBehaviour
{
	private GameObject tagPopup;
	private GameObject tagBar;
	private OptionBar tagOptionBar;
	private GameObject sureBtn;
	private AddTagPanel addTagPanel;

    GameObject colseBtn;
	public Action<Dictionary<int,TagItem>> OnSureBtnClickAction;

	private void Awake ()
	{
		tagPopup = transform.Find("TagPopup").gameObject;
		sureBtn = transform.Find("Ensure").gameObject;
        colseBtn = transform.Find("CloseBtn").gameObject;
		UIClickListener.Get(sureBtn).ClickHandler = OnSureBtnClick;
        UIClickListener.Get(colseBtn).ClickHandler += ColseBtnClick;
		addTagPanel = tagPopup.GetComponent<AddTagPanel>();
		// Inactive children are searched too; OptionBars inside the popup are skipped, and
		// tagOptionBar stays null if no others exist.
		foreach (OptionBar ob in GetComponentsInChildren<OptionBar>(true))
		{
			if (!ob.transform.IsChildOf(tagPopup.transform))
			{
				tagOptionBar = ob;
				tagBar = ob.gameObject;
				break;
			}
		}
		addTagPanel.onConfirmAction+= TagPanelConfirmCallback;
	}

	void ColseBtnClick(GameObject obj)
    {
        gameObject.SetActive(false);
    }

	private void OnSureBtnClick(GameObject obj)
	{
		if(OnSureBtnClickAction != null)
			OnSureBtnClickAction(addTagPanel.selectTags);
		gameObject.SetActive(false);
	}

	private void TagPanelConfirmCallback(List<string> tags)
	{
		//重置
		tagOptionBar.poolRoot.SetAsLastSibling();
		tagOptionBar.flag.SetAsLastSibling();
		// Every existing toggle in the bar is deleted before the new names are added, so the bar
		// shows only the latest confirmation.
		ToggleButton[] tbs = tagBar.GetComponentsInChildren<ToggleButton>();
		if(tbs.Length >= 1){
			for(int i = 0;i < tbs.Length;i ++){
				tagOptionBar.DeleteOption(tbs[i].GetComponent<RectTransform>(),false);
			}
		}

		AddTag(tags);
	}

	void AddTag(List<string> tags){
		for(int i = 0;i < tags.Count;i ++){
			RectTransform bt = tagOptionBar.GetNewOption();
			bt.gameObject.SetActive(true);
			bt.GetComponent<ToggleButton>().IsOn(true);
			bt.SetParent(tagBar.transform, false);
			int len = tags[i].Length;
			// Width is a 50 base plus 28 per character: a 4-character tag gets 50 + 28 * 4 = 162
			// by 71.
			bt.transform.Find("Content").GetComponent<RectTransform>().sizeDelta = new Vector2(50 + 28 * len, 71);
			bt.sizeDelta = new Vector2(50 + 28 * len, 71);
			bt.transform.Find("Content").GetComponent<Text>().text = tags[i];
			tagOptionBar.AddOptionToBar(bt);
		}
	}
}
