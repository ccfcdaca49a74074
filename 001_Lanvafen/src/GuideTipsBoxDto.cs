using System;
using UnityEngine;

/// <summary>
/// One guide tip ready to show: what GuideTipsProfile says about it (the view it belongs to, the
/// object it points at by path, where and how it is shown, its texts) and what the buttons do.
/// </summary>
public class GuideTipsBoxDto
{
    public string viewName;
    public string aliasName;
    public string pointPath;
    public PostionType postionType;
    public TipsType tipsType;
    public string tipsDescribe;
    public bool isShowCloseBtn;
    public string KonwBtnTxt;
    public string NextTimeBtnTxt;
    public ShowType showType;
    public Vector2 offect;
    /// <summary>
    /// Runs when the user confirms the tip ("know").
    /// </summary>
    public Action knowAction;
    /// <summary>
    /// Runs when the user puts the tip off ("next time").
    /// </summary>
    public Action nextTimeAction;
}
