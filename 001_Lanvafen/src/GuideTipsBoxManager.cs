/*
 * Keeps all guide tip state in static collections and drives showing and hiding tips across views.
 * On Awake it loads the dismissed aliases from config, then builds the eligible tips from the
 * GuideTipsProfile asset, skipping dismissed and disabled ones; UplateGuideTipsViewDic can then
 * prune that set by the workspace's feature permissions. When a view opens, Init matches its tips
 * by view name, shows static ones at once and registers anchor components, hooking hover for InOut
 * tips. The Display methods instantiate item templates under this object, name them by alias and
 * track them in curGuideTipsView, which the item click handlers and the close methods update. The
 * dismissed list is written back to config on destroy and on user switch.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Video;
using System.Diagnostics;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Net.NetworkInformation;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class GuideTipsBoxManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every Display path parents new tips under it, so a manager must exist before
    /// any tip is shown.
    /// </summary>
    public static GuideTipsBoxManager Instance;

    /// <summary>
    /// Tips still eligible to show, keyed by alias; built from the profile and shrunk by
    /// permissions, dismissals and closed views.
    /// </summary>
    public static Dictionary<string, GuideTipsBoxDto> guideTipsViewDic = new Dictionary<string, GuideTipsBoxDto>();

    /// <summary>
    /// Persisted to config as one '_'-joined string, so an alias containing '_' comes back split
    /// into parts.
    /// </summary>
    public static List<string> guideTipsViewList = new List<string>(); //点击了"我知道了"

    /// <summary>
    /// Tips currently on screen, keyed by alias; every display method returns early when the alias
    /// is already here, so at most one instance per alias exists.
    /// </summary>
    public static Dictionary<string, GameObject> curGuideTipsView = new Dictionary<string, GameObject>();

    /// <summary>
    /// Anchor components registered by Init, keyed by alias; DisplayByAliasName and
    /// DisplayStaticByAliasName can only show aliases found here.
    /// </summary>
    public static Dictionary<string, GuideTipsBoxView> curGuideTipsViewObj =
        new Dictionary<string, GuideTipsBoxView>();

    /// <summary>
    /// Templates found under this object in Awake and cloned for each positioned or static tip.
    /// </summary>
    public static GameObject guideTipsItem;
    public static GameObject guideTipsStaticItem;

    #region 初始化加载

    /// <summary>
    /// Call when a view is created, passing its root transform; the '(Clone)' suffix is stripped so
    /// instantiated views match the configured viewName. Does nothing while the feature-permission
    /// setting is off, which also leaves no anchors for DisplayByAliasName.
    /// </summary>
    public static void Init(Transform view)
    {
        if (!ConfigHelper.ProductSetting.EnableFeaturePermission)
        {
            return;
        }
        
        foreach (var guideTipsBoxDto in guideTipsViewDic.Values)
        {
            if (view.name.Replace("(Clone)", string.Empty).Equals(guideTipsBoxDto.viewName))
            {
                // An Auto tip with no anchor path is a static box, shown right away without anchor
                // registration.
                if (string.IsNullOrEmpty(guideTipsBoxDto.pointPath) && guideTipsBoxDto.showType == ShowType.Auto)
                {
                    DisplayStatic(guideTipsBoxDto);
                    continue;
                }

                // Reuse an existing anchor component or add one, then point it at the dictionary's
                // dto object, so text or callbacks set later through either reference are seen by
                // both.
                var guideTipsBoxView = view.Find(guideTipsBoxDto.pointPath).gameObject.GetComponent<GuideTipsBoxView>();
                if (!guideTipsBoxView)
                {
                    guideTipsBoxView = view.Find(guideTipsBoxDto.pointPath).gameObject
                        .AddComponent<GuideTipsBoxView>();
                }

                guideTipsBoxView.guideTipsBoxDto = guideTipsBoxDto;

                // A re-opened view replaces the previous anchor for the alias.
                if (!curGuideTipsViewObj.ContainsKey(guideTipsBoxDto.aliasName))
                {
                    curGuideTipsViewObj.Add(guideTipsBoxDto.aliasName, guideTipsBoxView);
                }
                else
                {
                    curGuideTipsViewObj[guideTipsBoxDto.aliasName] = guideTipsBoxView;
                }

                // Only InOut tips are shown by hover: the handlers display the tip on enter and
                // close it on exit.
                if (guideTipsBoxDto.showType == ShowType.InOut)
                {
                    UIClickListener.Get(view.Find(guideTipsBoxDto.pointPath).gameObject).MouseEnterHandler +=
                        MouseEnterHandler;
                    UIClickListener.Get(view.Find(guideTipsBoxDto.pointPath).gameObject).MouseExitHandler +=
                        MouseExitHandler;
                }
            }
        }
    }

    /// <summary>
    /// Prunes guideTipsViewDic by the current workspace's features. Example: take profile
    /// permissions A, B and C, and workspace features A (available) and B (unavailable, Tips "x").
    /// A is removed because the feature is usable, B stays with its text replaced by "x", and C is
    /// removed because the workspace did not report it. Aliases that are not permission names are
    /// left alone.
    /// </summary>
    public static void UplateGuideTipsViewDic()
    {
        var featurePermissionProfile = Resources.Load<FeaturePermissionProfile>("Configs/FeaturePermissionProfile");
        var featurePermissions = new List<string>();
        foreach (var featurePermissionView in featurePermissionProfile.FeaturePermissionView)
        {
            foreach (var featurePermission in featurePermissionView.featurePermissions)
            {
                featurePermissions.Add(featurePermission.permissionName);
            }
        }

        var workSpace = UserHelper.User.Workspaces.Find(c => c.Id == UserHelper.User.WorkspaceId);
        if (workSpace != null && workSpace.Features != null)
        {
            foreach (var feature in workSpace.Features)
            {
                if (feature == null)
                {
                    continue;
                }

                // Whatever remains in featurePermissions after this loop was not reported by the
                // workspace.
                if (featurePermissions.Contains(feature.Alias))
                {
                    featurePermissions.Remove(feature.Alias);
                }

                if (string.IsNullOrEmpty(feature.Alias))
                {
                    continue;
                }

                if (guideTipsViewDic.ContainsKey(feature.Alias))
                {
                    if (feature.Available)
                    {
                        guideTipsViewDic.Remove(feature.Alias);
                    }
                    else
                    {
                        // An unavailable feature keeps its tip; the server's text replaces the
                        // configured text only when it is non-empty.
                        if (!string.IsNullOrEmpty(feature.Tips))
                        {
                            guideTipsViewDic[feature.Alias].tipsDescribe = feature.Tips;
                        }
                    }
                }
            }
        }

        foreach (var featurePermission in featurePermissions)
        {
            if (guideTipsViewDic.ContainsKey(featurePermission))
            {
                guideTipsViewDic.Remove(featurePermission);
            }
        }
    }

    #endregion

    #region 显示指引TIPS

    /// <summary>
    /// Shows a positioned tip next to transform unless it is already shown or was dismissed with
    /// the know button.
    /// </summary>
    public static void Display(Transform transform,GuideTipsBoxDto guideTipsBoxDto)
    {
        if (curGuideTipsView.ContainsKey(guideTipsBoxDto.aliasName) ||
            guideTipsViewList.Contains(guideTipsBoxDto.aliasName))
        {
            return;
        }
        
        var tipObj = Instantiate(guideTipsItem, Instance.transform);
        var guideTipsBoxItem = tipObj.AddComponent<GuideTipsBoxItem>();
        guideTipsBoxItem.guideTipsBoxDto = guideTipsBoxDto;
        // The item's click handlers look the tip up by this name, so it must equal the alias.
        tipObj.name = guideTipsBoxDto.aliasName;
        tipObj.SetActive(true);
        tipObj.transform.localScale = Vector3.one;
        curGuideTipsView.Add(guideTipsBoxDto.aliasName, tipObj);
        // The pivot is set before positioning so the chosen edge, not the centre, lands on the
        // target point: for Up, pivot (0.5, 0) puts the box's bottom-centre on the target's
        // top-centre.
        SetGuideTipsPivot(tipObj.transform.GetComponent<RectTransform>(), guideTipsBoxDto.postionType);
        tipObj.transform.position = GetGuideTipsWorldPoint(transform, guideTipsBoxDto.postionType);
        // offect is applied in the parent's local space after the world placement.
        tipObj.transform.localPosition = new Vector3(tipObj.transform.localPosition.x + guideTipsBoxDto.offect.x,
            tipObj.transform.localPosition.y + guideTipsBoxDto.offect.y, 0);

        guideTipsBoxItem.CreateGuideTipsContent();
    }
    
    /// <summary>
    /// Used by hover and by DisplayByAliasName; unlike the two-argument overload, it does not
    /// consult guideTipsViewList.
    /// </summary>
    public static void Display(Transform transform,GuideTipsBoxDto guideTipsBoxDto, Action knowAction, Action nextTimeAction)
    {
        if (curGuideTipsView.ContainsKey(guideTipsBoxDto.aliasName))
        {
            return;
        }
        
        var tipObj = Instantiate(guideTipsItem, Instance.transform);
        var guideTipsBoxItem = tipObj.AddComponent<GuideTipsBoxItem>();
        guideTipsBoxItem.guideTipsBoxDto = guideTipsBoxDto;
        tipObj.name = guideTipsBoxDto.aliasName;
        tipObj.SetActive(true);
        tipObj.transform.localScale = Vector3.one;
        curGuideTipsView.Add(guideTipsBoxDto.aliasName, tipObj);
        SetGuideTipsPivot(tipObj.transform.GetComponent<RectTransform>(), guideTipsBoxDto.postionType);
        tipObj.transform.position = GetGuideTipsWorldPoint(transform, guideTipsBoxDto.postionType);
        tipObj.transform.localPosition = new Vector3(tipObj.transform.localPosition.x + guideTipsBoxDto.offect.x,
            tipObj.transform.localPosition.y + guideTipsBoxDto.offect.y, 0);

        guideTipsBoxItem.knowAction = knowAction;
        guideTipsBoxItem.nextTimeAction = nextTimeAction;
        guideTipsBoxItem.CreateGuideTipsContent();

        // An InOut tip is moved under the hovered element, keeping its world position because
        // worldPositionStays is true.
        if (guideTipsBoxDto.showType == ShowType.InOut)
        {
            tipObj.transform.SetParent(transform, true);
        }
    }
    
    /// <summary>
    /// Shows a configured, still-eligible tip on demand. A tip with no anchor path takes the static
    /// route, which passes no next-time callback. A non-empty tipsDescribe is written into the
    /// stored dto, so it remains for later showings until the dictionary is rebuilt.
    /// </summary>
    public static void DisplayByAliasName(string aliasName, Action knowAction = null,Action nextTimeAction = null,string tipsDescribe="")
    {
        if (curGuideTipsView.ContainsKey(aliasName))
        {
            return;
        }

        if (guideTipsViewDic.ContainsKey(aliasName))
        {
            if (string.IsNullOrEmpty(guideTipsViewDic[aliasName].pointPath))
            {
                DisplayStaticByAliasName(aliasName, knowAction, tipsDescribe);
            }
            else
            {
                if (!string.IsNullOrEmpty(tipsDescribe))
                {
                    guideTipsViewDic[aliasName].tipsDescribe = tipsDescribe;
                }
                // Needs Init to have registered the anchor for this alias first, or nothing is
                // shown.
                if (curGuideTipsViewObj.ContainsKey(aliasName))
                {
                    Display(curGuideTipsViewObj[aliasName].transform, guideTipsViewDic[aliasName], knowAction, nextTimeAction);
                }
            }
        }
    }

    /// <summary>
    /// Stores callbacks on the anchor's dto, where MouseEnterHandler picks them up on the next
    /// hover. Each call replaces both callbacks, so leaving out nextTimeAction clears an earlier
    /// one; a transform without an anchor or dto is ignored.
    /// </summary>
    public static void RegisterAction(Transform transform, Action knowAction,Action nextTimeAction = null, string tipsDescribe = null)
    {
        var guideTipsBoxView = transform.GetComponent<GuideTipsBoxView>();
        if (guideTipsBoxView != null && guideTipsBoxView.guideTipsBoxDto != null)
        {
            guideTipsBoxView.guideTipsBoxDto.knowAction = knowAction;
            guideTipsBoxView.guideTipsBoxDto.nextTimeAction = nextTimeAction;
            if (!string.IsNullOrEmpty(tipsDescribe))
            {
                guideTipsBoxView.guideTipsBoxDto.tipsDescribe = tipsDescribe;
            }
        }
    }

    /// <summary>
    /// Also drops the anchor registration, so DisplayByAliasName shows nothing for this alias until
    /// Init runs again; hover still works because it reads the anchor component directly.
    /// guideTipsViewDic is untouched, so the tip stays eligible.
    /// </summary>
    public static void CloseByAliasName(string name)
    {
        if (curGuideTipsView.ContainsKey(name))
        {
            Destroy(curGuideTipsView[name]);
            curGuideTipsView.Remove(name);
            curGuideTipsViewObj.Remove(name);
        }
    }

    /// <summary>
    /// Static boxes are not positioned against the anchor and keep the template's placement under
    /// the manager; the anchor entry is needed only for its dto.
    /// </summary>
    private static void DisplayStaticByAliasName(string aliasName, Action knowAction, string tipsDescribe = "")
    {
        if (curGuideTipsView.ContainsKey(aliasName))
        {
            return;
        }

        if (!curGuideTipsViewObj.ContainsKey(aliasName))
        {
            return;
        }

        if (!string.IsNullOrEmpty(tipsDescribe))
        {
            curGuideTipsViewObj[aliasName].guideTipsBoxDto.tipsDescribe = tipsDescribe;
        }

        var tipObj = Instantiate(guideTipsStaticItem, Instance.transform);
        var guideTipsBoxStaticItem = tipObj.AddComponent<GuideTipsBoxStaticItem>();
        guideTipsBoxStaticItem.guideTipsBoxDto = curGuideTipsViewObj[aliasName].guideTipsBoxDto;
        tipObj.name = curGuideTipsViewObj[aliasName].guideTipsBoxDto.aliasName;
        tipObj.SetActive(true);
        tipObj.transform.localScale = Vector3.one;
        curGuideTipsView.Add(curGuideTipsViewObj[aliasName].guideTipsBoxDto.aliasName, tipObj);
        guideTipsBoxStaticItem.knowAction = knowAction;
        guideTipsBoxStaticItem.CreateGuideTipsContent();
    }

    /// <summary>
    /// Called by Init for Auto tips without an anchor path; dismissed tips never reach it from
    /// there because they are absent from guideTipsViewDic.
    /// </summary>
    public static void DisplayStatic(GuideTipsBoxDto guideTipsBoxDto)
    {
        if (curGuideTipsView.ContainsKey(guideTipsBoxDto.aliasName))
        {
            return;
        }

        var tipObj = Instantiate(guideTipsStaticItem, Instance.transform);
        var guideTipsBoxStaticItem = tipObj.AddComponent<GuideTipsBoxStaticItem>();
        guideTipsBoxStaticItem.guideTipsBoxDto = guideTipsBoxDto;
        tipObj.name = guideTipsBoxDto.aliasName;
        tipObj.SetActive(true);
        tipObj.transform.localScale = Vector3.one;
        curGuideTipsView.Add(guideTipsBoxDto.aliasName, tipObj);
        guideTipsBoxStaticItem.CreateGuideTipsContent();
    }

    #endregion

    #region 通用方法

    /// <summary>
    /// Removals are collected first because curGuideTipsView cannot be changed while its keys are
    /// enumerated. None and Auto tips of the closed view also leave guideTipsViewDic, so they do
    /// not return until it is rebuilt; InOut tips stay eligible.
    /// </summary>
    public static void DestroyViewByViewName(string viewName)
    {
        var removeList = new List<string>();
        foreach (var name in curGuideTipsView.Keys)
        {
            if (guideTipsViewDic.ContainsKey(name) && guideTipsViewDic[name].viewName.Equals(viewName))
            {
                removeList.Add(name);
                if (guideTipsViewDic[name].showType == ShowType.None || guideTipsViewDic[name].showType == ShowType.Auto)
                {
                    guideTipsViewDic.Remove(name);
                }
            }
        }

        foreach (var name in removeList)
        {
            if (curGuideTipsView.ContainsKey(name))
            {
                Destroy(curGuideTipsView[name]);
                curGuideTipsView.Remove(name);
            }

            if (curGuideTipsViewObj.ContainsKey(name))
            {
                curGuideTipsViewObj.Remove(name);
            }
        }
    }

    public static void SetGuideTipsPivot(RectTransform rectTransform, PostionType postionType)
    {
        switch (postionType)
        {
            case PostionType.Up:
                rectTransform.pivot = new Vector2(0.5f, 0f);
                break;
            case PostionType.Down:
                rectTransform.pivot = new Vector2(0.5f, 1f);
                break;
            case PostionType.Left:
                rectTransform.pivot = new Vector2(1f, 0.5f);
                break;
            case PostionType.Right:
                rectTransform.pivot = new Vector2(0f, 0.5f);
                break;
        }
    }

    /// <summary>
    /// GetWorldCorners yields bottom-left at index 0 and top-right at index 2. Both go to screen
    /// space, the midpoint of the chosen edge is taken there, and the point is converted back.
    /// Example: corners at screen (100, 200) and (300, 260) give (200, 260) for Up and (100, 230)
    /// for Left.
    /// </summary>
    public static Vector2 GetGuideTipsWorldPoint(Transform transform, PostionType postionType)
    {
        var worldCorners = new Vector3[4];
        transform.GetComponent<RectTransform>().GetWorldCorners(worldCorners);
        Vector2 corners0 = UIManager.Instance.uiCamera.WorldToScreenPoint(worldCorners[0]);
        Vector2 corners2 = UIManager.Instance.uiCamera.WorldToScreenPoint(worldCorners[2]);

        var result = Vector2.zero;
        switch (postionType)
        {
            case PostionType.Up:
                result = new Vector2((corners2.x - corners0.x) / 2f + corners0.x, corners2.y);
                break;
            case PostionType.Down:
                result = new Vector2((corners2.x - corners0.x) / 2f + corners0.x, corners0.y);
                break;
            case PostionType.Left:
                result = new Vector2(corners0.x, (corners2.y - corners0.y) / 2f + corners0.y);
                break;
            case PostionType.Right:
                result = new Vector2(corners2.x, (corners2.y - corners0.y) / 2f + corners0.y);
                break;
        }

        // The Vector2 reaches ScreenToWorldPoint with a z of 0, and the z of the result is dropped
        // on return.
        result = UIManager.Instance.uiCamera.ScreenToWorldPoint(result);

        return result;
    }

    /// <summary>
    /// Saves the in-memory dismissed list, then reloads it from config and rebuilds
    /// guideTipsViewDic from it. An empty stored value leaves the in-memory list as it is, because
    /// GetConfigHelperData returns before clearing.
    /// </summary>
    public static void UpdateBySwitchUser()
    {
        var str = string.Empty;
        // Joins aliases with '_': [a, b, c] becomes "a_b_c", and an empty list writes an empty
        // string.
        for (int i = 0; i < guideTipsViewList.Count; i++)
        {
            if (i == guideTipsViewList.Count - 1)
            {
                str += $"{guideTipsViewList[i]}";
                break;
            }
            str += $"{guideTipsViewList[i]}_";
        }
        Debug.Log(str);
        ConfigHelper.SetConfigValue("GuideTips", str.TrimStart('_'));

        GetConfigHelperData();
        GetGuideTipsViewData();
    }
    #endregion
    
    #region 生命周期

    /// <summary>
    /// The dismissed list is loaded before the dictionary is built because GetGuideTipsViewData
    /// skips aliases in that list.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        guideTipsItem = transform.Find("GuideTipsItem").gameObject;
        guideTipsStaticItem = transform.Find("GuideTipsStaticItem").gameObject;
        GetConfigHelperData();
        GetGuideTipsViewData();
    }

    /// <summary>
    /// Persists the dismissed list in the same '_'-joined form as UpdateBySwitchUser.
    /// </summary>
    private void OnDestroy()
    {
        var str = string.Empty;
        for (int i = 0; i < guideTipsViewList.Count; i++)
        {
            if (i == guideTipsViewList.Count - 1)
            {
                str += $"{guideTipsViewList[i]}";
                break;
            }
            str += $"{guideTipsViewList[i]}_";
        }
        Debug.Log(str);
        ConfigHelper.SetConfigValue("GuideTips", str.TrimStart('_'));
    }

    private static void GetConfigHelperData()
    {
        var tipsViewList = ConfigHelper.GetConfigValue("GuideTips", string.Empty);
        if (string.IsNullOrEmpty(tipsViewList))
        {
            return;
        }

        var strs = tipsViewList.Split('_');
        // Cleared only when a stored value exists, so repeated loads do not accumulate duplicates.
        guideTipsViewList.Clear();
        foreach (var str in strs)
        {
            guideTipsViewList.Add(str);
        }
    }

    /// <summary>
    /// Rebuilds guideTipsViewDic from scratch; a missing profile leaves it empty.
    /// </summary>
    private static void GetGuideTipsViewData()
    {
        var guideTipsProfile = Resources.Load<GuideTipsProfile>("Configs/GuideTipsProfile");

        guideTipsViewDic.Clear();
        
        if (guideTipsProfile != null)
        {
            foreach(var guideTipsView in guideTipsProfile.guideTipsView)
            {
                foreach (var guideTips in guideTipsView.guideTips)
                {
                    var guideTipsBoxDto = new GuideTipsBoxDto();
                    guideTipsBoxDto.viewName = guideTipsView.viewName;
                    guideTipsBoxDto.aliasName = guideTips.aliasName;
                    guideTipsBoxDto.pointPath = guideTips.pointPath;
                    guideTipsBoxDto.postionType = guideTips.postionType;
                    guideTipsBoxDto.tipsType = guideTips.tipsType;
                    guideTipsBoxDto.tipsDescribe = guideTips.tipsDescribe;
                    guideTipsBoxDto.isShowCloseBtn = guideTips.isShowCloseBtn;
                    guideTipsBoxDto.KonwBtnTxt = guideTips.KonwBtnTxt;
                    guideTipsBoxDto.NextTimeBtnTxt = guideTips.NextTimeBtnTxt;
                    guideTipsBoxDto.showType = guideTips.showType;
                    guideTipsBoxDto.offect = guideTips.offect;
                    // The first entry for an alias wins; dismissed and disabled entries are
                    // skipped.
                    if (!guideTipsViewDic.ContainsKey(guideTips.aliasName) && !guideTipsViewList.Contains(guideTips.aliasName) && !guideTips.disable)
                    {
                        guideTipsViewDic.Add(guideTips.aliasName, guideTipsBoxDto);
                    }
                }
            }
        }
    }
    
    #endregion
    
    #region 按钮事件

    /// <summary>
    /// Brings the hovered element to the front of its siblings unless a LayoutGroup parent would
    /// reposition it by that order. Then shows its tip with the callbacks stored through
    /// RegisterAction.
    /// </summary>
    private static void MouseEnterHandler(GameObject obj)
    {
        if (!obj.transform.parent.GetComponent<LayoutGroup>())
        {
            obj.transform.SetAsLastSibling();
        }

        Display(obj.transform, obj.GetComponent<GuideTipsBoxView>().guideTipsBoxDto,obj.GetComponent<GuideTipsBoxView>().guideTipsBoxDto.knowAction,obj.GetComponent<GuideTipsBoxView>().guideTipsBoxDto.nextTimeAction);
    }

    /// <summary>
    /// Hiding on exit also removes the anchor entry, as CloseByAliasName does.
    /// </summary>
    private static void MouseExitHandler(GameObject obj)
    {
        CloseByAliasName(obj.GetComponent<GuideTipsBoxView>().guideTipsBoxDto.aliasName);
    }

    #endregion
}
