using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View of EditPlanController (方案编辑): the plan's rendered pictures (filter by kind and
/// resolution, batch delete, sorting, cover choice) and its exhibition page (cover, facts,
/// description, rooms with their pictures, share code).
/// </summary>
public class EditPlanView : ViewPresenter
{
    public HousePlanInfo housePlanInfo;
    /// <summary>
    /// Set once the exhibition page was built, so it is built only the first time it opens.
    /// </summary>
    public bool isOpenedExhibitionSetView;

    [Header("Tabs")]
    public Button close;
    public Toggle renderImage;
    public Toggle exhibitionSet;
    public GameObject renderImageView;
    public GameObject exhibitionSetView;
    public RectTransform scrollViewContent;
    public RectTransform scrollViewBg;

    [Header("Rendered pictures")]
    public Toggle leftToggleGroupFirst;
    public Transform leftToggleGroup;
    public GameObject leftToggleGroupItem;
    public SupScrollView effectScrollView;
    public GameObject noRenderImageData;
    public Toggle effectInfoDrop;
    public GameObject effectInfoView;
    public Toggle allEffectImage;
    public Toggle effectImage;
    public Toggle panoramaImage;
    public Toggle resolutionDrop;
    public GameObject resolutionInfoView;
    public Toggle allResolution;
    public Toggle resolution2K;
    public Toggle resolution4K;
    public Toggle resolution8K;
    public GameObject panoramaTips;
    public Button panoramaColseBtn;

    [Header("Batch delete")]
    public Button batchDelete;
    public GameObject batchDeletePanel;
    public Toggle allSelect;
    public Text selectedNum;
    public Button cancelDelete;
    public Button confirmDelete;

    [Header("Sorting")]
    public Button imageSort;
    public GameObject imageSortPanel;
    public GameObject thumbSortingView;
    public RectTransform textureGroup;
    public Button cancelImageSort;
    public Button completeImageSort;

    [Header("Cover")]
    public RawImage coverImage;
    public Button setCoverButton;
    public Button setCoverHomeButton;
    public GameObject selectCoverImageView;
    public Transform selectCoverImageContent;
    public GameObject coverImageItem;
    public Button selectCoverCloseBtn;

    [Header("Exhibition")]
    public RawImage exhibitionImage;
    public Text exhibitionHouseInfo;
    public Text exhibitionLayoutInfo;
    public Text exhibitionAreaInfo;
    public InputField description;
    public Button exhibitionToHome;
    public Button goDecorateRe;
    public Button goDecorateEx;
    public Button enjoyPlan;
    public RawImage qrCodeRaw;
    public Toggle pubicImageToggle;
    public Toggle privateToggle;
    public Transform allPositionInfo;
    public GameObject positionItem;
    public RectTransform planNavigation;
    public Transform posToggleGroup;
    public Toggle posItemToggle;

    /// <summary>
    /// Saves housePlanInfo (its description among it) with the plan data it belongs to: the plan
    /// is fetched and stored again under the same id.
    /// </summary>
    public void SaveEditPlan()
    {
        HousePlanInfo info = housePlanInfo;
        if (info == null)
        {
            return;
        }
        APIHelper.GetHousePlan(info.Id, string.Empty, 0, (plan, status) =>
        {
            if (status == HTTPStatus.OK && plan != null)
            {
                APIHelper.SaveHousePlan(info, plan, null, (saved, s) =>
                {
                    if (s == HTTPStatus.OK && saved != null)
                    {
                        info.ModifyTime = saved.ModifyTime;
                    }
                });
            }
        });
    }
}
