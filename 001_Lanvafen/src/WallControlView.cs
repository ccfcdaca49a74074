/*
 * Edits one selected wall: Open receives the wall, and Start, which reads it, builds the panel
 * from it. Slider changes, type toggles, line-type buttons, cut-off, and the Delete key or title
 * button are all sent as named commands through ViewHelper.Execute. The panel itself only changes
 * its own widgets, such as dimming the height group or swapping which line-type button shows.
 * Close destroys the panel's GameObject.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

public class WallControlView : MonoBehaviour, IControlView
{
    private Lanvafen.MelvoVio.Models.Wall wall;
    private Toggle lowWallToggle;
    private Toggle bearingWallToggle;
    private CanvasGroup heightGroup;
    private int pointType;

    private Button toStraightLineBtn;
    private Button toCurveBtn;
    private Button cutOffBtn;

    #region 实现IControlView接口

    public void Open(params object[] args)
    {
        // Must run before Start, which reads wall for the sliders and toggles; args[0] is expected
        // to be the wall.
        this.wall = (Lanvafen.MelvoVio.Models.Wall)args[0];
    }

    private void Start()
    {
        // Passed along with every Length command as its third argument.
        this.pointType = 3;

        this.transform.Find("Title/Delete").GetComponent<Button>().onClick.AddListener(() => { this.Delete(); });

        // Thickness滑块监听
        new SliderGroup(this.transform.Find("Thickness"), wall.Width, 0.05f, 1.0f, 1f, (float value) => { ViewHelper.Execute("Thickness", value); });
        // Length滑块监听
        new SliderGroup(this.transform.Find("Length"), ExWall.GetLength(wall), 0.3f, 50f, 1f, (float value) => { ViewHelper.Execute("Length", value, this.pointType); });
        // Height滑块监听
        new SliderGroup(this.transform.Find("Height"), wall.Height, 0.01f, HousePlanHelper.FloorHeight, 1f, (float value) => { ViewHelper.Execute("Height", value); });

        lowWallToggle = this.transform.Find("Type/LowWall").GetComponent<Toggle>();
        bearingWallToggle = this.transform.Find("Type/BearingWall").GetComponent<Toggle>();
        heightGroup = this.transform.Find("Height").GetComponent<CanvasGroup>();

        // 初始化ToggleType
        if (wall.Type == (int)WallType.WallShort)
        {
            heightGroup.alpha = 1;
            heightGroup.interactable = true;
            lowWallToggle.isOn = true;
        }
        else
        {
            if (wall.Type == (int)WallType.WallMain)
            {
                bearingWallToggle.isOn = true;
            }
            // Any type other than a short wall leaves height dimmed to 0.3 and locked.
            heightGroup.alpha = .3f;
            heightGroup.interactable = false;
        }

        // 矮墙监听
        lowWallToggle.onValueChanged.AddListener((isOn) =>
        {
            if (isOn)
            {
                // Turning on low wall while bearing wall is on first fires the bearing listener
                // with false, which sends Type Wall. Only then is Type WallShort sent, so the last
                // command matches the new choice.
                if (bearingWallToggle.isOn)
                {
                    bearingWallToggle.isOn = false;
                }
                // 打开矮墙编辑
                ViewHelper.Execute("Type", (int)WallType.WallShort);
                heightGroup.DOFade(1, .5f).Play();
                heightGroup.interactable = true;
            }
            else
            {
                // 关闭矮墙编辑
                ViewHelper.Execute("Type", (int)WallType.Wall);
                heightGroup.DOFade(.3f, .5f).Play();
                heightGroup.interactable = false;
            }
        });

        // 承重墙监听
        bearingWallToggle.onValueChanged.AddListener((isOn) =>
        {
            if (isOn)
            {
                // Mirrors the low wall listener, so at most one of the two toggles stays on.
                if (lowWallToggle.isOn)
                {
                    lowWallToggle.isOn = false;
                }
                // 打开承重墙编辑
                ViewHelper.Execute("Type", (int)WallType.WallMain);
            }
            else
            {
                // 关闭承重墙编辑
                ViewHelper.Execute("Type", (int)WallType.Wall);
            }
        });

        toStraightLineBtn = this.transform.Find("Function/ToStraightLine").GetComponent<Button>();
        toCurveBtn = this.transform.Find("Function/ToCurve").GetComponent<Button>();
        cutOffBtn = this.transform.Find("Function/CutOff").GetComponent<Button>();
        UIClickListener.Get(toStraightLineBtn.gameObject).ClickHandler = StraightLineClickHandler;
        UIClickListener.Get(toCurveBtn.gameObject).ClickHandler = CurveLineClickHandler;
        UIClickListener.Get(cutOffBtn.gameObject).ClickHandler = CutOffClickHandler;

        //检测线条类型
        if (wall.LineType.Equals(0))
        {
            // 如果 线条为直线
            this.toStraightLineBtn.gameObject.SetActive(false);
            this.toCurveBtn.gameObject.SetActive(true);
        }
        else if (wall.LineType.Equals(1))
        {
            // 如果 线条为曲线
            this.toStraightLineBtn.gameObject.SetActive(true);
            this.toCurveBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 编辑选中墙为直线墙的点击事件
    /// </summary>
    /// <param name="obj"></param>
    private void StraightLineClickHandler(GameObject obj)
    {
        // Buttons swap before the command, so the panel then offers the conversion back to a
        // curve.
        this.toStraightLineBtn.gameObject.SetActive(false);
        this.toCurveBtn.gameObject.SetActive(true);
        // 转换选中墙的线条类型
        ViewHelper.Execute("LineType", 0);
    }

    /// <summary>
    /// 编辑选中墙为曲线墙的点击事件
    /// </summary>
    /// <param name="obj"></param>
    private void CurveLineClickHandler(GameObject obj)
    {
        this.toStraightLineBtn.gameObject.SetActive(true);
        this.toCurveBtn.gameObject.SetActive(false);
        // 转换选中墙的线条类型
        ViewHelper.Execute("LineType", 1);
    }

    /// <summary>
    /// 剪切按钮点击事件
    /// </summary>
    /// <param name="obj"></param>
    private void CutOffClickHandler(GameObject obj)
    {
        ViewHelper.Execute("CutOff");
    }

    private void Update()
    {
        // Checked every frame while the panel exists, so releasing Delete sends the same command
        // as the title button.
        if (Input.GetKeyUp(KeyCode.Delete))
        {
            ViewHelper.Execute("Delete");
        }
    }

    private void Delete()
    {
        ViewHelper.Execute("Delete");
    }

    public void Close()
    {
        // Destroying the GameObject also ends Update's Delete-key polling along with the panel.
        GameObject.Destroy(this.gameObject);
    }

    public void Refresh()
    {

    }

    #endregion
}
