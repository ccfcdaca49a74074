/*
 * Drives the designer home page. SetView binds the close, edit, add and show-all buttons, then
 * PersonalinfoRefresh shows the avatar and name at once and fetches the rest from the server.
 * After an edit is saved, EditpersonController calls PersonalinfoUpdata, which repaints the same
 * fields from the PersonalHomeModel singleton without a request. Style and area ids arrive as
 * '_'-joined strings and are turned into names joined by " / ", with city names coming from the
 * controller registered for EditPersonalView. SetProfileShowAll cuts long profiles, and
 * SetShowAllBtn shows them whole from the profile kept in the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanvafen.HouseBox.Models;
using Lanvafen.HouseBox;
/// <summary>
/// 设计师个人主页controller
/// </summary>
public class PersonalHomeController : UIController
{
    public PersonalHomeController() : base(UIType.PersonalHomeView, UILayer.Top, UIDepth.LastDepth)
    {

    }
    public void Set()
    {

    }
    #region UI事件

    protected override void SetView()
    {
        if (view != null)
        {
            (view as PersonalHomeView).close.AddClickListener(Back);
            (view as PersonalHomeView).editBtn.onClick.AddListener(SetpersonalHome);
            (view as PersonalHomeView).addBtn.onClick.AddListener(SetAddProduction);
            (view as PersonalHomeView).showAll.onClick.AddListener(SetShowAllBtn);
            // Refresh runs only when a view exists, since every step writes to its widgets.
            PersonalinfoRefresh();
        }
    }
    /// <summary>
    /// 个人主页展示资料刷新
    /// </summary>
    public void PersonalinfoRefresh()
    {
        // Avatar and name come from the logged-in user right away; the remaining fields wait for
        // the server reply.
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, (view as PersonalHomeView).rawImage, true, null, PlaceHolderType.X1x1);
        (view as PersonalHomeView).pageName.text = UserHelper.User.Name;
        APIHelper.GetDesignerHome((r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                (view as PersonalHomeView).workYears.text = r.WorkingYears.ToString();
                (view as PersonalHomeView).workCompany.text = r.Company;
                (view as PersonalHomeView).Profiletext.text = r.Profile;
                // The profile is kept in the model because SetShowAllBtn reads it from there, not
                // from the reply.
                Singleton<PersonalHomeModel>.Instance.Profile = r.Profile;
                SetProfileShowAll(Singleton<PersonalHomeModel>.Instance.Profile);
                if (!string.IsNullOrEmpty(r.StyleIds))
                {
                    string[] temp = r.StyleIds.Split('_');
                    (view as PersonalHomeView).styleIdstext.text = string.Empty;
                    for (int i = 0; i < temp.Length; i++)
                    {
                        // The last name is appended without a separator, so names A and B give "A
                        // / B"; an id missing from the catalogue adds an empty name but keeps its
                        // separator.
                        if (i >= temp.Length - 1)
                        {
                            (view as PersonalHomeView).styleIdstext.text += GetStyledStr(temp[i]);
                        }
                        else
                        {
                            (view as PersonalHomeView).styleIdstext.text += GetStyledStr(temp[i]) + " / ";
                        }
                    }
                }

                if (!string.IsNullOrEmpty(r.ServedAreas))
                {
                    // Area ids are joined the same way, with names resolved through GetCityIdStr.
                    string[] temp = r.ServedAreas.Split('_');
                    (view as PersonalHomeView).servedAreas.text = string.Empty;
                    for (int i = 0; i < temp.Length; i++)
                    {
                        if (i >= temp.Length - 1)
                        {
                            (view as PersonalHomeView).servedAreas.text += GetCityIdStr(temp[i]);
                        }
                        else
                        {
                            (view as PersonalHomeView).servedAreas.text += GetCityIdStr(temp[i]) + " / ";
                        }
                    }
                }
                // The four branches reduce to two rules. Icon1 and servedAreas are shown only when
                // ServedAreas is non-empty, and Icon2 and workCompany only when Company is
                // non-empty; workYears is left as it is.
                if (string.IsNullOrEmpty(r.ServedAreas) && string.IsNullOrEmpty(r.Company))
                {
                    (view as PersonalHomeView).workYears.transform.parent.Find("Icon1").gameObject.SetActive(false);
                    (view as PersonalHomeView).workYears.transform.parent.Find("Icon2").gameObject.SetActive(false);
                    (view as PersonalHomeView).workCompany.gameObject.SetActive(false);
                    (view as PersonalHomeView).servedAreas.gameObject.SetActive(false);
                }
                else if (string.IsNullOrEmpty(r.ServedAreas))
                {
                    (view as PersonalHomeView).workYears.transform.parent.Find("Icon1").gameObject.SetActive(false);
                    (view as PersonalHomeView).workYears.transform.parent.Find("Icon2").gameObject.SetActive(true);
                    (view as PersonalHomeView).workCompany.gameObject.SetActive(true);
                    (view as PersonalHomeView).servedAreas.gameObject.SetActive(false);
                }
                else if (string.IsNullOrEmpty(r.Company))
                {
                    (view as PersonalHomeView).workYears.transform.parent.Find("Icon1").gameObject.SetActive(true);
                    (view as PersonalHomeView).workYears.transform.parent.Find("Icon2").gameObject.SetActive(false);
                    (view as PersonalHomeView).workCompany.gameObject.SetActive(false);
                    (view as PersonalHomeView).servedAreas.gameObject.SetActive(true);
                }
                else
                {
                    (view as PersonalHomeView).workYears.transform.parent.Find("Icon1").gameObject.SetActive(true);
                    (view as PersonalHomeView).workYears.transform.parent.Find("Icon2").gameObject.SetActive(true);
                    (view as PersonalHomeView).workCompany.gameObject.SetActive(true);
                    (view as PersonalHomeView).servedAreas.gameObject.SetActive(true);
                }

            }
        });


    }

    /// <summary>
    /// 编辑改变刷新
    /// </summary>
    public void PersonalinfoUpdata()
    {
        (view as PersonalHomeView).workYears.text = Singleton<PersonalHomeModel>.Instance.year.ToString();
        (view as PersonalHomeView).workCompany.text = Singleton<PersonalHomeModel>.Instance.Company;
        (view as PersonalHomeView).Profiletext.text = Singleton<PersonalHomeModel>.Instance.Profile;
        // Fields come from the model that EditpersonController writes before its save request, so
        // no server call is made; the join and visibility rules match PersonalinfoRefresh.
        SetProfileShowAll(Singleton<PersonalHomeModel>.Instance.Profile);
        if (!string.IsNullOrEmpty(Singleton<PersonalHomeModel>.Instance.StyleIds))
        {
            string[] temp = Singleton<PersonalHomeModel>.Instance.StyleIds.Split('_');
            (view as PersonalHomeView).styleIdstext.text = string.Empty;
            for (int i = 0; i < temp.Length; i++)
            {
                if (i >= temp.Length - 1)
                {
                    (view as PersonalHomeView).styleIdstext.text += GetStyledStr(temp[i]);
                }
                else
                {
                    (view as PersonalHomeView).styleIdstext.text += GetStyledStr(temp[i]) + " / ";
                }
            }
        }

        if (!string.IsNullOrEmpty(Singleton<PersonalHomeModel>.Instance.ServedAreas))
        {
            string[] temp = Singleton<PersonalHomeModel>.Instance.ServedAreas.Split('_');
            (view as PersonalHomeView).servedAreas.text = string.Empty;
            for (int i = 0; i < temp.Length; i++)
            {
                if (i >= temp.Length - 1)
                {
                    (view as PersonalHomeView).servedAreas.text += GetCityIdStr(temp[i]);
                }
                else
                {
                    (view as PersonalHomeView).servedAreas.text += GetCityIdStr(temp[i]) + " / ";
                }
            }
        }
        // Same visibility rules as PersonalinfoRefresh, read from the model's ServedAreas and
        // Company.
        if (string.IsNullOrEmpty(Singleton<PersonalHomeModel>.Instance.ServedAreas) && string.IsNullOrEmpty(Singleton<PersonalHomeModel>.Instance.Company))
        {
            (view as PersonalHomeView).workYears.transform.parent.Find("Icon1").gameObject.SetActive(false);
            (view as PersonalHomeView).workYears.transform.parent.Find("Icon2").gameObject.SetActive(false);
            (view as PersonalHomeView).workCompany.gameObject.SetActive(false);
            (view as PersonalHomeView).servedAreas.gameObject.SetActive(false);
        }
        else if (string.IsNullOrEmpty(Singleton<PersonalHomeModel>.Instance.ServedAreas))
        {
            (view as PersonalHomeView).workYears.transform.parent.Find("Icon1").gameObject.SetActive(false);
            (view as PersonalHomeView).workYears.transform.parent.Find("Icon2").gameObject.SetActive(true);
            (view as PersonalHomeView).workCompany.gameObject.SetActive(true);
            (view as PersonalHomeView).servedAreas.gameObject.SetActive(false);
        }
        else if (string.IsNullOrEmpty(Singleton<PersonalHomeModel>.Instance.Company))
        {
            (view as PersonalHomeView).workYears.transform.parent.Find("Icon1").gameObject.SetActive(true);
            (view as PersonalHomeView).workYears.transform.parent.Find("Icon2").gameObject.SetActive(false);
            (view as PersonalHomeView).workCompany.gameObject.SetActive(false);
            (view as PersonalHomeView).servedAreas.gameObject.SetActive(true);
        }
        else
        {
            (view as PersonalHomeView).workYears.transform.parent.Find("Icon1").gameObject.SetActive(true);
            (view as PersonalHomeView).workYears.transform.parent.Find("Icon2").gameObject.SetActive(true);
            (view as PersonalHomeView).workCompany.gameObject.SetActive(true);
            (view as PersonalHomeView).servedAreas.gameObject.SetActive(true);
        }
    }

    #region 获取信息
    /// <summary>
    /// 通过id查找风格
    /// </summary>
    /// <param name="Int"></param>
    /// <returns></returns>
    private string GetStyledStr(string Int)
    {
        List<AttributeOption> temp = WebConfigHelper.DecorStyles;
        // The id must be numeric for int.Parse; an id not in DecorStyles returns null, which adds
        // nothing when concatenated.
        int key = int.Parse(Int);
        AttributeOption s = temp.Find(x => x.Id == key);
        if (s != null)
        {
            return s.Name;
        }
        return null;
    }
    /// <summary>
    ///通过ID  查找城市
    /// </summary>
    /// <param name="Int"></param>
    /// <returns></returns>
    private string GetCityIdStr(string Int)
    {
        int id = int.Parse(Int);
        // Lookup goes through the controller UIManager holds for EditPersonalView, which scans the
        // province list for the city.
        return (Singleton<UIManager>.Instance.GetController(UIType.EditPersonalView) as EditpersonController).GetIDFindCity(id);
    }

    #endregion

    /// <summary>
    /// 设置个人介绍展示
    /// </summary>
    public void SetProfileShowAll(string profile)
    {

        // An empty profile clears the text and returns before the show-all button is touched.
        if (string.IsNullOrEmpty(profile))
        {
            (view as PersonalHomeView).Profiletext.text = string.Empty;
            return;
        }

        // This fixed sentence serves only as a length reference for the visible part of a profile.
        string temp = "设计师不应该只是艺术家，那只会像雨后彩虹，色彩斑斓却最终只是昙花一现，设计师应该是一个能吧生活和艺术融合的生活家。没有丰富的见识和细腻的生活";
        int profileLength = StringUtility.GetStringLength(temp);
        int temProfileLength = StringUtility.GetStringLength(profile);
        // Both the character count and the StringUtility length must reach the reference;
        // otherwise the caller's text stays whole and the show-all button is not touched here.
        if (profile.Length >= temp.Length && temProfileLength >= profileLength)
        {
            (view as PersonalHomeView).showAll.gameObject.SetActive(true);
            string personalProfile = string.Empty;
            // The prefix starts at the reference's character count and grows one character at a
            // time until its StringUtility length reaches the reference, then "...." is appended.
            // If the loop ends first, the last prefix is shown without the dots.
            for (int i = temp.Length; i < temProfileLength; i++)
            {
                personalProfile = profile.Substring(0, i);
                if (StringUtility.GetStringLength(personalProfile) >= profileLength)
                {
                    personalProfile += "....";
                    break;
                }
            }
            (view as PersonalHomeView).Profiletext.text = personalProfile;
        }
    }
    /// <summary>
    /// 展开查看全部个人介绍
    /// </summary>
    private void SetShowAllBtn()
    {
        string oneLine = "设计师不应该只是艺术家，那只会像雨后彩虹，色彩斑斓却最终只是昙花一现，设计师";

        // The reference line's byte count in Encoding.Default stands for one line of text, and the
        // profile's byte count is divided by it to size the box.
        int profileLength = System.Text.Encoding.Default.GetBytes(oneLine).Length;
        int temProfileLength = System.Text.Encoding.Default.GetBytes(Singleton<PersonalHomeModel>.Instance.Profile).Length;
        // Integer division drops partial lines and one line is subtracted: a profile 3.5 times the
        // reference gives 3 - 1 = 2, so the height is 64 + 31*2 = 126.
        int lineNum = temProfileLength / profileLength - 1;
        (view as PersonalHomeView).Profiletext.GetComponent<RectTransform>().sizeDelta = new Vector2(995, 64 + 31 * lineNum);
        (view as PersonalHomeView).Profiletext.text = Singleton<PersonalHomeModel>.Instance.Profile;
        (view as PersonalHomeView).showAll.gameObject.SetActive(false);
    }
    /// <summary>
    /// 添加推荐作品
    /// </summary>
    private void SetAddProduction()
    {
        // Adding needs at least one house plan and fewer than five recommended works already in
        // the grid. Either failure shows a prompt and stops; otherwise the selection panel opens
        // with its scroll view sized to housePlanDict and fades in over 0.2 seconds.
        if ((view as PersonalHomeView).myHousePlans == null || (view as PersonalHomeView).myHousePlans.Count < 1)
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.No_Additions_Available, string.Empty, MessageInfoStr.Sure, string.Empty);
            return;
        }
        //如果推荐案例超过5个人，踢出提示
        if ((view as PersonalHomeView).recommendWorksGrid.childCount >= 5)
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Restricted_Works_Added, string.Empty, MessageInfoStr.Sure, string.Empty);
            return;
        }
        (view as PersonalHomeView).workSelectPanel.SetActive(true);
        (view as PersonalHomeView).supScrollView.UpdateCurScrollView(Singleton<PersonalModel>.Instance.housePlanDict.Count, Singleton<PersonalModel>.Instance.housePlanDict.Count);
        (view as PersonalHomeView).workSelectPanel.GetComponent<CanvasGroup>().alpha = 1;
        (view as PersonalHomeView).workSelectPanel.GetComponent<CanvasGroup>().DOFade(1, 0.2f).Play();
    }
    /// <summary>
    /// 设施编辑个人简介
    /// </summary>
    private void SetpersonalHome()
    {
        // The edit view's controller handles loading and saving; this page is repainted through
        // PersonalinfoUpdata after a successful save.
        Singleton<UIManager>.Instance.ShowUI(UIType.EditPersonalView);
    }
    #endregion
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as PersonalHomeView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            // Runs after the global page-close handler is taken off the close button; nothing
            // happens when no view exists.
            base.DestroyView(callback);
        }
    }
    #region 关闭界面
    /// <summary>
    /// 关闭界面
    /// </summary>
    private void Back(GameObject go)
    {
        // DecorateView is shown again only when MainView is loaded, and the home page is destroyed
        // either way.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
        }
        Singleton<UIManager>.Instance.DestroyUI(UIType.PersonalHomeView);

    }
    #endregion
}
