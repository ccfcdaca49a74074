/*
 * A grid page of the user's goods, with a selection mode for deleting them. Each enable clears the
 * grid and fetches goods from APIHelper, one SingleGood row per item. Select mode slides in the
 * select bar and rebinds every row's click. dicSelectedGoods and each row's Mask child track the
 * same selection, and delete sends the selected IDs, then removes those rows and resizes the grid.
 * The more-options popup opens the brand and tag managers and is hidden through UIUtility.IsHitUI
 * on a mouse press.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoodsView : PersonalNextView
{
    public GameObject selectBar;
    public GameObject selectAllButton;
    public GameObject selectedAllButton;
    public GameObject deleteButton;
    public GameObject cancelButton;
    public GridLayoutGroup grid;
    public GameObject bottomBar;
    public GameObject selectButton;
    public GameObject addButton;
    public GameObject filterButton;
    public GameObject moreOptionButton;
    public GameObject popup;

    /// <summary>
    /// Selected rows keyed by goods ID; while selecting, an entry is kept for each row whose Mask
    /// is on.
    /// </summary>
    private Dictionary<int, GameObject> dicSelectedGoods = new Dictionary<int, GameObject>();

    /// <summary>
    /// Local Y of the select bar when hidden and when shown; the tweens move between these two over
    /// barMoveTime seconds.
    /// </summary>
    private float posOfselectBarWhenHided = -828f;

    private float posOfSelectBarWhenShowed = -704.09f;

    private float barMoveTime = 0.2f;

    protected override void WhenAwake()
    {
        base.WhenAwake();
    }

    protected override void WhenStart()
    {
        base.WhenStart();
        // selectAllButton selects every row and swaps in selectedAllButton, whose click clears the
        // selection again.
        UIClickListener.Get(selectAllButton).ClickHandler = OnUncheckAllSelectButtonClick;
        UIClickListener.Get(selectedAllButton).ClickHandler = OnCheckAllSelectButtonClick;
        UIClickListener.Get(deleteButton).ClickHandler = OnDeleteButtonClick;
        UIClickListener.Get(selectButton).ClickHandler = OnSelectButtonClick;
        UIClickListener.Get(addButton).ClickHandler = OnAddButtonClick;
        UIClickListener.Get(filterButton).ClickHandler = OnFilterButtonClick;
        UIClickListener.Get(moreOptionButton).ClickHandler = OnMoreOptionButtonClick;
        UIClickListener.Get(cancelButton).ClickHandler = OnCancelButtonClick;
    }

    /// <summary>
    /// Reloads the list on each enable; rows already in the grid are removed first.
    /// </summary>
    private void OnEnable()
    {
        DestroyAllChild();
        ShowMyGoods();
    }

    private void Update()
    {
        // While the popup is open, each mouse press is checked with UIUtility.IsHitUI, given a
        // callback that hides the popup.
        if (popup.activeSelf && Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(popup.transform, null, delegate
            {
                popup.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Turns on the Mask of each unmasked row and records its ID; the ContainsKey check keeps Add
    /// from throwing on an ID already present.
    /// </summary>
    private void OnUncheckAllSelectButtonClick(GameObject go)
    {
        ShowBtnAllSelectedStatus();
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            if (!grid.transform.GetChild(i).Find("Mask").gameObject.activeSelf)
            {
                grid.transform.GetChild(i).Find("Mask").gameObject.SetActive(true);
                if (!dicSelectedGoods.ContainsKey(grid.transform.GetChild(i).GetComponent<SingleGoods>().ID))
                {
                    dicSelectedGoods.Add(grid.transform.GetChild(i).GetComponent<SingleGoods>().ID, grid.transform.GetChild(i).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Empties the dictionary first, then turns every mask off.
    /// </summary>
    private void OnCheckAllSelectButtonClick(GameObject go)
    {
        ShowBtnAllSelectingStatus();
        dicSelectedGoods.Clear();
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            if (grid.transform.GetChild(i).Find("Mask").gameObject.activeSelf)
            {
                grid.transform.GetChild(i).Find("Mask").gameObject.SetActive(false);
            }
        }
    }

    private void OnDeleteButtonClick(GameObject go)
    {
        if (dicSelectedGoods.Count == 0)
        {
            return;
        }
        // Joins the selected IDs with "_" and no trailing separator: keys 5, 9 and 12 in
        // enumeration order give "5_9_12", because the last key (num == Count - 1) is appended
        // alone.
        string ids = string.Empty;
        int num = 0;
        foreach (KeyValuePair<int, GameObject> keyValuePair in dicSelectedGoods)
        {
            ids = ((num == dicSelectedGoods.Count - 1) ? (ids + keyValuePair.Key.ToString()) : (ids + keyValuePair.Key.ToString() + "_"));
            num++;
        }
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Delete_Selected_Items, MessageInfoStr.Sure, null, MessageInfoStr.Cancel, delegate
        {
            APIHelper.DeleteGoods(ids, delegate (Empty result, HTTPStatus status)
            {
                if (status == HTTPStatus.Success)
                {
                    ShowBtnAllSelectingStatus();
                    foreach (GameObject obj in dicSelectedGoods.Values)
                    {
                        UnityEngine.Object.Destroy(obj);
                    }
                    // Destroy is deferred to the end of the frame, so childCount still counts the
                    // deleted rows; subtracting them gives the height now, e.g. 10 rows with 3
                    // deleted leaves 7, which is two grid lines.
                    AdjustGridSize(grid.transform.childCount - dicSelectedGoods.Count);
                    dicSelectedGoods.Clear();
                }
            });
        }, null, null);
    }

    private void OnSelectButtonClick(GameObject go)
    {
        bottomBar.SetActive(false);
        selectBar.SetActive(true);
        ShowBtnAllSelectingStatus();
        // The bar slides up to its shown position, and every row is rebound to the select-mode
        // click.
        selectBar.transform.DOLocalMoveY(posOfSelectBarWhenShowed, barMoveTime, false).Play<Tweener>();
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            UIClickListener.Get(grid.transform.GetChild(i).gameObject).ClickHandler = OnGoodClickOfSelectMode;
        }
    }

    private void OnAddButtonClick(GameObject go)
    {
    }

    private void OnFilterButtonClick(GameObject go)
    {
    }

    private void OnMoreOptionButtonClick(GameObject go)
    {
        popup.SetActive(true);
        UIClickListener.Get(popup.transform.Find("BrandManagerButton").gameObject).ClickHandler = OnBrandManagerButtonClick;
        UIClickListener.Get(popup.transform.Find("TagManagerButton").gameObject).ClickHandler = OnTagManagerButtonClick;
    }

    private void OnTagManagerButtonClick(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.TagManagerView, delegate
        {
        }, new object[0]);
    }

    private void OnBrandManagerButtonClick(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.BrandManagerView, delegate
        {
        }, new object[0]);
    }

    /// <summary>
    /// Toggles one row. Deselecting removes its ID, hides the Mask and returns. Selecting adds the
    /// ID and shows the Mask, then scans all rows and switches to the all-selected buttons only
    /// when every Mask is on.
    /// </summary>
    private void OnGoodClickOfSelectMode(GameObject go)
    {
        GameObject gameObject = go.transform.Find("Mask").gameObject;
        int id = go.GetComponent<SingleGoods>().ID;
        if (gameObject.activeSelf)
        {
            if (dicSelectedGoods.ContainsKey(id))
            {
                dicSelectedGoods.Remove(id);
            }
            gameObject.SetActive(false);
            return;
        }
        if (!dicSelectedGoods.ContainsKey(id))
        {
            dicSelectedGoods.Add(id, go);
        }
        gameObject.SetActive(true);
        bool flag = true;
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            if (!grid.transform.GetChild(i).Find("Mask").gameObject.activeSelf)
            {
                flag = false;
                break;
            }
        }
        if (flag)
        {
            ShowBtnAllSelectedStatus();
        }
        else
        {
            ShowBtnAllSelectingStatus();
        }
    }

    private void OnGoodClickOfNonSelectMode(GameObject go)
    {
    }

    private void OnCancelButtonClick(GameObject go)
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            if (grid.transform.GetChild(i).Find("Mask").gameObject.activeSelf)
            {
                grid.transform.GetChild(i).Find("Mask").gameObject.SetActive(false);
            }
        }
        // The bars swap only when the slide-down tween completes, while the selection and the row
        // handlers are reset at once.
        selectBar.transform.DOLocalMoveY(posOfselectBarWhenHided, barMoveTime, false).Play<Tweener>().OnComplete(delegate
        {
            bottomBar.SetActive(true);
            selectBar.SetActive(false);
            ShowBtnAllSelectingStatus();
        });
        dicSelectedGoods.Clear();
        for (int j = 0; j < grid.transform.childCount; j++)
        {
            UIClickListener.Get(grid.transform.GetChild(j).gameObject).ClickHandler = OnGoodClickOfNonSelectMode;
        }
    }

    private void ShowMyGoods()
    {
        // Each item becomes a SingleGood row carrying its ID, name and thumbnail, bound to the
        // normal-mode click; the grid is resized once, after all rows are added.
        APIHelper.GetGoodsItems(-1, -1, -1, 1, 12, string.Empty, -1, -1, -1, 1, -1, delegate (GoodsItems result, HTTPStatus status)
        {
            // DoWaiting runs for every response, whatever its status.
            APIHelper.DoWaiting();
            if (status == HTTPStatus.Success)
            {
                for (int i = 0; i < result.Items.Count; i++)
                {
                    GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/SingleGood")) as GameObject;
                    gameObject.GetComponent<SingleGoods>().ID = result.Items[i].Id;
                    gameObject.transform.SetParent(grid.transform, false);
                    gameObject.transform.Find("TitleBg/Text").GetComponent<Text>().text = result.Items[i].Name;
                    MJTextureLoader textureLoader = new MJTextureLoader(null, false, null, null);
                    RawImage imageGood = gameObject.transform.Find("GoodImage").GetComponent<RawImage>();
                    // The indexer's return value is shown at once, and the callback replaces it
                    // with the loaded texture.
                    imageGood.texture = textureLoader[ConfigHelper.WebConfig.PicturePath + result.Items[i].Thumb, delegate (Texture2D t)
                    {
                        imageGood.texture = t;
                    }, false, Priority.Normal, PlaceHolderType.X1x1];
                    UIClickListener.Get(gameObject).ClickHandler = OnGoodClickOfNonSelectMode;
                }
                AdjustGridSize();
            }
        });
    }

    /// <summary>
    /// Four rows per line, rounded up, at 458 units each and a fixed width of 1796: 13 rows give 13
    /// / 4 + 1 = 4 lines, a height of 1832.
    /// </summary>
    private void AdjustGridSize()
    {
        int childCount = grid.transform.childCount;
        int num = (childCount % 4 > 0) ? (childCount / 4 + 1) : (childCount / 4);
        float x = 1796f;
        float y = 458 * num;
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(x, y);
    }

    /// <summary>
    /// Same sizing from a given count, used when destroyed rows still count in childCount.
    /// </summary>
    private void AdjustGridSize(int childCount)
    {
        int num = (childCount % 4 > 0) ? (childCount / 4 + 1) : (childCount / 4);
        float x = 1796f;
        float y = 458 * num;
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(x, y);
    }

    private void DestroyAllChild()
    {
        // Destroy only marks objects for the end of the frame, so childCount stays fixed during
        // the loop and every index is reached.
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(grid.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Shows the button that selects all and hides the one that clears.
    /// </summary>
    private void ShowBtnAllSelectingStatus()
    {
        selectAllButton.SetActive(true);
        selectedAllButton.SetActive(false);
    }

    /// <summary>
    /// The opposite state: the clear button shows and the select-all one hides.
    /// </summary>
    private void ShowBtnAllSelectedStatus()
    {
        selectedAllButton.SetActive(true);
        selectAllButton.SetActive(false);
    }
}
