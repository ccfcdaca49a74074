/*
 * Runs the plan effect page for the current house plan. It shows the plan's name, layout, area,
 * tags and style, lists its effect pictures, panoramas and recorded walkthroughs, and lets the
 * user edit and save the plan details. SetView attaches the button and tab listeners and loads
 * HousePlanHelper.PlanInfo. PassValue takes the open arguments, picks the tab through
 * PlanEffectModel.viewType, and reloads everything when the plan object has changed. Each picture
 * is kept in three places: thumbnail items under scrollContent, effectContent and panContent; the
 * lists in PlanEffectModel; and PlanEffectManager's items. Adding, replacing and deleting a
 * picture have to touch all of them, and the callbacks from PhotoEditorModel, uploads and the tag
 * panel come back here to do so.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class PlanEffectController : UIController
{
    public PlanEffectController() : base(UIType.PlanEffectView, UILayer.Back, UIDepth.Forward)
    {
    }

   /// <summary>
   /// Plan currently shown on the page. PassValue compares it by reference with
   /// HousePlanHelper.PlanInfo, so any different object, even one with the same Id, triggers a full
   /// reload.
   /// </summary>
   private Lanvafen.MelvoVio.Models.HousePlanInfo housePlanInfo;
    /// <summary>
    /// args[0], when given, is the tab index that OpenViewHandler later passes to OpenView.
    /// int.Parse throws if its text is not an integer.
    /// </summary>
    public override void PassValue(object[] args)
    {
        if (args.Length > 0)
        {
            // Only stored here. The tab switch happens when the view calls OpenAction.
            Singleton<PlanEffectModel>.Instance.viewType = int.Parse(args[0].ToString());
        }
        // The picture adjust page is hidden on every open, whether or not the plan changed.
        Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);
        // Close only hides the page: opened again over another tab's plan, it shows and saves
        // that plan, its pictures, tags and style in place of the last one's.
        if (housePlanInfo != HousePlanHelper.PlanInfo)
        {
            PlanEffectView planEffectView = view as PlanEffectView;
            // Every thumbnail, tag and style item goes, including the "dh" navigation item,
            // because EffectPictureHandle rebuilds that item once the new gallery arrives.
            foreach (Transform content in new[] { planEffectView.scrollContent, planEffectView.effectContent, planEffectView.panContent, planEffectView.tagContent, planEffectView.styleContent })
            {
                ClearContent(content);
            }
            PlanEffectManager.Instance.DeleteAllPicItem();
            Singleton<PlanEffectModel>.Instance.navPicture = null;
            housePlanInfo = HousePlanHelper.PlanInfo;
            Singleton<PhotoEditorModel>.Instance.info = housePlanInfo;
            InitInfo();
        }

        // Walkthrough records and counts are refreshed on every open, not only when the plan
        // changes, because Navways can change while the page is hidden.
        SetRecordContent(HousePlanHelper.Plan.Navways);
        SetPictureNumber();
    }
  


    /// <summary>
    /// Fills the plan info tab and starts the gallery request. The picture lists are built later,
    /// in EffectPictureHandle, when PlanGallery calls back.
    /// </summary>
    private void InitInfo()
    {
        (view as PlanEffectView).inputField.text = housePlanInfo.Name;

        (view as PlanEffectView).layoutInfo.text = housePlanInfo.HouseLayoutName;
        // The label's current text serves as the format template. It is passed through
        // LanguageHelper.ChangeDynamicStr, and its placeholder is then filled with InnerArea.
        string txtStr = LanguageHelper.ChangeDynamicStr((view as PlanEffectView).areaNumInfo.text.ToString());
        (view as PlanEffectView).areaNumInfo.text = string.Format(txtStr, housePlanInfo.InnerArea);

        Singleton<PlanEffectModel>.Instance.PlanGallery(housePlanInfo.Id, EffectPictureHandle);

        SetTagContent(housePlanInfo.Tag);
        SetStyleContent(housePlanInfo.StyleId);
        // The model keeps working copies of tag and style that the edit panel changes.
        // CancelBtnClick compares them with housePlanInfo to decide whether to rebuild.
        Singleton<PlanEffectModel>.Instance.tagStr = housePlanInfo.Tag;
        Singleton<PlanEffectModel>.Instance.styleId = housePlanInfo.StyleId;

    }

    /// <summary>
    /// 0 = plan info, 1 = effect pictures, 2 = panorama, 3 = VR video; other values do nothing. For
    /// 1 and 2 the toggle is set before the resolution panel opens, so the tab handler has already
    /// called FillType when InitView runs.
    /// </summary>
    private void OpenView(int i)
    {
        switch (i)
        {
            case 0:
                (view as PlanEffectView).planInfoTg.isOn = true;
                break;
            case 1:
                (view as PlanEffectView).effectImageTg.isOn = true;
                EffectBtnClick();
                break;
            case 2:
                (view as PlanEffectView).createImageTg.isOn = true;
                PanormaBtnClick();
                break;
            case 3:
                (view as PlanEffectView).vRVideotTg.isOn = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Gallery callback. The navigation item is created first, so it is the first child of
    /// scrollContent. Then the overall, effect-only and panorama lists go to their contents with
    /// belongView 0, 1 and 2.
    /// </summary>
    private void EffectPictureHandle()
    {
        SetPictureNumber();
        SetNavPictire();
        foreach (var item in Singleton<PlanEffectModel>.Instance.effectPictureList)
        {
            SetPictrue(item, (view as PlanEffectView).scrollContent, 0);
        }

        foreach (var item in Singleton<PlanEffectModel>.Instance.effectOnePicList)
        {
            SetPictrue(item, (view as PlanEffectView).effectContent, 1);
        }

        foreach (var item in Singleton<PlanEffectModel>.Instance.panoramaList)
        {
            SetPictrue(item, (view as PlanEffectView).panContent, 2);
        }

        //这里调用导引面板所要的显示
        PlanEffectManager.Instance.CreateList(Singleton<PlanEffectModel>.Instance.effectOnePicList,1);
        PlanEffectManager.Instance.CreateList(Singleton<PlanEffectModel>.Instance.panoramaList,2);

    }

    /// <summary>
    /// Each counter label is used as its own format template, as in InitInfo. The VR counter is
    /// left untouched when the plan has no Navways list.
    /// </summary>
    private void SetPictureNumber()
    {
        string txtStr = LanguageHelper.ChangeDynamicStr((view as PlanEffectView).effectNumTxt.text.ToString());
        (view as PlanEffectView).effectNumTxt.text = string.Format(txtStr, Singleton<PlanEffectModel>.Instance.EffectCount);

        txtStr = LanguageHelper.ChangeDynamicStr((view as PlanEffectView).pmaNumTxt.text.ToString());
        (view as PlanEffectView).pmaNumTxt.text = string.Format(txtStr, Singleton<PlanEffectModel>.Instance.PanoraCount);

        if (HousePlanHelper.Plan.Navways != null)
        {
            txtStr = LanguageHelper.ChangeDynamicStr((view as PlanEffectView).vrNumTxt.text.ToString());
            (view as PlanEffectView).vrNumTxt.text = string.Format(txtStr, HousePlanHelper.Plan.Navways.Count);
        }
    }

    /// <summary>
    /// Opens the resolution panel on an existing picture (InitView with false), unlike the generate
    /// buttons, which pass null and true.
    /// </summary>
    public void UpdateEffectPicInfo(EffectPicture pic)
    {
        (view as PlanEffectView).selectResolutionPanel.gameObject.SetActive(true);
        (view as PlanEffectView).selectResolutionPanel.InitView(pic, false);
    }

    /// <summary>
    /// Sends the picked file as a replacement for pic. UploadPicHanlder then swaps pic for the
    /// returned picture in every content. A cancelled dialog returns an empty path, and nothing is
    /// sent.
    /// </summary>
    public void UploadEffectPicInfo(EffectPicture pic)
    {

        string filePath = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "上传");
        if (!string.IsNullOrEmpty(filePath))
        {
            byte[] data = File.ReadAllBytes(filePath);
            Singleton<PlanEffectModel>.Instance.UploadPicture(data, string.Empty, pic, UploadPicHanlder);
        }
    }

    /// <summary>
    /// The clone is named "dh" so that DeleteContentItem can skip it. FillNavInfo runs even when
    /// navPicture is null, leaving the template's image in place.
    /// </summary>
    private void SetNavPictire()
    {
        GameObject go = (view as PlanEffectView).rawImageItem.gameObject;
        GameObject newgo = GameObject.Instantiate(go, (view as PlanEffectView).scrollContent);
        newgo.name = "dh";
        if (Singleton<PlanEffectModel>.Instance.navPicture != null)
        {
            RawImage rawImage = newgo.GetComponent<RawImage>();
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, Singleton<PlanEffectModel>.Instance.navPicture.Thumb, rawImage, false);
        }


        RawImageItem rawIamgeItem = newgo.GetComponent<RawImageItem>();
        rawIamgeItem.FillNavInfo(Singleton<PlanEffectModel>.Instance.navPicture);
    }


    /// <summary>
    /// The picture always joins scrollContent and effectPictureList. i picks the extra home: 1 =
    /// effect content and list, 2 = panorama content and list; any other value adds it only to the
    /// overall view.
    /// </summary>
    public void AddPicture(EffectPicture effectPicture, int i)
    {
        SetPictrue(effectPicture, (view as PlanEffectView).scrollContent, 0);
        Singleton<PlanEffectModel>.Instance.effectPictureList.Add(effectPicture);

        switch (i)
        {
            case 1:
                SetPictrue(effectPicture, (view as PlanEffectView).effectContent, 1);
                Singleton<PlanEffectModel>.Instance.effectOnePicList.Add(effectPicture);
                PlanEffectManager.Instance.CreateEffectPicItem(effectPicture,1);
                break;
            case 2:
                SetPictrue(effectPicture, (view as PlanEffectView).panContent, 2);
                Singleton<PlanEffectModel>.Instance.panoramaList.Add(effectPicture);
                
                PlanEffectManager.Instance.CreateEffectPicItem(effectPicture,2);
                break;
            default:
                break;
        }
        SetPictureNumber();
    }

    /// <summary>
    /// Clones the rawImageItem template under tra and hands the item the delete callback, so a
    /// delete started from any thumbnail ends in PictureDelteteHanlde.
    /// </summary>
    private void SetPictrue(Lanvafen.MelvoVio.Models.EffectPicture effectPicture, Transform tra, int belongView)
    {
        GameObject newgo = (view as PlanEffectView).rawImageItem.gameObject;
        GameObject go = GameObject.Instantiate(newgo, tra);
        RawImage rawImage = go.GetComponent<RawImage>();
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, effectPicture.Thumb, rawImage, false);
        RawImageItem rawIamgeItem = go.GetComponent<RawImageItem>();
        rawIamgeItem.FillInfo(effectPicture, belongView, PictureDelteteHanlde);
    }

    /// <summary>
    /// Matches by reference, not by Id, and swaps only the first matching item. The model is told
    /// to update even when no item in this content matched, so one replacement across three
    /// contents updates the model three times.
    /// </summary>
    private void UpdatePicture(Transform content, Lanvafen.MelvoVio.Models.EffectPicture oldpic, Lanvafen.MelvoVio.Models.EffectPicture pic)
    {
        foreach (Transform item in content)
        {
            RawImageItem rialtem = item.GetComponent<RawImageItem>();
            if (rialtem.effectPicture == oldpic)
            {
                rialtem.effectPicture = pic;
                rialtem.UpdateRawImage();
                break;
            }
        }
        Singleton<PlanEffectModel>.Instance.UpdatePicture(oldpic, pic);
    }

    /// <summary>
    /// Listeners are attached before planInfoTg is switched on, so PlanInfoChanged can run and set
    /// the panels.
    /// </summary>
    protected override void SetView()
    {
        base.SetView();
        Singleton<PlanEffectModel>.Instance.navPicture = null;

        CameraControl.Instance.OpenPlanEffectView(true);
        (view as PlanEffectView).tagModBtn.onClick.AddListener(TagModBtnClick);
        (view as PlanEffectView).styleModBtn.onClick.AddListener(StyleModBtnClick);
        (view as PlanEffectView).close.onClick.AddListener(CloseClick);

        #region  选项卡按钮


        (view as PlanEffectView).planInfoTg.onValueChanged.AddListener(PlanInfoChanged);
        (view as PlanEffectView).effectImageTg.onValueChanged.AddListener(EffectImageTgChanged);
        (view as PlanEffectView).createImageTg.onValueChanged.AddListener(CreateImageTgChanged);
        (view as PlanEffectView).vRVideotTg.onValueChanged.AddListener(VRVideoTgChanged);
        (view as PlanEffectView).planInfoTg.isOn = true;
        #endregion

        #region 效果图勾图

        (view as PlanEffectView).effectBtn.onClick.AddListener(EffectBtnClick);
        (view as PlanEffectView).uploadBtn.onClick.AddListener(EffectUpload);
        #endregion
        #region 全景图
        (view as PlanEffectView).panormaBtn.onClick.AddListener(PanormaBtnClick);
        (view as PlanEffectView).uploadPanBtn.onClick.AddListener(uploadPanBtnClick);
        #endregion

        #region 方案基础信息

        (view as PlanEffectView).editBtn.onClick.AddListener(EditBtnClick);
        (view as PlanEffectView).saveBtn.onClick.AddListener(SaveBtnClick);
        (view as PlanEffectView).cancelBtn.onClick.AddListener(CancelBtnClick);

        #endregion

        #region  分享按钮

        (view as PlanEffectView).shareBtn.onClick.AddListener(ShareBtnClick);
        #endregion

        #region 视频按钮
        (view as PlanEffectView).vRBtn.onClick.AddListener(VRBtnClick);
        #endregion
        (view as PlanEffectView).OpenAction = OpenViewHandler;

        // PhotoEditorModel reports new or replaced pictures and deletions back through these two
        // callbacks.
        Singleton<PhotoEditorModel>.Instance.effectPictureAction = CreaeteNewPictureHandle;

        Singleton<PhotoEditorModel>.Instance.deletePicCallback = PictureDelteteHanlde;

        // Same loading as the changed-plan branch of PassValue, without the clearing, because the
        // contents start empty here.
        housePlanInfo = HousePlanHelper.PlanInfo;
        Singleton<PhotoEditorModel>.Instance.info = housePlanInfo;
        CameraControl.Instance.OpenPlanEffectView(true);
        InitInfo();
    }

    /// <summary>
    /// The int from the view is ignored. The tab comes from the viewType stored by PassValue.
    /// </summary>
    private void OpenViewHandler(int obj)
    {
        OpenView(Singleton<PlanEffectModel>.Instance.viewType);
    }

    /// <summary>
    /// Leaves this page's UI to the record video page and switches the camera to the record view.
    /// </summary>
    private void VRBtnClick()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.RecordVideoView);
        Singleton<UIManager>.Instance.HideUI(UIType.DecorateView);
        CameraControl.Instance.SwitchCameraView(CameraView.RecordView);
    }


    #region 按钮
    private void ShareBtnClick()
    {
        Debug.Log("分享按钮点击");
        // The plan's link is wrapped in an empty EffectPicture because PanoramaTipsView takes its
        // link from a picture. The two strings are its captions.
        var ep = new EffectPicture();
        ep.Link = housePlanInfo.Link;
        Singleton<UIManager>.Instance.ShowUI(UIType.PanoramaTipsView, null, ep, "分享户型图成功，扫描二维码立即体验", "打开微信扫一扫，查看户型信息");

    }

    /// <summary>
    /// Restores the saved values. Tag and style items are rebuilt only when the working copies in
    /// the model differ from housePlanInfo, and the model is then reset to the saved values.
    /// </summary>
    private void CancelBtnClick()
    {
        Debug.Log("取消");
        SetShowEditInfo(false);
        (view as PlanEffectView).inputField.text = housePlanInfo.Name;

        if (Singleton<PlanEffectModel>.Instance.tagStr != housePlanInfo.Tag)
        {
            ClearContent((view as PlanEffectView).tagContent);
            SetTagContent(housePlanInfo.Tag);
            Singleton<PlanEffectModel>.Instance.tagStr = housePlanInfo.Tag;
        }

        if (Singleton<PlanEffectModel>.Instance.styleId != housePlanInfo.StyleId)
        {
            ClearContent((view as PlanEffectView).styleContent);
            SetStyleContent(housePlanInfo.StyleId);
            Singleton<PlanEffectModel>.Instance.styleId = housePlanInfo.StyleId;
        }
    }

    /// <summary>
    /// The layout counts are parsed from HouseLayout by looking up each of the four characters in
    /// strArray in turn. The text before a character, from the end of the last match, is that
    /// count. A missing character gives "0" and does not move index. Example "3室2厅1卫1厨": 室 at 1
    /// gives Substring(0,1)="3" and index 2; 厅 at 3 gives "2"; and so on, giving 3,2,1,1. For
    /// "2室1卫", 厅 and 厨 become "0". The characters must appear in this order, and each segment must
    /// parse as an integer before the request is sent.
    /// </summary>
    private void SaveBtnClick()
    {
        Debug.Log("保存");
        SetShowEditInfo(false);
        string name = (view as PlanEffectView).inputField.text;

        string strArray = "室厅卫厨";
        string[] strNumArray = new string[strArray.Length];
        string houseLayout = housePlanInfo.HouseLayout;
        int index = 0;
        for (int i = 0; i < strArray.Length; i++)
        {
            if (houseLayout.IndexOf(strArray[i]) == -1)
            {
                strNumArray[i] = "0";
            }
            else
            {
                int length = houseLayout.IndexOf(strArray[i]) - index;
                strNumArray[i] = houseLayout.Substring(index, length);
                index = houseLayout.IndexOf(strArray[i]) + 1;
            }
        }

        // The name, style and tags are taken from the edit fields and the model. Every other field
        // is sent back from the loaded housePlanInfo. Once the server has taken them, the plan takes
        // the name, style and tags, its tab is renamed, and the NewMyDesignView list is refreshed.
        var info = housePlanInfo;
        APIHelper.ModifyHousePlan(housePlanInfo.Id, housePlanInfo.CityId,
            name, housePlanInfo.EstateId, housePlanInfo.EstateName, housePlanInfo.HouseLayoutId,
            housePlanInfo.HouseLayoutName, housePlanInfo.InnerArea.ToString(), Singleton<PlanEffectModel>.Instance.styleId, housePlanInfo.Picture,
            housePlanInfo.Scale.ToString(), string.Empty, int.Parse(strNumArray[0]), int.Parse(strNumArray[1]), int.Parse(strNumArray[2]), int.Parse(strNumArray[3]),
            housePlanInfo.AccessLevel, housePlanInfo.Cost, null, Singleton<PlanEffectModel>.Instance.tagStr, (Lanvafen.MelvoVio.Models.Empty r, HTTPStatus s) =>
            {
                // Only an OK status copies the values into the plan and renames its main tab. The
                // NewMyDesignView refresh after this block runs for any status.
                if (s == HTTPStatus.OK)
                {
                    info.Name = name;
                    info.StyleId = Singleton<PlanEffectModel>.Instance.styleId;
                    info.Tag = Singleton<PlanEffectModel>.Instance.tagStr;
                    // The main view's plan list is matched by Id. If no entry matches, no tab is
                    // renamed.
                    int i = Singleton<MainModel>.Instance.planInfos.FindIndex(p => p.Id == info.Id);
                    if (i >= 0) (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).UpdatePlanName(i);
                }
                (Singleton<UIManager>.Instance.GetController(UIType.NewMyDesignView) as NewMyDesignController).UpdateInfo();
            });
    }

    private void EditBtnClick()
    {
        Debug.Log("编辑按钮");
        SetShowEditInfo(true);
    }

    /// <summary>
    /// Edit mode shows save, cancel and the tag and style modify buttons, and hides the edit
    /// button. Leaving edit mode does the reverse.
    /// </summary>
    private void SetShowEditInfo(bool isShow)
    {
        (view as PlanEffectView).editBtn.gameObject.SetActive(!isShow);
        (view as PlanEffectView).saveBtn.gameObject.SetActive(isShow);
        (view as PlanEffectView).cancelBtn.gameObject.SetActive(isShow);
        (view as PlanEffectView).tagModBtn.gameObject.SetActive(isShow);
        (view as PlanEffectView).styleModBtn.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// A picture can sit in up to three contents. Each DeleteContentItem that finds it also calls
    /// RemovePicture on the model, so the model may receive the same removal more than once.
    /// </summary>
    private void PictureDelteteHanlde(EffectPicture effectPicture)
    {
        Debug.Log("获取回调");
        DeleteContentItem((view as PlanEffectView).effectContent, effectPicture);
        DeleteContentItem((view as PlanEffectView).panContent, effectPicture);
        DeleteContentItem((view as PlanEffectView).scrollContent, effectPicture);
        SetPictureNumber();
    }

    /// <summary>
    /// Includes inactive items. The "dh" navigation item is left out before the Id comparison, so
    /// it is never deleted here. Only the first item with a matching Id is destroyed.
    /// </summary>
    private void DeleteContentItem(Transform tra, EffectPicture effectPicture)
    {
        RawImageItem[] items = tra.GetComponentsInChildren<RawImageItem>(true);
        List<RawImageItem> itemLsit = new List<RawImageItem>();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].name != "dh")
            {
                itemLsit.Add(items[i]);
            }
        }
        items = itemLsit.ToArray();
        
        for (int i = 0; i < items.Length; i++)
        {
            if (effectPicture.Id == items[i].effectPicture.Id)
            {
                GameObject.Destroy(items[i].gameObject);
                Singleton<PlanEffectModel>.Instance.RemovePicture(effectPicture);
                break;
            }
        }
    }

    /// <summary>
    /// Panorama uploads go through their own page, UploadPnaPictureView, not the file dialog used
    /// for effect pictures.
    /// </summary>
    private void uploadPanBtnClick()
    {
        Debug.Log("上传全景图");
        Singleton<UIManager>.Instance.ShowUI(UIType.UploadPnaPictureView);
    }

    /// <summary>
    /// Identical to EffectBtnClick. Which kind of picture is generated depends on the FillType set
    /// by the tab that is open.
    /// </summary>
    private void PanormaBtnClick()
    {
        
        Debug.Log("生成全景图点击");
        (view as PlanEffectView).selectResolutionPanel.gameObject.SetActive(true);
        (view as PlanEffectView).selectResolutionPanel.InitView(null, true);
    }

    private void EffectUpload()
    {

        Debug.Log("上传效果图");
        // Uploaded with a null picture to replace, so the model treats it as a new picture.
        string filePath = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "上传");
        if (!string.IsNullOrEmpty(filePath))
        {
            byte[] data = File.ReadAllBytes(filePath);
            Singleton<PlanEffectModel>.Instance.UploadPicture(data, string.Empty, null, UploadPicHanlder);
        }
    }

    /// <summary>
    /// Upload callback. It swaps oldPic for the returned picture in all three contents.
    /// </summary>
    private void UploadPicHanlder(Lanvafen.MelvoVio.Models.EffectPicture oldPic, Lanvafen.MelvoVio.Models.EffectPicture effectPicture)
    {
        UpdatePicture((view as PlanEffectView).effectContent, oldPic, effectPicture);
        UpdatePicture((view as PlanEffectView).panContent, oldPic, effectPicture);
        UpdatePicture((view as PlanEffectView).scrollContent, oldPic, effectPicture);
    }

    private void EffectBtnClick()
    {
        Debug.Log("生成效果图");
        (view as PlanEffectView).selectResolutionPanel.gameObject.SetActive(true);
        (view as PlanEffectView).selectResolutionPanel.InitView(null, true);
    }

    /// <summary>
    /// id -1 marks a new picture. It is always filed as an effect picture, type 1, in the overall
    /// and effect lists and contents. Any other id replaces oldPic wherever it appears.
    /// </summary>
    private void CreaeteNewPictureHandle(EffectPicture oldPic, EffectPicture effectPicture, int id)
    {
        if (id == -1)
        {

            SetPictrue(effectPicture, (view as PlanEffectView).scrollContent, 0);
            SetPictrue(effectPicture, (view as PlanEffectView).effectContent, 1);

            Singleton<PlanEffectModel>.Instance.effectPictureList.Add(effectPicture);
            Singleton<PlanEffectModel>.Instance.effectOnePicList.Add(effectPicture);

            PlanEffectManager.Instance.CreateEffectPicItem(effectPicture, 1);
            SetPictureNumber();
        }
        else
        {
            Debug.Log("更新图片");
            UpdatePicture((view as PlanEffectView).effectContent, oldPic, effectPicture);
            UpdatePicture((view as PlanEffectView).panContent, oldPic, effectPicture);
            UpdatePicture((view as PlanEffectView).scrollContent, oldPic, effectPicture);
        }
    }

    /// <summary>
    /// Called from outside this controller for panoramas. It does the same three-content swap as a
    /// replacement.
    /// </summary>
    public void UpdatePmoPicInfo(EffectPicture oldPic, EffectPicture effectPicture)
    {

        Debug.Log("更新全景图片");
        UpdatePicture((view as PlanEffectView).effectContent, oldPic, effectPicture);
        UpdatePicture((view as PlanEffectView).panContent, oldPic, effectPicture);
        UpdatePicture((view as PlanEffectView).scrollContent, oldPic, effectPicture);
    }
    /// <summary>
    /// The tab handlers act only when their toggle turns on. Turning off is ignored, because the
    /// tab being turned on sets every panel itself.
    /// </summary>
    private void VRVideoTgChanged(bool arg0)
    {
        if (arg0)
        {

            (view as PlanEffectView).vRVideoPanel.gameObject.SetActive(true);
            (view as PlanEffectView).panoramaPanel.gameObject.SetActive(false);
            (view as PlanEffectView).effectPicturePanel.gameObject.SetActive(false);
            (view as PlanEffectView).planInfoPanel.gameObject.SetActive(false);
            (view as PlanEffectView).guideRawImage.gameObject.SetActive(true);
            (view as PlanEffectView).guideRawImage.uvRect = CameraControl.Instance.planEffectBehaviour.myCamera.rect;

            // The VR tab hides both picture lists instead of opening one with OpenPicItemList.
            PlanEffectManager.Instance.HideEffectAndPanPicList();
        }
    }

    private void CreateImageTgChanged(bool arg0)
    {
        if (arg0)
        {

            (view as PlanEffectView).vRVideoPanel.gameObject.SetActive(false);
            (view as PlanEffectView).panoramaPanel.gameObject.SetActive(true);
            (view as PlanEffectView).effectPicturePanel.gameObject.SetActive(false);
            (view as PlanEffectView).planInfoPanel.gameObject.SetActive(false);
            //传入ui
            PlanEffectManager.Instance.OpenPicItemList(2);
            (view as PlanEffectView).selectResolutionPanel.FillType(1);

            (view as PlanEffectView).guideRawImage.gameObject.SetActive(true);
            (view as PlanEffectView).guideRawImage.uvRect = CameraControl.Instance.planEffectBehaviour.myCamera.rect;
        }
    }

    private void EffectImageTgChanged(bool arg0)
    {
        if (arg0)
        {
            (view as PlanEffectView).vRVideoPanel.gameObject.SetActive(false);
            (view as PlanEffectView).panoramaPanel.gameObject.SetActive(false);
            (view as PlanEffectView).effectPicturePanel.gameObject.SetActive(true);
            (view as PlanEffectView).planInfoPanel.gameObject.SetActive(false);
            //传入ui
            PlanEffectManager.Instance.OpenPicItemList(1);
            (view as PlanEffectView).selectResolutionPanel.FillType(0);

            (view as PlanEffectView).guideRawImage.gameObject.SetActive(true);
            (view as PlanEffectView).guideRawImage.uvRect = CameraControl.Instance.planEffectBehaviour.myCamera.rect;
        }
    }

    private void PlanInfoChanged(bool arg0)
    {
        if (arg0)
        {
            // The info tab opens list 0 and hides the guide image, which the other three tabs
            // show.
            PlanEffectManager.Instance.OpenPicItemList(0);
            (view as PlanEffectView).vRVideoPanel.gameObject.SetActive(false);
            (view as PlanEffectView).panoramaPanel.gameObject.SetActive(false);
            (view as PlanEffectView).effectPicturePanel.gameObject.SetActive(false);
            (view as PlanEffectView).planInfoPanel.gameObject.SetActive(true);
            (view as PlanEffectView).guideRawImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only hides the page. DestroyView is where the picture items and camera mode are cleared.
    /// </summary>
    public void CloseClick()
    {
        Singleton<UIManager>.Instance.HideUI(UIType.PlanEffectView);
    }

    /// <summary>
    /// Mode 1 opens the tag manager panel for style, with the current style id as text. The chosen
    /// style returns through SureSytleBtnClickHandle.
    /// </summary>
    private void StyleModBtnClick()
    {
        Debug.Log("打开款式修改面板");

        (view as PlanEffectView).tagManagerPanel.gameObject.SetActive(true);
        (view as PlanEffectView).tagManagerPanel.FillInfo(1, (view as PlanEffectView).tagTgItem.GetComponent<Toggle>(), Singleton<PlanEffectModel>.Instance.styleId.ToString(),
            SureBtnClickHandle, SureSytleBtnClickHandle);
    }

    /// <summary>
    /// Mode 0 opens it for tags, with the current '_'-joined id string. The result returns through
    /// SureBtnClickHandle.
    /// </summary>
    private void TagModBtnClick()
    {
        Debug.Log("打开标签面板");

        (view as PlanEffectView).tagManagerPanel.gameObject.SetActive(true);
        (view as PlanEffectView).tagManagerPanel.FillInfo(0, (view as PlanEffectView).tagTgItem.GetComponent<Toggle>(), Singleton<PlanEffectModel>.Instance.tagStr,
            SureBtnClickHandle, SureSytleBtnClickHandle);
    }

    #endregion

    /// <summary>
    /// str is a '_'-joined list of tag ids; null or empty adds no items. One item is cloned per id,
    /// even when no tag matches or the id repeats, and an unmatched item keeps the template text.
    /// The names are appended to the template's own text.
    /// </summary>
    private void SetTagContent(string str)
    {
        Debug.Log("标签名为:" + str);
        if (string.IsNullOrEmpty(str))
            return;
        string[] tags = str.Split('_');

        GameObject go = (view as PlanEffectView).tagItem.gameObject;

        Singleton<TagManager>.Instance.GetTags(1, (tagsItem) =>
        {
            for (int i = 0; i < tags.Length; i++)
            {
                GameObject gop = GameObject.Instantiate(go, (view as PlanEffectView).tagContent);
                // int.Parse throws on a segment that is not a number, for example from a trailing
                // '_'.
                TagItem tag = tagsItem.Find(x => x.Id == int.Parse(tags[i]));
                if (tag != null)
                {
                    gop.transform.Find("Text").GetComponent<Text>().text += tag.Name;
                }
            }
        });
    }

    /// <summary>
    /// 0 means no style and adds no item. Any other id adds one item, which keeps the template text
    /// if no configured style has that id.
    /// </summary>
    private void SetStyleContent(int styleId)
    {
        //有可能为0
        if (styleId == 0)
        {
            return;
        }
        GameObject go = (view as PlanEffectView).tagItem.gameObject;
        GameObject gop = GameObject.Instantiate(go, (view as PlanEffectView).styleContent);
        if (ConfigHelper.Category.Styles.Find(x => x.Id == styleId) != null)
        {
            gop.transform.Find("Text").GetComponent<Text>().text = ConfigHelper.Category.Styles.Find(x => x.Id == styleId).Name;
        }
    }

    /// <summary>
    /// A null list returns before clearing, so the records already shown stay. Otherwise the list
    /// is rebuilt with one RecordItem per navway.
    /// </summary>
    private void SetRecordContent(List<Lanvafen.HouseBox.Models.Navway> navways)
    {
        if (navways == null)
        {
            return;
        }
        ClearContent((view as PlanEffectView).vRContent);

        for (int i = 0; i < navways.Count; i++)
        {
            GameObject go = (view as PlanEffectView).recordItem.gameObject;
            GameObject newGo = GameObject.Instantiate(go, (view as PlanEffectView).vRContent);
            RecordItem recordItem = newGo.GetComponent<RecordItem>();
            recordItem.FillInfo(navways[i]);
        }

    }
    /// <summary>
    /// Only the model's working copy changes. housePlanInfo keeps the saved tags until SaveBtnClick
    /// succeeds.
    /// </summary>
    private void SureBtnClickHandle(string str)
    {
        ClearContent((view as PlanEffectView).tagContent);
        Singleton<PlanEffectModel>.Instance.tagStr = str;
        SetTagContent(str);
    }

    /// <summary>
    /// Same as SureBtnClickHandle, but for the style id.
    /// </summary>
    private void SureSytleBtnClickHandle(Lanvafen.MelvoVio.Models.Style style)
    {
        ClearContent((view as PlanEffectView).styleContent);
        Singleton<PlanEffectModel>.Instance.styleId = style.Id;
        SetStyleContent(style.Id);
    }

    /// <summary>
    /// Destroys every child, deepest index first. Unity's Destroy takes effect at the end of the
    /// frame, so the children are still counted until then.
    /// </summary>
    private void ClearContent(Transform tra)
    {
        for (int i = tra.childCount - 1; i > -1; i--)
        {
            GameObject.Destroy(tra.GetChild(i).gameObject);
        }
    }

    public bool IsMove
    {
        get
        {
            return (view as PlanEffectView).isMove;
        }
    }
    public bool IsEnter
    {
        get
        {
            return (view as PlanEffectView).isEnter;
        }
    }
    /// <summary>
    /// Clears the manager's picture items, if the manager still exists, and leaves the plan effect
    /// camera mode before the base teardown.
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        if (PlanEffectManager.Instance != null)
        {
            PlanEffectManager.Instance.DeleteAllPicItem();
        }
        CameraControl.Instance.OpenPlanEffectView(false);
        base.DestroyView(callback);
    }
}
