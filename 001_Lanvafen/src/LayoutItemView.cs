/*
 * One cell of the house-layout list: FillItem stores the layout and estate id, asks
 * NewEstatesModel to load the layout thumbnail, and sets the name labels. Hovering over the cell
 * shows a mask overlay, and leaving hides it. The info button opens the layout works view for this
 * layout. The add button checks capacity, fetches the layout's plan info, and then either sends
 * the picture out as a unit-map download or opens the saved plan for editing and closes the
 * estates view.
 */
using Lanvafen;
using System;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
public class LayoutItemView : ViewPresenter
{
    public RawImage rawImage;
    public Text layoutName;
    public Text cityName;
    public ButtonView info;
    public GameObject mask;
    public Button addBtn;
    private HouseLayout houseLayout;
    private int estatesID;
    /// <summary>
    /// Id of the layout most recently filled into this cell. The thumbnail callback compares
    /// against it, so a late load for an earlier layout cannot overwrite the image if the cell has
    /// been refilled before that load finished.
    /// </summary>
    private string sendName;
    protected override void WhenAwake()
    {
        base.WhenAwake();
        info.button.onClick.AddListener(InfoClick);
        UIClickListener.Get(gameObject).MouseEnterHandler = MaskMouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = MaskMouseExit;
        addBtn.onClick.AddListener(addBtnClick);
        // The overlay starts hidden and is only shown by the mouse-enter handler.
        mask.SetActive(false);
    }

    public void FillItem(HouseLayout houseLayout, int index, int estatesID)
    {
        this.houseLayout = houseLayout;
        this.estatesID = estatesID;
        sendName = houseLayout.Id.ToString();
        Singleton<NewEstatesModel>.Instance.LoadTexture(index, houseLayout.Thumb, houseLayout.Id.ToString(), rawImage, (text, name) =>
        {
            if (sendName.Equals(name))
            {
                rawImage.texture = text;
                rawImage.SetNativeSize();
                var size = rawImage.rectTransform.sizeDelta;
                // Width is fixed at 436 and the height keeps the texture's aspect ratio; for
                // example, a native size of 872x654 gives 436 / 872 * 654 = 327, so the image
                // becomes 436x327.
                rawImage.rectTransform.sizeDelta = new Vector2(436, 436 / size.x * size.y);
            }
            else
            {

            }
        });
        layoutName.text = houseLayout.Name;
        cityName.text = houseLayout.Layout;
    }

    private void MaskMouseExit(GameObject obj)
    {
        mask.gameObject.SetActive(false);
    }

    private void addBtnClick()
    {
        mask.gameObject.SetActive(false);
        // When the capacity check fails, nothing is requested and the click only hides the mask.
        if (Singleton<MainModel>.Instance.CheckCapacity())
        {
            Lanvafen.MelvoVio.APIHelper.GetHouseLayoutPlanInfo(houseLayout.Id, (info, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    // An empty plan Id means there is no saved plan, so only the picture, if there
                    // is one, is sent out for download as a unit map.
                    if (string.IsNullOrEmpty(info.Id))
                    {
                        if (!string.IsNullOrEmpty(info.Picture))
                        {
                            EventDispatcher.TriggerEvent<string, HousePlanInfo>(MyEventType.DownLoadUnitMap, info.Picture, info);
                        }
                    }
                    else
                    {
                        Lanvafen.MelvoVio.APIHelper.GetHouseLayoutPlan(info.Id, (_plan, s) =>
                        {
                            if (s == HTTPStatus.OK)
                            {
                                // Even when a saved plan exists, a picture with Scale 0 takes the
                                // download path instead of opening the plan.
                                if (!string.IsNullOrEmpty(info.Picture) && info.Scale == 0)
                                {
                                    EventDispatcher.TriggerEvent<string, HousePlanInfo>(MyEventType.DownLoadUnitMap, info.Picture, info);
                                }
                                else
                                {
                                    // Decorations in the fetched plan are cleared before it is
                                    // opened, and the default layout decorations are added after
                                    // it is opened.
                                    _plan.DecorateList.Clear();
                                    (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign, null, true);
                                    GlobalFunc.OpenPlan(info, _plan, true);
                                    Singleton<DefaultDecorateManager>.Instance.AddDefaultLayoutDecorate();
                                    Singleton<UIManager>.Instance.DestroyUI(UIType.NewEstatesView);
                                }
                            }
                        });
                    }
                }
            });
        }
    }

    private void MaskMouseEnter(GameObject obj)
    {
        mask.gameObject.SetActive(true);
    }

    private void InfoClick()
    {
        // The layout and estate id are passed to the view; once it is shown, it is refreshed and
        // moved to the last depth.
        Singleton<UIManager>.Instance.ShowUI(UIType.NewLayoutWorksView, () =>
        {
            Singleton<UIManager>.Instance.Refresh(UIType.NewLayoutWorksView);
            Singleton<UIManager>.Instance.SetUIDepth(UIType.NewLayoutWorksView, UIDepth.LastDepth);
        }, houseLayout, estatesID);
    }
}
