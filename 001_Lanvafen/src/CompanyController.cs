/*
 * Loads the current workspace's company into the page, lets the user replace or clear its
 * pictures, and sends the edited record back. SetView wires the buttons and calls FillDetail,
 * which fetches a CompanyDetail into detail and fills the view. Each picture button goes through
 * PickPicture, which uploads the cropped texture and writes the returned link into detail; the
 * city is held in cityId. Save copies name and city into detail and sends it. Until the first
 * fetch succeeds detail is null, so uploads change nothing and Save returns at once.
 */
using System;
using System.Collections.Generic;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Company branding page (企业信息): name, city, company logo, splash logo, three banners and home
/// logo of the workspace's company. Each picture is picked and cropped locally, uploaded at once,
/// and the addresses are sent together with Save.
/// </summary>
public class CompanyController : UIController
{
    /// <summary>
    /// Null until GetCompanyDetail succeeds; after that its Banners list is never null.
    /// </summary>
    private CompanyDetail detail;
    /// <summary>
    /// Kept apart from detail so that picking a city changes nothing sent until Save copies it
    /// over.
    /// </summary>
    private int cityId;
    /// <summary>
    /// Created per view; PickPicture replaces its callback on each pick, so only the latest pick's
    /// handler runs.
    /// </summary>
    private GetLocalPic getLocalPic;
    /// <summary>
    /// The home logo shown on the personal page; kept here so it can be read with no view loaded.
    /// </summary>
    private Texture homeLogo;

    public CompanyController() : base(UIType.CompanyView, UILayer.Forward, UIDepth.LastDepth) { }

    protected override void SetView()
    {
        if (view != null)
        {
            CompanyView companyView = view as CompanyView;
            companyView.back.AddClickListener(Back);
            companyView.close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            companyView.setCompanyLogo.onClick.AddListener(SetCompanyLogo);
            companyView.lunchLogoBtn.onClick.AddListener(SetLaunchLogo);
            companyView.bannersBtn1.onClick.AddListener(SetBanner1);
            companyView.bannersBtn2.onClick.AddListener(SetBanner2);
            companyView.bannersBtn3.onClick.AddListener(SetBanner3);
            companyView.homelogoBtn.onClick.AddListener(SetHomeLogo);
            companyView.deleBtn1.onClick.AddListener(DeleteBanner1);
            companyView.deleBtn2.onClick.AddListener(DeleteBanner2);
            companyView.deleBtn3.onClick.AddListener(DeleteBanner3);
            companyView.setBgColor.onClick.AddListener(SetBgColor);
            companyView.launchPlay.onClick.AddListener(LaunchPlay);
            companyView.saveBtn.onClick.AddListener(Save);
            companyView.doubledropbox.selectObjAction = SelectCity;
            getLocalPic = new GetLocalPic();
            FillDetail();
            base.SetView();
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            CompanyView companyView = view as CompanyView;
            companyView.back.RemoveClickListener(Back);
            companyView.close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            companyView.setCompanyLogo.onClick.RemoveListener(SetCompanyLogo);
            companyView.lunchLogoBtn.onClick.RemoveListener(SetLaunchLogo);
            companyView.bannersBtn1.onClick.RemoveListener(SetBanner1);
            companyView.bannersBtn2.onClick.RemoveListener(SetBanner2);
            companyView.bannersBtn3.onClick.RemoveListener(SetBanner3);
            companyView.homelogoBtn.onClick.RemoveListener(SetHomeLogo);
            companyView.deleBtn1.onClick.RemoveListener(DeleteBanner1);
            companyView.deleBtn2.onClick.RemoveListener(DeleteBanner2);
            companyView.deleBtn3.onClick.RemoveListener(DeleteBanner3);
            companyView.setBgColor.onClick.RemoveListener(SetBgColor);
            companyView.launchPlay.onClick.RemoveListener(LaunchPlay);
            companyView.saveBtn.onClick.RemoveListener(Save);
            // Cleared so the dropdown no longer calls SelectCity on a controller whose view is
            // gone.
            companyView.doubledropbox.selectObjAction = null;
        }
        // Picked pictures belong to this page; they are released with it.
        if (getLocalPic != null)
        {
            getLocalPic.Destroy();
            getLocalPic = null;
        }
        base.DestroyView(callback);
    }

