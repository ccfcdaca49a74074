/*
 * Pages through PhotoEditorModel's pictures with a ScrollViewPage, keeping texPath index-aligned
 * with the model's pics and one dot per picture. Init and ItemDelete rebuild texPath from the
 * model, and Excute builds the dots and the first page. The scroll view's BeginChangePage event
 * loads the incoming page. EndChangePage then moves the dot highlight, prefetches neighbouring
 * textures and reports the new picture path through SetCurPageAction. ScrollViewPage numbers pages
 * from 1, while texPath and the dots count from 0.
 */
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PictureBrowser : MonoBehaviour
{
    public Action<string> SetCurPageAction;
    /// <summary>
    /// Picture paths at the same indexes as PhotoEditorModel.pics.
    /// </summary>
    string[] texPath;

    Transform dots;

    /// <summary>
    /// Index 0 is the unselected dot sprite and index 1 the selected one.
    /// </summary>
    Sprite[] dotSprite;

    ScrollViewPage scrollViewPage;

    Transform item;
    Transform previewBtn;

    private void Awake()
    {
        scrollViewPage = transform.Find("ScrollViewPage").GetComponent<ScrollViewPage>();
        scrollViewPage.BeginChangePage += new Action<bool>(BeginChangePage);
        scrollViewPage.EndChangePage += new Action<bool>(EndChangePage);
        // PreviewBtn is a sibling of this browser under the same panel.
        previewBtn = transform.parent.Find("PreviewBtn");
    }

    public void TurnEffectPicRightClick()
    {
        // false makes BeginChangePage load the next picture (index + 1); TurnEffectPicLeftClick
        // passes true, which loads the previous one.
        scrollViewPage.ForeceSlider(false);
    }

    public void TurnEffectPicLeftClick()
    {
        scrollViewPage.ForeceSlider(true);
    }
   

    private void OnDestroy()
    {
        // A new delegate for the same method and target equals the one added in Awake, so removing
        // it detaches the handler.
        scrollViewPage.BeginChangePage -= new Action<bool>(BeginChangePage);
        scrollViewPage.EndChangePage -= new Action<bool>(EndChangePage);
    }

    public void Init()
    {
        texPath = new string[Singleton<PhotoEditorModel>.Instance.pics.Count];

        for (int i = 0; i < Singleton<PhotoEditorModel>.Instance.pics.Count; i++)
        {
            texPath[i] = Singleton<PhotoEditorModel>.Instance.pics[i].Picture;
        }

        // Starts on the selected picture's zero-based index in pics.
        Excute(Singleton<PhotoEditorModel>.Instance.pics.IndexOf(Singleton<PhotoEditorModel>.Instance.curPic));
    }

    public void ItemDelete(int deleteindex, int nextidnex)
    {
        // Runs after PhotoEditorModel.Delete has removed the picture, so the rebuilt paths already
        // exclude it.
        texPath = new string[Singleton<PhotoEditorModel>.Instance.pics.Count];

        for (int i = 0; i < Singleton<PhotoEditorModel>.Instance.pics.Count; i++)
        {
            texPath[i] = Singleton<PhotoEditorModel>.Instance.pics[i].Picture;
        }
        // DestroyImmediate removes the dot at once, so the remaining dots' child indexes already
        // match the shortened list when nextidnex is used below.
        DestroyImmediate(dots.GetChild(deleteindex).gameObject);
        if (nextidnex != -1)
        {
            // The current page's view is reused to show the picture that took the deleted slot.
            RawImage view = scrollViewPage.CurPage.GetChild(0).GetChild(0).GetComponent<RawImage>();
            Singleton<RawImageManager>.Instance.SetRawImage( RawImageFlag.Picture, texPath[nextidnex], view, false, () => { UIUtility.ImageResize(view); }, PlaceHolderType.X16x9);
            dots.GetChild(nextidnex).GetComponent<Image>().sprite = dotSprite[1];
            scrollViewPage.MaxPageCount = texPath.Length;
            // The 1-based page index follows the picture now shown.
            scrollViewPage.curPageIndex = nextidnex + 1;
        }
    }

    public void Excute(int startPage)
    {
        dots = transform.Find("BannerDots");
        // The first child is the dot template, passed to UIUtility.CheckItem together with
        // texPath.Length.
        item = dots.GetChild(0);
        item.gameObject.SetActive(true);
        dotSprite = new Sprite[2] { Singleton<UIManager>.Instance.GetSprite("dot_unselect_1"), Singleton<UIManager>.Instance.GetSprite("dot_select_1") };
        UIUtility.CheckItem(texPath.Length, item.gameObject, dots);
        scrollViewPage.MaxPageCount = texPath.Length;
        // ScrollViewPage pages are 1-based, so zero-based startPage 0 becomes page 1.
        scrollViewPage.CurPageIndex = startPage + 1;

        RectTransform rt = GetComponent<RectTransform>();
        // Page cells match this browser's size, which PhotoEditorView.WhenStart sets before Init.
        scrollViewPage.cellSize = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y);

        scrollViewPage.Excute(1);
        scrollViewPage.FillCurPage(1);
        scrollViewPage.FillNextPage(1);
        // With no pictures, the pages are set up but nothing is loaded or highlighted.
        if (texPath.Length == 0)
        {
            return;
        }
        RawImage view = scrollViewPage.CurPage.GetChild(0).GetChild(0).GetComponent<RawImage>();
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, texPath[startPage], view, false, () => 
        { UIUtility.ImageResize(view); }, PlaceHolderType.X1x1);
        SetTypeText(Singleton<PhotoEditorModel>.Instance.pics[startPage], view.transform.parent);
        CacheTex(startPage);

        dots.GetChild(startPage).GetComponent<Image>().sprite = dotSprite[1];

        if (SetCurPageAction != null)
        {
            SetCurPageAction.Invoke(texPath[startPage]);
        }
    }



    private void ChangeDot(int per, int cur)
    {
        dots.GetChild(per).GetComponent<Image>().sprite = dotSprite[0];
        dots.GetChild(cur).GetComponent<Image>().sprite = dotSprite[1];
    }


    private void BeginChangePage(bool forward)
    {
        // Zero-based index of the page being left; forward true turns to the previous picture and
        // false to the next.
        int index = scrollViewPage.CurPageIndex - 1;
        int turnIndex = 0;
        if (forward)
        {
            turnIndex = index - 1;
            // At either end no image is loaded: with 5 pictures, going forward from index 0 gives
            // -1, and going back from index 4 gives 5.
            if (turnIndex < 0)
                return;
        }
        else
        {
            turnIndex = index + 1;
            if (turnIndex > texPath.Length - 1)
                return;
        }
        RawImage view = scrollViewPage.NextPage.GetChild(0).GetChild(0).GetComponent<RawImage>();
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, texPath[turnIndex], view, false, () => { UIUtility.ImageResize(view); }, PlaceHolderType.X1x1);
        SetTypeText(Singleton<PhotoEditorModel>.Instance.pics[turnIndex], view.transform.parent);
    }

    private void EndChangePage(bool forward)
    {
        // By now CurPageIndex already names the new page.
        int index = scrollViewPage.CurPageIndex - 1;

        int turnIndex = 0;
        if (forward)
        {
            // The page just left is found by stepping against the direction, with wrapping: with 4
            // pictures, arriving at index 3 while going forward means the old page was (3 + 1) % 4
            // = 0.
            turnIndex = (index + 1) % texPath.Length;
        }
        else
        {
            turnIndex = (index - 1 + texPath.Length) % texPath.Length;
        }
        ChangeDot(turnIndex, index);
        CacheTex(index);

        if (SetCurPageAction != null)
        {
            SetCurPageAction.Invoke(texPath[index]);
        }
    }

    private void CacheTex(int curpage)
    {
        // Prefetches two pictures before the current one and one after it: for index 3 of 10 this
        // loads indexes 1 to 4, and for index 0 only 0 and 1.
        int index1 = curpage - 2;
        if (index1 < 0)
        {
            index1 = 0;
        }
        int index2 = curpage + 2;
        if (index2 > texPath.Length)
        {
            index2 = texPath.Length;
        }
        for (int i = index1; i < index2; i++)
        {
            Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, texPath[i], false);
        }
    }

    private void SetTypeText(EffectPicture effectPicture,Transform tra)
    {
        // Only panorama pictures (non-zero PanoId) show the preview button.
        if (effectPicture.PanoId == 0)
        {
            Debug.Log("效果图");
            previewBtn.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("全景图");
            previewBtn.gameObject.SetActive(true);
        }
    }

    private void PreviewBtnClick()
    {
        Debug.Log("全景预览");
    }
}
