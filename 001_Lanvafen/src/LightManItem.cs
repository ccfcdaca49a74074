/*
 * Presents one light as a row in a light-management list and keeps three selection records in
 * step: the row's toggle, the camera's light-manage behaviour (keyed by Id plus Node) and the
 * shared LightManageModel selection list. A click without Left Control makes a single selection,
 * and a click with it adds or removes this light; both paths refresh or hide the lighting info
 * view. FillItem must run after WhenAwake, because it writes to the child Text and Toggle
 * components that WhenAwake looks up. The power and shadow toggles write straight into the
 * Lighting, push it through HousePlanHelper and mirror the change in the info view's controller.
 */
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LightManItem : ViewPresenter
{
    public ToggleGroup group;

    public Toggle itemToggle;

    public Text nameText;

    public Text type;

    public Toggle showTogggle;

    public Toggle shadowToggle;

    public Transform closeMask;

    public Text roomName;

    public Action<string, bool> selectLightsAction;

    public Action<Lighting> closeOtherAction;

    public Action resetToggleAction;

    public Lighting lighting;

    /// <summary>
    /// Counts the selections held by the camera's light-manage behaviour rather than the model
    /// list, so every row reads the same shared count.
    /// </summary>
    public int SelectedCount
    {
        get
        {
            LightManageBehaviour lightManageBehaviour = CameraControl.Instance.lightManageBehaviour;
            return lightManageBehaviour.selectList.Count;
        }
    }

    protected override void WhenAwake()
    {
        // Children are found by fixed names, so renaming Name, Type, ShowToggle, ShadowToggle,
        // CloseMask or RoomName in the prefab breaks these lookups.
        this.itemToggle = base.transform.GetComponent<Toggle>();
        this.nameText = base.transform.Find("Name").GetComponent<Text>();
        this.type = base.transform.Find("Type").GetComponent<Text>();
        this.showTogggle = base.transform.Find("ShowToggle").GetComponent<Toggle>();
        this.shadowToggle = base.transform.Find("ShadowToggle").GetComponent<Toggle>();
        this.closeMask = base.transform.Find("CloseMask");
        this.roomName = base.transform.Find("RoomName").GetComponent<Text>();
        // Hover shows or hides this row's own Image as a highlight.
        UIClickListener.Get(base.gameObject).MouseEnterHandler = this.MouseEnter;
        UIClickListener.Get(base.gameObject).MouseExitHandler = this.MouseExit;
        this.itemToggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.ItemToggleChanged));
        base.WhenAwake();
    }

    /// <summary>
    /// Detaches ItemToggleChanged so code can set itemToggle.isOn without re-entering ItemSelected;
    /// a newly built delegate still matches, because delegates for the same method and target
    /// compare equal.
    /// </summary>
    public void RemoveAddlisten()
    {
        if (this.itemToggle != null)
        {
            this.itemToggle.onValueChanged.RemoveListener(new UnityEngine.Events.UnityAction<bool>(this.ItemToggleChanged));
        }
    }

    public void AddListen()
    {
        if (this.itemToggle != null)
        {
            this.itemToggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.ItemToggleChanged));
        }
    }

    /// <summary>
    /// Turns this row's toggle on without firing ItemSelected, then registers its key with the
    /// light-manage behaviour. CanChooseLights is called only when nothing is selected yet, and it
    /// runs before ChangeOneSelect.
    /// </summary>
    public void InitSelectLight(bool isOne)
    {
        this.RemoveAddlisten();
        if (this.itemToggle != null)
        {
            this.itemToggle.isOn = true;
        }
        this.AddListen();
        if (this.SelectedCount == 0)
        {
            CameraControl.Instance.lightManageBehaviour.CanChooseLights(this.lighting.Id + this.lighting.Node);
        }
        if (isOne)
        {
            // Passes Id plus Node, as ItemSelected does.
            CameraControl.Instance.lightManageBehaviour.ChangeOneSelect(this.lighting.Id + this.lighting.Node);
        }
        else
        {
            CameraControl.Instance.lightManageBehaviour.ChangeOneSelect(this.lighting.Id + this.lighting.Node);
        }
    }

    public void ItemSelected(bool arg0, bool isSend = true)
    {
        if (!Input.GetKey(KeyCode.LeftControl))
        {
            // Toggle turned on: this light becomes the only selection in both the behaviour and
            // the model, and the info view shows only this light.
            if (arg0)
            {
                CameraControl.Instance.lightManageBehaviour.ClearAllSelectLight();
                this.RemoveAddlisten();
                // closeOtherAction and the isOn write both run while this row's listener is
                // detached, so neither of them re-enters ItemSelected for this row.
                if (this.closeOtherAction != null)
                {
                    this.closeOtherAction(this.lighting);
                }
                this.itemToggle.isOn = arg0;
                this.AddListen();
                Singleton<LightManageModel>.Instance.selectlightingList.Clear();
                Singleton<LightManageModel>.Instance.selectlightingList.Add(this.lighting);
                this.ShowLightingInfoView();
                CameraControl.Instance.lightManageBehaviour.ChangeOneSelect(this.lighting.Id + this.lighting.Node);
            }
            else if (this.SelectedCount < 2)
            {
                Singleton<UIManager>.Instance.HideUI(UIType.LightingInfoView, null);
                CameraControl.Instance.lightManageBehaviour.ClearAllSelectLight();
                Singleton<LightManageModel>.Instance.selectlightingList.Clear();
            }
            else
            {
                // Toggle turned off while two or more lights are selected. Example: three lights
                // are picked with Left Control, then one of them is clicked alone; its toggle goes
                // off and SelectedCount is 3, so the selection shrinks to that one light and its
                // toggle is forced back on.
                if (CameraControl.Instance.lightManageBehaviour.selectList.Contains(this.lighting.Id + this.lighting.Node))
                {
                    Debug.LogError("清空所有的选择");
                    Singleton<LightManageModel>.Instance.selectlightingList.Clear();
                    CameraControl.Instance.lightManageBehaviour.ClearAllSelectLight();
                    this.RemoveAddlisten();
                    this.itemToggle.isOn = true;
                    this.AddListen();
                    Singleton<LightManageModel>.Instance.selectlightingList.Add(this.lighting);
                    CameraControl.Instance.lightManageBehaviour.ChangeOneSelect(this.lighting.Id + this.lighting.Node);
                }
                else
                {
                    // This light was not in the behaviour's selection, so only the behaviour is
                    // cleared; the model list keeps its contents and is shown below.
                    CameraControl.Instance.lightManageBehaviour.ClearAllSelectLight();
                }
                this.ShowLightingInfoView();
            }
        }
        else if (Input.GetKey(KeyCode.LeftControl))
        {
            // With Left Control held, the toggle's new state decides whether the light joins or
            // leaves the model list, and the info view is hidden once that list is empty.
            if (this.itemToggle.isOn)
            {
                Singleton<LightManageModel>.Instance.selectlightingList.Add(this.lighting);
                this.ShowLightingInfoView();
            }
            else
            {
                Singleton<LightManageModel>.Instance.selectlightingList.Remove(this.lighting);
                if (Singleton<LightManageModel>.Instance.selectlightingList.Count == 0)
                {
                    Singleton<UIManager>.Instance.HideUI(UIType.LightingInfoView, null);
                }
            }
            // Both cases pass the same Id-plus-Node key that the single-select path uses.
            CameraControl.Instance.lightManageBehaviour.ChangeOneSelect(this.lighting.Id + this.lighting.Node);
            if (this.closeOtherAction != null)
            {
                this.closeOtherAction(this.lighting);
            }
        }
    }

    private void ItemToggleChanged(bool arg0)
    {
        this.ItemSelected(arg0, true);
    }

    private void MouseExit(GameObject obj)
    {
        base.GetComponent<Image>().enabled = false;
    }

    private void MouseEnter(GameObject obj)
    {
        base.GetComponent<Image>().enabled = true;
    }

    private void DeleteBtnClick()
    {
        Debug.Log("删除点击");
        UnityEngine.Object.Destroy(base.transform.gameObject);
    }

    /// <summary>
    /// Binds this row to a light and its callbacks. Each toggle's value is set before its listener
    /// is added, so filling the row does not write back to the light or notify the info view. A
    /// Shadow of 0 reads as off, and any other value reads as on.
    /// </summary>
    public void FillItem(string roomName, Lighting light, Action<string, bool> selectAction, Action<Lighting> closeOtherAction, Action resetToggleAction)
    {
        this.resetToggleAction = resetToggleAction;
        this.closeOtherAction = closeOtherAction;
        this.selectLightsAction = selectAction;
        this.lighting = light;
        this.roomName.text = roomName;
        this.nameText.text = light.Name;
        this.showTogggle.isOn = light.Power;
        this.showTogggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.ShowToggleChanged));
        if (light.Shadow == 0)
        {
            this.shadowToggle.isOn = false;
        }
        else
        {
            this.shadowToggle.isOn = true;
        }
        this.shadowToggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.ShadowToggleChanged));
        // LightType also shows or hides the shadow toggle according to the light's type.
        this.type.text = this.LightType(light);
    }

    /// <summary>
    /// Stores 2 for shadow on and 0 for off, then pushes the light and passes the change to the
    /// info view's controller.
    /// </summary>
    private void ShadowToggleChanged(bool isTrue)
    {
        if (isTrue)
        {
            this.lighting.Shadow = 2;
        }
        else
        {
            this.lighting.Shadow = 0;
        }
        this.ChangeLightings();
        (Singleton<UIManager>.Instance.GetController(UIType.LightingInfoView) as LightingInfoController).ControlShadow(this.lighting, isTrue);
    }

    /// <summary>
    /// Writes the power state to the light, pushes it and mirrors it in the info view's controller,
    /// in the same order as ShadowToggleChanged.
    /// </summary>
    private void ShowToggleChanged(bool isTrue)
    {
        this.lighting.Power = isTrue;
        this.ChangeLightings();
        (Singleton<UIManager>.Instance.GetController(UIType.LightingInfoView) as LightingInfoController).ControlSwitch(this.lighting, isTrue);
    }

    /// <summary>
    /// HousePlanHelper.ChangingLights takes a list, so the single light is wrapped in one.
    /// </summary>
    private void ChangeLightings()
    {
        List<Lighting> list = new List<Lighting>();
        list.Add(this.lighting);
        HousePlanHelper.ChangingLights(list);
    }

    /// <summary>
    /// Maps Type 0, 1 and 2 to the labels point light, spot light and area light. Area lights hide
    /// and lock the shadow toggle, while any other type leaves the toggle as it was and gets
    /// question marks.
    /// </summary>
    private string LightType(Lighting light)
    {
        string result;
        switch (light.Type)
        {
            case 0:
                this.shadowToggle.interactable = true;
                this.shadowToggle.gameObject.SetActive(true);
                result = "点光源";
                break;
            case 1:
                this.shadowToggle.interactable = true;
                this.shadowToggle.gameObject.SetActive(true);
                result = "聚光源";
                break;
            case 2:
                this.shadowToggle.interactable = false;
                this.shadowToggle.gameObject.SetActive(false);
                result = "面光源";
                break;
            default:
                result = "????";
                break;
        }
        return result;
    }

    /// <summary>
    /// These four methods let a caller set showTogggle or shadowToggle from code without
    /// ShowToggleChanged or ShadowToggleChanged writing to the light.
    /// </summary>
    public void RemoveSwitchListen()
    {
        this.showTogggle.onValueChanged.RemoveListener(new UnityEngine.Events.UnityAction<bool>(this.ShowToggleChanged));
    }

    public void AddSwitchListen()
    {
        this.showTogggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.ShowToggleChanged));
    }

    public void RemoveShadowListen()
    {
        this.shadowToggle.onValueChanged.RemoveListener(new UnityEngine.Events.UnityAction<bool>(this.ShadowToggleChanged));
    }

    public void AddShadowListen()
    {
        this.shadowToggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.ShadowToggleChanged));
    }

    /// <summary>
    /// Passes a copy of the model's selection as the only argument to ShowUI, so later edits to
    /// selectlightingList do not change the list the view received.
    /// </summary>
    public void ShowLightingInfoView()
    {
        List<Lighting> list = new List<Lighting>();
        foreach (Lighting item in Singleton<LightManageModel>.Instance.selectlightingList)
        {
            list.Add(item);
        }
        Singleton<UIManager>.Instance.ShowUI(UIType.LightingInfoView, null, new object[]
        {
            list
        });
    }

    /// <summary>
    /// Renames the light and its label only; unlike the toggles, it does not push the change
    /// through HousePlanHelper.
    /// </summary>
    public void ChangedLightingName(string lightname)
    {
        this.lighting.Name = lightname;
        this.nameText.text = lightname;
    }
}
