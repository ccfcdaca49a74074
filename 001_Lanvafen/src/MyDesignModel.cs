/*
 * Singleton holding the current style and a SearchModel, plus actions on a HousePlanInfo. Open,
 * edit and decoration actions open other views through UIManager. OpenPlan and DeletePlan first
 * check MainModel's open plans. The server actions call APIHelper and invoke the caller's callback
 * only on HTTPStatus.Success and only when it is non-null; on failure no callback runs. Export
 * writes a HousePlanFile with the designer id, password, info and plan.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MyDesignModel : Singleton<MyDesignModel>
{
    public Style curStyle;
    public SearchModel searchModel;

    #region AdditionalFunc

    protected override void Init()
    {
        // curStyle starts with Id -1 until SetStyle finds a match.
        curStyle = new Style { Id = -1 };
        searchModel = new SearchModel();
    }
    public void OpenPic(HousePlanInfo info)
    {
        // The info is stored before the request; on success the first picture becomes current, and
        // an empty or null list shows a tip instead of opening the editor.
        PhotoEditorModel.Instance.info = info;
        APIHelper.GetHousePlanGallery(info.Id, (list, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                if (list != null && list.Count > 0)
                {
                    PhotoEditorModel.Instance.pics = list;
                    PhotoEditorModel.Instance.curPic = PhotoEditorModel.Instance.pics[0];
                    UIManager.Instance.ShowUI(UIType.PhotoEditorView);
                }
                else
                {
                    HTTPEvents.InfoTipsHandle(InfoStr.Empty_Pic);
                }
            }
        });
    }

    public void EditPlan(HousePlanInfo info)
    {
        // The callback given to ShowUI hides MyDesignView, and info is passed wrapped in an object
        // array.
        UIManager.Instance.ShowUI(UIType.EditPlanView, () =>
        {
            UIManager.Instance.HideUI(UIType.MyDesignView);
        }, new object[] { info });
    }
    
    public void NewEditPlan(HousePlanInfo info)
    {
        // Same as EditPlan, but the callback is empty, so MyDesignView stays visible.
        UIManager.Instance.ShowUI(UIType.EditPlanView, () =>
        {
        }, new object[] { info });
    }

    public void OpenPlan(HousePlanInfo info)
    {
        // A plan already open (matched by Id) only shows a tip. Otherwise, if CheckCapacity
        // passes, the plan is synced, a PlanDesign tab is added and the plan is opened.
        foreach (HousePlanInfo i in MainModel.Instance.planInfos)
        {
            if (i.Id == info.Id)
            {
                HTTPEvents.InfoTipsHandle(InfoStr.Plan_Has_Open);
                return;
            }
        }
        if (MainModel.Instance.CheckCapacity())
        {
            HousePlanHelper.Sync(info, () =>
            {
                ((UIManager.Instance.GetController(UIType.NewPurePersonalView)) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign);
                GlobalFunc.OpenPlan(info);
            });
        }
    }

    public void DecorationPlan(HousePlanInfo info)
    {
        // Unlike EditPlan, info is passed directly rather than inside an object array.
        UIManager.Instance.ShowUI(UIType.DecorationListView, () => {
            UIManager.Instance.HideUI(UIType.MyDesignView);
        }, info);
    }

    public void CopyPlan(HousePlanInfo info, Action<HousePlanInfo> callback)
    {
        // A fresh GUID string is used as the copy's name.
        string name = Guid.NewGuid().ToString();
        APIHelper.DoWaiting();
        APIHelper.CopyHousePlan(info.Id, name, (copyInfo, s) =>
        {
            if (s == HTTPStatus.Success && callback != null)
                callback(copyInfo);
        });
    }

    public void Delete(HousePlanInfo info, Action callback)
    {
        // delete, canceltop, top and recover differ only in the action string sent to
        // ActionsHousePlan.
        APIHelper.ActionsHousePlan(info.Id, "delete", null, (e, status) =>
        {
            if (status == HTTPStatus.Success && callback != null)
            {
                callback();
            }
        });
    }
    
    /// <summary>
    /// 取消置顶
    /// </summary>
    /// <param name="info"></param>
    /// <param name="callback"></param>
    public void Canceltop(HousePlanInfo info, Action callback)
    {
        APIHelper.ActionsHousePlan(info.Id, "canceltop", null, (e, status) =>
        {
            if (status == HTTPStatus.Success && callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 置顶
    /// </summary>
    /// <param name="info"></param>
    /// <param name="callback"></param>
    public void Top(HousePlanInfo info, Action callback)
    {
        APIHelper.ActionsHousePlan(info.Id, "top", null, (e, status) =>
        {
            if (status == HTTPStatus.Success && callback != null)
            {
                callback();
            }
        });
    }


    public void Recover(HousePlanInfo info, Action callback)
    {
        APIHelper.ActionsHousePlan(info.Id, "recover", null, (e, status) =>
        {
            if (status == HTTPStatus.Success && callback != null)
            {
                callback();
            }
        });
    }

    public void DeletePlan(HousePlanInfo info, Action callback)
    {
        // A plan that is currently open is refused with error code -1 before any request is made;
        // otherwise it is moved to trash.
        if (MainModel.Instance.planInfos.Exists(p => p.Id == info.Id))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Plan_Has_Open_To_Delete);
            return;
        }
        APIHelper.DoWaiting();
        APIHelper.ActionsHousePlan(info.Id, "movetotrash", null, (e, status) =>
        {
            if (status == HTTPStatus.Success && callback != null)
            {
                callback();
            }
        });
    }

    public void RecycelBin()
    {
        UIManager.Instance.ShowUI(UIType.NewRecycleBinView);
    }

    public void SetStyle(GameObject go)
    {
        // Uses the first Text found on go or its children; if no style has that name, curStyle is
        // left unchanged.
        string name = go.GetComponentInChildren<Text>().text;
        Style s = DecorateMenuModel.Instance.styles.Find((style) =>
        {
            return style.Name == name;
        });
        if (s != null)
        {
            curStyle = s;
        }
    }

    #endregion

    public void ExportPlan(HousePlanInfo info, string path, string password = "")
    {
        // A local copy under "houseplan" plus the Id must exist, since its Flag is sent with the
        // request; if the server returns null, the local copy is exported instead.
        HousePlan housePlan = StorageHelper.Read<HousePlan>("houseplan" + info.Id, false);
        APIHelper.GetHousePlan(info.Id, housePlan.Flag, 0, (result, status) =>
        {
            if (result != null) housePlan = result;
            var tomata = new HousePlanFile()
            {
                DesignerId = UserHelper.OpenId,
                Password = password,
                Info = info,
                Plan = housePlan
            };
            // The file is saved before the success tip is shown, whether or not the request
            // returned a plan.
            StorageHelper.SaveBinary(tomata, path);
            HTTPEvents.InfoTipsHandle(InfoStr.Export_Success);
        });
    }

    public void ExportWorksPlans(string id)
    {   
        APIHelper.DoWaiting();
        APIHelper.DownloadWorkingDrawing(id, (file,status)=>
        {
            if(file != null)
            {
                // The filter string uses \0 separators. A cancelled dialog returns an empty path
                // and nothing is saved, and the Base64 data is decoded to bytes before writing.
                string path = FileBrowser.SaveFileDialog("方案施工图(*.dwg)\0*.dwg", "导出施工图",file.FileName);
                if (!string.IsNullOrEmpty(path))
                {
                    IOHandle.Save(Convert.FromBase64String(file.Data), path);
                }
            }
        }) ;
    }
}
