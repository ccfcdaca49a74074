/*
 * Locates the design grid and its item template under m_transform before the base WhenAwake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyDesignView : PersonalNextView
{
    public ButtonView goAhead;
    public RectTransform grid;
    public Transform initDesign;

    protected override void WhenAwake()
    {
        grid = m_transform.Find("DesignList/Grid") as RectTransform;
        initDesign = m_transform.Find("InitDesign");
        base.WhenAwake();
    }
}
