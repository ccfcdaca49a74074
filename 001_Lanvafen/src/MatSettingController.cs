/*
 * Drives the material settings panel. SetView wires the view's buttons, marks the
 * material-parameters tab as active, builds one toggle entry per material of the current style,
 * clicks the first entry and selects the primary panel. Clicking a material entry highlights it on
 * the model, records it as the current material and passes it to MatClick. MatClick switches the
 * toggles, updates ModelEditModel.initMat and refreshes the style and material edit controllers.
 * matsToggle maps material names to the toggles built in ShowInfoMatsList, so MatClick relies on
 * that list being built first. The up and down buttons tween the grid by one viewport height.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MatSettingController : UIController
{
    /// <summary>
    /// Keyed by material name, the same string given to each entry's GameObject name. Click
    /// handlers use that name to map a clicked object back to its toggle.
    /// </summary>
    Dictionary<string, ToggleButton> matsToggle = new Dictionary<string, ToggleButton>();
    public MatSettingController() : base(UIType.MatSettingView, UILayer.Middle, UIDepth.Forward)
    {

    }
    protected override void SetView()
    {

        // Reset here so that ShowInfoMatsList refills it from scratch below.
        matsToggle = new Dictionary<string, ToggleButton>();
        (view as MatSettingView).primaryBtn.onClick.AddListener(PrimaryBtnClick);
        (view as MatSettingView).seniorBtn.onClick.AddListener(SeniorBtnClick);
        (view as MatSettingView).upBtn.onClick.AddListener(UpBtnClick);
        (view as MatSettingView).downBtn.onClick.AddListener(DownBtnClick);
        // All three tab buttons share SetSystemActive, which tells them apart by the clicked
        // object's name.
        UIClickListener.Get((view as MatSettingView).matInfoBtn.gameObject).ClickHandler = SetSystemActive;
        UIClickListener.Get((view as MatSettingView).elementBtn.gameObject).ClickHandler = SetSystemActive;
        UIClickListener.Get((view as MatSettingView).matLibraryBtn.gameObject).ClickHandler = SetSystemActive;
        // Sets the starting tab state. The material-parameters tab gets the highlight image and
        // text colors, the other two get the old color and white text, and the toggle panel is
        // shown.
        CutMenuItemColor((view as MatSettingView).imageColor, (view as MatSettingView).imageOldColor, (view as MatSettingView).imageOldColor
            , (view as MatSettingView).textColor, Color.white, Color.white, true);
        // The list is built before PrimaryBtnClick runs. ShowInfoMatsList itself clicks the first
        // entry, so a material is already selected when the view opens.
        ShowInfoMatsList();
        PrimaryBtnClick();
    }

    /// <summary>
    /// Scrolls the grid down by one viewport height over one second. If the next page would pass
    /// the grid height minus one viewport, it tweens to a clamped end position instead. In that
    /// case, a grid no taller than its viewport gives an offset of zero or less, and no tween runs.
    /// </summary>
    void DownBtnClick()
    {
        var height = (view as MatSettingView).grid.parent.GetComponent<RectTransform>().rect.height;
        if (((view as MatSettingView).grid as RectTransform).localPosition.y + height > ((view as MatSettingView).grid as RectTransform).rect.height - height)
        {
            float offset = ((view as MatSettingView).grid as RectTransform).rect.height - height;
            if (offset > 0)
                (view as MatSettingView).grid.DOLocalMoveY(offset + 665, 1).Play();
        }
        else
            (view as MatSettingView).grid.DOLocalMoveY((view as MatSettingView).grid.localPosition.y + height, 1).Play();
    }

    /// <summary>
    /// Scrolls back by one viewport height. If that would take the grid's y below zero, it tweens
    /// to a fixed y instead.
    /// </summary>
    void UpBtnClick()
    {
        var height = (view as MatSettingView).grid.parent.GetComponent<RectTransform>().rect.height;
        if (((view as MatSettingView).grid as RectTransform).localPosition.y - height < 0)
            (view as MatSettingView).grid.DOLocalMoveY(665, 1).Play();
        else
            (view as MatSettingView).grid.DOLocalMoveY(((view as MatSettingView).grid as RectTransform).localPosition.y - height, 1).Play();
    }

    /// <summary>
    /// Called from MatSettingView.Show. It simulates a click on the material-parameters tab, so
    /// SetSystemActive resets the tabs and sub-views each time the panel is shown.
    /// </summary>
    public void InitSelectToggle()
    {
        UIClickListener.Get((view as MatSettingView).matInfoBtn.gameObject).OnClick();
    }
    /// <summary>
    /// Compares the clicked object's name with matInfoBtn and then elementBtn; any other sender,
    /// matLibraryBtn included, takes the last branch. Each branch shows one of MatEditView,
    /// DynamicElementView and MaterialModuleView and hides the other two.
    /// </summary>
    void SetSystemActive(GameObject obj)
    {
        if (obj.name.Equals((view as MatSettingView).matInfoBtn.name))
        {
            CutMenuItemColor((view as MatSettingView).imageColor, (view as MatSettingView).imageOldColor, (view as MatSettingView).imageOldColor
                        , (view as MatSettingView).textColor, Color.white, Color.white, true);
            //材质参数
            UIManager.Instance.ShowUI(UIType.MatEditView);
            UIManager.Instance.HideUI(UIType.DynamicElementView);
            UIManager.Instance.HideUI(UIType.MaterialModuleView);
            (view as MatSettingView).materialList.gameObject.SetActive(true);
        }
        else if (obj.name.Equals((view as MatSettingView).elementBtn.name))
        {
            // The dynamic-element tab passes false, which hides the primary/senior toggle panel.
            // It also hides the material list.
            CutMenuItemColor((view as MatSettingView).imageOldColor, (view as MatSettingView).imageColor, (view as MatSettingView).imageOldColor
                        , Color.white, (view as MatSettingView).textColor, Color.white, false);
            //动态元素
            UIManager.Instance.HideUI(UIType.MatEditView);
            UIManager.Instance.ShowUI(UIType.DynamicElementView);
            UIManager.Instance.HideUI(UIType.MaterialModuleView);
            (view as MatSettingView).materialList.gameObject.SetActive(false);
        }
        else
        {
            CutMenuItemColor((view as MatSettingView).imageOldColor, (view as MatSettingView).imageOldColor, (view as MatSettingView).imageColor
                        , Color.white, Color.white, (view as MatSettingView).textColor, true);
            //材质库
            UIManager.Instance.HideUI(UIType.MatEditView);
            UIManager.Instance.HideUI(UIType.DynamicElementView);
            UIManager.Instance.ShowUI(UIType.MaterialModuleView);
            (view as MatSettingView).togglePanel.gameObject.SetActive(false);
            (view as MatSettingView).materialList.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 改变菜单按钮的文字和隐藏组件的颜色
    /// </summary>
    void CutMenuItemColor(Color menuColor, Color menuColor2, Color menuColor3
        , Color textColor, Color textColor2, Color textColor3, bool isTrue)
    {
        (view as MatSettingView).matInfoImage.color = menuColor;
        (view as MatSettingView).elementImage.color = menuColor2;
        (view as MatSettingView).matLibraryImage.color = menuColor3;
        (view as MatSettingView).matInfoText.color = textColor;
        (view as MatSettingView).elementText.color = textColor2;
        (view as MatSettingView).matLibraryText.color = textColor3;
        (view as MatSettingView).togglePanel.gameObject.SetActive(isTrue);
    }
    /// <summary>
    /// 展示材质球列表
    /// </summary>
    void ShowInfoMatsList()
    {
        // Fetched once so that every sphere preview below uses the environment's reflection probe
        // as its anchor.
        ReflectionProbe reflectionProbe = MaterialControl.Environment.GetComponentInChildren<ReflectionProbe>();
        // If the current style has no entry, the grid stays empty and the first-entry click at the
        // end is skipped.
        if (!Singleton<ModelEditModel>.Instance.moldMatList.ContainsKey(Singleton<ModelEditModel>.Instance.idStyle))
        {
            return;
        }
        foreach (var mat in Singleton<ModelEditModel>.Instance.moldMatList[Singleton<ModelEditModel>.Instance.idStyle].Keys)
        {
            // Clones the template under the grid. Both the clone's name and its first child's Text
            // carry the material name, and the click handlers depend on that name.
            GameObject obj = Object.Instantiate((view as MatSettingView).mat.gameObject
                , (view as MatSettingView).grid);
            obj.name = mat;
            obj.transform.GetChild(0).GetComponent<Text>().text = mat;
            ToggleButton matToggle = obj.GetComponent<ToggleButton>();
            // Each toggle starts off; MatClick turns on the selected one.
            matToggle.IsOn(false);
            matsToggle.Add(mat, matToggle);
            UIClickListener.Get(obj).ClickHandler = MaterialBtnClick;
            // Each entry's child named Sphere previews the style's material object for that name.
            MeshRenderer renderer = obj.transform.Find("Sphere").GetComponent<MeshRenderer>();
            renderer.material = Singleton<ModelEditModel>.Instance.moldMatList
                [Singleton<ModelEditModel>.Instance.idStyle][mat].mat;
            renderer.probeAnchor = reflectionProbe.transform;
        }
        // With fewer than ten materials the scroll buttons are hidden here. MatSettingView.Update
        // then re-evaluates their visibility every frame from the grid's position and size.
        if (Singleton<ModelEditModel>.Instance.moldMatList[Singleton<ModelEditModel>.Instance.idStyle].Count < 10)
        {
            (view as MatSettingView).upBtn.gameObject.SetActive(false);
            (view as MatSettingView).downBtn.gameObject.SetActive(false);
        }
        // Simulates a click on the first grid child, which runs MaterialBtnClick and selects a
        // material as the panel opens. This step assumes the style has at least one material.
        UIClickListener.Get((view as MatSettingView).grid.GetChild(0).gameObject).OnClick();
    }
    /// <summary>
    /// Handles a click on a material entry. It shows the selection frame, asks ModelEditModel to
    /// highlight the clicked material, marks that a selection exists, stores the current material
    /// and passes it to MatClick.
    /// </summary>
    private void MaterialBtnClick(GameObject obj)
    {
        //框选逻辑
        SetSelectImg(obj);
        // When something is already selected, its name is passed as the previous highlight.
        // Clicking the already selected name skips SetHighlight.
        if (Singleton<ModelEditModel>.Instance.selected == null)
            Singleton<ModelEditModel>.Instance.SetHighlight(obj.name, string.Empty);
        else if (!obj.name.Equals(Singleton<ModelEditModel>.Instance.selected.name))
        {
            Singleton<ModelEditModel>.Instance.SetHighlight(obj.name, Singleton<ModelEditModel>.Instance.selected.name);
        }
        Singleton<ModelEditModel>.Instance.isSelect = true;

        // Objects whose name is not a built material stop here, after the highlight steps above.
        if (!matsToggle.ContainsKey(obj.name))
            return;
        //关闭上一个对象的其他产品应用
        if (Singleton<ModelEditModel>.Instance.oldModelStyleItem != null)
        {
            // Turns off the other-product material application for the previous style item before
            // the new material is set.
            Singleton<ModelEditModel>.Instance.GetMaterial(Singleton<ModelEditModel>.Instance.oldModelStyleItem.styleID, false);
        }
        Singleton<ModelEditModel>.Instance.SetCurSelectMat(obj.name);
        UIManager.Instance.ShowUI(UIType.MatEditView);
        // initMat still holds the previous choice at this point; MatClick replaces it.
        MatClick(Singleton<ModelEditModel>.Instance.initMat, obj.name);
    }
    /// <summary>
    /// Turns off the SelectedImg child of every grid entry, then turns on the clicked one. Every
    /// grid child therefore needs a child named SelectedImg.
    /// </summary>
    void SetSelectImg(GameObject obj)
    {
        foreach (Transform item in (view as MatSettingView).grid)
        {
            if (obj.transform != item.gameObject)
                item.transform.Find("SelectedImg").gameObject.SetActive(false);
        }
        obj.transform.Find("SelectedImg").gameObject.SetActive(true);
    }

    /// <summary>
    /// With isSlide true it first scrolls the grid so the named entry is visible. newName must be a
    /// key of matsToggle, or the indexers below throw.
    /// </summary>
    public void MatClick(string oldName, string newName, bool isSlide = false)
    {
        //滑动grid
        if (isSlide)
        {
            var grid = ((view as MatSettingView).grid as RectTransform);
            // The maximum scroll is grid height minus viewport height, clamped at zero. Example: a
            // grid of 1200 in a viewport of 400 gives 800.
            float height = grid.sizeDelta.y - ((grid.parent) as RectTransform).sizeDelta.y < 0 ? 0 : grid.sizeDelta.y - ((grid.parent) as RectTransform).sizeDelta.y;
            // An entry anchored at y -600 gives 550, with 50 left as a margin above it. An entry
            // at -900 gives 850, which is clamped to 800.
            float position = -(matsToggle[newName].transform as RectTransform).anchoredPosition.y - 50;
            if (position > height)
                position = height;
            grid.anchoredPosition = new Vector2(grid.anchoredPosition.x, position);
        }
        //首次选中材质
        if (newName.Equals(Singleton<ModelEditModel>.Instance.initMat))
        {
            // Reselecting the current material only re-ticks its toggle and returns, so the model
            // updates below are skipped.
            matsToggle[newName].IsOn(true);
            return;
        }
        // An empty initMat means nothing has been selected yet, so there is no previous toggle to
        // switch off.
        if (Singleton<ModelEditModel>.Instance.initMat.Equals(string.Empty))
        {
            Singleton<ModelEditModel>.Instance.initMat = newName;
        }
        else
        {
            matsToggle[Singleton<ModelEditModel>.Instance.initMat].IsOn(false);
            Singleton<ModelEditModel>.Instance.initMat = newName;
        }
        if (matsToggle.ContainsKey(newName))
        {
            matsToggle[newName].IsOn(true);
        }
        SetSelectImg(matsToggle[newName].gameObject);
        // Stores the choice, then applies the materials to the model for the current style. The
        // style list and the material editor refresh afterwards from that state.
        Singleton<ModelEditModel>.Instance.SetCurSelectMat(newName);
        Singleton<ModelEditModel>.Instance.MatToModel(Singleton<ModelEditModel>.Instance.idStyle);
        (UIManager.Instance.GetController(UIType.ModelStyleEditView) as ModelStyleEditController).SelectCurStyleItem();
        (UIManager.Instance.GetController(UIType.MatEditView) as MatEditController).SetSelectStyleInfo();
    }
    /// <summary>
    /// Highlights the primary label and tells MatEditController to show its primary material panel;
    /// SeniorBtnClick passes false for the senior panel.
    /// </summary>
    void PrimaryBtnClick()
    {
        ChangeSelectColor((view as MatSettingView).primaryBtn.gameObject);
        (UIManager.Instance.GetController(UIType.MatEditView) as MatEditController).ShowMaterialPanel(true);
    }
    void SeniorBtnClick()
    {
        ChangeSelectColor((view as MatSettingView).seniorBtn.gameObject);
        (UIManager.Instance.GetController(UIType.MatEditView) as MatEditController).ShowMaterialPanel(false);
    }
    void MatInfoBtnClick()
    {
        Debug.Log("材质参数点击");
    }
    void ElementBtnClick()
    {
        Debug.Log("动态元素");
    }

    /// <summary>
    /// Loops over btnList, every Button under TogglePanel. The passed button's child Text gets the
    /// view's highlight color and all others get white, so each button needs a child named Text.
    /// </summary>
    void ChangeSelectColor(GameObject obj)
    {
        foreach (var btn in (view as MatSettingView).btnList)
        {
            Text text = btn.transform.Find("Text").GetComponent<Text>();
            if (btn.gameObject != obj)
                text.color = Color.white;
            else
                text.color = (view as MatSettingView).textColor;
        }
    }
}
