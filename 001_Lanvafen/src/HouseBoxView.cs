/*
 * A popup menu of six buttons inside the UploadModelBack panel forwards each choice to
 * NewPurePersonalController. WhenAwake finds the buttons by child name and attaches
 * UIClickListener handlers. Hovering a button shows its Image and scales it to 1.2; leaving hides
 * the Image and scales it back to 1. A click on a button calls the matching controller method,
 * then ChangeHouseBoxState(false), then destroys this UI; a left click outside the panel does only
 * the last two steps.
 */
using DG.Tweening;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
public class HouseBoxView : ViewPresenter
{
    /// <summary>
    /// Most of these references are filled by name lookups in WhenAwake, which overwrite any values
    /// set in the inspector.
    /// </summary>
    public Transform uploadModelBack;
    public Button startDesign;
    public Button modelBaseBtn;
    public Button planBaseBtn;
    public Button imageBaseBtn;
    public Button videoBtn;
    public Button closeBtn;
    public Button homeBtn;

    public Color normalColor = new Vector4(1, 1, 1, 0.19607843f);
    public Color selectColor = new Vector4(0.98039216f, 0.54901963f, 0.07450981f, 1);

    protected override void WhenAwake()
    {
        // Lookups use exact child names; if UploadModelBack or a button is missing, the next Find
        // or GetComponent call throws and no handlers are attached.
        uploadModelBack = transform.Find("UploadModelBack");
        startDesign = uploadModelBack.Find("StartDesign").GetComponent<Button>();
        modelBaseBtn = uploadModelBack.Find("ModelBaseBtn").GetComponent<Button>();
        planBaseBtn = uploadModelBack.Find("PlanBaseBtn").GetComponent<Button>();
        imageBaseBtn = uploadModelBack.Find("ImageBaseBtn").GetComponent<Button>();
        videoBtn = uploadModelBack.Find("VideoBtn").GetComponent<Button>();
        homeBtn = uploadModelBack.Find("HomeBtn").GetComponent<Button>();
        // Handlers are assigned rather than added, so running this again replaces them instead of
        // stacking duplicates.
        UIClickListener.Get(startDesign.gameObject).ClickHandler = StartDesignClickHandler;
        UIClickListener.Get(modelBaseBtn.gameObject).ClickHandler = ModelBaseClickHandler;
        UIClickListener.Get(planBaseBtn.gameObject).ClickHandler = PlanBaseClickHandler;
        UIClickListener.Get(imageBaseBtn.gameObject).ClickHandler = ImageBaseClickHandler;
        UIClickListener.Get(videoBtn.gameObject).ClickHandler = VideoClickHandler;
        UIClickListener.Get(homeBtn.gameObject).ClickHandler =HomeBtnClickHandler;
        // Enter and exit handlers are paired per button, so a button's Image is shown only between
        // pointer enter and exit.
        UIClickListener.Get(startDesign.gameObject).MouseEnterHandler = StartDesignEnterHandler;
        UIClickListener.Get(startDesign.gameObject).MouseExitHandler = StartDesignExitHandler;
        UIClickListener.Get(modelBaseBtn.gameObject).MouseEnterHandler = ModelBaseEnterHandler;
        UIClickListener.Get(modelBaseBtn.gameObject).MouseExitHandler = ModelBaseExitHandler;
        UIClickListener.Get(planBaseBtn.gameObject).MouseEnterHandler = PlanBaseEnterHandler;
        UIClickListener.Get(planBaseBtn.gameObject).MouseExitHandler = PlanBaseExitHandler;
        UIClickListener.Get(imageBaseBtn.gameObject).MouseEnterHandler = ImageBaseEnterHandler;
        UIClickListener.Get(imageBaseBtn.gameObject).MouseExitHandler = ImageBaseExitHandler;
        UIClickListener.Get(videoBtn.gameObject).MouseEnterHandler = VideoEnterHandler;
        UIClickListener.Get(videoBtn.gameObject).MouseExitHandler = VideoExitHandler;
        UIClickListener.Get(homeBtn.gameObject).MouseEnterHandler = HomeBtnEnterHandler;
        UIClickListener.Get(homeBtn.gameObject).MouseExitHandler = HomeBtnExitHandler;
    }