    /// <summary>
    /// The company's home logo, or null before one was loaded or picked.
    /// </summary>
    public Texture RefRawImage()
    {
        return homeLogo;
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    /// <summary>
    /// Reads the company of the current workspace and shows its name, city and pictures; a
    /// picture the company has not set keeps the default one of the same slot.
    /// </summary>
    private void FillDetail()
    {
        // With no workspace or company id no request is made, detail stays null and Save does
        // nothing.
        if (UserHelper.Workspace == null || string.IsNullOrEmpty(UserHelper.Workspace.CompanyId))
        {
            return;
        }
        Lanvafen.HouseBox.APIHelper.DoWaiting();
        Lanvafen.HouseBox.APIHelper.GetCompanyDetail(UserHelper.Workspace.CompanyId, (r, s) =>
        {
            // On a failed request, or if the view closed while waiting, nothing is filled and
            // detail keeps its old value.
            if (s != HTTPStatus.OK || r == null || view == null)
            {
                return;
            }
            detail = r;
            // Normalised to an empty list so BannerAt and SetBanner can index it without null
            // checks.
            if (detail.Banners == null)
            {
                detail.Banners = new List<string>();
            }
            CompanyView companyView = view as CompanyView;
            companyView.companyName.text = detail.Name;
            cityId = detail.CityId;
            // The dropdown turns the stored id into the city name shown.
            companyView.togCity.text = companyView.doubledropbox.IdFindCity(detail.CityId);
            // The last argument indexes DefaultRawlist: 0 company logo, 1 splash logo, 2 to 4
            // banners, 5 home logo; DeleteBanner relies on banner slot plus 2.
            SetPicture(RawImageFlag.HomeLogo, detail.Logo, companyView.companyLogoRaw, 0);
            SetPicture(RawImageFlag.lacunch, detail.SplashLogo, companyView.lunchLogoRaw, 1);
            SetPicture(RawImageFlag.banner, BannerAt(0), companyView.bannersRaw1, 2);
            SetPicture(RawImageFlag.banner, BannerAt(1), companyView.bannersRaw2, 3);
            SetPicture(RawImageFlag.banner, BannerAt(2), companyView.bannersRaw3, 4);
            SetPicture(RawImageFlag.HomeLogo, detail.HomeLogo, companyView.homelogoRaw, 5);
            // Each banner's mask is active only when that slot has an address.
            companyView.Mask1.SetActive(!string.IsNullOrEmpty(BannerAt(0)));
            companyView.Mask2.SetActive(!string.IsNullOrEmpty(BannerAt(1)));
            companyView.Mask3.SetActive(!string.IsNullOrEmpty(BannerAt(2)));
            if (!string.IsNullOrEmpty(detail.HomeLogo))
            {
                // Loaded here so RefRawImage can return the home logo without the view.
                homeLogo = Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.HomeLogo, detail.HomeLogo, false, Priority.Normal);
            }
        });
    }

    private string BannerAt(int index)
    {
        // Missing slots read as empty: with Banners ["a"], BannerAt(2) returns string.Empty, so
        // Save always has three banner values.
        return detail != null && detail.Banners != null && detail.Banners.Count > index ? detail.Banners[index] : string.Empty;
    }

    private void SetBanner(int index, string address)
    {
        // Pads with empty strings up to the slot: Banners ["a"] and SetBanner(2, "x") become ["a",
        // "", "x"]. Needs detail to be loaded.
        while (detail.Banners.Count <= index)
        {
            detail.Banners.Add(string.Empty);
        }
        detail.Banners[index] = address;
    }

    private void SetPicture(RawImageFlag flag, string address, RawImage raw, int defaultIndex)
    {
        CompanyView companyView = view as CompanyView;
        if (!string.IsNullOrEmpty(address))
        {
            // With no address and no default for the index, raw keeps whatever texture it had.
            Singleton<RawImageManager>.Instance.SetRawImage(flag, address, raw);
        }
        else if (companyView.DefaultRawlist != null && companyView.DefaultRawlist.Count > defaultIndex)
        {
            raw.texture = companyView.DefaultRawlist[defaultIndex];
        }
    }

    private void SelectCity(int id, string name)
    {
        // Only cityId changes here; detail.CityId is written on Save.
        cityId = id;
        (view as CompanyView).togCity.text = name;
    }

    /// <summary>
    /// Lets the user pick a picture cropped to width x height, shows it in raw, uploads it and
    /// hands the uploaded address to done.
    /// </summary>
    private void PickPicture(int width, int height, RawImage raw, Action<string, Texture2D> done)
    {
        getLocalPic.callback = tex =>
        {
            // If the view closed before the pick returned, nothing is shown or uploaded.
            if (view == null)
            {
                return;
            }
            // The picture is shown before the upload; if the upload fails it stays shown while
            // detail keeps the old address, so Save sends the old one.
            raw.texture = tex;
            Lanvafen.MelvoVio.APIHelper.DoWaiting();
            Lanvafen.MelvoVio.APIHelper.UploadFile(tex.EncodeToPNG(), ".png", (address, status) =>
            {
                if (status == HTTPStatus.OK && address != null && detail != null)
                {
                    done(address.Link, tex);
                }
            });
        };
        // The crop size differs per slot: 256 x 256 for both logos, 512 x 512 for the splash logo,
        // 1920 x 600 for banners.
        getLocalPic.SelectFilePic(width, height);
    }

