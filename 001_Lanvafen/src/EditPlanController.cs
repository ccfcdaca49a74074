/*
 * Drives a plan-editing screen that lists a house plan's rendered pictures and groups them by room
 * name. It lets the user filter, batch delete, reorder, pick a cover, edit descriptions and add
 * the plan to the designer's home page. PassValue stores the plan on the view, and
 * UpdateEffectPictureList loads the gallery into three collections: the full list, a dictionary
 * keyed by room name, and the filtered list that the recycled scroll view reads through
 * FillItemsHandler. The filter handlers rebuild the filtered list from three filter fields, and
 * every delete path keeps the three collections and the room labels in step. SetView has to run
 * before PassValue, because everything else reads editPlanView.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 编辑方案
/// </summary>
public class EditPlanController : UIController
{

	/// <summary>
	/// NormalColor and SelectColor are label colors for an unselected and a chosen option.
	/// EnterColor and ExitColor are the hover and resting backgrounds of dropdown options.
	/// </summary>
	private Color NormalColor = new Color(255 / 255f, 255 / 255f, 255 / 255f);
	private Color SelectColor = new Color(250 / 255f, 140 / 255f, 19 / 255f);
	private Color EnterColor = new Color(37 / 255f, 37 / 255f, 37 / 255f);
	private Color ExitColor = new Color(51 / 255f, 51 / 255f, 51 / 255f);


	/// <summary>
	/// True only between BatchDeleteHandler and ConfirmDeleteHandler or CancelDeleteHandler.
	/// SetView resets it to false.
	/// </summary>
	public bool isSelectStatus;
	/// <summary>
	/// Every picture of the plan, in the gallery order the server returns. The same
	/// EffectPictureDto instances also sit in the dictionary and in the shown list, so a selection
	/// flag set through one is seen through the others.
	/// </summary>
	public List<EffectPictureDto> editPlanEffectItemList = new List<EffectPictureDto>();
	/// <summary>
	/// Pictures grouped by EffectPicture.Name, which serves as the room key. A key exists only
	/// while its list is non-empty: both delete paths remove the key and its left label together
	/// when the last picture goes.
	/// </summary>
	public Dictionary<string, List<EffectPictureDto>> editPlanEffectItemDic = new Dictionary<string, List<EffectPictureDto>>();
	/// <summary>
	/// The subset currently shown. FillItemsHandler indexes it directly, so the scroll view is
	/// refreshed with its Count after every change.
	/// </summary>
	public List<EffectPictureDto> editPlanEffectScrollViewList = new List<EffectPictureDto>();
	/// <summary>
	/// Dropdown label texts captured in SetView. They are restored when the "all" option is chosen
	/// again.
	/// </summary>
	private string oldDropImageType;
	private string oldDropResolution;
	/// <summary>
	/// "0" means no filter. posFilter holds a room name, imageTypeFilter holds "1" or "2", and
	/// resolutionFilter holds "2K", "4K" or "8K".
	/// </summary>
	private string posFilter = "0";
	private string imageTypeFilter = "0";
	private string resolutionFilter = "0";

	/// <summary>
	/// Thumbnail cell width, cell height and column count for the sort grid. CalculationTheBestNum
	/// writes them and InstanceCell reads them.
	/// </summary>
	private int perWidth;
	private int perHeight;
	private int verticalNum;

	/// <summary>
	/// The picture whose description field was last clicked in the exhibition view.
	/// WriteDescriptionOnEndEditHandler sends the edited text for this picture.
	/// </summary>
	private EffectPicture effectPicture;

	private EditPlanView editPlanView;
	/// <summary>
	/// Set during loading to the picture flagged IsCover. When several pictures carry the flag, the
	/// last one in gallery order wins.
	/// </summary>
	public EffectPicture effectPictureIsCover;
	public EditPlanController() : base(UIType.EditPlanView, UILayer.Top, UIDepth.Back)
	{

	}

	/// <summary>
	/// When args[0] is present, the as-cast stores it on the view, or stores null if it is not a
	/// HousePlanInfo. In every case the gallery is then reloaded for the view's current plan, which
	/// needs editPlanView from SetView.
	/// </summary>
	public override void PassValue(params object[] args)
	{
		if (args.Length > 0)
		{
			editPlanView.housePlanInfo = args[0] as HousePlanInfo;
		}
		UpdateEffectPictureList();
	}


	/// <summary>
	/// Runs only when a view exists. It resets batch mode, caches the dropdown labels, binds the
	/// scroll view filler and attaches the click, hover and edit handlers. GoDecorateHandler is
	/// shared by two buttons, and so is SetCoverButtonHandler.
	/// </summary>
	protected override void SetView()
	{
		if (view != null)
		{
			isSelectStatus = false;

			editPlanView = this.View as EditPlanView;
			// These labels are read before any option handler writes them, so
			// AllEffectImageHandler and AllResolutionHandler can restore the original prompt.
			oldDropImageType = editPlanView.effectInfoDrop.GetComponentInChildren<Text>().text;
			oldDropResolution = editPlanView.resolutionDrop.GetComponentInChildren<Text>().text;

			// The scroll view calls this filler with a row index and the row's transform.
			editPlanView.effectScrollView.FillItem = FillItemsHandler;
			UIClickListener.Get(editPlanView.close.gameObject).ClickHandler = CloseViewHandler;
			UIClickListener.Get(editPlanView.batchDelete.gameObject).ClickHandler = BatchDeleteHandler;
			UIClickListener.Get(editPlanView.allSelect.gameObject).ClickHandler = AllSelectHandler;
			UIClickListener.Get(editPlanView.cancelDelete.gameObject).ClickHandler = CancelDeleteHandler;
			UIClickListener.Get(editPlanView.confirmDelete.gameObject).ClickHandler = ConfirmDeleteHandler;
			UIClickListener.Get(editPlanView.imageSort.gameObject).ClickHandler = ImageSortHandler;
			UIClickListener.Get(editPlanView.cancelImageSort.gameObject).ClickHandler = CancelImageSortHandler;
			UIClickListener.Get(editPlanView.completeImageSort.gameObject).ClickHandler = CompleteImageSortHandler;
			UIClickListener.Get(editPlanView.renderImage.gameObject).ClickHandler = RenderImageHandler;
			UIClickListener.Get(editPlanView.exhibitionSet.gameObject).ClickHandler = ExhibitionSetHandler;
			UIClickListener.Get(editPlanView.effectInfoDrop.gameObject).ClickHandler = EffectInfoDropHandler;
			UIClickListener.Get(editPlanView.resolutionDrop.gameObject).ClickHandler = ResolutionDropHandler;
			UIClickListener.Get(editPlanView.allEffectImage.gameObject).ClickHandler = AllEffectImageHandler;
			UIClickListener.Get(editPlanView.effectImage.gameObject).ClickHandler = EffectImageHandler;
			UIClickListener.Get(editPlanView.panoramaImage.gameObject).ClickHandler = PanoramaImageHandler;
			UIClickListener.Get(editPlanView.allEffectImage.gameObject).MouseEnterHandler = AllEffectImageEnterHandler;
			UIClickListener.Get(editPlanView.effectImage.gameObject).MouseEnterHandler = EffectImageEnterHandler;
			UIClickListener.Get(editPlanView.panoramaImage.gameObject).MouseEnterHandler = PanoramaImageEnterHandler;
			UIClickListener.Get(editPlanView.allEffectImage.gameObject).MouseExitHandler = AllEffectImageExitHandler;
			UIClickListener.Get(editPlanView.effectImage.gameObject).MouseExitHandler = EffectImageExitHandler;
			UIClickListener.Get(editPlanView.panoramaImage.gameObject).MouseExitHandler = PanoramaImageExitHandler;
			UIClickListener.Get(editPlanView.allResolution.gameObject).ClickHandler = AllResolutionHandler;
			UIClickListener.Get(editPlanView.resolution2K.gameObject).ClickHandler = Resolution2KHandler;
			UIClickListener.Get(editPlanView.resolution4K.gameObject).ClickHandler = Resolution4KHandler;
			UIClickListener.Get(editPlanView.resolution8K.gameObject).ClickHandler = Resolution8KHandler;
			UIClickListener.Get(editPlanView.allResolution.gameObject).MouseEnterHandler = AllResolutionEnterHandler;
			UIClickListener.Get(editPlanView.resolution2K.gameObject).MouseEnterHandler = Resolution2KEnterHandler;
			UIClickListener.Get(editPlanView.resolution4K.gameObject).MouseEnterHandler = Resolution4KEnterHandler;
			UIClickListener.Get(editPlanView.resolution8K.gameObject).MouseEnterHandler = Resolution8KEnterHandler;
			UIClickListener.Get(editPlanView.allResolution.gameObject).MouseExitHandler = AllResolutionExitHandler;
			UIClickListener.Get(editPlanView.resolution2K.gameObject).MouseExitHandler = Resolution2KExitHandler;
			UIClickListener.Get(editPlanView.resolution4K.gameObject).MouseExitHandler = Resolution4KExitHandler;
			UIClickListener.Get(editPlanView.resolution8K.gameObject).MouseExitHandler = Resolution8KExitHandler;
			UIClickListener.Get(editPlanView.panoramaColseBtn.gameObject).ClickHandler = panoramaColseClick;
			UIClickListener.Get(editPlanView.enjoyPlan.gameObject).ClickHandler = QrCodeEncoding;
			UIClickListener.Get(editPlanView.goDecorateRe.gameObject).ClickHandler = GoDecorateHandler;
			UIClickListener.Get(editPlanView.goDecorateEx.gameObject).ClickHandler = GoDecorateHandler;
			UIClickListener.Get(editPlanView.exhibitionToHome.gameObject).ClickHandler = ExhibitionToHomeHandler;
			UIClickListener.Get(editPlanView.setCoverButton.gameObject).ClickHandler = SetCoverButtonHandler;
			UIClickListener.Get(editPlanView.setCoverHomeButton.gameObject).ClickHandler = SetCoverButtonHandler;
			UIClickListener.Get(editPlanView.selectCoverCloseBtn.gameObject).ClickHandler = SelectCoverCloseBtnHandler;
			editPlanView.description.onEndEdit.AddListener(EditPlanOnEndEditHandler);
			UIClickListener.Get(editPlanView.pubicImageToggle.gameObject).ClickHandler = PubicImageHandler;
			UIClickListener.Get(editPlanView.privateToggle.gameObject).ClickHandler = PrivateImageHandler;
			UIClickListener.Get(editPlanView.leftToggleGroupFirst.gameObject).ClickHandler = LeftToggleGroupFirstHandler;
			UIClickListener.Get(editPlanView.coverImage.gameObject).ClickHandler = CoverImageClickHandler;
		}
	}

    /// <summary>
    /// Opens the plan's picture through MyDesignModel.
    /// </summary>
    private void CoverImageClickHandler(GameObject obj)
    {
        Singleton<MyDesignModel>.Instance.OpenPic(editPlanView.housePlanInfo);
    }

    /// <summary>
    /// Acts only when the toggle ends up on. It colors its own label with the selection orange and
    /// the other toggle's label white; PubicImageHandler mirrors this. Neither handler writes the
    /// plan.
    /// </summary>
    private void PrivateImageHandler(GameObject obj)
	{
		if (editPlanView.privateToggle.isOn)
		{
			editPlanView.privateToggle.GetComponentInChildren<Text>().color = new Color(250 / 255f, 140 / 255f, 19 / 255f);
			editPlanView.pubicImageToggle.GetComponentInChildren<Text>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
		}
	}
	private void PubicImageHandler(GameObject obj)
	{
		if (editPlanView.pubicImageToggle.isOn)
		{
			editPlanView.pubicImageToggle.GetComponentInChildren<Text>().color = new Color(250 / 255f, 140 / 255f, 19 / 255f);
			editPlanView.privateToggle.GetComponentInChildren<Text>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
		}
	}

	/// <summary>
	/// Saves the plan description when editing ends. An empty value returns early, so the stored
	/// description cannot be cleared from this field.
	/// </summary>
	private void EditPlanOnEndEditHandler(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return;
		}
		editPlanView.housePlanInfo.Description = value;
		editPlanView.SaveEditPlan();
	}

	/// <summary>
	/// Removes the cover choices that SetCoverButtonHandler added. Instantiate names copies with a
	/// "(Clone)" suffix, so children that are not copies stay. Destroy takes effect at frame end,
	/// so iterating the transform here visits every child.
	/// </summary>
	private void SelectCoverCloseBtnHandler(GameObject obj)
	{

		foreach (Transform t in editPlanView.selectCoverImageContent.transform)
		{
			if (t.name.Contains("Clone"))
			{
				Object.Destroy(t.gameObject);
			}
		}

		editPlanView.selectCoverImageView.gameObject.SetActive(false);

	}

	/// <summary>
	/// Opens the cover picker and adds one item per picture in the full list, with the current
	/// cover marked by its SelectMask. Items are added on every open and removed only by
	/// SelectCoverCloseBtnHandler.
	/// </summary>
	private void SetCoverButtonHandler(GameObject obj)
	{
		editPlanView.selectCoverImageView.gameObject.SetActive(true);

		foreach (EffectPictureDto effect in editPlanEffectItemList)
		{
			GameObject item = Object.Instantiate(editPlanView.coverImageItem, editPlanView.selectCoverImageContent.transform);
			item.gameObject.SetActive(true);
			item.GetComponent<EditPlanCoverImageItem>().effectPicture = effect.effectPicture;

			if (effect.effectPicture.IsCover)
			{
				item.transform.Find("SelectMask").gameObject.SetActive(true);
			}

			Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, effect.effectPicture.Thumb, item.GetComponent<RawImage>(), placeHolderType: PlaceHolderType.X16x9);

		}
	}

	/// <summary>
	/// Public entry that shows a new cover thumbnail on both the editor image and the exhibition
	/// image. It does nothing unless this UI is loaded.
	/// </summary>
	public void UpdateCoverImage(string thumb)
	{
		if (Singleton<UIManager>.Instance.LoadedUI(UIType.EditPlanView))
		{
			Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, thumb, editPlanView.coverImage, placeHolderType: PlaceHolderType.X16x9);
			Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, thumb, editPlanView.exhibitionImage, placeHolderType: PlaceHolderType.X16x9);
		}
	}

	/// <summary>
	/// Adds this plan to the designer home works and sends every other home field back unchanged.
	/// Only when both requests return OK does it switch to the personal home view and destroy this
	/// UI. On any other status the screen stays open.
	/// </summary>
	private void ExhibitionToHomeHandler(GameObject obj)
	{
		Lanvafen.HouseBox.APIHelper.DoWaiting();
		Lanvafen.HouseBox.APIHelper.GetDesignerHome((designerHome, status) =>
		{
			if (status == HTTPStatus.OK)
			{
				string worksIdList = string.Empty;
				if (designerHome.DesignWorks.Count > 0)
				{
					for (int i = 0; i < designerHome.DesignWorks.Count; i++)
					{
						worksIdList += designerHome.DesignWorks[i].Id + "_";
					}
				}
				// Existing works 3 and 7 with this plan 9 give "3_7_9". With no works the string
				// is just "9".
				worksIdList += editPlanView.housePlanInfo.Id;
				Lanvafen.HouseBox.APIHelper.ModifyDesignerHome(designerHome.Profile, designerHome.WorkingYears, designerHome.StyleIds, worksIdList, designerHome.Company, designerHome.ServedAreas, (e, s) =>
				{
					if (s == HTTPStatus.OK)
					{
						Singleton<UIManager>.Instance.ShowUI(UIType.PersonalHomeView);
						Singleton<UIManager>.Instance.DestroyUI(UIType.EditPlanView);
					}
				});
			}
		});
	}

	private void GoDecorateHandler(GameObject obj)
	{
		// A plan that is already open in the editor is not opened twice. The lists are cleared
		// only when the method does not return early.
		foreach (HousePlanInfo house in Singleton<MainModel>.Instance.planInfos)
		{
			if (house.Id == editPlanView.housePlanInfo.Id)
			{
				HTTPEvents.InfoTipsHandle(InfoStr.Plan_Has_Open);
				return;
			}

		}
		editPlanEffectItemList.Clear();
		editPlanEffectItemDic.Clear();
		editPlanEffectScrollViewList.Clear();
		// Opens the plan, then closes this screen through CloseViewHandler, which clears the
		// collections again and may show DecorateView.
		Singleton<MyDesignModel>.Instance.OpenPlan(editPlanView.housePlanInfo);
		CloseViewHandler(editPlanView.close.gameObject);
	}
	/// <summary>
	/// Clears the collections before destroying the UI. It returns to DecorateView only when the
	/// main view is loaded and the back layer is active.
	/// </summary>
	private void CloseViewHandler(GameObject obj)
	{
		editPlanEffectItemList.Clear();
		editPlanEffectItemDic.Clear();
		editPlanEffectScrollViewList.Clear();
		Singleton<UIManager>.Instance.DestroyUI(UIType.EditPlanView);
		if (Singleton<UIManager>.Instance.LoadedUI(UIType.MainView) && Singleton<UIManager>.Instance.uiBack.gameObject.activeSelf)
		{
			Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
		}
	}

	/// <summary>
	/// Fades the QR tips out over 0.2 seconds and deactivates them when the fade ends.
	/// </summary>
	private void panoramaColseClick(GameObject obj)
	{
		editPlanView.panoramaTips.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
		{
			editPlanView.panoramaTips.gameObject.SetActive(false);
		}).Play();
	}


	/// <summary>
	/// Encodes a 256 by 256 QR texture from the configured plan detail format string, with the plan
	/// id substituted in. The texture is set at once, while the panel becomes active only when the
	/// 0.2 second fade completes.
	/// </summary>
	private void QrCodeEncoding(GameObject obj)
	{
		editPlanView.panoramaTips.GetComponent<CanvasGroup>().DOFade(1, 0.2f).OnComplete(() =>
		{
			editPlanView.panoramaTips.gameObject.SetActive(true);
		}).Play();
		editPlanView.qrCodeRaw.texture = QrCode.Encoding(string.Format(WebConfigHelper.Config.DesignerPlanDetail, editPlanView.housePlanInfo.Id), 256, 256);
	}

	/// <summary>
	/// Every resolution option closes the dropdown, writes its text into the dropdown label and
	/// resets its own background from the hover color. The filter and the label colors change only
	/// when the toggle is on. Here "0" drops the resolution filter, and the label returns to the
	/// prompt cached in SetView.
	/// </summary>
	private void AllResolutionHandler(GameObject obj)
	{
		HideResolutionInfoView();
		editPlanView.resolutionDrop.isOn = false;
		editPlanView.resolutionDrop.GetComponentInChildren<Text>().text = oldDropResolution;
		editPlanView.allResolution.transform.Find("Background").GetComponent<Image>().color = ExitColor;
		if (editPlanView.allResolution.isOn)
		{
			resolutionFilter = "0";
			FilterScrollViewDataSwich(posFilter, imageTypeFilter, resolutionFilter);
			editPlanView.allResolution.GetComponentInChildren<Text>().color = SelectColor;
			editPlanView.resolution2K.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.resolution4K.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.resolution8K.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
		}
	}
	/// <summary>
	/// Same steps with "2K". The filter methods compare this value with EffectPicture.Size by exact
	/// string equality, then refilter with the current room and type.
	/// </summary>
	private void Resolution2KHandler(GameObject obj)
	{
		HideResolutionInfoView();
		editPlanView.resolutionDrop.isOn = false;
		editPlanView.resolutionDrop.GetComponentInChildren<Text>().text = "2K";
		editPlanView.resolution2K.transform.Find("Background").GetComponent<Image>().color = ExitColor;
		if (editPlanView.resolution2K.isOn)
		{
			resolutionFilter = "2K";
			FilterScrollViewDataSwich(posFilter, imageTypeFilter, resolutionFilter);
			editPlanView.allResolution.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.resolution2K.GetComponentInChildren<Text>().color = SelectColor;
			editPlanView.resolution4K.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.resolution8K.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
		}
	}
	private void Resolution4KHandler(GameObject obj)
	{
		HideResolutionInfoView();
		editPlanView.resolutionDrop.isOn = false;
		editPlanView.resolutionDrop.GetComponentInChildren<Text>().text = "4K";
		editPlanView.resolution4K.transform.Find("Background").GetComponent<Image>().color = ExitColor;
		if (editPlanView.resolution4K.isOn)
		{
			resolutionFilter = "4K";
			FilterScrollViewDataSwich(posFilter, imageTypeFilter, resolutionFilter);
			editPlanView.allResolution.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.resolution2K.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.resolution4K.GetComponentInChildren<Text>().color = SelectColor;
			editPlanView.resolution8K.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
		}
	}
	private void Resolution8KHandler(GameObject obj)
	{
		HideResolutionInfoView();
		editPlanView.resolutionDrop.isOn = false;
		editPlanView.resolutionDrop.GetComponentInChildren<Text>().text = "8K";
		editPlanView.resolution8K.transform.Find("Background").GetComponent<Image>().color = ExitColor;
		if (editPlanView.resolution8K.isOn)
		{
			resolutionFilter = "8K";
			FilterScrollViewDataSwich(posFilter, imageTypeFilter, resolutionFilter);
			editPlanView.allResolution.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.resolution2K.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.resolution4K.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.resolution8K.GetComponentInChildren<Text>().color = SelectColor;
		}
	}

	/// <summary>
	/// Hover handlers only swap an option's background between EnterColor and ExitColor. The chosen
	/// option is shown by label color instead.
	/// </summary>
	private void AllResolutionEnterHandler(GameObject obj)
	{
		editPlanView.allResolution.transform.Find("Background").GetComponent<Image>().color = EnterColor;
	}
	private void Resolution2KEnterHandler(GameObject obj)
	{
		editPlanView.resolution2K.transform.Find("Background").GetComponent<Image>().color = EnterColor;
	}
	private void Resolution4KEnterHandler(GameObject obj)
	{
		editPlanView.resolution4K.transform.Find("Background").GetComponent<Image>().color = EnterColor;
	}
	private void Resolution8KEnterHandler(GameObject obj)
	{
		editPlanView.resolution8K.transform.Find("Background").GetComponent<Image>().color = EnterColor;
	}
	private void AllResolutionExitHandler(GameObject obj)
	{
		editPlanView.allResolution.transform.Find("Background").GetComponent<Image>().color = ExitColor;
	}
	private void Resolution2KExitHandler(GameObject obj)
	{
		editPlanView.resolution2K.transform.Find("Background").GetComponent<Image>().color = ExitColor;
	}
	private void Resolution4KExitHandler(GameObject obj)
	{
		editPlanView.resolution4K.transform.Find("Background").GetComponent<Image>().color = ExitColor;
	}
	private void Resolution8KExitHandler(GameObject obj)
	{
		editPlanView.resolution8K.transform.Find("Background").GetComponent<Image>().color = ExitColor;
	}


	/// <summary>
	/// The image type options follow the resolution pattern. Choosing all restores the cached
	/// prompt, while the other two options copy their own label text into the dropdown.
	/// </summary>
	private void AllEffectImageHandler(GameObject obj)
	{
		HideEffectInfoView();
		editPlanView.effectInfoDrop.isOn = false;
		editPlanView.effectInfoDrop.GetComponentInChildren<Text>().text = oldDropImageType;
		editPlanView.allEffectImage.transform.Find("Background").GetComponent<Image>().color = ExitColor;
		if (editPlanView.allEffectImage.isOn)
		{
			imageTypeFilter = "0";
			FilterScrollViewDataSwich(posFilter, imageTypeFilter, resolutionFilter);
			editPlanView.allEffectImage.GetComponentInChildren<Text>().color = SelectColor;
			editPlanView.effectImage.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.panoramaImage.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);

		}
	}

	private void EffectImageHandler(GameObject obj)
	{
		HideEffectInfoView();
		editPlanView.effectInfoDrop.isOn = false;
		editPlanView.effectInfoDrop.GetComponentInChildren<Text>().text = editPlanView.effectImage.GetComponentInChildren<Text>().text;
		editPlanView.effectImage.transform.Find("Background").GetComponent<Image>().color = ExitColor;
		if (editPlanView.effectImage.isOn)
		{
			// "1" keeps only pictures whose PanoId is 0.
			imageTypeFilter = "1";
			FilterScrollViewDataSwich(posFilter, imageTypeFilter, resolutionFilter);

			editPlanView.allEffectImage.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.effectImage.GetComponentInChildren<Text>().color = SelectColor;
			editPlanView.panoramaImage.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);

		}
	}

	private void PanoramaImageHandler(GameObject obj)
	{
		HideEffectInfoView();
		editPlanView.effectInfoDrop.isOn = false;
		editPlanView.effectInfoDrop.GetComponentInChildren<Text>().text = editPlanView.panoramaImage.GetComponentInChildren<Text>().text;
		editPlanView.panoramaImage.transform.Find("Background").GetComponent<Image>().color = ExitColor;
		if (editPlanView.panoramaImage.isOn)
		{
			// "2" keeps only pictures with a non-zero PanoId.
			imageTypeFilter = "2";
			FilterScrollViewDataSwich(posFilter, imageTypeFilter, resolutionFilter);
			editPlanView.allEffectImage.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.effectImage.GetComponentInChildren<Text>().color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
			editPlanView.panoramaImage.GetComponentInChildren<Text>().color = SelectColor;

		}
	}



	private void AllEffectImageEnterHandler(GameObject obj)
	{
		editPlanView.allEffectImage.transform.Find("Background").GetComponent<Image>().color = EnterColor;
	}
	private void EffectImageEnterHandler(GameObject obj)
	{
		editPlanView.effectImage.transform.Find("Background").GetComponent<Image>().color = EnterColor;
	}
	private void PanoramaImageEnterHandler(GameObject obj)
	{
		editPlanView.panoramaImage.transform.Find("Background").GetComponent<Image>().color = EnterColor;
	}
	private void AllEffectImageExitHandler(GameObject obj)
	{
		editPlanView.allEffectImage.transform.Find("Background").GetComponent<Image>().color = ExitColor;
	}
	private void EffectImageExitHandler(GameObject obj)
	{
		editPlanView.effectImage.transform.Find("Background").GetComponent<Image>().color = ExitColor;
	}
	private void PanoramaImageExitHandler(GameObject obj)
	{
		editPlanView.panoramaImage.transform.Find("Background").GetComponent<Image>().color = ExitColor;
	}

	/// <summary>
	/// Opening one dropdown turns the other toggle off and hides the other panel if it is still
	/// active. Alpha is set to 0 before activation, so the panel fades in from transparent instead
	/// of appearing at its previous alpha.
	/// </summary>
	private void ResolutionDropHandler(GameObject obj)
	{
		if (editPlanView.resolutionDrop.isOn)
		{
			editPlanView.effectInfoDrop.isOn = false;
			editPlanView.resolutionDrop.GetComponentInChildren<Text>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
			editPlanView.resolutionInfoView.GetComponent<CanvasGroup>().alpha = 0;
			editPlanView.resolutionInfoView.SetActive(true);
			editPlanView.resolutionInfoView.GetComponent<CanvasGroup>().DOFade(1, 0.2f).Play();
			if (editPlanView.effectInfoView.gameObject.activeSelf)
			{
				HideEffectInfoView();
			}
		}
		else
		{
			HideResolutionInfoView();
		}
	}
	private void EffectInfoDropHandler(GameObject obj)
	{
		if (editPlanView.effectInfoDrop.isOn)
		{
			editPlanView.resolutionDrop.isOn = false;
			editPlanView.effectInfoDrop.GetComponentInChildren<Text>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
			editPlanView.effectInfoView.GetComponent<CanvasGroup>().alpha = 0;
			editPlanView.effectInfoView.SetActive(true);
			editPlanView.effectInfoView.GetComponent<CanvasGroup>().DOFade(1, 0.2f).Play();
			if (editPlanView.resolutionInfoView.gameObject.activeSelf)
			{
				HideResolutionInfoView();
			}
		}
		else
		{
			HideEffectInfoView();
		}
	}
	/// <summary>
	/// Grays the dropdown label, fades the panel to transparent in 0.2 seconds and deactivates it
	/// when the fade ends. The two hide methods are the only places these panels are switched off.
	/// </summary>
	private void HideEffectInfoView()
	{
		editPlanView.effectInfoDrop.GetComponentInChildren<Text>().color = new Color(85 / 255f, 85 / 255f, 85 / 255f);
		editPlanView.effectInfoView.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
		{
			editPlanView.effectInfoView.SetActive(false);
		}).Play();
	}
	private void HideResolutionInfoView()
	{
		editPlanView.resolutionDrop.GetComponentInChildren<Text>().color = new Color(85 / 255f, 85 / 255f, 85 / 255f);
		editPlanView.resolutionInfoView.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
		{
			editPlanView.resolutionInfoView.SetActive(false);
		}).Play();
	}

	/// <summary>
	/// Room toggles read "Name  count", and the text before the first space becomes posFilter, the
	/// dictionary key. The chosen label turns white, while its siblings and the all-rooms entry
	/// turn gray.
	/// </summary>
	private void LeftToggleGroupItemHandler(GameObject obj)
	{
		if (obj.GetComponent<Toggle>().isOn)
		{
			obj.GetComponent<Toggle>().GetComponentInChildren<Text>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
			// For "Kitchen  3" the split yields "Kitchen", "" and "3", so index 0 is the room
			// name.
			posFilter = obj.GetComponent<Toggle>().GetComponentInChildren<Text>().text.Split(' ')[0];
			FilterScrollViewData(posFilter, imageTypeFilter, resolutionFilter);
			foreach (Transform item in obj.transform.parent)
			{
				if (obj.transform != item)
				{
					item.transform.Find("Label").GetComponent<Text>().color = new Color(153 / 255f, 153 / 255f, 153 / 255f);
				}
			}
			editPlanView.leftToggleGroupFirst.transform.Find("Label").GetComponent<Text>().color = new Color(153 / 255f, 153 / 255f, 153 / 255f);
			editPlanView.leftToggleGroupFirst.transform.Find("Num").GetComponent<Text>().color = new Color(153 / 255f, 153 / 255f, 153 / 255f);

		}
	}
	/// <summary>
	/// The all-rooms entry sets posFilter to "0" and filters the full list, then grays every room
	/// label.
	/// </summary>
	private void LeftToggleGroupFirstHandler(GameObject obj)
	{
		if (obj.GetComponent<Toggle>().isOn)
		{
			posFilter = "0";
			editPlanView.leftToggleGroupFirst.transform.Find("Label").GetComponent<Text>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
			editPlanView.leftToggleGroupFirst.transform.Find("Num").GetComponent<Text>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
			FilterScrollViewData2(imageTypeFilter, resolutionFilter);
			foreach (Transform item in editPlanView.leftToggleGroup)
			{
				item.transform.Find("Label").GetComponent<Text>().color = new Color(153 / 255f, 153 / 255f, 153 / 255f);
			}
		}
	}
	/// <summary>
	/// Chooses the source by room: "0" filters the full list and any other value filters that
	/// room's list. The two filter values are read from the fields, which are the same values every
	/// caller here passes.
	/// </summary>
	private void FilterScrollViewDataSwich(string pos,string imageType,string resolution)
	{
		if (pos.Equals("0"))
		{
			FilterScrollViewData2(imageTypeFilter, resolutionFilter);

		}
		else
		{
			FilterScrollViewData(pos, imageTypeFilter, resolutionFilter);
		}
	}
	
	/// <summary>
	/// Filters one room's pictures. If the room key is missing, the shown list and the scroll view
	/// are left unchanged. Type "0" with resolution "0" keeps everything; a resolution alone
	/// compares Size; a type alone tests PanoId; both together must match. Example: type "2" with
	/// "4K" keeps only pictures with a non-zero PanoId whose Size is "4K".
	/// </summary>
	private void FilterScrollViewData(string pos, string imageType, string resolution)
	{
		if (editPlanEffectItemDic.ContainsKey(pos))
		{
			editPlanEffectScrollViewList.Clear();
			foreach (EffectPictureDto e in editPlanEffectItemDic[pos])
			{
				if (imageType.Equals("0") && resolution.Equals("0"))
				{
					editPlanEffectScrollViewList.Add(e);
				}
				else if (imageType.Equals("0") && !resolution.Equals("0"))
				{
					if (e.effectPicture.Size.Equals(resolution))
					{
						editPlanEffectScrollViewList.Add(e);
					}
				}
				else if (!imageType.Equals("0") && resolution.Equals("0"))
				{
					if (imageType.Equals("2"))
					{
						if (e.effectPicture.PanoId != 0)
						{
							editPlanEffectScrollViewList.Add(e);
						}
					}
					else if (e.effectPicture.PanoId == 0)
					{
						editPlanEffectScrollViewList.Add(e);
					}
				}
				else
				{
					if (imageType.Equals("2"))
					{
						if (e.effectPicture.PanoId != 0 && e.effectPicture.Size.Equals(resolution))
						{
							editPlanEffectScrollViewList.Add(e);
						}
					}
					else if (e.effectPicture.PanoId == 0 && e.effectPicture.Size.Equals(resolution))
					{
						editPlanEffectScrollViewList.Add(e);
					}
				}
			}
			editPlanView.effectScrollView.UpdateCurScrollView(editPlanEffectScrollViewList.Count, editPlanEffectScrollViewList.Count);
		}
	}
	/// <summary>
	/// Applies the same rules as FilterScrollViewData to the full list. This path always refreshes
	/// the scroll view, even when no rows match.
	/// </summary>
	private void FilterScrollViewData2(string imageType, string resolution)
	{
		editPlanEffectScrollViewList.Clear();
		foreach (EffectPictureDto e in editPlanEffectItemList)
		{
			if (imageType.Equals("0") && resolution.Equals("0"))
			{
				editPlanEffectScrollViewList.Add(e);
			}
			else if (imageType.Equals("0") && !resolution.Equals("0"))
			{
				if (e.effectPicture.Size.Equals(resolution))
				{
					editPlanEffectScrollViewList.Add(e);
				}
			}
			else if (!imageType.Equals("0") && resolution.Equals("0"))
			{
				if (imageType.Equals("2"))
				{
					if (e.effectPicture.PanoId != 0)
					{
						editPlanEffectScrollViewList.Add(e);
					}
				}
				else if (e.effectPicture.PanoId == 0)
				{
					editPlanEffectScrollViewList.Add(e);
				}
			}
			else
			{
				if (imageType.Equals("2"))
				{
					if (e.effectPicture.PanoId != 0 && e.effectPicture.Size.Equals(resolution))
					{
						editPlanEffectScrollViewList.Add(e);
					}
				}
				else if (e.effectPicture.PanoId == 0 && e.effectPicture.Size.Equals(resolution))
				{
					editPlanEffectScrollViewList.Add(e);
				}
			}
		}
		editPlanView.effectScrollView.UpdateCurScrollView(editPlanEffectScrollViewList.Count, editPlanEffectScrollViewList.Count);
	}

	/// <summary>
	/// Shows only those pictures from the full list whose Name equals the given name exactly.
	/// </summary>
	private void UpdateScrollViewData(string name)
	{
		editPlanEffectScrollViewList.Clear();
		foreach (EffectPictureDto celList in editPlanEffectItemList)
		{
			if (celList.effectPicture.Name.Equals(name))
			{
				editPlanEffectScrollViewList.Add(celList);
			}
		}
		editPlanView.effectScrollView.UpdateCurScrollView(editPlanEffectScrollViewList.Count, editPlanEffectScrollViewList.Count);
	}
	private void SetAllRenderImage(string name)
	{
		UpdateScrollViewData(name);
	}

	/// <summary>
	/// Switches to the render tab and sets the scroll content height back to the background height,
	/// removing the extra height the exhibition tab adds.
	/// </summary>
	private void RenderImageHandler(GameObject obj)
	{
		if (editPlanView.renderImage.isOn)
		{
			editPlanView.renderImage.GetComponentInChildren<Text>().color = SelectColor;
			editPlanView.exhibitionSet.GetComponentInChildren<Text>().color = NormalColor;
			editPlanView.renderImageView.SetActive(true);
			editPlanView.exhibitionSetView.SetActive(false);
			editPlanView.scrollViewContent.sizeDelta = new Vector2(editPlanView.scrollViewContent.sizeDelta.x, editPlanView.scrollViewBg.sizeDelta.y);
		}
	}
	/// <summary>
	/// The position blocks are built only on the first visit, guarded by a flag on the view. The
	/// content height then grows by 922.28 per block: three rooms over an 800 high background give
	/// 800 + 3 × 922.28 = 3566.84.
	/// </summary>
	private void ExhibitionSetHandler(GameObject obj)
	{
		if (editPlanView.exhibitionSet.isOn)
		{
			editPlanView.exhibitionSet.GetComponentInChildren<Text>().color = SelectColor;
			editPlanView.renderImage.GetComponentInChildren<Text>().color = NormalColor;
			editPlanView.exhibitionSetView.SetActive(true);
			editPlanView.renderImageView.SetActive(false);
			if (!editPlanView.isOpenedExhibitionSetView)
			{
				CreateAllPositionInfo();
			}
			editPlanView.scrollViewContent.sizeDelta = new Vector2(editPlanView.scrollViewContent.sizeDelta.x, editPlanView.scrollViewBg.sizeDelta.y + 922.28f * editPlanView.allPositionInfo.transform.childCount);
		}
	}

	/// <summary>
	/// Fills the exhibition header from the plan. Then, for each room key, it clones a position
	/// block holding the room's first picture as the large image, that picture's description, and a
	/// strip of thumbnails for every picture of the room. It also adds a navigation toggle whose
	/// height is added to the navigation panel. The flag is set first so a second build does not
	/// happen.
	/// </summary>
	private void CreateAllPositionInfo()
	{
		editPlanView.isOpenedExhibitionSetView = true;
		Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, editPlanView.housePlanInfo.Thumb, editPlanView.exhibitionImage, placeHolderType: PlaceHolderType.X16x9);
		editPlanView.exhibitionHouseInfo.text = editPlanView.housePlanInfo.Name;
		editPlanView.exhibitionLayoutInfo.text = editPlanView.housePlanInfo.HouseLayout;
		editPlanView.exhibitionAreaInfo.text = editPlanView.housePlanInfo.InnerArea+"m²";
		editPlanView.description.text = editPlanView.housePlanInfo.Description;
		foreach (string key in editPlanEffectItemDic.Keys)
		{
			// One block per room, in dictionary enumeration order. PosItemToggleClickHandler
			// relies on the toggles being created in the same order.
			GameObject item = GameObject.Instantiate(editPlanView.positionItem, editPlanView.allPositionInfo.transform);
			item.SetActive(true);
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.transform.Find("PositionInfo").GetComponent<Text>().text = key;
			UIClickListener.Get(item.transform.Find("WriteDescription").gameObject).ClickHandler = WriteDescriptionClickHandler;
			item.transform.Find("WriteDescription").GetComponent<InputField>().onEndEdit.AddListener(WriteDescriptionOnEndEditHandler);
			// Rooms whose list is empty keep the template's image and description, but their block
			// and toggle are still created.
			if (editPlanEffectItemDic[key] != null && editPlanEffectItemDic[key].Count > 0)
			{
				Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, editPlanEffectItemDic[key][0].effectPicture.Thumb, item.transform.Find("NavigationImage").GetComponent<RawImage>(), placeHolderType: PlaceHolderType.X16x9);
				item.GetComponent<EditPlanPositionItem>().effectPicture = editPlanEffectItemDic[key][0].effectPicture;
				item.transform.Find("WriteDescription").GetComponent<InputField>().text = editPlanEffectItemDic[key][0].effectPicture.Description;
			}

			for (int i = 0; i < editPlanEffectItemDic[key].Count; i++)
			{
				GameObject raw = GameObject.Instantiate(item.transform.Find("PositionItemList/RawImageitem").gameObject, item.transform.Find("PositionItemList/Content"));
				raw.SetActive(true);
				raw.transform.localPosition = Vector3.zero;
				raw.transform.localScale = Vector3.one;
				EditPlanRawImageItem rawItem = raw.GetComponent<EditPlanRawImageItem>();
				rawItem.mainRawImage = item.transform.Find("NavigationImage").GetComponent<RawImage>();
				rawItem.effectPicture = editPlanEffectItemDic[key][i].effectPicture;

				Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, editPlanEffectItemDic[key][i].effectPicture.Thumb, raw.GetComponent<RawImage>(), placeHolderType: PlaceHolderType.X16x9);
				UIClickListener.Get(raw).ClickHandler = RawImageItemClickHandler;

				// Drag events on a thumbnail are forwarded to the strip's ScrollRect, so a drag
				// that starts on a thumbnail still scrolls the strip. Each lambda captures this
				// iteration's item, so it scrolls its own strip.
				UIDragListener.Get(raw).DragHandler = (data) =>
				{
					item.transform.Find("PositionItemList").GetComponent<ScrollRect>().OnDrag(data);
				};
				UIDragListener.Get(raw).BeginDragHandler = (data) =>
				{
					item.transform.Find("PositionItemList").GetComponent<ScrollRect>().OnBeginDrag(data);
				};
				UIDragListener.Get(raw).EndDragHandler = (data) =>
				{
					item.transform.Find("PositionItemList").GetComponent<ScrollRect>().OnEndDrag(data);
				};
			}
			GameObject posToggle = GameObject.Instantiate(editPlanView.posItemToggle.gameObject, editPlanView.posToggleGroup.transform);
			posToggle.transform.localPosition = Vector3.zero;
			posToggle.transform.localScale = Vector3.one;
			posToggle.GetComponentInChildren<Text>().text = key;
			posToggle.GetComponentInChildren<Toggle>().isOn = false;
			Vector2 bg = editPlanView.planNavigation.GetComponent<RectTransform>().sizeDelta;
			// Grows the navigation panel by the height of each new toggle.
			editPlanView.planNavigation.GetComponent<RectTransform>().sizeDelta = new Vector2(bg.x, bg.y + posToggle.GetComponent<RectTransform>().sizeDelta.y);

			UIClickListener.Get(posToggle).ClickHandler = PosItemToggleClickHandler;
		}
		// The template toggle starts highlighted and gets the same scroll handler as the copies.
		editPlanView.posItemToggle.GetComponentInChildren<Text>().color = SelectColor;
		UIClickListener.Get(editPlanView.posItemToggle.gameObject).ClickHandler = PosItemToggleClickHandler;

	}
	/// <summary>
	/// Records which picture the description field belongs to. The field's parent holds the
	/// position item, whose picture changes when a thumbnail is clicked.
	/// </summary>
	private void WriteDescriptionClickHandler(GameObject obj)
	{
		effectPicture = obj.transform.parent.GetComponent<EditPlanPositionItem>().effectPicture;
	}
	/// <summary>
	/// Sends the new description for the picture recorded by the last field click. An empty value
	/// is ignored, and the response is not inspected.
	/// </summary>
	private void WriteDescriptionOnEndEditHandler(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return;
		}
		APIHelper.ModifyEffectPicture(this.effectPicture.Id, this.effectPicture.Name, value, (empty, status) =>
		{
		});
	}

	/// <summary>
	/// Scrolls the exhibition content to the clicked toggle's block, chosen by sibling index. Index
	/// 0 goes to the top, 1 goes to 977 and index i goes to 977 + (i − 1) × 942.28, so index 3 goes
	/// to 2861.56. The tween lasts 0.5 seconds.
	/// </summary>
	private void PosItemToggleClickHandler(GameObject obj)
	{
		if(obj.GetComponent<Toggle>().isOn)
		{
			for (int i=0;i< obj.transform.parent.childCount;i++)
			{
				if (obj.transform.parent.GetChild(i) == obj.transform)
				{
					if(i==0)
					{
						editPlanView.scrollViewContent.DOAnchorPosY(0,0.5f).Play();
					}
					else if(i==1)
					{
						editPlanView.scrollViewContent.DOAnchorPosY(977, 0.5f).Play();
					}
					else
					{
						editPlanView.scrollViewContent.DOAnchorPosY(977+(i-1) * 942.28f, 0.5f).Play();
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Makes the clicked thumbnail the block's main picture by switching the block's picture,
	/// description text and large image together. A later description edit on that block then
	/// targets this picture.
	/// </summary>
	private void RawImageItemClickHandler(GameObject obj)
	{
		EditPlanRawImageItem rawItem = obj.GetComponent<EditPlanRawImageItem>();
		rawItem.mainRawImage.transform.parent.GetComponent<EditPlanPositionItem>().effectPicture = rawItem.effectPicture;
		rawItem.mainRawImage.transform.parent.Find("WriteDescription").GetComponent<InputField>().text = rawItem.effectPicture.Description;
		Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, rawItem.effectPicture.Thumb, rawItem.mainRawImage, placeHolderType: PlaceHolderType.X16x9);
	}

	/// <summary>
	/// Public removal of a picture from every collection and label, matched with Equals. Each
	/// removal is followed by i--, so the element that moved into index i is checked next. Example:
	/// for [A, B, A], removing A at 0 leaves [B, A]; the loop rechecks index 0 (B), then removes A
	/// at index 1.
	/// </summary>
	public void DeletePlanEffectData(EffectPicture effectPicture)
	{
		if (editPlanEffectItemList == null|| editPlanEffectItemList.Count == 0)
		{
			return;
		}

		for (int i =0;i< editPlanEffectItemList.Count;i++)
		{
			if (editPlanEffectItemList[i].effectPicture.Equals(effectPicture))
			{
				// The dictionary entry and the labels are updated before the list item is removed,
				// because they read its Name through index i.
				editPlanEffectItemDic[editPlanEffectItemList[i].effectPicture.Name].Remove(editPlanEffectItemList[i]);
				editPlanEffectScrollViewList.Remove(editPlanEffectItemList[i]);
				ReduceLeftToggleGroupItem(editPlanEffectItemList[i].effectPicture.Name);
				if (editPlanEffectItemDic[editPlanEffectItemList[i].effectPicture.Name].Count == 0)
				{
					editPlanEffectItemDic.Remove(editPlanEffectItemList[i].effectPicture.Name);
					DeleteLeftToggleGroupItem(editPlanEffectItemList[i].effectPicture.Name);
				}
				editPlanEffectItemList.Remove(editPlanEffectItemList[i]);
				if (editPlanEffectItemList.Count == 0)
				{
					editPlanView.noRenderImageData.gameObject.SetActive(true);
				}
				i--;
			}
		}
		editPlanView.effectScrollView.UpdateCurScrollView(editPlanEffectScrollViewList.Count, editPlanEffectScrollViewList.Count);
	}


	/// <summary>
	/// Deletes every selected picture in the shown list. Each delete request is sent without
	/// waiting for its result, and the local collections and labels are updated at once. The
	/// shown-list entry is removed last because the earlier steps read its Name through index i,
	/// and i-- then revisits that index. Afterwards the batch panel closes and the toolbar buttons
	/// come back.
	/// </summary>
	private void ConfirmDeleteHandler(GameObject obj)
	{
		isSelectStatus = false;
		for (int i = 0; i < editPlanEffectScrollViewList.Count;i++ )
		{
			if (editPlanEffectScrollViewList[i].isSelect)
			{
				// DoWaiting is called once for each selected picture.
				APIHelper.DoWaiting();
				APIHelper.DeleteEffectPicture(editPlanEffectScrollViewList[i].effectPicture.Id, (e, s) =>
				{
				});
				editPlanEffectItemDic[editPlanEffectScrollViewList[i].effectPicture.Name].Remove(editPlanEffectScrollViewList[i]);
				editPlanEffectItemList.Remove(editPlanEffectScrollViewList[i]);
				ReduceLeftToggleGroupItem(editPlanEffectScrollViewList[i].effectPicture.Name);
				if (editPlanEffectItemDic[editPlanEffectScrollViewList[i].effectPicture.Name].Count == 0)
				{
					editPlanEffectItemDic.Remove(editPlanEffectScrollViewList[i].effectPicture.Name);
					DeleteLeftToggleGroupItem(editPlanEffectScrollViewList[i].effectPicture.Name);
				}
				if(editPlanEffectItemList.Count==0)
				{
					editPlanView.noRenderImageData.gameObject.SetActive(true);
				}
				editPlanEffectScrollViewList.Remove(editPlanEffectScrollViewList[i]);
				i--;
			}
		}
		editPlanView.effectScrollView.UpdateCurScrollView(editPlanEffectScrollViewList.Count, editPlanEffectScrollViewList.Count);
		editPlanView.selectedNum.text = "0";
		editPlanView.allSelect.isOn = false;
		editPlanView.batchDeletePanel.SetActive(false);
		editPlanView.batchDelete.gameObject.SetActive(true);
		editPlanView.imageSort.gameObject.SetActive(true);

	}

	/// <summary>
	/// Clears selection on both the row items and the data. GetComponentsInChildren finds only
	/// active rows, so the second loop resets the flag on entries that have no active row.
	/// </summary>
	private void CancelDeleteHandler(GameObject obj)
	{
		isSelectStatus = false;
		foreach(EditPlanEffectItem item in editPlanView.effectScrollView.content.GetComponentsInChildren<EditPlanEffectItem>())
		{
			item.selete.isOn = false;
			item.selete.gameObject.SetActive(false);
			item.effectPictureDto.isSelect = false;
		}
		foreach (EffectPictureDto dto in editPlanEffectScrollViewList)
		{
			dto.isSelect = false;
		}
		editPlanView.selectedNum.text = "0";
		editPlanView.allSelect.isOn = false;
		editPlanView.batchDeletePanel.SetActive(false);
		editPlanView.batchDelete.gameObject.SetActive(true);
		editPlanView.imageSort.gameObject.SetActive(true);

	}
	/// <summary>
	/// Select all covers only the shown, filtered list, and the count label shows that list's size.
	/// Rows and data are both updated, because only active rows are found.
	/// </summary>
	private void AllSelectHandler(GameObject obj)
	{
		if (editPlanView.allSelect.isOn)
		{
			foreach (EditPlanEffectItem item in editPlanView.effectScrollView.content.GetComponentsInChildren<EditPlanEffectItem>())
			{
				item.selete.isOn = true;
				item.effectPictureDto.isSelect = true;
			}
			foreach (EffectPictureDto dto in editPlanEffectScrollViewList)
			{
				dto.isSelect = true;
			}
			editPlanView.selectedNum.text = editPlanEffectScrollViewList.Count.ToString();
		}
		else
		{
			foreach (EditPlanEffectItem item in editPlanView.effectScrollView.content.GetComponentsInChildren<EditPlanEffectItem>())
			{
				item.selete.isOn = false;
				item.effectPictureDto.isSelect = false;
			}
			foreach (EffectPictureDto dto in editPlanEffectScrollViewList)
			{
				dto.isSelect = false;
			}
			editPlanView.selectedNum.text = "0";
		}
	}

	/// <summary>
	/// Enters batch mode: it shows the delete panel, hides the delete and sort buttons and reveals
	/// the checkbox on each active row.
	/// </summary>
	private void BatchDeleteHandler(GameObject obj)
	{
		isSelectStatus = true;
		editPlanView.batchDeletePanel.SetActive(true);
		editPlanView.batchDelete.gameObject.SetActive(false);
		editPlanView.imageSort.gameObject.SetActive(false);
		foreach (EditPlanEffectItem item in editPlanView.effectScrollView.content.GetComponentsInChildren<EditPlanEffectItem>())
		{
			item.selete.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Swaps the list for the sort grid. CalculationTheBestNum runs before InstanceCell because the
	/// layout reads the sizes it computes.
	/// </summary>
	private void ImageSortHandler(GameObject obj)
	{
		editPlanView.batchDelete.gameObject.SetActive(false);
		editPlanView.imageSort.gameObject.SetActive(false);
		editPlanView.effectScrollView.gameObject.SetActive(false);
		editPlanView.imageSortPanel.gameObject.SetActive(true);
		editPlanView.thumbSortingView.SetActive(true);
		CalculationTheBestNum();

		InstanceCell();

	}
	/// <summary>
	/// Finds a 16:9 cell size that fills the grid area for the number of pictures. 144 is 16 × 9,
	/// and the area is divided by 144 × count with integer division before the square root.
	/// </summary>
	private void CalculationTheBestNum()
	{
		int scrollAreaSize = (int)System.Math.Floor(editPlanView.textureGroup.GetComponent<RectTransform>().sizeDelta.x * editPlanView.textureGroup.GetComponent<RectTransform>().sizeDelta.y);
		// Example: an area of 1,200,000 with 2 pictures gives 1,200,000 / 288 = 4166 and a root of
		// 64.5. The resulting 1024 by 576 cell is capped to 483 by 273.
		double numPer = System.Math.Sqrt(scrollAreaSize / (144 * System.Math.Max(1, editPlanEffectItemList.Count)));
		// Floor(20.4) = 20 gives a width of 320 and a height of 180. The caps of 483 and 273 only
		// take effect when there are few pictures. An empty picture list is counted as one.
		perWidth = (int)System.Math.Floor(numPer) * 16 > 483 ? 483 : (int)System.Math.Floor(numPer) * 16;
		perHeight = (int)System.Math.Floor(numPer) * 9 > 273 ? 273 : (int)System.Math.Floor(numPer) * 9;
		// Columns per row: a grid 1000 wide with 320 wide cells gives 3.
		verticalNum = (int)System.Math.Floor(editPlanView.textureGroup.GetComponent<RectTransform>().sizeDelta.x) / perWidth;
	}


	/// <summary>
	/// Lays the full list out row by row with a 10 unit gap. Cell i sits in row i / verticalNum and
	/// column i % verticalNum; with 3 columns and 320 × 180 cells, cell 4 lands at x 330, y −190.
	/// Each cell carries its picture Id on DragTo for SortId and is named by its starting index.
	/// </summary>
	private void InstanceCell()
	{
		for (int i = 0; i < editPlanEffectItemList.Count; i++)
		{
			int ySite = (i / verticalNum) * (perHeight + 10);
			int xSite = (i % verticalNum == 0) ? 0 : (i % verticalNum) * (perWidth + 10);
			GameObject image = GameObject.Instantiate(Resources.Load<GameObject>("NewUI/Prefabs/EffectPicture"));
			image.transform.SetParent(editPlanView.textureGroup, false);
			image.GetComponent<RectTransform>().sizeDelta = new Vector2(perWidth, perHeight);
			image.GetComponent<RectTransform>().anchoredPosition = new Vector3(xSite, -ySite);

			image.name = i.ToString();
			Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, editPlanEffectItemList[i].effectPicture.Thumb, image.GetComponentInChildren<RawImage>(), placeHolderType: PlaceHolderType.X16x9);

			image.GetComponentInChildren<DragTo>().Id = editPlanEffectItemList[i].effectPicture.Id;

		}
	}

	/// <summary>
	/// 清空缩略图组
	/// </summary>
	private void ClearAllImageSort()
	{
		// Destroy is deferred to frame end, so every child is visited.
		foreach (Transform item in editPlanView.textureGroup)
		{
			Object.Destroy(item.gameObject);
		}
	}

	/// <summary>
	/// Leaves sort mode without sending an order and removes the cells.
	/// </summary>
	private void CancelImageSortHandler(GameObject obj)
	{
		editPlanView.batchDelete.gameObject.SetActive(true);
		editPlanView.imageSort.gameObject.SetActive(true);
		editPlanView.effectScrollView.gameObject.SetActive(true);
		editPlanView.imageSortPanel.gameObject.SetActive(false);
		ClearAllImageSort();
		editPlanView.thumbSortingView.SetActive(false);
	}
	/// <summary>
	/// Sends the new order. After the response, whatever its status, it clears the cells and room
	/// labels and reloads the gallery, which rebuilds the labels. The old labels go first so the
	/// reload does not add a second set beside them.
	/// </summary>
	private void CompleteImageSortHandler(GameObject obj)
	{
		editPlanView.batchDelete.gameObject.SetActive(true);
		editPlanView.imageSort.gameObject.SetActive(true);
		editPlanView.effectScrollView.gameObject.SetActive(true);
		editPlanView.imageSortPanel.gameObject.SetActive(false);
		APIHelper.DoWaiting();
		APIHelper.OrderEffectPicture(SortId(), (result, status) =>
		{
			ClearAllImageSort();
			editPlanView.thumbSortingView.SetActive(false);
			ClearAllLeftToggleGroupItem();
			UpdateEffectPictureList();
		});
	}

	/// <summary>
	/// Joins the DragTo Ids in hierarchy order with "_", with no separator after the last: Ids 5, 8
	/// and 2 give "5_8_2". With no cells the result stays null.
	/// </summary>
	private string SortId()
	{
		string sortStrId = null;
		DragTo[] dragTos = editPlanView.textureGroup.GetComponentsInChildren<DragTo>();
		for (int i = 0; i < dragTos.Length; i++)
		{
			if (i == dragTos.Length - 1)
			{
				sortStrId += dragTos[i].Id.ToString();
			}
			else
			{
				sortStrId += dragTos[i].Id.ToString() + "_";
			}
		}
		return sortStrId;
	}

	/// <summary>
	/// Empties all three collections before the request, so on a non-OK status they stay empty. On
	/// OK each picture gets one dto shared by the full list, the shown list and its room group. The
	/// all-rooms count is set to the gallery size, and the scroll view receives the full count.
	/// </summary>
	private void UpdateEffectPictureList()
	{
		editPlanEffectItemList.Clear();
		editPlanEffectScrollViewList.Clear();
		editPlanEffectItemDic.Clear();
		APIHelper.DoWaiting();
		APIHelper.GetHousePlanGallery(editPlanView.housePlanInfo.Id, (effectPicList, status) =>
		{
			if (status == HTTPStatus.OK)
			{
				editPlanView.leftToggleGroupFirst.transform.Find("Num").GetComponent<Text>().text = effectPicList.Count.ToString();
				for (int i = 0; i < effectPicList.Count; i++)
				{
					if (effectPicList[i].IsCover)
					{
						effectPictureIsCover = effectPicList[i];
					}
					EffectPictureDto dto = new EffectPictureDto();
					dto.isSelect = false;
					dto.effectPicture = effectPicList[i];
					editPlanEffectItemList.Add(dto);
					editPlanEffectScrollViewList.Add(dto);
					CreatLeftToggleGroupItem(dto.effectPicture.Name, dto);

				}
				if (effectPicList.Count == 0)
				{
					editPlanView.noRenderImageData.gameObject.SetActive(true);
				}
				editPlanView.effectScrollView.UpdateCurScrollView(effectPicList.Count, effectPicList.Count);
			}

		});

	}
	/// <summary>
	/// Adds a picture to its room group. For an existing room the label count rises, so "Kitchen
	/// 2" becomes "Kitchen  3"; the label is rebuilt as name, two spaces and count, so index 2 of
	/// the space split is the count. A new room gets a cloned label "Name  1" with the room click
	/// handler and a one-item list.
	/// </summary>
	private void CreatLeftToggleGroupItem(string name, EffectPictureDto effectPictureDto)
	{
		if (editPlanEffectItemDic.ContainsKey(name))
		{
			editPlanEffectItemDic[name].Add(effectPictureDto);
			foreach (Toggle t in editPlanView.leftToggleGroup.GetComponentsInChildren<Toggle>())
			{
				if (t.GetComponentInChildren<Text>().text.Split(' ')[0].Equals(name))
				{
					int num = int.Parse(t.GetComponentInChildren<Text>().text.Split(' ')[2]) + 1;
					t.GetComponentInChildren<Text>().text = t.GetComponentInChildren<Text>().text.Split(' ')[0] + "  " + num;
				}
			}
		}
		else
		{
			GameObject left = GameObject.Instantiate(editPlanView.leftToggleGroupItem, editPlanView.leftToggleGroup);
			UIClickListener.Get(left).ClickHandler = LeftToggleGroupItemHandler;
			Text text = left.GetComponent<Toggle>().GetComponentInChildren<Text>();
			text.text = name + "  " + "1";
			List<EffectPictureDto> dtos = new List<EffectPictureDto>();
			dtos.Add(effectPictureDto);
			editPlanEffectItemDic.Add(name, dtos);
		}
	}

	/// <summary>
	/// Lowers the room's label count and the all-rooms total by one each. The label is rebuilt with
	/// two spaces to keep the format that Split(' ')[2] parses.
	/// </summary>
	private void ReduceLeftToggleGroupItem(string name)
	{
		for (int i = 0; i < editPlanView.leftToggleGroup.childCount;i++)
		{
			string s = editPlanView.leftToggleGroup.GetChild(i).GetComponentInChildren<Text>().text;
			// The room name before the first space must match exactly.
			if (s.Split(' ')[0].Equals(name))
			{
				int num = int.Parse(s.Split(' ')[2])-1;
				editPlanView.leftToggleGroup.GetChild(i).GetComponentInChildren<Text>().text = name + "  " + num;
			}
		}

		string str = editPlanView.leftToggleGroupFirst.transform.Find("Num").GetComponent<Text>().text;
		int numAll = int.Parse(str) - 1;
		editPlanView.leftToggleGroupFirst.transform.Find("Num").GetComponent<Text>().text = numAll.ToString();

	}

	private void DeleteLeftToggleGroupItem(string name)
	{
		for (int i = 0; i < editPlanView.leftToggleGroup.childCount; i++)
		{
			string s = editPlanView.leftToggleGroup.GetChild(i).GetComponentInChildren<Text>().text;
			// Only the first label whose room name matches exactly is destroyed.
			// Object.Destroy is deferred until the end of the frame, so childCount does not change
			// during this loop.
			if (s.Split(' ')[0].Equals(name))
			{
				Object.Destroy(editPlanView.leftToggleGroup.GetChild(i).gameObject);
				break;
			}
		}
	}

	/// <summary>
	/// Destroys every child of the room label group at frame end, before a reload rebuilds them.
	/// </summary>
	private void ClearAllLeftToggleGroupItem()
	{
		foreach (Transform trans in editPlanView.leftToggleGroup)
		{
			Object.Destroy(trans.gameObject);
		}
	}

	/// <summary>
	/// Fills a recycled row from entry index of the shown list, so the index has to be below its
	/// Count. A LanguageItem is added to the Name child on every fill.
	/// </summary>
	private void FillItemsHandler(int index, Transform tra)
	{
		EditPlanEffectItem effectView = tra.GetComponent<EditPlanEffectItem>();
		effectView.FillData(editPlanEffectScrollViewList[index]);
		tra.Find("Name").gameObject.AddComponent<LanguageItem>();
	}

	/// <summary>
	/// Shows DecorateView when the main view is loaded, then destroys this UI. Unlike
	/// CloseViewHandler, it leaves the collections as they are.
	/// </summary>
	private void CloseBtnClick(GameObject obj)
	{

		if (Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
		{
			Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
		}
		Singleton<UIManager>.Instance.DestroyUI(UIType.EditPlanView);
	}


	/// <summary>
	/// Calls the base teardown only when a view exists.
	/// </summary>
	public override void DestroyView(System.Action callback = null)
	{
		if (view != null)
		{
			base.DestroyView(callback);
		}
	}
}
