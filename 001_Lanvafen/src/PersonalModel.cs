/*
 * Shared singleton state for a set of personal UI views: the user's design plan list, handler
 * slots for named objects, and helpers that close stacked panels. UpdateDesignList refreshes
 * designList from APIHelper. ScreenInfo filters designList into a caller's list by style, access
 * level and tag, and the GetUnRemoveHouseInfo methods pick non-removed entries from it. DoAction
 * dispatches an object to the handler stored under its name in ActionDic; Init creates those keys
 * with null values.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Globalization;
using System;

public class PersonalModel : Singleton<PersonalModel>
{
    /// <summary>
    /// Keys match the GameObject names passed to DoAction. Init registers them with null, so a
    /// handler has to be assigned before DoAction does anything for that name.
    /// </summary>
    public Dictionary<string, Action<GameObject>> ActionDic = new Dictionary<string, Action<GameObject>>();

    /// <summary>
    /// 设计方案列表数据
    /// </summary>
    public List<HousePlanInfo> designList;
	/// <summary>
	/// 概率是过期，只用在设计方案列表界面
	/// </summary>
	public bool isFirstRequestDesignList = true;

	public Dictionary<int, HousePlanInfo> housePlanDict = new Dictionary<int, HousePlanInfo>();

    public List<string> recommendWorksList = new List<string>();

    /// <summary>
    /// Scratch list reused by CheckClose and cleared at the start of each call.
    /// </summary>
    List<UIType> types = new List<UIType>();

    protected override void Init()
    {
        ActionDic.Add("Avatar", null);
        ActionDic.Add("Home", null);
        ActionDic.Add("Design", null);
        ActionDic.Add("Chat", null);
        ActionDic.Add("Pciture", null);
        ActionDic.Add("Goods", null);
        ActionDic.Add("Money", null);
        ActionDic.Add("Setting", null);
        ActionDic.Add("Feedback", null);
        ActionDic.Add("SetAvatar", null);
        ActionDic.Add("SetName", null);
        ActionDic.Add("SetSex", null);
        ActionDic.Add("SetPhone", null);
        ActionDic.Add("SetPwd", null);
        ActionDic.Add("BrandManagerView",null);
        designList = new List<HousePlanInfo>();
    }

	public void UpdateDesignList(Action<List<HousePlanInfo>> callback)
	{
		// Visitors trigger no request, and the callback is not invoked.
		if(UserHelper.AuthLevel == AuthLevel.Visitor)
		{
			return;
		}

        Debug.Log("测试：APIHelper.GetHousePlans开始 " + DateTime.Now.ToString("yyyyMMddHHmmss", DateTimeFormatInfo.InvariantInfo));
        APIHelper.GetHousePlans(0, (list, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                Debug.Log("测试：APIHelper.GetHousePlans完成回调 " + DateTime.Now.ToString("yyyyMMddHHmmss", DateTimeFormatInfo.InvariantInfo));
                // The received list is reversed in place and then copied into designList, so any
                // holder of a designList reference sees the new contents.
                list.Reverse();
                designList.Clear();
                designList.AddRange(list);
                if (callback != null)
                {
                    // The callback receives designList itself, not a copy; on a non-OK status it
                    // is not called.
                    callback(designList);
                }
            }
            else
            {
                Debug.Log("获取设计方案列表失败");
            }
        });
    }

	/// <summary>
	/// Appends to the passed list every entry of the singleton's designList that passes the
	/// filters; the parameter shadows the field and is not cleared first. A zero styleId,
	/// accesslevel or tagID switches that filter off. accesslevel 1 matches entries with
	/// AccessLevel 1 or lower, while other levels must match exactly. tagID must equal one segment
	/// of the '_'-separated Tag. Example: styleId 0, accesslevel 2, tagID 7 keeps entries with
	/// AccessLevel 2 and a Tag such as "3_7".
	/// </summary>
	public void ScreenInfo(int styleId, bool isSort, int accesslevel, int tagID, List<HousePlanInfo> designList)
	{
		if (styleId != 0 && accesslevel != 0 && tagID != 0)
		{
			if (accesslevel == 1)
			{
				foreach (HousePlanInfo item in Singleton<PersonalModel>.Instance.designList)
				{
					if (item.StyleId == styleId && item.AccessLevel <= 1)
					{
						for (int i = 0; i < item.Tag.Split('_').Length; i++)
						{
							if (item.Tag.Split('_')[i] == tagID.ToString())
							{
								designList.Add(item);
							}
						}
					}
				}
			}
			else
			{
				foreach (HousePlanInfo item in Singleton<PersonalModel>.Instance.designList)
				{
					if (item.StyleId == styleId && item.AccessLevel == accesslevel)
					{
						for (int i = 0; i < item.Tag.Split('_').Length; i++)
						{
							if (item.Tag.Split('_')[i] == tagID.ToString())
							{
								designList.Add(item);
							}
						}
					}
				}
			}


		}
		else if (styleId != 0 && accesslevel != 0 && tagID == 0)
		{
			if (accesslevel == 1)
			{
				foreach (HousePlanInfo item in Singleton<PersonalModel>.Instance.designList)
				{
					if (item.StyleId == styleId && item.AccessLevel <= 1)
					{
						designList.Add(item);
					}
				}
			}
			else
			{
				foreach (HousePlanInfo item in Singleton<PersonalModel>.Instance.designList)
				{
					if (item.StyleId == styleId && item.AccessLevel == accesslevel)
					{
						designList.Add(item);
					}
				}
			}
		}
		else if (styleId == 0 && accesslevel != 0 && tagID != 0)
		{
			if (accesslevel == 1)
			{
				foreach (HousePlanInfo item in Singleton<PersonalModel>.Instance.designList)
				{
					if (item.AccessLevel <= 1)
					{
						for (int i = 0; i < item.Tag.Split('_').Length; i++)
						{
							if (item.Tag.Split('_')[i] == tagID.ToString())
							{
								designList.Add(item);
							}
						}
					}
				}
			}
			else
			{
				foreach (HousePlanInfo item in Singleton<PersonalModel>.Instance.designList)
				{
					if (item.AccessLevel == accesslevel)
					{
						for (int i = 0; i < item.Tag.Split('_').Length; i++)
						{
							if (item.Tag.Split('_')[i] == tagID.ToString())
							{
								designList.Add(item);
							}
						}
					}

				}
			}
		}
		else if (styleId == 0 && accesslevel != 0 && tagID == 0)
		{

			if (accesslevel == 1)
			{
				foreach (HousePlanInfo item in Singleton<PersonalModel>.Instance.designList)
				{
					if (item.AccessLevel <= 1)
					{
						designList.Add(item);
					}
				}
			}
			else
			{
				foreach (HousePlanInfo item in Singleton<PersonalModel>.Instance.designList)
				{
					if (item.AccessLevel == accesslevel)
					{
						designList.Add(item);
					}
				}
			}

		}
		else if (styleId != 0 && accesslevel == 0 && tagID != 0)
		{
			foreach (HousePlanInfo item in Singleton<PersonalModel>.Instance.designList)
			{
				if (item.StyleId == styleId)
				{
					for (int i = 0; i < item.Tag.Split('_').Length; i++)
					{
						if (item.Tag.Split('_')[i] == tagID.ToString())
						{
							designList.Add(item);
						}
					}
				}
			}
		}
		else if (styleId != 0 && accesslevel == 0 && tagID == 0)
		{

			foreach (HousePlanInfo item in Singleton<PersonalModel>.Instance.designList)
			{
				if (item.StyleId == styleId)
				{
					designList.Add(item);
				}
			}
		}
		else if (styleId == 0 && accesslevel == 0 && tagID != 0)
		{
			foreach (HousePlanInfo item in Singleton<PersonalModel>.Instance.designList)
			{
				for (int i = 0; i < item.Tag.Split('_').Length; i++)
				{
					if (item.Tag.Split('_')[i] == tagID.ToString())
					{
						designList.Add(item);
					}
				}
			}
		}
		else if (styleId == 0 && accesslevel == 0 && tagID == 0)
		{

			// With all three filters off, every entry is copied in list order.
			designList.AddRange(Singleton<PersonalModel>.Instance.designList);

		}
	}

    /// <summary>
    /// Walks back from the current UI through preUI, collecting each UI whose view is a
    /// PersonalNextView or that is RichHomeView. It stops at the first other type or at None,
    /// optionally adds PurePersonalView, then destroys the collected UIs starting from the current
    /// one.
    /// </summary>
    public void CheckClose(bool containSelf = false)
    {
        // Nothing is closed while the message box or the waiting indicator is shown.
        if (MessageBoxView.Instance.gameObject.activeSelf
            || UIManager.Instance.uiRoot.Find("Tips/Waiting").gameObject.activeSelf)
        {
            return;
        }
        types.Clear();
        UIType type = UIManager.Instance.currentUI;
        while (type != UIType.None)
        {
            if (UIManager.Instance.GetController(type).View as PersonalNextView || type == UIType.RichHomeView)
            {
                types.Add(type);
                type = UIManager.Instance.GetController(type).preUI;
            }
            else
            {
                break;
            }
        }
        if (containSelf)
        {
            types.Add(UIType.PurePersonalView);
        }

        for (int i = 0; i < types.Count; ++i)
        {
            UIManager.Instance.DestroyUI(types[i], null);
        }
    }

    public void DoAction(GameObject go)
    {
        // Indexing with a name that is not a key throws KeyNotFoundException; a key whose handler
        // is null does nothing.
        if (ActionDic[go.name] != null)
        {
            ActionDic[go.name](go);
        }
    }

    public void UpdateAvatar()
    {
        // Only forwards to the PurePersonalView controller when that view is already loaded.
        if (UIManager.Instance.LoadedUI(UIType.PurePersonalView))
        {
            (UIManager.Instance.GetController(UIType.PurePersonalView) as PurePersonalController).UpdateAvatar();
        }
    }
    /// <summary>
    /// Returns up to count non-removed entries in designList order. A count of 0 or less never
    /// equals the growing list size, so every non-removed entry is returned. Example: count 2 with
    /// [removed, A, B, C] gives [A, B].
    /// </summary>
    public List<HousePlanInfo> GetUnRemoveHouseInfo(int count)
    {
        List<HousePlanInfo> entries = new List<HousePlanInfo>();
        for (int i = 0; i < designList.Count; i++)
        {
            if (!designList[i].Removed)
            {
                entries.Add(designList[i]);
                if (entries.Count == count)
                    break;
            }
        }
        return entries;
    }

    public List<HousePlanInfo> GetUnRemoveHouseInfoByTime(int count)
    {
        List<HousePlanInfo> entries = new List<HousePlanInfo>();
        List<HousePlanInfo> infos = new List<HousePlanInfo>();
        // Sorting a copy leaves designList's own order unchanged; the comparison puts the newest
        // ModifyTime first.
        infos.AddRange(designList);
        infos.Sort((x, y) => y.ModifyTime.CompareTo(x.ModifyTime));
        for (int i = 0; i < infos.Count; i++)
        {
            if (!infos[i].Removed)
            {
                entries.Add(infos[i]);
                if (entries.Count == count)
                    break;
            }
        }
        return entries;
    }
}
