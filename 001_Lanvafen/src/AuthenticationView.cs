/*
 * Holds the authentication panel's designer form, company form, apply button and tab layout parts.
 * On awake it finds the grid at Content/Grid, the template item and tab row under its Taps child
 * and the mask at Content/Mask, and hides the mask. SetMaskBolck blocks input by making the view
 * group non-interactable and showing that mask.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AuthenticationView : PersonalNextView
{
    public DesignerContent designerContent;
    public CompanyContent companyContent;
    public ButtonView applyAuthentic;
    public RectTransform grid;
    public Transform item;
    public Transform hGrid;
    public Transform mask;
    protected override void WhenAwake()
    {
        grid = m_transform.Find("Content/Grid") as RectTransform;
        item = grid.Find("Taps/Item");
        hGrid = grid.Find("Taps/HGrid");
        mask = m_transform.Find("Content/Mask");
        mask.gameObject.SetActive(false);
        base.WhenAwake();
    }

    public override void Show(Action callback = null)
    {

    }
    
    public void SetGridHeight(bool designer)
    {
    }

    public void SetMaskBolck()
    {
        ViewGroup.interactable = false;
        mask.gameObject.SetActive(true);
    }
}