    private void SetCompanyLogo()
    {
        PickPicture(256, 256, (view as CompanyView).companyLogoRaw, (link, tex) => detail.Logo = link);
    }

    private void SetLaunchLogo()
    {
        PickPicture(512, 512, (view as CompanyView).lunchLogoRaw, (link, tex) => detail.SplashLogo = link);
    }

    private void SetBanner1()
    {
        // The mask turns on only once the upload succeeded, not when the picture is first shown.
        PickPicture(1920, 600, (view as CompanyView).bannersRaw1, (link, tex) => { SetBanner(0, link); (view as CompanyView).Mask1.SetActive(true); });
    }

    private void SetBanner2()
    {
        PickPicture(1920, 600, (view as CompanyView).bannersRaw2, (link, tex) => { SetBanner(1, link); (view as CompanyView).Mask2.SetActive(true); });
    }

    private void SetBanner3()
    {
        PickPicture(1920, 600, (view as CompanyView).bannersRaw3, (link, tex) => { SetBanner(2, link); (view as CompanyView).Mask3.SetActive(true); });
    }

    private void SetHomeLogo()
    {
        PickPicture(256, 256, (view as CompanyView).homelogoRaw, (link, tex) =>
        {
            detail.HomeLogo = link;
            // The picked texture itself is kept, so RefRawImage needs no reload of the new
            // address.
            homeLogo = tex;
        });
    }

    /// <summary>
    /// Clears one banner slot: its address is emptied and the slot shows its default picture.
    /// </summary>
    private void DeleteBanner(int index, RawImage raw, GameObject mask)
    {
        // Before details are loaded only the slot's picture and mask are cleared.
        if (detail != null)
        {
            SetBanner(index, string.Empty);
        }
        // Banner slot 0 to 2 maps to default pictures 2 to 4.
        SetPicture(RawImageFlag.banner, string.Empty, raw, index + 2);
        mask.SetActive(false);
    }

    private void DeleteBanner1()
    {
        DeleteBanner(0, (view as CompanyView).bannersRaw1, (view as CompanyView).Mask1);
    }

    private void DeleteBanner2()
    {
        DeleteBanner(1, (view as CompanyView).bannersRaw2, (view as CompanyView).Mask2);
    }

    private void DeleteBanner3()
    {
        DeleteBanner(2, (view as CompanyView).bannersRaw3, (view as CompanyView).Mask3);
    }

    /// <summary>
    /// Opens the colour list; CompanyView fades it out again on a click elsewhere.
    /// </summary>
    private void SetBgColor()
    {
        CompanyView companyView = view as CompanyView;
        companyView.itemColor.gameObject.SetActive(true);
        // Alpha is set to 1 so the list is visible even if an earlier fade left it transparent.
        companyView.itemColor.GetComponent<ViewPresenter>().ViewGroup.alpha = 1;
    }

    /// <summary>
    /// Previews the launch screen with the splash logo chosen here.
    /// </summary>
    private void LaunchPlay()
    {
        // Passes whatever lunchLogoRaw shows: a freshly picked, not yet saved logo, or the default
        // picture.
        Singleton<UIManager>.Instance.ShowUI(UIType.LaunchView, null, (view as CompanyView).lunchLogoRaw.texture);
    }

    /// <summary>
    /// Sends name, city and every picture address; an empty name is refused before any request.
    /// </summary>
    private void Save()
    {
        CompanyView companyView = view as CompanyView;
        // Nothing can be saved before the company was loaded.
        if (detail == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(companyView.companyName.text))
        {
            // An empty name shows an error and sends nothing; detail keeps its previous name.
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_CompanyName);
            return;
        }
        // Name and city enter detail only here, just before sending.
        detail.Name = companyView.companyName.text;
        detail.CityId = cityId;
        Lanvafen.HouseBox.APIHelper.DoWaiting();
        // SplashBg is sent back unchanged as it was loaded; this page has no control for it.
        Lanvafen.HouseBox.APIHelper.ModifyCompanyDetail(detail.Id, detail.Name, detail.CityId, detail.Logo, detail.SplashLogo, detail.SplashBg,
            BannerAt(0), BannerAt(1), BannerAt(2), detail.HomeLogo, (e, s) =>
            {
                // After a successful save the personal page refreshes through SetLogn, only if
                // that page is loaded; a failed save is not handled here.
                if (s == HTTPStatus.OK && Singleton<UIManager>.Instance.LoadedUI(UIType.NewPurePersonalView))
                {
                    (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).SetLogn();
                }
            });
    }
}
