/*
 * Fills in and runs one static guide tip box, a variant of the positioned item with no edge
 * background and no next-time button. After the manager sets guideTipsBoxDto,
 * CreateGuideTipsContent sets the icon, fits the box width to single-line text and wires the close
 * and know buttons. Their handlers update GuideTipsBoxManager's maps by the object's alias name
 * and destroy the box.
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

public class GuideTipsBoxStaticItem : MonoBehaviour
{
    public Image tipsImage;
    public RectTransform tipsContent;
    public Button closeBtn, knowBtn;
    
    public GuideTipsBoxDto guideTipsBoxDto;

    public Action knowAction;

    /// <summary>
    /// Child references are cached here and used directly by CreateGuideTipsContent; the manager
    /// activates the object before calling it, so these are set by then.
    /// </summary>
    private void Awake()
    {
        tipsImage = transform.Find("TipsImage").GetComponent<Image>();
        tipsContent = transform.Find("TipsContent").GetComponent<RectTransform>();
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        knowBtn = transform.Find("KnowBtn").GetComponent<Button>();
    }

    public void CreateGuideTipsContent()
    {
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

        // The box widens by the text's growth: a content rect 120 wide with a preferredWidth of
        // 200 adds 80 to the box width, which keeps its side padding.
        var preWidth = tipsContent.sizeDelta.x;
        var tipsContentText = transform.Find("TipsContent/Content").GetComponent<Text>();
        tipsContentText.text = guideTipsBoxDto.tipsDescribe;

        tipsContent.sizeDelta = new Vector2(tipsContentText.preferredWidth, tipsContent.sizeDelta.y);
        
        var rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x + tipsContent.sizeDelta.x - preWidth, rectTransform.sizeDelta.y);

        if (!guideTipsBoxDto.isShowCloseBtn)
        {
            closeBtn.gameObject.SetActive(false);
        }
        else
        {
            closeBtn.onClick.AddListener(CloseBtnClick);
        }

        // An empty or null label hides the know button; a hidden button gets no listener.
        if (string.IsNullOrEmpty(guideTipsBoxDto.KonwBtnTxt))
        {
            knowBtn.gameObject.SetActive(false);
        }
        else
        {
            knowBtn.GetComponentInChildren<Text>().text = guideTipsBoxDto.KonwBtnTxt;
            knowBtn.onClick.AddListener(KnowBtnClick);
        }
    }

    /// <summary>
    /// For None and Auto tips, records the alias in guideTipsViewList, so it is saved as dismissed
    /// and skipped on the next rebuild.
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
    /// Drops the tip from guideTipsViewDic without recording it, so it returns after a rebuild.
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