    private void Update()
    {
        // The LoadedUI check keeps this from acting when HouseBoxView is not loaded in UIManager.
        if (Input.GetMouseButtonDown(0)&& Singleton<UIManager>.Instance.LoadedUI(UIType.HouseBoxView))
        {
            // Only a miss callback is given, so clicks inside the panel, including on its buttons,
            // are left to the button handlers.
            UIUtility.IsHitUI(uploadModelBack, null, () => {
                (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ChangeHouseBoxState(false);
                Singleton<UIManager>.Instance.DestroyUI(UIType.HouseBoxView);
            });
        }
    }

    /// <summary>
    /// Each Exit handler reverses its paired Enter handler: the Image is hidden again and the scale
    /// tweens back to 1 over 0.3 seconds.
    /// </summary>
    private void HomeBtnExitHandler(GameObject obj)
    {
        homeBtn.GetComponent<Image>().enabled = false;
        homeBtn.transform.DOScale(Vector2.one, 0.3f).Play();
    }

    /// <summary>
    /// Enter shows the button's Image as a highlight and tweens the scale to 1.2 over 0.3 seconds;
    /// each other button repeats this pair.
    /// </summary>
    private void HomeBtnEnterHandler(GameObject obj)
    {
        homeBtn.GetComponent<Image>().enabled = true;
        homeBtn.transform.DOScale(new Vector2(1.2f, 1.2f), 0.3f).Play();
    }
    private void VideoExitHandler(GameObject obj)
    {
        videoBtn.GetComponent<Image>().enabled = false;
        videoBtn.transform.DOScale(Vector2.one, 0.3f).Play();
    }

    private void VideoEnterHandler(GameObject obj)
    {
        videoBtn.GetComponent<Image>().enabled = true;
        videoBtn.transform.DOScale(new Vector2(1.2f, 1.2f), 0.3f).Play();
    }

    private void StartDesignExitHandler(GameObject obj)
    {
        startDesign.GetComponent<Image>().enabled = false;
        startDesign.transform.DOScale(Vector2.one, 0.3f).Play();
    }

    private void StartDesignEnterHandler(GameObject obj)
    {
        startDesign.GetComponent<Image>().enabled = true;
        startDesign.transform.DOScale(new Vector2(1.2f, 1.2f), 0.3f).Play();
    }

    private void ImageBaseExitHandler(GameObject obj)
    {
        imageBaseBtn.GetComponent<Image>().enabled = false;
        imageBaseBtn.transform.DOScale(Vector2.one, 0.3f).Play();
    }

    private void ImageBaseEnterHandler(GameObject obj)
    {
        imageBaseBtn.GetComponent<Image>().enabled = true;
        imageBaseBtn.transform.DOScale(new Vector2(1.2f, 1.2f), 0.3f).Play();
    }

    private void PlanBaseExitHandler(GameObject obj)
    {
        planBaseBtn.GetComponent<Image>().enabled = false;
        planBaseBtn.transform.DOScale(Vector2.one, 0.3f).Play();
    }

    private void PlanBaseEnterHandler(GameObject obj)
    {
        planBaseBtn.GetComponent<Image>().enabled = true;
        planBaseBtn.transform.DOScale(new Vector2(1.2f, 1.2f), 0.3f).Play();
    }

    private void ModelBaseExitHandler(GameObject obj)
    {
        modelBaseBtn.GetComponent<Image>().enabled = false;
        modelBaseBtn.transform.DOScale(Vector2.one, 0.3f).Play();
    }

    private void ModelBaseEnterHandler(GameObject obj)
    {
        modelBaseBtn.GetComponent<Image>().enabled = true;
        modelBaseBtn.transform.DOScale(new Vector2(1.2f, 1.2f), 0.3f).Play();
    }

    private void CloseClickHandler(GameObject obj)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ChangeHouseBoxState(false);
        Singleton<UIManager>.Instance.DestroyUI(UIType.HouseBoxView);

    }
    /// <summary>
    /// Every registered click handler keeps this order: controller action first, then
    /// ChangeHouseBoxState(false), then DestroyUI, so the controller acts while this view still
    /// exists.
    /// </summary>
    private void HomeBtnClickHandler(GameObject obj)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).HomeBtnClick();
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ChangeHouseBoxState(false);
        Singleton<UIManager>.Instance.DestroyUI(UIType.HouseBoxView);
    }

    /// <summary>
    /// Unlike the other buttons, video calls no controller action; it closes the box first and then
    /// opens the recording folder.
    /// </summary>
    private void VideoClickHandler(GameObject obj)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ChangeHouseBoxState(false);
        Singleton<UIManager>.Instance.DestroyUI(UIType.HouseBoxView);
        // Opens the recorder's current path through the system shell, or a fixed drive path when
        // RecordManager.Instance is null.
        Process.Start(RecordManager.Instance == null ? "D:\\Recording" : RecordManager.Instance.curPath);

    }

    private void StartDesignClickHandler(GameObject obj)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).StartDeginBtnClick();
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ChangeHouseBoxState(false);
        Singleton<UIManager>.Instance.DestroyUI(UIType.HouseBoxView);
    }

    private void ImageBaseClickHandler(GameObject obj)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ImageBtnClick();
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ChangeHouseBoxState(false);
        Singleton<UIManager>.Instance.DestroyUI(UIType.HouseBoxView);
    }

    /// <summary>
    /// The plan button maps to the controller's MyDesignBtnClick.
    /// </summary>
    private void PlanBaseClickHandler(GameObject obj)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).MyDesignBtnClick();
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ChangeHouseBoxState(false);
        Singleton<UIManager>.Instance.DestroyUI(UIType.HouseBoxView);
    }

    private void ModelBaseClickHandler(GameObject obj)
    {
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ModelBtnClick();
        (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).ChangeHouseBoxState(false);
        Singleton<UIManager>.Instance.DestroyUI(UIType.HouseBoxView);
    }
}
