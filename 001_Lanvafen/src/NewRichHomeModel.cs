/*
 * Singleton that caches the first page of design works for the home screen and keeps a list of
 * thumbnail strings. Init resets both, and UpdataDesignWorks replaces the cache only on an OK
 * response. The two Update methods forward profile changes to the home controller only while its
 * UI is loaded.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewRichHomeModel : Singleton<NewRichHomeModel>
{
    public DesignWorks designWorks;
    public List<string> designWorkPic;

    protected override void Init()
    {
        designWorks = null;
        designWorkPic = new List<string>();
    }

    public void UpdataDesignWorks(Action<DesignWorks> action)
    {
        // The action runs only on success, so a failed request never calls back.
        APIHelper.GetDesignWorks(0, 0, 0, 0, 0, string.Empty, string.Empty, 1, 8, 0, (list, status) =>
        {
            if(status == HTTPStatus.OK)
            {
                designWorks = list;
                action.Invoke(list);
            }
        });
    }

    public void UpdateAvatar()
    {
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.NewRichHomeView))
        {
            (Singleton<UIManager>.Instance.GetController(UIType.NewRichHomeView) as NewRichHomeControll).UpdateAvatar();
        }
    }

    public void UpdateUserName()
    {
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.NewRichHomeView))
        {
            (Singleton<UIManager>.Instance.GetController(UIType.NewRichHomeView) as NewRichHomeControll).UpdateInfoName();
        }
    }
}
