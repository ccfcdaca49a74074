/*
 * Builds one category row of a material library filter. The row lists the category's sub-options
 * as toggles in wrapping rows, grows its own height to fit them, and writes the chosen option into
 * the shared MaterialLibraryModel.Instance.curInfo. Awake must run before FillInfo, because Awake
 * reads the template toggle height and wires the header button. Clicking the header, or turning on
 * a toggle, calls the caller's getInfoAction unless this row's image already shows the model's
 * selectColor. The screen button hands the category to screenAction.
 */
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TwoItem : MonoBehaviour
{
    public Image image;
    public Toggle tg;
    public RectTransform content;
    public Button screenBtn;
    public Button button;
    public Text text;
    public Category category;
    /// <summary>
    /// Layout cursor for the toggles: x starts at 20 and y at 0, with a gap of 30 after each
    /// toggle. The cursor is never reset, so layout runs once per instance.
    /// </summary>
    float spacing = 30;
    float  curTgPosition_x =20;
    List<AttributeOption> attributeOp;
    float tgHight;
    float curTgPosition_y;
    /// <summary>
    /// Height of the header part, added to the content height when sizing the whole row.
    /// </summary>
    float topHight=66;
    public Toggle[] toggleList;
    Color selectColor = new Color(252 / 255f, 162 / 255f, 0);
    Color normalColor = new Color(255 / 255f, 255 / 255f, 255 / 255f);
    public Action<Category,TwoItem> screenAction;
    public Action getInfoAction;
    public void Awake()
    {
        image = transform.GetComponent<Image>();
        content = transform.Find("Content") as RectTransform;
        tg = transform.Find("Template/Toggle").GetComponent<Toggle>();
        screenBtn = transform.Find("ScreenBtn").GetComponent<Button>();
        // Template toggle height, used for the last toggle row when sizing the content.
        tgHight = (tg.transform as RectTransform).sizeDelta.y;
        screenBtn.onClick.AddListener(ScreenBtnClick);

        button= transform.Find("Button").GetComponent<Button>();
        text = button.transform.Find("Text").GetComponent<Text>();
        button.onClick.AddListener(ButtonClick);
        // Hovering the row shows the screen button and colours the header label; leaving hides and
        // restores them.
        UIClickListener.Get(gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = MouseExit;
        screenBtn.gameObject.SetActive(false);
    }
    void MouseExit(GameObject obj)
    {
            screenBtn.gameObject.SetActive(false);
            text.color = normalColor;
    }
    void MouseEnter(GameObject obj)
    {
         
            screenBtn.gameObject.SetActive(true);
            text.color = selectColor;
    }
  
    public void FillInfo(Category category, Action<Category, TwoItem> screenAction, Action getInfoAction)
    {
        this.category = category;
        this.screenAction = screenAction;
        this.getInfoAction = getInfoAction;
        // Sub-options come from the web config; null collapses the row to its header.
        attributeOp = WebConfigHelper.GetSubCategorys(category);
        text.text = category.Name;
        text.gameObject.AddComponent<LanguageItem>();
        
        GetThirdItem();
        // toggleList holds the toggles created under Content; ClearTgSelected and ToggleOnChanged
        // walk this array.
        toggleList =content.GetComponentsInChildren<Toggle>();
    }

    public void ClearTgSelected()
    {
        // Turning off a toggle that was on fires ToggleOnChanged(false), which clears thirdFilter.
        foreach (var item in toggleList)
        {
            item.isOn = false;
            item.transform.Find("Label").GetComponent<Text>().color = MaterialLibraryModel.Instance.noThridSelectColor;
        }
    }
    void GetThirdItem()
    {
        // Without options the content gets zero height and the row is just topHight tall.
        if (attributeOp == null)
        {
            content.sizeDelta = new Vector2(content.sizeDelta.x, 0);
            ( transform as RectTransform).sizeDelta = new Vector2((transform as RectTransform).sizeDelta.x, topHight);
           return;
        }
        foreach (var item in attributeOp)
        {
            Toggle go = Instantiate(tg, content);
            var text=go.transform.Find("Label").GetComponent< Text>();
            text.text = item.Name;
            go.name = item.Id.ToString();
            RectTransform tfTg = go.transform as RectTransform;
            // Each toggle is as wide as its label's preferred text width.
            tfTg.sizeDelta = new Vector2(text.preferredWidth, tfTg.sizeDelta.y);
            // Wrap rule with content width 400: widths 100 and 200 sit at x = 20 and 150, leaving
            // the cursor at 380. A width of 50 then needs 380 + 50 + 30 = 460 > 400, so it moves
            // to x = 20 on a new row, one toggle height plus 30 lower.
            if (curTgPosition_x + tfTg.sizeDelta.x + spacing > content.sizeDelta.x)
            {
                curTgPosition_x = 20;
                curTgPosition_y -= tfTg.sizeDelta.y + spacing;
            }
           
            tfTg.anchoredPosition = new Vector2(curTgPosition_x, curTgPosition_y);
            curTgPosition_x = tfTg.anchoredPosition.x + tfTg.sizeDelta.x + spacing;
            go.onValueChanged.AddListener(ToggleOnChanged);
            UIClickListener.Get(go.gameObject).MouseEnterHandler = ThirdMouseEnter;
            UIClickListener.Get(go.gameObject).MouseExitHandler = ThirdMouseExit;
        }
        // Content height reaches from the top to the bottom of the last row: minus the final y,
        // plus one toggle height, plus spacing. The row's own height is that value plus topHight.
        content.sizeDelta = new Vector2(content.sizeDelta.x, -curTgPosition_y + tgHight + spacing);
        (transform as RectTransform).sizeDelta = new Vector2((transform as RectTransform).sizeDelta.x, content.sizeDelta.y + topHight);
    }
    void ThirdMouseExit(GameObject obj)
    {
        // A toggle that is on keeps its highlight when the pointer leaves it.
        if (!obj.GetComponent<Toggle>().isOn)
        {
            obj.transform.Find("Label").GetComponent<Text>().color = MaterialLibraryModel.Instance.noThridSelectColor;
        }   
    }
    void ThirdMouseEnter(GameObject obj)
    {
         obj.transform.Find("Label").GetComponent<Text>().color = MaterialLibraryModel.Instance.thridSelectColor;   
    }
    void ToggleOnChanged(bool isTrue)
    {       
            if (isTrue)
            {
                // Every toggle that is on gets the highlight colour and updates the filter, and
                // every other toggle goes back to the plain colour.
                for (int i = 0; i < toggleList.Length; i++)
                {
                    if (toggleList[i].isOn)
                    {
                        toggleList[i].transform.Find("Label").GetComponent<Text>().color = MaterialLibraryModel.Instance.thridSelectColor;
                        // The toggle's name holds the option Id, so thirdFilter stores that id;
                        // this row also becomes curTwoItem.
                        MaterialLibraryModel.Instance.curInfo.thirdFilter = toggleList[i].name;
                        MaterialLibraryModel.Instance.curInfo.curTwoItem=this;
                        // Data is reloaded, with brandId reset to -1, only while this row isn't
                        // already in selectColor; this runs once for each toggle that is on.
                        if (image.color != MaterialLibraryModel.Instance.selectColor)
                        {
                            MaterialLibraryModel.Instance.curInfo.brandId = -1;
                            getInfoAction();
                        }
                    }
                    else
                    {
                        toggleList[i].transform.Find("Label").GetComponent<Text>().color = MaterialLibraryModel.Instance.noThridSelectColor;
                    }
                }
            }
            else
            {
                // Turning any toggle off clears the filter, even if another toggle in this row is
                // still on.
                MaterialLibraryModel.Instance.curInfo.thirdFilter = string.Empty;
            }
           
        
    }
    private void ButtonClick()
    {
        // The header click selects this row's category and reloads, unless the row already shows
        // selectColor.
        if (image.color != MaterialLibraryModel.Instance.selectColor)
        {
            MaterialLibraryModel.Instance.curInfo.curTwoItem= this;
            MaterialLibraryModel.Instance.category = category;
            getInfoAction();
        }
    }
    void ScreenBtnClick()
    {
        // curTwoItem is set even when no screenAction was given.
        MaterialLibraryModel.Instance.curInfo.curTwoItem = this;
        if (screenAction != null)
        {
            screenAction(category, this);
        }
    }
}
