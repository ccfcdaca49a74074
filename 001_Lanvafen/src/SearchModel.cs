/*
 * Holds search state for cities, estates and house layouts, and turns text queries into name lists
 * for the UI. City selection reads ConfigHelper.Citys. Estate and layout queries go through
 * APIHelper callbacks that store the returned items, rebuild name arrays and report through
 * EstateCallback or HouseLayoutCallback. Estate queries use curCity.Id and layout queries use
 * curEstate.Id, so city should be set before estates and estate before layouts. Until then those
 * Ids are the -1 placeholders.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SearchModel
{
    /// <summary>
    /// Names from the latest successful estate query, in the same order as the stored estate list;
    /// empty, not null, before any query.
    /// </summary>
    public string[] estateNames;
    public Action<string[]> EstateCallback;
    private List<Estate> estate;
    public Action<string[]> HouseLayoutCallback;
    private List<SimpleHouseLayout> houseLayouts;
    public SimpleHouseLayout curHouseLayout { get; private set; }
    public City curCity { get; private set; }
    public Estate curEstate { get; private set; }

    /// <summary>
    /// Placeholders with Id -1 keep the cur* properties non-null, so Id and Name can be read before
    /// anything is selected.
    /// </summary>
    public SearchModel()
    {
        this.curCity = new City() { Id = -1 };
        this.curEstate = new Estate() { Id = -1 };
        this.curHouseLayout = new SimpleHouseLayout() { Id = -1 };
        estate = new List<Estate>();
        houseLayouts = new List<SimpleHouseLayout>();
        estateNames = new string[0];
    }

    //查询并设置城市和楼盘信息
    public void AllSet(string cityName, string estateName, string layoutName)
    {
        SetCity(cityName);
        if (string.IsNullOrEmpty(estateName))
        {
            return;
        }
        APIHelper.GetEstates(curCity.Id, estateName, 1, 6, (estates, status) =>
        {
            if (status == 0)
            {
                estate = estates.Items;
                estateNames = new string[estate.Count];
                for (int i = 0; i < estate.Count; i++)
                {
                    estateNames[i] = estate[i].Name;
                }
                // Selection runs after the names are rebuilt and succeeds only on an exact name
                // match in this response; otherwise curEstate keeps its previous value.
                SetCurEstate(estateName);

                if (string.IsNullOrEmpty(layoutName))
                {
                    return;
                }
                // Nested in the estate callback so curEstate.Id already refers to the newly
                // selected estate when the layout query starts.
                APIHelper.GetSimpleHouseLayouts(curEstate.Id, layoutName, (list, s) =>
                {
                    if (s == 0)
                    {
                        houseLayouts = list;
                        var layoutNames = new string[list.Count];
                        for (int i = 0; i < list.Count; i++)
                        {
                            layoutNames[i] = list[i].Name;
                        }
                        SetCurHouseLayout(layoutName);
                    }
                });
            }
        });
    }

    public void SetCity(string name)
    {
        // Selecting the same name again is a no-op, and an unknown name also leaves curCity
        // unchanged.
        if (curCity.Name == name)
        {
            return;
        }
        var city = (City)ConfigHelper.Citys.Find(c => c.Name == name);
        if (city != null)
        {
            curCity = city;
        }
    }

    public void SetCurEstate(string name)
    {
        // Searches only the most recently fetched estates, so a name from an older query is not
        // found.
        var estate = this.estate.Find(e => e.Name == name);
        if (estate != null)
        {
            curEstate = estate;
        }
    }

    public void SetCurHouseLayout(string name)
    {
        var houseLayout = this.houseLayouts.Find(h => h.Name == name);
        if (houseLayout != null)
        {
            curHouseLayout = houseLayout;
        }
    }

    public void EstateValueChange(string str)//校验楼盘
    {
        APIHelper.GetEstates(curCity.Id, str, 1, 6, (estates, status) =>
        {
            if (status == 0)
            {
                estate = estates.Items;
                estateNames = new string[estate.Count];//暂定查询返回6条楼盘
                for (int i = 0; i < estate.Count; i++)
                {
                    estateNames[i] = estate[i].Name;
                }
                if (estateNames != null)
                {
                    // ?.Invoke lets the query still update estate and estateNames when nothing is
                    // subscribed.
                    EstateCallback?.Invoke(estateNames);
                }
            }
        });
    }

    public void HouseLayoutValueChange(string str)//校验户型
    {
        // Layout counterpart of EstateValueChange, scoped to curEstate.Id and reporting through
        // HouseLayoutCallback.
        APIHelper.GetSimpleHouseLayouts(curEstate.Id, str, (list, status) =>
        {
            if (status == 0)
            {
                houseLayouts = list;
                var layoutNames = new string[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    layoutNames[i] = list[i].Name;
                }
                if (layoutNames != null)
                {
                    HouseLayoutCallback(layoutNames);
                }
            }
        });
    }
}
