/*
 * Holds the home page's shared state as a singleton: the search model, cached design works, the
 * recorded thumbnail keys, a company cache filled page by page, and the last designer list. Init
 * creates empty collections and leaves designWorks null, so the controller's first show fetches
 * works.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Object = UnityEngine.Object;
using System;

public class RichHomeModel : Singleton<RichHomeModel>
{
    public SearchModel searchModel;

    public List<string> designWorkPic;

    public DesignWorks designWorks;

    public List<Company> companys;
    public List<Designer> designers;

    public int maxCompany = 8;

    public RichHomeModel()
    {

    }

    protected override void Init()
    {
        searchModel = new SearchModel();
        designWorkPic = new List<string>();
        designWorks = null;
        companys = new List<Company>();
        designers = new List<Designer>();
    }

    public void GetCompany(int index, System.Action<Company> callback)
    {
        if(index >= companys.Count || companys[index] == null)
        {
            // Companies are fetched in fixed pages of 8. For index 10, page 10 / 8 + 1 = 2 is
            // requested and stored from slot start = 8.
            APIHelper.GetCompanys(string.Empty, index / 8 + 1, 8, delegate (Companys c, HTTPStatus s)
            {
                if (s == HTTPStatus.OK && c.Count > 0)
                {
                    maxCompany = c.Count;
                    int start = index / 8 * 8;
                    while (companys.Count < start + c.Items.Count) companys.Add(null);
                    for (int i = 0; i < c.Items.Count; i++) companys[start + i] = c.Items[i];
                    if (index < companys.Count && companys[index] != null) callback(companys[index]);
                }
            });
        }
        else
        {
            callback(companys[index]);
        }
        
    }

    public void GetDesigner(int count, System.Action<List<Designer>> callback)
    {
        APIHelper.GetDesigners(string.Empty, 1, count, delegate (Designers d, HTTPStatus s)
        {
            if (s == HTTPStatus.OK)
            {
                // Each reply replaces the whole designer list. Non-OK replies skip the callback.
                designers = d.Items;
                callback(designers);
            }
        });
    }
}
