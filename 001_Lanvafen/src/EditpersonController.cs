/*
 * Wires the profile edit view's close and save buttons. Saving reads every form field, copies the
 * values into the PersonalHomeModel singleton and sends them with ModifyDesignerHome. On an OK
 * reply it returns to the previous page and repaints the home page from that model. It also offers
 * the city-name lookup that the home page uses.
 */
using System;

using UnityEngine;
using DG.Tweening;
using Lanvafen.HouseBox.Models;
using Lanvafen.HouseBox;
using System.Text.RegularExpressions;

public class EditpersonController : UIController
{

    public EditpersonController() : base(UIType.EditPersonalView, UILayer.Top, UIDepth.LastDepth)
    {

    }

    #region UI事件

    protected override void SetView()
    {
        if (view != null)
        {
            (view as EditPersonalView).close.AddClickListener(Back);
            (view as EditPersonalView).saveBtn.onClick.AddListener(SetSaveBtn);
            base.SetView();
        }
    }
    private void SetSaveBtn()
    {
        string Company = (view as EditPersonalView).companyInput.text;
        Singleton<PersonalHomeModel>.Instance.Company = Company;
        // Years come from the caption text with every non-digit removed, so "10年以上" saves as 10.
        string tempyear = (view as EditPersonalView).dropdown.captionText.text;
        tempyear = Regex.Replace(tempyear, @"[^0-9]+", "");
        int year = int.Parse(tempyear);
        Singleton<PersonalHomeModel>.Instance.year = year;
        string tempWorkAreasID = string.Empty;
        foreach (var item in (view as EditPersonalView).doubledropbox.serviceIDlist)
        {
            // Ids are joined with '_' and the trailing one is trimmed: [3, 7] becomes "3_7", and
            // an empty list gives an empty string.
            tempWorkAreasID = tempWorkAreasID + item + "_";
        }
        tempWorkAreasID = tempWorkAreasID.TrimEnd('_');
        Singleton<PersonalHomeModel>.Instance.ServedAreas = tempWorkAreasID;
        string tempStyleIds = string.Empty;
        if ((view as EditPersonalView).selectExperDic != null)
        {
            foreach (var item in (view as EditPersonalView).selectExperDic)
            {
                // Style ids follow the dictionary's enumeration order and are joined the same way
                // as the area ids.
                tempStyleIds = tempStyleIds + item.Key + "_";
            }
        }
        tempStyleIds = tempStyleIds.TrimEnd('_');
        Singleton<PersonalHomeModel>.Instance.StyleIds = tempStyleIds;
        string Profile = (view as EditPersonalView).personalProfile.text;
        Singleton<PersonalHomeModel>.Instance.Profile = Profile;
        string designSorder = string.Empty;

        APIHelper.DoWaiting();
        // The model is written before the request, so PersonalinfoUpdata can repaint from it once
        // the reply is OK; designSorder is sent as an empty string.
        APIHelper.ModifyDesignerHome(Profile, year, tempStyleIds, designSorder, Company, tempWorkAreasID, (r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                Singleton<UIManager>.Instance.BackUI();
                Singleton<UIManager>.Instance.Refresh(UIType.PersonalHomeView);
                (Singleton<UIManager>.Instance.GetController(UIType.PersonalHomeView) as PersonalHomeController).PersonalinfoUpdata();
            }
        });
    }

    #region 获取信息
    /// <summary>
    /// 根据ID找到城市
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetIDFindCity(int id)
    {
        // Provinces are scanned in order and the first city with the id wins; an unknown id yields
        // an empty string.
        foreach (Lanvafen.HouseBox.Models.Province item in ConfigHelper.Provinces)
        {
            City temp = item.Cities.Find(m => m.Id == id);
            if (temp != null)
            {
                return temp.Name;
            }
        }
        return string.Empty;
    }
    #endregion
    /// <summary>
    /// 关闭界面
    /// </summary>
    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.EditPersonalView, null);
    }
    #endregion
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            base.DestroyView(callback);
        }
    }
}
