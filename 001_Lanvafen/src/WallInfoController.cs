/*
 * Drives the wall-drawing popup. Once a view exists, SetView attaches click handlers to the view's
 * toggles and buttons and an end-edit listener to the size field. Each handler writes one setting
 * onto the shared MyCursor.Instance (line state, width, align or orthographic) and recolours the
 * matching label. The active option gets selectColor and the others get normalColor.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 绘制墙弹出框
/// </summary>
public class WallInfoController : UIController
{
    private WallInfoView wallInfoView;

    private Color normalColor = new Color(0.6f, 0.6f, 0.6f);
    /// <summary>
    /// Highlight colour with channels scaled from 0–255 to 0–1: 250/255 ≈ 0.98, 140/255 ≈ 0.55 and
    /// 19/255 ≈ 0.07. WallInfoView repeats these values and the grey above when it first colours
    /// the labels.
    /// </summary>
    private Color selectColor = new Color(250.0f / 255, 140.0f / 255, 19.0f / 255);

    public WallInfoController() : base(UIType.WallInfoView, UILayer.Back, UIDepth.Forward)
    {
        
    }

    protected override void SetView()
    {
        // Without a view instance, base.SetView is skipped too and no handlers are attached.
        if (view != null)
        {
            base.SetView();

            wallInfoView = View as WallInfoView;

            UIClickListener.Get(wallInfoView.inner.gameObject).ClickHandler = InnerClickHandler;
            UIClickListener.Get(wallInfoView.middle.gameObject).ClickHandler = MiddleClickHandler;

            UIClickListener.Get(wallInfoView.size120.gameObject).ClickHandler = Size120ClickHandler;
            UIClickListener.Get(wallInfoView.size180.gameObject).ClickHandler = Size180ClickHandler;
            UIClickListener.Get(wallInfoView.size240.gameObject).ClickHandler = Size240ClickHandler;

            UIClickListener.Get(wallInfoView.align.gameObject).ClickHandler = AlignClickHandler;
            UIClickListener.Get(wallInfoView.orthogonal.gameObject).ClickHandler = OrthogonalClickHandler;

            wallInfoView.sizeInput.onEndEdit.AddListener(SizeInputOnEndEdit);
        }
    }

    private void SizeInputOnEndEdit(string value)
    {
        float width;
        // Text that doesn't parse as a float, such as "abc", leaves the width unchanged. Any
        // parsed value, zero or negative included, goes straight to the cursor, so "150" sets
        // Width to 150.
        if (float.TryParse(value, out width))
        {
            MyCursor.Instance.Width = width;
        }
    }

    #region 点击事件

    private void InnerClickHandler(GameObject obj)
    {
        // Acts only when the click leaves Inner switched on. It then highlights Inner and greys
        // Middle.
        if (wallInfoView.inner.isOn)
        {
            MyCursor.Instance.LineState = LineState.Inner;
            wallInfoView.inner.GetComponentInChildren<UnityEngine.UI.Text>().color = selectColor;
            wallInfoView.middle.GetComponentInChildren<UnityEngine.UI.Text>().color = normalColor;
        }
    }

    private void MiddleClickHandler(GameObject obj)
    {
        // Unlike InnerClickHandler, this runs on every click whatever the toggle's isOn is, and it
        // swaps the label colours the other way round.
        MyCursor.Instance.LineState = LineState.Mid;
        wallInfoView.inner.GetComponentInChildren<UnityEngine.UI.Text>().color = normalColor;
        wallInfoView.middle.GetComponentInChildren<UnityEngine.UI.Text>().color = selectColor;
    }

    private void Size120ClickHandler(GameObject obj)
    {
        // Each preset writes both the cursor width and the input text, so the field shows the
        // preset just chosen. The 180 and 240 handlers follow the same pattern.
        MyCursor.Instance.Width = 120;
        wallInfoView.sizeInput.text = "120";
    }

    private void Size180ClickHandler(GameObject obj)
    {
        MyCursor.Instance.Width = 180;
        wallInfoView.sizeInput.text = "180";
    }

    private void Size240ClickHandler(GameObject obj)
    {
        MyCursor.Instance.Width = 240;
        wallInfoView.sizeInput.text = "240";
    }

    private void AlignClickHandler(GameObject obj)
    {
        // Copies the toggle's new isOn into MyCursor.Instance.Align and colours the label to
        // match. OrthogonalClickHandler does the same for Orthographic.
        if (wallInfoView.align.isOn)
        {
            MyCursor.Instance.Align = true;
            wallInfoView.align.GetComponentInChildren<UnityEngine.UI.Text>().color = selectColor;
        }
        else
        {
            MyCursor.Instance.Align = false;
            wallInfoView.align.GetComponentInChildren<UnityEngine.UI.Text>().color = normalColor;

        }
    }

    private void OrthogonalClickHandler(GameObject obj)
    {
        if (wallInfoView.orthogonal.isOn)
        {
            MyCursor.Instance.Orthographic = true;
            wallInfoView.orthogonal.GetComponentInChildren<UnityEngine.UI.Text>().color = selectColor;
        }
        else
        {
            MyCursor.Instance.Orthographic = false;
            wallInfoView.orthogonal.GetComponentInChildren<UnityEngine.UI.Text>().color = normalColor;

        }
    }
    #endregion
}
