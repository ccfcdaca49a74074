/*
 * Drives a style picker panel. Awake finds the SelectStyle and SelectColor sub-panels by fixed
 * child paths, wires their close and confirm buttons, and fills the style grid. Each style option
 * is a copy of the hidden Item template named after the style id, so a click recovers the id from
 * the object name and highlights that option. Confirming hides the panel and raises
 * ModelEventType.StyleSelect with the stored id.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.HouseBox.Models;
/// <summary>
/// 风格选择
/// 必须设置风格
/// </summary>
public class StyleInfoEditor : MonoBehaviour
{
    private GameObject item;
    private Transform colorGrid;
    private Transform styleGrid;
    private int styleId;
    private GameObject styleCloseBtn;
    private GameObject colorCloseBtn;
    private GameObject colorSureBtn;
    private GameObject styleSureBtn;
    private GameObject selectColor;
    private GameObject selectStyle;
    void Awake()
    {
        // Transform.Find returns null for a missing path, so each of these children must exist or
        // the .gameObject access throws.
        selectColor = transform.Find("SelectColor").gameObject;
        colorGrid = selectColor.transform.Find("ColorView/Grid");
        colorCloseBtn = selectColor.transform.Find("CloseBtn").gameObject;
        colorSureBtn = selectColor.transform.Find("Ensure").gameObject;

        selectStyle = transform.Find("SelectStyle").gameObject;
        styleSureBtn = selectStyle.transform.Find("Ensure").gameObject;
        styleCloseBtn = selectStyle.transform.Find("CloseBtn").gameObject;

        styleGrid = selectStyle.transform.Find("StyleView/Grid");
        item = transform.Find("Item").gameObject;
        // The listeners and option builders use the fields found above, so they run last.
        AddListener();
        CreateStyles();
        CreateTones();
    }

    private void AddListener()
    {
        UIClickListener.Get(colorCloseBtn).ClickHandler += ColorCloseBtnClick;
        UIClickListener.Get(colorSureBtn).ClickHandler += ColorSureBtnClick;
        UIClickListener.Get(styleCloseBtn).ClickHandler += StyleCloseBtnClick;
        UIClickListener.Get(styleSureBtn).ClickHandler += StyleSureBtnClick;
    }

    private void StyleSureBtnClick(GameObject obj)
    {
        selectStyle.SetActive(false);
        // styleId stays 0 if no option was clicked before confirming.
        EventDispatcher.TriggerEvent(ModelEventType.StyleSelect, styleId);
    }

    private void StyleCloseBtnClick(GameObject obj)
    {
        selectStyle.SetActive(false);
    }

    private void ColorSureBtnClick(GameObject obj)
    {
        selectColor.SetActive(false);
    }

    private void ColorCloseBtnClick(GameObject obj)
    {
        selectColor.SetActive(false);
    }

    private void CloseBtnClick(GameObject obj)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 创建风格
    /// </summary>
    private void CreateStyles()
    {

        // The category is the one whose Id matches the personal asset being uploaded. List.Find
        // returns null when none matches, and that null is passed on to GetStyleFilters.
        var category = WebConfigHelper.Category.Categorys.Find(m => m.Id == UploadModelManager.Instance.personalAssetDetail.Category);

        var tempStyles = WebConfigHelper.GetStyleFilters(category);

        for (int i = 0, length = tempStyles.Count; i < length; i++)
        {
            var tempBtn = CreateOption(tempStyles[i].Name, styleGrid, tempStyles[i].Id);
            UIClickListener.Get(tempBtn).ClickHandler += StyleBtnClick;
        }
    }

    /// <summary>
    /// 当前选择风格
    /// </summary>
    /// <param name="obj"></param>
    private void StyleBtnClick(GameObject obj)
    {
        // int.Parse works because CreateOption names each option after its id. The loop then gives
        // only the clicked option the on state and dark text, and all others white text.
        styleId = int.Parse(obj.name);
        //变色
        for (int i = 0; i < styleGrid.childCount; i++)
        {
            GameObject child = styleGrid.GetChild(i).gameObject;
            ToggleButton colorOp = child.GetComponent<ToggleButton>();
            Text text = child.GetComponentInChildren<Text>();
            if (obj.Equals(child))
            {
                colorOp.IsOn(true);
                text.color = new Color32(76, 77, 85, 255);
            }
            else
            {
                colorOp.IsOn(false);
                text.color = Color.white;
            }
        }
    }
    /// <summary>
    /// 创建风格或色调对象
    /// </summary>
    /// <param name="text"></param>
    /// <param name="parent"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    private GameObject CreateOption(string text, Transform parent, int id)
    {
        GameObject tempObj = GameObject.Instantiate(item);
        tempObj.SetActive(true);
        // StyleBtnClick parses this name back into the selected id.
        tempObj.name = id.ToString();
        // Passing false keeps the template's local layout values under the grid instead of its
        // world position.
        tempObj.transform.SetParent(parent, false);
        tempObj.GetComponentInChildren<Text>().text = text;
        return tempObj;
    }
    /// <summary>
    /// 创建色调
    /// </summary>
    private void CreateTones()
    {
    }
    /// <summary>
    /// 色调颜色点击
    /// </summary>
    /// <param name="obj"></param>
    private void ColorBtnClick(GameObject obj)
    {
        // Uses the same highlight rule as StyleBtnClick, for the color grid, but records no id.
        for (int i = 0; i < colorGrid.childCount; i++)
        {
            GameObject child = colorGrid.GetChild(i).gameObject;
            ToggleButton colorOp = child.GetComponent<ToggleButton>();
            Text text = child.GetComponentInChildren<Text>();
            if (obj.Equals(child))
            {
                colorOp.IsOn(true);
                text.color = new Color32(76, 77, 85, 255);
            }
            else
            {
                colorOp.IsOn(false);
                text.color = Color.white;
            }
        }
    }
}
