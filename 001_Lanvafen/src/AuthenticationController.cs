/*
 * Drives an authentication panel with one tab per configured role after the first. SetView clones
 * a template tab for each of those roles into the tab row, groups the tabs, and wires the back,
 * close and apply buttons; DestroyView unhooks those three listeners before the base teardown
 * runs. Tapping a tab shows either the designer form or the company form. Apply looks up the
 * selected tab's role by its label and hands that role's Id to one of the two forms.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AuthenticationController : UIController
{
    public AuthenticationController() : base(UIType.AuthenticationView, UILayer.Forward, UIDepth.LastDepth) { }
    private MyToggleGroup toggleGroup;

    protected override void SetView()
    {
        if (view != null)
        {
            var roles = ConfigHelper.WebConfig.Roles;
            var item = (view as AuthenticationView).item;
            // Roles[0] gets no tab, so with three roles there are two tabs, showing roles[1] and
            // roles[2] at toggle indexes 0 and 1.
            ToggleButton[] childrens = new ToggleButton[roles.Count - 1];
            for (int i = 1; i < roles.Count; i++)
            {
                var clone = UnityEngine.Object.Instantiate(item.gameObject);
                clone.gameObject.SetActive(true);
                clone.transform.SetParent((view as AuthenticationView).hGrid, false);
                var t = clone.GetComponent<ToggleButton>();
                // The index is the role's position minus one; TapChange treats index 0 as the
                // designer form and every other index as the company form.
                t.index = i - 1;
                t.text.text = roles[i].Name;
                t.ClickAction += TapChange;
                childrens[i - 1] = t;
            }

            // The group is kept in a field because Apply reads the selected index from it.
            toggleGroup = new MyToggleGroup(childrens);

            (view as AuthenticationView).back.AddClickListener(Back);
            (view as AuthenticationView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as AuthenticationView).applyAuthentic.button.onClick.AddListener(Apply);
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as AuthenticationView).back.RemoveClickListener(Back);
            (view as AuthenticationView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as AuthenticationView).applyAuthentic.button.onClick.RemoveListener(Apply);
            base.DestroyView(callback);
        }
    }

    private void TapChange(GameObject obj)
    {
        GameObject target = null;
        var toggle = obj.GetComponent<ToggleButton>();
        if (toggle.index == 0)
        {
            target = (view as AuthenticationView).designerContent.gameObject;
            if (!target.activeSelf)
            {
                target.gameObject.SetActive(true);
            }
            target = (view as AuthenticationView).companyContent.gameObject;
            if (target.activeSelf)
            {
                target.gameObject.SetActive(false);
            }
            (view as AuthenticationView).SetGridHeight(true);
        }
        else
        {
            target = (view as AuthenticationView).companyContent.gameObject;
            if (!target.activeSelf)
            {
                target.gameObject.SetActive(true);
            }
            target = (view as AuthenticationView).designerContent.gameObject;
            if (target.activeSelf)
            {
                target.gameObject.SetActive(false);
            }
            (view as AuthenticationView).SetGridHeight(false);
        }
    }

    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    public void Apply()
    {
        int index = toggleGroup.GetIsOnIndex();
        var str = toggleGroup.childrens[index].text.text;
        var roles = ConfigHelper.WebConfig.Roles;
        // Roles are matched by display name, so the role chosen is the first one whose Name equals
        // the selected tab's label.
        var role = roles.Find(r => r.Name == str);
        // Only a label equal to this fixed role name goes to the designer form; any other label
        // goes to the company form.
        if(str == "设计师")
        {
            (view as AuthenticationView).designerContent.Apply(role.Id);
        }
        else
        {
            (view as AuthenticationView).companyContent.Apply(role.Id);
        }
    }
}
