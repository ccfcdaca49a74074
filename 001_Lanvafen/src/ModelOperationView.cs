/*
 * Unity view for the model operation panel: it exposes the buttons, sliders, inputs, mask and
 * canvas group as fields for the controller to wire. WhenAwake resolves the buttons by fixed child
 * paths, then collects every Button under BtnContent and gives each a hover handler that tints its
 * child Image orange on enter and white on exit. That tint sits on the icon Image and is separate
 * from the label colours the controller sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
/// <summary>
/// 描述：模型操作面板视图
/// </summary>
public class ModelOperationView : ViewPresenter
{
    #region 字段
    public Transform content;
    public Button rulerBtn;                 //标尺按钮
    public Button allShowBtn;               //全显按钮
    public Transform length, width, hight;  //每个维度的尺寸
    public Slider lengthSlider, widthSlider, hightSlider;
    public InputField lengthInput, widthInput, hightInput;
    public Transform mask;
    public CanvasGroup group;
    public List<Transform> sliderTraList;
    public Transform btnContent;
    public Button shrinkBtn;            //缩边按钮
    public Button copyBtn;              //复制按钮
    public Button hideBtn;              //隐藏按钮
    public Button lockBtn;              //锁定按钮
    public Button deleteBtn;            //删除按钮
    public Button intersectBtn;         //相交按钮
    public Button mergeBtn;             //合并按钮
    public Button subBtn;               //相减按钮
    #endregion
    #region 方法
    /// <summary>
    /// 在这里绑定界面元素
    /// </summary>  
    protected override void WhenAwake()
    {  
        // Child paths must match the prefab hierarchy; a missing name makes Find return null and
        // the GetComponent call throw.
        content = transform.Find("ScrollView/Viewport/Content");
        rulerBtn = transform.Find("RulerBtn").GetComponent<Button>();
        allShowBtn = transform.Find("AllShowBtn").GetComponent<Button>();
       
        btnContent= transform.Find("BtnContent");
        shrinkBtn = btnContent.Find("ShrinkBtn").GetComponent<Button>();
        copyBtn = btnContent.Find("CopyBtn").GetComponent<Button>();
        hideBtn = btnContent.Find("HideBtn").GetComponent<Button>();
        lockBtn = btnContent.Find("LockBtn").GetComponent<Button>();
        deleteBtn = btnContent.Find("DeleteBtn").GetComponent<Button>();
        intersectBtn= btnContent.Find("IntersectBtn").GetComponent<Button>();
        mergeBtn= btnContent.Find("MergeBtn").GetComponent<Button>();
        subBtn= btnContent.Find("SubBtn").GetComponent<Button>();
        // Must be filled before SetBtnMousenter runs, which iterates this array; by default
        // GetComponentsInChildren skips inactive buttons.
        btnContentList = btnContent.GetComponentsInChildren<Button>();
        SetBtnMousenter();
    }
    #endregion
    #region 按钮悬停变色
    Button[] btnContentList;
    /// <summary>
    /// Assigns the handlers rather than adding them, so calling this again replaces the previous
    /// enter and exit handlers instead of stacking them.
    /// </summary>
    public void SetBtnMousenter()
    {
        foreach(var i in btnContentList)
        {
            UIClickListener.Get(i.gameObject).MouseEnterHandler = MouseEnter;
            UIClickListener.Get(i.gameObject).MouseExitHandler = MouseExit;

        }
    }
    private void MouseExit(GameObject obj)
    {
        // Each button needs a direct child named Image carrying an Image component, or these
        // handlers throw.
        obj.transform.Find("Image").GetComponent<Image>().color = Color.white;
    }

    private void MouseEnter(GameObject obj)
    {
        // Colour channels are given as 0–1 fractions, each byte value divided by 255.
        obj.transform.Find("Image").GetComponent<Image>().color = new Color(247.0f/255, 138.0f / 255, 13.0f / 255);
    }
    #endregion
}
