/*
 * A ScriptableObject holds guide tip data as one GuideTipsView per screen, and each lists its
 * GuideTips entries with alias, target path, placement, text, button labels, show type and offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuideTipsProfile : ScriptableObject
{
    [SerializeField]
    public List<GuideTipsView> guideTipsView = new List<GuideTipsView>();
}

[System.Serializable]
public class GuideTipsView
{
    public string viewName;
    public string viewChName;

    public List<GuideTips> guideTips;
}
[System.Serializable]
public class GuideTips
{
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
    /// Excluded from serialization, so hide is not stored in the asset and starts false after
    /// loading.
    /// </summary>
    [System.NonSerialized]
    public bool hide;
    
    public bool disable;
    public string remark;
}
