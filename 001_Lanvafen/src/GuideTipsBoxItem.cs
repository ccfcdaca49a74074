/*
 * Fills in and runs one positioned guide tip box. The manager instantiates it, sets
 * guideTipsBoxDto and calls CreateGuideTipsContent. That method picks an edge background and an
 * icon, fits the box height to the text and wires the buttons. Each button handler reports back
 * through GuideTipsBoxManager's static maps, keyed by the GameObject name that the manager sets to
 * the tip's alias, and then destroys the box. The know button records the alias as dismissed,
 * while next-time and close only drop it from the eligible set until that set is rebuilt.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Video;
using System.Diagnostics;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Net.NetworkInformation;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class GuideTipsBoxItem : MonoBehaviour
{
    public Image tipsImage;
    public Text tipsContent;
    public Button closeBtn, knowBtn, nextTimeBtn;
    
    /// <summary>
    /// Set by the manager before CreateGuideTipsContent runs; every method below reads it, so it
    /// must not be null by then.
    /// </summary>
    public GuideTipsBoxDto guideTipsBoxDto;

    /// <summary>
    /// Optional callbacks that run first in the matching click handler; either may be null.
    /// </summary>
    public Action knowAction;
    public Action nextTimeAction;

    private void Awake()
    {
        tipsImage = transform.Find("TipsImage").GetComponent<Image>();
        tipsContent = transform.Find("TipsContent").GetComponent<Text>();
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        knowBtn = transform.Find("Action/KnowBtn").GetComponent<Button>();
        nextTimeBtn = transform.Find("Action/NextTimeBtn").GetComponent<Button>();
    }

    /// <summary>
    /// Must run once, after guideTipsBoxDto is set, because the button listeners are added here and
    /// a second call would add them again.
    /// </summary>
    public void CreateGuideTipsContent()
    {
        var imageComponent = GetComponent<Image>();
        // The background sprite follows the side the box sits on relative to its target; a value
        // not matched below keeps the prefab's sprite.
        switch (guideTipsBoxDto.postionType)
        {
            case PostionType.Up:
                imageComponent.sprite = Resources.Load<Sprite>("Textures/GuideTips/UpBg");
                break;
            case PostionType.Down:
                imageComponent.sprite = Resources.Load<Sprite>("Textures/GuideTips/DownBg");
                break;
            case PostionType.Left:
                imageComponent.sprite = Resources.Load<Sprite>("Textures/GuideTips/LeftBg");
                break;
            case PostionType.Right:
                imageComponent.sprite = Resources.Load<Sprite>("Textures/GuideTips/RightBg");
                break;
        }

        var tipsImageImage = transform.Find("TipsImage").GetComponent<Image>();
        switch (guideTipsBoxDto.tipsType)
        {
            case TipsType.Tips:
                tipsImageImage.sprite = Resources.Load<Sprite>("Textures/GuideTips/Tips");
                break;
            case TipsType.Warning:
                tipsImageImage.sprite = Resources.Load<Sprite>("Textures/GuideTips/Warning");
                break;
            case TipsType.Error:
                tipsImageImage.sprite = Resources.Load<Sprite>("Textures/GuideTips/Error");
                break;
        }

        var tipsContentText = transform.Find("TipsContent").GetComponent<Text>();
        tipsContentText.text = guideTipsBoxDto.tipsDescribe;

        var tipsContentRectTransform = tipsContentText.GetComponent<RectTransform>();

        // The box grows by exactly as much as the text area grows, which keeps its padding: a text
        // rect 40 high whose preferredHeight is 100 adds 60 to the box height.
        var preHeight = tipsContentRectTransform.sizeDelta.y;

        tipsContentRectTransform.sizeDelta = new Vector2(tipsContentRectTransform.sizeDelta.x,
            tipsContentText.preferredHeight);
        
        var endHeight = tipsContentRectTransform.sizeDelta.y;

        var rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y + (endHeight - preHeight));

        var closeBtnObj = transform.Find("CloseBtn").GetComponent<Button>();
        // A hidden close button gets no listener.
        if (!guideTipsBoxDto.isShowCloseBtn)
        {
            closeBtnObj.gameObject.SetActive(false);
        }
        else
        {
            closeBtnObj.onClick.AddListener(CloseBtnClick);
        }


        var knowBtnObj = transform.Find("Action/KnowBtn").GetComponent<Button>();
        // An empty or null label hides the button instead of showing a blank one.
        if (string.IsNullOrEmpty(guideTipsBoxDto.KonwBtnTxt))
        {
            knowBtnObj.gameObject.SetActive(false);
        }
        else
        {
            knowBtnObj.GetComponentInChildren<Text>().text = guideTipsBoxDto.KonwBtnTxt;
            knowBtnObj.onClick.AddListener(KnowBtnClick);
        }
        
        var nextTimeBtnObj = transform.Find("Action/NextTimeBtn").GetComponent<Button>();
        if (string.IsNullOrEmpty(guideTipsBoxDto.NextTimeBtnTxt))
        {
            nextTimeBtnObj.gameObject.SetActive(false);
        }
        else
        {
            nextTimeBtnObj.GetComponentInChildren<Text>().text = guideTipsBoxDto.NextTimeBtnTxt;
            nextTimeBtnObj.onClick.AddListener(NextTimeBtnClick);
        }
    }

    /// <summary>
    /// Same as the close path plus the callback: the tip leaves guideTipsViewDic but is not added
    /// to guideTipsViewList, so it can come back after the manager rebuilds the dictionary from the
    /// profile.
    /// </summary>
    private void NextTimeBtnClick()
    {
        if (nextTimeAction != null)
        {
            nextTimeAction();
        }

        // InOut tips stay eligible because they are shown again on each hover.
        if (guideTipsBoxDto.showType == ShowType.None || guideTipsBoxDto.showType == ShowType.Auto)
        {
            if (GuideTipsBoxManager.guideTipsViewDic.ContainsKey(transform.name))
            {
                GuideTipsBoxManager.guideTipsViewDic.Remove(transform.name);
            }
        }

        // The box is destroyed only while the manager still tracks it under this name.
        if (GuideTipsBoxManager.curGuideTipsView.ContainsKey(transform.name))
        {
            GuideTipsBoxManager.curGuideTipsView.Remove(transform.name);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The only path here that adds the alias to guideTipsViewList, which the manager saves to
    /// config and skips when building guideTipsViewDic, so a None or Auto tip stays dismissed
    /// across sessions.
    /// </summary>
    private void KnowBtnClick()
    {
        if (knowAction != null)
        {
            knowAction();
        }

        if (guideTipsBoxDto.showType == ShowType.None || guideTipsBoxDto.showType == ShowType.Auto)
        {
            if (GuideTipsBoxManager.guideTipsViewDic.ContainsKey(transform.name))
            {
                GuideTipsBoxManager.guideTipsViewDic.Remove(transform.name);
            }
            GuideTipsBoxManager.guideTipsViewList.Add(transform.name);
        }

        if (GuideTipsBoxManager.curGuideTipsView.ContainsKey(transform.name))
        {
            GuideTipsBoxManager.curGuideTipsView.Remove(transform.name);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Like NextTimeBtnClick without a callback.
    /// </summary>
    private void CloseBtnClick()
    {
        if (guideTipsBoxDto.showType == ShowType.None || guideTipsBoxDto.showType == ShowType.Auto)
        {
            if (GuideTipsBoxManager.guideTipsViewDic.ContainsKey(transform.name))
            {
                GuideTipsBoxManager.guideTipsViewDic.Remove(transform.name);
            }
        }

        if (GuideTipsBoxManager.curGuideTipsView.ContainsKey(transform.name))
        {
            GuideTipsBoxManager.curGuideTipsView.Remove(transform.name);
            Destroy(gameObject);
        }
    }
}
