/*
 * Drives the style-editing panel of a model editor. It wires the view's buttons, toggles and hover
 * listeners, and keeps per-style thumbnails and attribute ids in the ModelEditModel singleton.
 * Capturing renders the main camera into a RenderTexture, crops a centred square and stores it in
 * styleTexList under the current idStyle, flagged IsUpdata. Saving puts entries of
 * materialDto.Styles into a queue that AddandChangeStyle drains one style per completion callback,
 * uploading a JPG thumbnail first when the entry is flagged. In EditCopy mode, saving first
 * creates a new asset through APIHelper.AddAsset, and only its success callback continues the
 * save.
 */
using DG.Tweening;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModelStyleEditController : UIController
{
    /// <summary>
    /// Passes the view type, layer and depth to UIController; the view is reached later through the
    /// inherited view field, always cast to ModelStyleEditView.
    /// </summary>
    public ModelStyleEditController()
        : base(UIType.ModelStyleEditView, UILayer.Middle, UIDepth.Forward)
    {
    }

    /// <summary>
    /// The width of this panel's RectTransform sets both sides of the square cut from each capture,
    /// so captures assume the panel sits centred in the UI root.
    /// </summary>
    private GameObject renderingPanel;

    /// <summary>
    /// Set by SaveAndExitInfo and cleared by SaveInfo; AddandChangeStyle reads it only when the
    /// queue is empty, to decide whether to leave the editor.
    /// </summary>
    private bool isExit;

    /// <summary>
    /// 1 means bird view and 2 means roaming view; ShowCurView replays whichever was chosen last,
    /// and any other value does nothing.
    /// </summary>
    private int curView = 1;


    /// <summary>
    /// Position in v2List for the next VisualAngleBtnClick; it wraps back to 0 after the last
    /// entry.
    /// </summary>
    private int index;

    /// <summary>
    /// Holds the latest capture from ReadTextureHandler, which GetColorByHsv then analyses for
    /// colour names.
    /// </summary>
    Texture2D tx2d = new Texture2D(0, 0);
    /// <summary>
    /// Colour names found by the last analysis; they are cleared at the start of each
    /// ReadColorHandler run.
    /// </summary>
    List<string> colorStrList = new List<string>();
    /// <summary>
    /// Attribute options matched to detected colours; SaveColoeInfo adds their ids to the current
    /// style.
    /// </summary>
    List<AttriButeInfo> attrButeInfo = new List<AttriButeInfo>();

    /// <summary>
    /// Camera angle pairs applied in turn as the bird behaviour's x and y; the first click gives
    /// (180,0), the sixth gives (180,-90), and the seventh gives (180,0) again.
    /// </summary>
    List<Vector2> v2List = new List<Vector2> { new Vector2(180, 0), new Vector2(90, 0), new Vector2(0, 0), new Vector2(270, 0), new Vector2(180, 90), new Vector2(180, -90) };

    /// <summary>
    /// Registers every handler once. renderPanel receives preserHandler for a confirmed capture and
    /// localAction for a local upload. styleTexList is pointed at UploadModelManager's list before
    /// InitStyle, so thumbnails held there are available to the rows that AddStyleBtn builds.
    /// </summary>
    protected override void SetView()
    {
        Singleton<ModelEditModel>.Instance.styleTexList = Singleton<UploadModelManager>.Instance.styleTexList;
        (view as ModelStyleEditView).addBtn.onClick.AddListener(AddBtnClick);
        (view as ModelStyleEditView).addRenderingBtn.onClick.AddListener(AddRenderBtnClick);
        // UIClickListener handlers receive the clicked GameObject, which is why these handlers
        // take a GameObject parameter.
        UIClickListener.Get((view as ModelStyleEditView).addRenderingImage.gameObject).ClickHandler = AddRenderImageClick;
        UIClickListener.Get((view as ModelStyleEditView).localUpload.gameObject).ClickHandler = LocalUploadClick;
        UIClickListener.Get((view as ModelStyleEditView).otherInfoBtn.gameObject).ClickHandler = OtherInfoBtn;
        (view as ModelStyleEditView).renderPanel.FillInfo(preserHandler, localAction);

        // Loads the saved styles or creates the first one, builds the rows and fills the attribute
        // and explanation fields for idStyle.
        InitStyle();

        (view as ModelStyleEditView).recovery.onClick.AddListener(RecoveryClick);
        (view as ModelStyleEditView).revoke.onClick.AddListener(RevokeClick);
        (view as ModelStyleEditView).submit.onClick.AddListener(SubmitClick);
        (view as ModelStyleEditView).saveAs.onClick.AddListener(SaveAsClick);
        (view as ModelStyleEditView).submitAndExit.onClick.AddListener(SubmitAndExitClick);
        (view as ModelStyleEditView).explainInput.onValueChanged.AddListener(ExplainInputChanged);

        // Cached because ReadTextureHandler and CropViewEventHandler read its size on every
        // capture.
        renderingPanel = (view as ModelStyleEditView).renderingPanel;

        (view as ModelStyleEditView).grayTg.onValueChanged.AddListener(GrayTgChanged);
        (view as ModelStyleEditView).greenTg.onValueChanged.AddListener(GreenTgChanged);
        (view as ModelStyleEditView).yellowTg.onValueChanged.AddListener(YellowTgChanged);
        (view as ModelStyleEditView).orangeTg.onValueChanged.AddListener(OrangeTgChanged);
        (view as ModelStyleEditView).pinkTg.onValueChanged.AddListener(PinkTgChanged);
        (view as ModelStyleEditView).redTg.onValueChanged.AddListener(RedTgChanged);
        (view as ModelStyleEditView).NoneColorTg.onValueChanged.AddListener(NoneColorTgChanged);

        (view as ModelStyleEditView).bridViewBtn.onClick.AddListener(BridViewBtnClick);
        (view as ModelStyleEditView).roamViewBtn.onClick.AddListener(RoamViewBtnClick);
        (view as ModelStyleEditView).visualAngleBtn.onClick.AddListener(VisualAngleBtnClick);

        // All three camera buttons share the same hover pair, which needs child objects named
        // exactly "Image" and "Text".
        UIClickListener.Get((view as ModelStyleEditView).bridViewBtn.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get((view as ModelStyleEditView).bridViewBtn.gameObject).MouseExitHandler = MouseExit;

        UIClickListener.Get((view as ModelStyleEditView).roamViewBtn.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get((view as ModelStyleEditView).roamViewBtn.gameObject).MouseExitHandler = MouseExit;

        UIClickListener.Get((view as ModelStyleEditView).visualAngleBtn.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get((view as ModelStyleEditView).visualAngleBtn.gameObject).MouseExitHandler = MouseExit;
    }

    /// <summary>
    /// Switches to EditCopy before submitting, so SubmitClick first creates a new asset from the
    /// current detail and then saves the styles against it.
    /// </summary>
    private void SaveAsClick()
    {
        APIHelper.DoWaiting();
        Singleton<ModelEditModel>.Instance.editType = EditType.EditCopy;
        SubmitClick();
    }

    /// <summary>
    /// Restores the white icon and the grey label; Transform.Find returns null when a child is
    /// missing, and GetComponent on that null throws.
    /// </summary>
    private void MouseExit(GameObject obj)
    {
        obj.transform.Find("Image").GetComponent<Image>().color = Color.white;
        // Each component is a byte value divided by 255F to fit Unity's 0–1 colour range; for
        // example, 194/255F is about 0.761.
        obj.transform.Find("Text").GetComponent<Text>().color = new Color(194 / 255F, 200 / 255F, 207 / 255F);
    }

    /// <summary>
    /// Gives the icon and the label the same highlight colour while the pointer is over the button.
    /// </summary>
    private void MouseEnter(GameObject obj)
    {
        obj.transform.Find("Image").GetComponent<Image>().color = new Color(250 / 255F, 140 / 255F, 19 / 255F);
        obj.transform.Find("Text").GetComponent<Text>().color = new Color(250 / 255F, 140 / 255F, 19 / 255F);
    }

    /// <summary>
    /// Re-applies the last chosen camera mode by running its button handler again.
    /// </summary>
    public void ShowCurView()
    {
        switch (curView)
        {
            case 1:
                BridViewBtnClick();
                break;
            case 2:
                RoamViewBtnClick();
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Forces bird view first, then steps through v2List; if the list were empty, v2 would stay
    /// (0,0) and index would never move.
    /// </summary>
    private void VisualAngleBtnClick()
    {
        BridViewBtnClick();
        var behaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.ModelEditorView) as BirdViewBehaviour;
        Vector2 v2 = new Vector2();
        if (index < v2List.Count)
        {
            v2 = v2List[index];
            index++;
            // After the last pair, index resets to 0, so clicks cycle through the six angles.
            if (index == v2List.Count)
            {
                index = 0;
            }
        }
        behaviour.x = v2.x;
        behaviour.y = v2.y;
    }

    /// <summary>
    /// Switches to roaming: loads the roaming floor, swaps which camera view is enabled and places
    /// the roaming camera from the model bounds. For bounds with max (2,3,4) and center (0,1.5,0),
    /// CorrectPosition receives (3,3,5) and (0,1.5,0).
    /// </summary>
    private void RoamViewBtnClick()
    {
        Singleton<ModelEditModel>.Instance.cameraType = CameraView.ModelEditRoamingView;
        curView = 2;
        ModelEditHelper.LoadRoammingFloor();
        CameraControl.Instance.EnableModelEditorView = false;
        CameraControl.Instance.EnableModelEditRoamingView = true;
        RoamingViewBehaviour behaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.ModelEditRoamingView) as RoamingViewBehaviour;
        Bounds b = CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model);
        behaviour.CorrectPosition(b.max + new Vector3(1, 0, 1), b.center);
        // Only a loaded DynamicElementView is asked to follow the new camera type; otherwise no
        // controller is fetched.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.DynamicElementView))
        {
            var controller = Singleton<UIManager>.Instance.GetController(UIType.DynamicElementView) as DynamicElementController;
            controller.ChangeCameraType();
        }
    }

    /// <summary>
    /// The bird-view counterpart of RoamViewBtnClick: it records mode 1, enables the editor view
    /// and hides the roaming floor instead of loading it.
    /// </summary>
    private void BridViewBtnClick()
    {
        curView = 1;
        Singleton<ModelEditModel>.Instance.cameraType = CameraView.ModelEditorView;
        CameraControl.Instance.EnableModelEditorView = true;
        CameraControl.Instance.EnableModelEditRoamingView = false;
        ModelEditHelper.HideRoamingFloor();
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.DynamicElementView))
        {
            var controller = Singleton<UIManager>.Instance.GetController(UIType.DynamicElementView) as DynamicElementController;
            controller.ChangeCameraType();
        }
    }

    /// <summary>
    /// Each colour toggle acts only when switched on, so turning a toggle off leaves the scene as
    /// it is. This one alone passes three clear colours with the flag true; the others pass false.
    /// </summary>
    private void NoneColorTgChanged(bool arg0)
    {
        if (arg0)
        {
            ModelEditHelper.SetSceneModelColor(Color.clear, Color.clear, Color.clear, true);
        }
    }

    /// <summary>
    /// Passes black followed by two whites to SetSceneModelColor.
    /// </summary>
    private void RedTgChanged(bool arg0)
    {
        if (arg0)
        {
            ModelEditHelper.SetSceneModelColor(Color.black, Color.white, Color.white, false);
        }
    }

    /// <summary>
    /// In each tinted preset the first colour is the same 190/255f grey (about 0.745 per channel);
    /// only the second and third colours differ between toggles.
    /// </summary>
    private void PinkTgChanged(bool arg0)
    {
        if (arg0)
        {
            Color x = new Color(190 / 255f, 190 / 255f, 190 / 255f);
            Color y = new Color(214 / 255f, 191 / 255f, 196 / 255f);
            Color z = new Color(255 / 255f, 235 / 255f, 239 / 255f);
            ModelEditHelper.SetSceneModelColor(x, y, z, false);
        }
    }

    /// <summary>
    /// Same grey first colour, with its own pair for the second and third arguments.
    /// </summary>
    private void OrangeTgChanged(bool arg0)
    {
        if (arg0)
        {
            Color x = new Color(190 / 255f, 190 / 255f, 190 / 255f);
            Color y = new Color(255 / 255f, 224 / 255f, 162 / 255f);
            Color z = new Color(248 / 255f, 217 / 255f, 152 / 255f);
            ModelEditHelper.SetSceneModelColor(x, y, z, false);
        }
    }

    /// <summary>
    /// Same grey first colour, with a cooler pair for the second and third arguments.
    /// </summary>
    private void YellowTgChanged(bool arg0)
    {
        if (arg0)
        {
            Color x = new Color(190 / 255f, 190 / 255f, 190 / 255f);
            Color y = new Color(117 / 255f, 131 / 255f, 149 / 255f);
            Color z = new Color(141 / 255f, 157 / 255f, 182 / 255f);
            ModelEditHelper.SetSceneModelColor(x, y, z, false);
        }
    }

    /// <summary>
    /// Same grey first colour, with a lighter pair for the second and third arguments.
    /// </summary>
    private void GreenTgChanged(bool arg0)
    {
        if (arg0)
        {
            Color x = new Color(190 / 255f, 190 / 255f, 190 / 255f);
            Color y = new Color(177 / 255f, 203 / 255f, 217 / 255f);
            Color z = new Color(183 / 255f, 224 / 255f, 244 / 255f);
            ModelEditHelper.SetSceneModelColor(x, y, z, false);
        }
    }

    /// <summary>
    /// Same grey first colour, with pure white for the second and third arguments.
    /// </summary>
    private void GrayTgChanged(bool arg0)
    {
        if (arg0)
        {
            Color x = new Color(190 / 255f, 190 / 255f, 190 / 255f);
            Color y = new Color(1, 1, 1);
            Color z = new Color(1, 1, 1);
            ModelEditHelper.SetSceneModelColor(x, y, z, false);
        }
    }

    /// <summary>
    /// Takes a GameObject to fit the click-listener signature, and shows the properties object.
    /// </summary>
    private void SizeBtnClick(GameObject obj)
    {
        (view as ModelStyleEditView).properties.gameObject.SetActive(true);
    }

    /// <summary>
    /// In EditCopy mode the exit save waits for a new asset id (type 1 selects the exit path);
    /// otherwise it saves and exits at once.
    /// </summary>
    private void SubmitAndExitClick()
    {
        if (Singleton<ModelEditModel>.Instance.editType == EditType.EditCopy)
        { ChangeDetailId(1); }
        else
        {
            SaveAndExitInfo();
        }
    }

    /// <summary>
    /// Merges the matched colour attributes into the current style first, then stops with a
    /// screenshot prompt if any row has no texture. Unlike SaveInfo, it queues styles without
    /// comparing them to the redo snapshot.
    /// </summary>
    private void SaveAndExitInfo()
    {
        SaveColoeInfo();
        var styleItems = (view as ModelStyleEditView).grid.GetComponentsInChildren<ModelStyleItem>();
        for (int i = 0; i < styleItems.Length; i++)
        {
            if (styleItems[i].rawImage.texture == null)
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.Please_Make_A_Screenshot);
                return;
            }
        }


        Singleton<ModelEditModel>.Instance.GetMaterial(Singleton<ModelEditModel>.Instance.oldModelStyleItem.styleID, false);
        Queue<MaterialDtoModel> materialDtoQueue = new Queue<MaterialDtoModel>();
        foreach (var item in Singleton<ModelEditModel>.Instance.materialDto.Styles)
        {
            // In EditCopy mode, styles listed in deleteStyleList are left out of the copy.
            if (Singleton<ModelEditModel>.Instance.editType == EditType.EditCopy && Singleton<ModelEditModel>.Instance.deleteStyleList.Contains(item.Key))
            {
                continue;
            }
            if (Singleton<ModelEditModel>.Instance.styleTexList.ContainsKey(item.Key) && Singleton<ModelEditModel>.Instance.styleTexList[item.Key].IsUpdata)
            {
                AddSaveInfo(item, materialDtoQueue);
            }
            else
            {
                AddSaveInfo(item, materialDtoQueue);
            }
        }
        // isExit is set after the chain has started; AddandChangeStyle reads it once it finds the
        // queue empty.
        AddandChangeStyle(materialDtoQueue);
        Singleton<UploadModelManager>.Instance.isClose = true;
        isExit = true;
    }

    /// <summary>
    /// Acts only in EditCopy mode. It creates an asset from the current detail's fields, passing
    /// the old detail.Id as one argument. On HTTPStatus.OK it replaces detail.Id with the returned
    /// Guid and then runs SaveInfo for type 0 or SaveAndExitInfo for any other type. Any other
    /// status ends the save with nothing queued.
    /// </summary>
    private void ChangeDetailId(int type)
    {
        if (Singleton<ModelEditModel>.Instance.editType == EditType.EditCopy)
        {
            PersonalAssetDetail detail = AssetEditorHelper.AssetDetail;
            UnityEngine.Debug.LogError("||||||||||之前的id:" + detail.Id + "-----------------------");
            APIHelper.AddAsset(string.Empty, detail.Category, detail.Tags, detail.AccessLevel, Singleton<UploadModelManager>.Instance.AddAttributes, detail.Size, detail.Angle, detail.File.Guid, detail.AllowCopying, detail.AttachLayerId, detail.Id, 0, (r, s) =>
            {
                if (s == HTTPStatus.OK)
                {
                    UnityEngine.Debug.LogError(r.Guid + "-----------------------");
                    detail.Id = r.Guid;
                    if (type == 0)
                    {
                        SaveInfo();
                    }
                    else
                    {
                        SaveAndExitInfo();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Saves without leaving; in EditCopy mode the save waits until ChangeDetailId has created the
    /// new asset.
    /// </summary>
    private void SubmitClick()
    {
        if (Singleton<ModelEditModel>.Instance.editType == EditType.EditCopy)
        { ChangeDetailId(0); }
        else
        {
            SaveInfo();
        }
    }

    /// <summary>
    /// Clears isExit so the chain ends without closing the editor, and requires every row to have a
    /// texture. It queues a style when its thumbnail is flagged for upload, or when its JSON
    /// differs from the snapshot in ModelRedoHelper.styleInfoDict. For example, a style with
    /// unchanged JSON and IsUpdata false is skipped, and if every style is skipped,
    /// AddandChangeStyle returns at once.
    /// </summary>
    private void SaveInfo()
    {
        isExit = false;
        var styleItems = (view as ModelStyleEditView).grid.GetComponentsInChildren<ModelStyleItem>();
        for (int i = 0; i < styleItems.Length; i++)
        {
            if (styleItems[i].rawImage.texture == null)
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.Please_Make_A_Screenshot);
                return;
            }
        }


        Singleton<ModelEditModel>.Instance.GetMaterial(Singleton<ModelEditModel>.Instance.oldModelStyleItem.styleID, false);
        Queue<MaterialDtoModel> materialDtoQueue = new Queue<MaterialDtoModel>();
        foreach (var item in Singleton<ModelEditModel>.Instance.materialDto.Styles)
        {
            // Styles deleted during a copy are skipped, just as in SaveAndExitInfo.
            if (Singleton<ModelEditModel>.Instance.editType == EditType.EditCopy && Singleton<ModelEditModel>.Instance.deleteStyleList.Contains(item.Key))
            {
                continue;
            }
            if (Singleton<ModelEditModel>.Instance.styleTexList.ContainsKey(item.Key) && Singleton<ModelEditModel>.Instance.styleTexList[item.Key].IsUpdata)
            {
                AddSaveInfo(item, materialDtoQueue);
            }
            else
            {
                // The snapshot comparison applies only outside EditCopy, so a copy queues every
                // remaining style.
                if (ModelRedoHelper.styleInfoDict.ContainsKey(item.Key) && Singleton<ModelEditModel>.Instance.editType != EditType.EditCopy)
                {
                    // Serialises the current MaterialList with LitJson; any difference from the
                    // stored string, even in one field, counts as a change.
                    string newStr = LitJson.JsonMapper.ToJson(item.Value);
                    if (ModelRedoHelper.styleInfoDict[item.Key] == newStr)
                    {
                        continue;
                    }
                }

                AddSaveInfo(item, materialDtoQueue);
            }
        }
        AddandChangeStyle(materialDtoQueue);
        // Both save paths set isClose after starting the upload chain.
        Singleton<UploadModelManager>.Instance.isClose = true;
    }

    /// <summary>
    /// Marks isUpdateInfo whenever at least one style is queued, and pairs the style key with its
    /// MaterialList.
    /// </summary>
    private void AddSaveInfo(KeyValuePair<string, MaterialList> model, Queue<MaterialDtoModel> materialDtoQueue)
    {
        Singleton<ModelEditModel>.Instance.isUpdateInfo = true;
        MaterialDtoModel materialDtoModel = new MaterialDtoModel();
        materialDtoModel.key = model.Key;
        materialDtoModel.materialList = model.Value;
        materialDtoQueue.Enqueue(materialDtoModel);
    }

    /// <summary>
    /// Saves the queued styles one at a time: each step starts the next from AddStyle's completion
    /// callback, so the styles go out in queue order. An empty queue ends the chain; if a thumbnail
    /// upload does not return OK, the chain stops and the remaining entries are never sent.
    /// </summary>
    private void AddandChangeStyle(Queue<MaterialDtoModel> materialDtoQueue)
    {
        if (materialDtoQueue.Count == 0)
        {
            if (isExit)
            {
                // When isOpenView is false, the editor returns to the personal view. The asset is
                // synced by editStyleId, and the replace event is chosen by AuthType: 3 fires
                // EditReplaceGoodItem, 2 fires EditReplaceGoodItems with oldStyleId, and any other
                // value fires nothing.
                if (!Singleton<ModelEditModel>.Instance.isOpenView)
                {
                    (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).CloseModelToggle();
                    AssetItem deailt = new AssetItem()
                    {
                        Id = Singleton<UploadModelManager>.Instance.editStyleId,
                        Flag = string.Empty,
                    };
                    AssetHelper.SyncAssetDetail(deailt, (detail) =>
                    {
                        switch (Singleton<UploadModelManager>.Instance.personal.AuthType)
                        {
                            case 3:
                                EventDispatcher.TriggerEvent<string, string, Lanvafen.MelvoVio.Models.GoodsItem>(MyEventType.EditReplaceGoodItem, Singleton<UploadModelManager>.Instance.PlanId, Singleton<UploadModelManager>.Instance.ModelId, (Lanvafen.MelvoVio.Models.GoodsItem)detail);
                                break;
                            case 2:
                                EventDispatcher.TriggerEvent<string, string, Lanvafen.MelvoVio.Models.GoodsItem, string>(MyEventType.EditReplaceGoodItems, Singleton<UploadModelManager>.Instance.PlanId, Singleton<UploadModelManager>.Instance.ModelId, (Lanvafen.MelvoVio.Models.GoodsItem)detail, Singleton<UploadModelManager>.Instance.oldStyleId);
                                break;
                        }
                    });
                }
                else
                {
                    // Otherwise the editor shows MyGoodView, destroys ModelEditView and turns off
                    // the editor camera.
                    Singleton<UIManager>.Instance.ShowUI(UIType.MyGoodView, null, false);
                    Singleton<UIManager>.Instance.DestroyUI(UIType.ModelEditView);
                    CameraControl.Instance.EnableModelEditorView = false;
                }

                // Both exit branches destroy the shared material environment object.
                UnityEngine.GameObject.Destroy(MaterialControl.Environment);
            }

            return;
        }

        MaterialDtoModel materialDtoModel = materialDtoQueue.Dequeue();
        // The MaterialList is looked up again in materialDto by key, so its state at this step is
        // what AddStyle receives.
        MaterialList materStyle = Singleton<ModelEditModel>.Instance.materialDto.Styles[materialDtoModel.key];
        // A queued style without a thumbnail entry stops the whole chain with the screenshot
        // prompt.
        if (!Singleton<ModelEditModel>.Instance.styleTexList.ContainsKey(materialDtoModel.key))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Please_Make_A_Screenshot);
            return;
        }
        if (Singleton<ModelEditModel>.Instance.styleTexList[materialDtoModel.key].IsUpdata)
        {
            // Encodes the thumbnail as JPG at quality 90. On success it stores the link as Thumb
            // and clears IsUpdata, so a later save does not upload the same image again.
            byte[] bys = Singleton<ModelEditModel>.Instance.styleTexList[materialDtoModel.key].Tex.EncodeToJPG(90);
            Lanvafen.MelvoVio.APIHelper.UploadFile(bys, "jpg", (r, s) =>
            {
                if (s == HTTPStatus.OK)
                {
                    materStyle.Thumb = r.Link;
                    Singleton<ModelEditModel>.Instance.styleTexList[materialDtoModel.key].IsUpdata = false;
                    Singleton<ModelEditModel>.Instance.AddStyle(materStyle, materialDtoQueue, () =>
                    {
                        // After AddStyle completes, "/Temp/" in the stored link becomes "/img/";
                        // for example, "x/Temp/a.jpg" becomes "x/img/a.jpg".
                        materStyle.Thumb = materStyle.Thumb.Replace("/Temp/", "/img/");
                        AddandChangeStyle(materialDtoQueue);
                    });
                }
            });
        }
        else
        {
            Singleton<ModelEditModel>.Instance.AddStyle(materStyle, materialDtoQueue, () =>
            {
                AddandChangeStyle(materialDtoQueue);
            });
        }
    }

    /// <summary>
    /// The first undo after no step, or after a redo, calls StepRollBack twice and records Revoke;
    /// later undos call it once. For example, redo then undo gives two rollbacks, and a second undo
    /// gives one. The material panel is then refreshed for the selected object.
    /// </summary>
    private void RevokeClick()
    {
        if (ModelRedoHelper.redoState == RedoState.None || ModelRedoHelper.redoState == RedoState.Recovery)
        {
            ModelRedoHelper.StepRollBack();
            ModelRedoHelper.redoState = RedoState.Revoke;
        }
        ModelRedoHelper.StepRollBack();
        (Singleton<UIManager>.Instance.GetController(UIType.MatEditView) as MatEditController).ShowMatInfo(Singleton<ModelEditModel>.Instance.selected);
    }

    /// <summary>
    /// Mirrors RevokeClick: the first redo after no step, or after an undo, calls StepForward
    /// twice, and later redos call it once.
    /// </summary>
    private void RecoveryClick()
    {
        if (ModelRedoHelper.redoState == RedoState.None || ModelRedoHelper.redoState == RedoState.Revoke)
        {
            ModelRedoHelper.StepForward();
            ModelRedoHelper.redoState = RedoState.Recovery;
        }
        ModelRedoHelper.StepForward();
        (Singleton<UIManager>.Instance.GetController(UIType.MatEditView) as MatEditController).ShowMatInfo(Singleton<ModelEditModel>.Instance.selected);
    }

    /// <summary>
    /// Callback from the attribute selector. It replaces the current style's Attributes with the
    /// chosen ids and shows their names joined by ".". For example, names Red and Wood with ids 3
    /// and 7 give the text "Red.Wood" and the list [3,7]. An empty selection gives an empty list
    /// and an empty text.
    /// </summary>
    void StyleSelectAction(Dictionary<int, GameObject> atriButeInfos)
    {

        List<int> tempList = new List<int>();
        string tempStr = string.Empty;
        foreach (var item in atriButeInfos.Values)
        {
            AttriButeInfo attriButeInfo = item.GetComponent<AttriButeInfo>();
            if (string.IsNullOrEmpty(tempStr))
            { tempStr = attriButeInfo.Name; }
            else
            { tempStr = tempStr + "." + attriButeInfo.Name; }
            tempList.Add(attriButeInfo.Id);
        }
        Singleton<ModelEditModel>.Instance.materialDto.Styles[Singleton<ModelEditModel>.Instance.idStyle].Attributes = tempList;
        (view as ModelStyleEditView).styleAttributesTx.text = tempStr;
    }

    /// <summary>
    /// Opens the capture state: it shows the hollow-out mask, activates the render panel and frames
    /// the bird camera on the model bounds, passing the center and twice the size. Map renders use
    /// the fixed angles (-180, 90); other render types let ModelEditHelper place the camera. A
    /// selected part is highlighted again.
    /// </summary>
    public void OpenShot()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.HollowOutMaskView, null, new Vector2(0, -16), new Vector2(854.6f, 1051.2f));
        (view as ModelStyleEditView).renderPanel.gameObject.SetActive(true);

        var Behaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.ModelEditorView) as BirdViewBehaviour;
        Bounds b = CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model);

        Behaviour.CorrectPosition(b.center, b.size * 2);
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Map))
        {
            Behaviour.EulerAnglesNonDamping(new Vector2(-180, 90));
        }
        else
        {
            ModelEditHelper.SetCameraPos(Behaviour);
        }
        if (Singleton<ModelEditModel>.Instance.selected != null)
        {
            Singleton<ModelEditModel>.Instance.SetHighlight(string.Empty, Singleton<ModelEditModel>.Instance.selected.name);
        }
    }

    /// <summary>
    /// Clicking the preview image reopens the capture state instead of changing the image directly.
    /// </summary>
    private void AddRenderImageClick(GameObject obj)
    {
        OpenShot();
    }


    /// <summary>
    /// Passed to renderPanel as the local-upload route; LocalUploadClick ignores its argument, so
    /// null is passed.
    /// </summary>
    private void localAction()
    {
        LocalUploadClick(null);
        (view as ModelStyleEditView).addRenderingBtn.gameObject.SetActive(false);
        Singleton<UIManager>.Instance.DestroyUI(UIType.HollowOutMaskView);
    }

    /// <summary>
    /// 读取颜色属性
    /// </summary>
    private void ReadColorHandler()
    {
        // Previous matches are cleared first, so each run reflects only the newest capture.
        attrButeInfo.Clear();
        colorStrList.Clear();
        // Captures the view with a clear camera background into tx2d before the colours are
        // analysed.
        ReadTextureHandler();
        var colorDic = GetColorByHsv.GetColorList(tx2d);

        // Picks the category whose Id equals the asset's category; its style filters supply the
        // attribute options that colours are matched against.
        Category category = WebConfigHelper.Category.Categorys.Find(m => { return m.Id == Singleton<UploadModelManager>.Instance.personalAssetDetail.Category; });
        List<CategoryAttribute> categoryAttributes = new List<CategoryAttribute>();
        categoryAttributes = WebConfigHelper.GetStyleFilters(category);

        // Keeps each detected colour whose name equals an option name, storing that option's Id
        // with the colour name. For example, colours red and white with an option named white (Id
        // 5) give one entry (5, white).
        if (colorDic.Count != 0)
        {
            for (int i = 0; i < colorDic.Count; i++)
            {
                colorStrList.Add(colorDic[i]);
            }
            //得到颜色英文
            for (int i = 0; i < categoryAttributes.Count; i++)
            {
                // A null options list or a null option returns at once, so categories after it are
                // never matched.
                if (categoryAttributes[i].Options == null)
                {
                    return;
                }
                for (int j = 0; j < categoryAttributes[i].Options.Count; j++)
                {
                    AttributeOption attributeOption = categoryAttributes[i].Options[j];
                    if (attributeOption == null)
                    {
                        return;
                    }
                    for (int k = 0; k < colorStrList.Count; k++)
                    {
                        if (colorStrList[k] == attributeOption.Name)
                        {
                            AttriButeInfo attriButeInfo = new AttriButeInfo();
                            attriButeInfo.Id = attributeOption.Id;
                            attriButeInfo.Name = colorDic[k];
                            attrButeInfo.Add(attriButeInfo);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Adds the matched ids to the current style's Attributes, or builds a new list when Attributes
    /// is null. List.Add does not check for existing ids, so the same matches applied twice appear
    /// twice. With no matches, nothing changes.
    /// </summary>
    private void SaveColoeInfo()
    {
        List<int> tempList = new List<int>();
        int isHendle = 0;
        foreach (var item in attrButeInfo)
        {
            if (Singleton<ModelEditModel>.Instance.materialDto.Styles[Singleton<ModelEditModel>.Instance.idStyle].Attributes != null)
            {
                Singleton<ModelEditModel>.Instance.materialDto.Styles[Singleton<ModelEditModel>.Instance.idStyle].Attributes.Add(item.Id);
            }
            else
            {
                tempList.Add(item.Id);
                isHendle = 1;
            }
        }

        if (isHendle == 1)
        {
            Singleton<ModelEditModel>.Instance.materialDto.Styles[Singleton<ModelEditModel>.Instance.idStyle].Attributes = tempList;
        }


    }

    /// <summary>
    /// Renders the main camera into a RenderTexture the size of the UI root, with the background
    /// set to clear, and reads it back. It then cuts out a centred square whose side is the panel
    /// width. For a 1920x1080 root and an 800-wide panel, posX is (1920-800)/2 = 560 and posY is
    /// (1080-800)/2 = 140, giving an 800x800 block.
    /// </summary>
    private void ReadTextureHandler()
    {
        Texture2D tempTexture_2D = null;
        //获得渲染窗口摄像机
        Camera windowCamera = Camera.main;
        //获得渲染贴图面板大小
        Vector2 size = renderingPanel.GetComponent<RectTransform>().sizeDelta;
        //创建一个RenderTexture对象
        RenderTexture rt = new RenderTexture((int)Singleton<UIManager>.Instance.uiRoot.sizeDelta.x, (int)Singleton<UIManager>.Instance.uiRoot.sizeDelta.y, 32);
        //临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
        windowCamera.targetTexture = rt;
        // The background colour is saved so it can be restored after the transparent render.
        var tempColor = windowCamera.backgroundColor;
        windowCamera.backgroundColor = Color.clear;
        windowCamera.Render();
        //激活这个rt, 并从中中读取像素。
        RenderTexture.active = rt;
        tempTexture_2D = new Texture2D((int)Singleton<UIManager>.Instance.uiRoot.sizeDelta.x, (int)Singleton<UIManager>.Instance.uiRoot.sizeDelta.y, TextureFormat.ARGB32, false);
        tempTexture_2D.ReadPixels(new Rect(0, 0, Singleton<UIManager>.Instance.uiRoot.sizeDelta.x, Singleton<UIManager>.Instance.uiRoot.sizeDelta.y), 0, 0);// 注：这个时候，它是从RenderTexture.active中读取像素
        tempTexture_2D.Apply();

        Texture2D tx2d = new Texture2D((int)size.x, (int)size.x, TextureFormat.RGBA32, false);
        // The cast applies to the difference before the integer division, so an odd difference
        // rounds down.
        int posX = (int)(Singleton<UIManager>.Instance.uiRoot.sizeDelta.x - size.x) / 2;
        int posY = (int)(Singleton<UIManager>.Instance.uiRoot.sizeDelta.y - size.x) / 2;
        Color[] cs = tempTexture_2D.GetPixels(posX, posY, (int)size.x, (int)size.x);
        GameObject.Destroy(tempTexture_2D);
        tx2d.SetPixels(cs);
        tx2d.Apply();

        // The cropped square is passed to TextureHelper.SetPixel with 512 by 512, and the returned
        // texture replaces it.
        tx2d = TextureHelper.SetPixel(tx2d, 512, 512);

        //重置相关参数，以使RenderTexture.active不影响到之后的屏幕显示。
        windowCamera.targetTexture = null;
        // Resetting targetTexture and RenderTexture.active makes the camera draw to the screen
        // again; otherwise later frames would keep going into rt.
        windowCamera.backgroundColor = tempColor;
        RenderTexture.active = null;
        GameObject.Destroy(rt);
        GlobalValue.ToggleGrid(true);

        // The local variable shares the field's name, so this. is needed to store the result in
        // the field.
        this.tx2d = tx2d;
    }

    /// <summary>
    /// Confirms a capture: it highlights the selection, calls GetMaterial with true and stores the
    /// thumbnail via CropViewEventHandler. It then hides the panels, destroys the mask and reads
    /// colours from a second render with a clear background.
    /// </summary>
    private void preserHandler()
    {
        if (Singleton<ModelEditModel>.Instance.selected != null)
        {
            Singleton<ModelEditModel>.Instance.SetHighlight(string.Empty, Singleton<ModelEditModel>.Instance.selected.name);
        }
        Singleton<ModelEditModel>.Instance.GetMaterial(Singleton<ModelEditModel>.Instance.oldModelStyleItem.styleID, true);
        CropViewEventHandler();
        (view as ModelStyleEditView).addRenderingBtn.gameObject.SetActive(false);
        (view as ModelStyleEditView).renderingPanel.gameObject.SetActive(false);
        Singleton<UIManager>.Instance.DestroyUI(UIType.HollowOutMaskView);
        ReadColorHandler();
    }




    /// <summary>
    /// 蒙层点击
    /// </summary>
    public void CropViewEventHandler()
    {
        // Same capture and centred crop as ReadTextureHandler, but the camera keeps its background
        // and the result is RGB24. The texture is shown as the preview, stored for idStyle with
        // IsUpdata set so the next save uploads it, and placed on the selected row.
        Texture2D tempTexture_2D = null;
        Camera windowCamera = Camera.main;
        Vector2 size = renderingPanel.GetComponent<RectTransform>().sizeDelta;
        //创建一个RenderTexture对象
        RenderTexture rt = new RenderTexture((int)Singleton<UIManager>.Instance.uiRoot.sizeDelta.x, (int)Singleton<UIManager>.Instance.uiRoot.sizeDelta.y, 32);
        //临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
        windowCamera.targetTexture = rt;
        windowCamera.Render();
        //激活这个rt, 并从中中读取像素。
        RenderTexture.active = rt;
        tempTexture_2D = new Texture2D((int)Singleton<UIManager>.Instance.uiRoot.sizeDelta.x, (int)Singleton<UIManager>.Instance.uiRoot.sizeDelta.y, TextureFormat.ARGB32, false);
        tempTexture_2D.ReadPixels(new Rect(0, 0, Singleton<UIManager>.Instance.uiRoot.sizeDelta.x, Singleton<UIManager>.Instance.uiRoot.sizeDelta.y), 0, 0);// 注：这个时候，它是从RenderTexture.active中读取像素
        tempTexture_2D.Apply();

        Texture2D tx2d = new Texture2D((int)size.x, (int)size.x, TextureFormat.RGB24, false);
        int posX = (int)(Singleton<UIManager>.Instance.uiRoot.sizeDelta.x - size.x) / 2;
        int posY = (int)(Singleton<UIManager>.Instance.uiRoot.sizeDelta.y - size.x) / 2;
        Color[] cs = tempTexture_2D.GetPixels(posX, posY, (int)size.x, (int)size.x);
        GameObject.Destroy(tempTexture_2D);
        tx2d.SetPixels(cs);
        tx2d.Apply();

        tx2d = TextureHelper.SetPixel(tx2d, 512, 512);

        //重置相关参数，以使RenderTexture.active不影响到之后的屏幕显示。
        windowCamera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(rt);
        GlobalValue.ToggleGrid(true);

        (view as ModelStyleEditView).addRenderingImage.GetComponent<RawImage>().texture = tx2d;
        (view as ModelStyleEditView).addRenderingImage.gameObject.SetActive(true);


        // The old entry for idStyle is removed first, so Add can insert the new one under the same
        // key.
        if (Singleton<ModelEditModel>.Instance.styleTexList.ContainsKey(Singleton<ModelEditModel>.Instance.idStyle))
        {
            Singleton<ModelEditModel>.Instance.styleTexList.Remove(Singleton<ModelEditModel>.Instance.idStyle);
        }

        Texture2DInfo texture2D = new Texture2DInfo();
        texture2D.Tex = tx2d;
        texture2D.IsUpdata = true;
        Singleton<ModelEditModel>.Instance.styleTexList.Add(Singleton<ModelEditModel>.Instance.idStyle, texture2D);

        // The row tracked as selected gets the new texture, which the saves check before
        // uploading.
        Singleton<ModelEditModel>.Instance.oldModelStyleItem.rawImage.texture = tx2d;
    }

    /// <summary>
    /// Copies the asset detail and material data into ModelEditModel. An asset with no saved styles
    /// gets a fresh Styles dictionary, one new style named "Model", its row and its initial
    /// materials; otherwise the saved styles are loaded. The text fields are filled last.
    /// </summary>
    private void InitStyle()
    {
        Singleton<ModelEditModel>.Instance.personalGoodsDetail = Singleton<UploadModelManager>.Instance.personalAssetDetail;
        Singleton<ModelEditModel>.Instance.materialDto = Singleton<UploadModelManager>.Instance.materialDto;
        

        if (Singleton<ModelEditModel>.Instance.personalGoodsDetail.Styles.Count == 0)
        {
            Singleton<ModelEditModel>.Instance.strModel = "Model";
            Singleton<ModelEditModel>.Instance.materialDto.Styles = new Dictionary<string, MaterialList>();
            Singleton<ModelEditModel>.Instance.AddStyle();
            AddStyleBtn(string.Empty);
            // The new style has no picture yet: its row hid the add button, which is shown again
            // (as AddBtnClick does for a later style) so that the capture panel can be opened.
            (view as ModelStyleEditView).addRenderingBtn.gameObject.SetActive(true);

            // Material setup follows the new style, so idStyle already names it when moldMatList
            // is indexed.
            Singleton<ModelEditModel>.Instance.AddMoldMatList();

            Singleton<UploadModelManager>.Instance.GetInitialMat(Singleton<ModelEditModel>.Instance.personalGoodsDetail.Id, Singleton<UploadModelManager>.Instance.model.transform);
            Singleton<ModelEditModel>.Instance.AddMaterialList(Singleton<ModelEditModel>.Instance.moldMatList[Singleton<ModelEditModel>.Instance.idStyle], Singleton<UploadModelManager>.Instance.model.transform);
            // The grid's first child becomes the tracked row.
            Singleton<ModelEditModel>.Instance.oldModelStyleItem = (view as ModelStyleEditView).grid.GetChild(0).GetComponent<ModelStyleItem>();
        }
        else
        {
            EditModel();
        }

        UpdataText();
    }

    /// <summary>
    /// Fills the attribute text and the explanation from the current style; idStyle must be a key
    /// of Styles, or the Dictionary indexer throws KeyNotFoundException.
    /// </summary>
    private void UpdataText()
    {
        (view as ModelStyleEditView).styleAttributesTx.text = (view as ModelStyleEditView).selectStyleAttributes.GetSelectTx(Singleton<ModelEditModel>.Instance.materialDto.Styles[Singleton<ModelEditModel>.Instance.idStyle].Attributes);
        (view as ModelStyleEditView).explainInput.text = Singleton<ModelEditModel>.Instance.materialDto.Styles[Singleton<ModelEditModel>.Instance.idStyle].Explain;
    }

    /// <summary>
    /// Each edit is written straight into the current style's Explain, so no separate save step is
    /// needed for it.
    /// </summary>
    private void ExplainInputChanged(string str)
    {
        Singleton<ModelEditModel>.Instance.materialDto.Styles[Singleton<ModelEditModel>.Instance.idStyle].Explain = str;
    }

    /// <summary>
    /// Loads the saved style data, then builds one row per saved style.
    /// </summary>
    private void EditModel()
    {
        Singleton<ModelEditModel>.Instance.EditModelInfo();


        AddStyleBtn(Singleton<ModelEditModel>.Instance.personalGoodsDetail.Id);

    }

    /// <summary>
    /// Sets the grid height to 100 per style at a width of 540; for example, three styles give
    /// 540x300. A non-empty guid builds one row per saved style, reusing a cached thumbnail when
    /// styleTexList has one, and then numbers the rows. An empty guid adds a single empty row for
    /// idStyle, moves the selection to it and clears both text fields.
    /// </summary>
    private void AddStyleBtn(string guid)
    {
        int addStyleCount = Singleton<ModelEditModel>.Instance.materialDto.Styles.Count;
        RectTransform gridRect = (view as ModelStyleEditView).grid.GetComponent<RectTransform>();
        gridRect.sizeDelta = new Vector2(540, 100 * addStyleCount);

        if (!String.IsNullOrEmpty(guid))
        {
            foreach (var item in Singleton<ModelEditModel>.Instance.personalGoodsDetail.Styles)
            {
                string styleKey = item.Id;
                GameObject addStyleItemGb = GameObject.Instantiate((view as ModelStyleEditView).item.gameObject, gridRect);
                ModelStyleItem modelStyleItem = addStyleItemGb.GetComponent<ModelStyleItem>();
                addStyleItemGb.gameObject.SetActive(true);
                Texture2DInfo texture2D = null;

                if (Singleton<ModelEditModel>.Instance.styleTexList.ContainsKey(styleKey))
                {
                    texture2D = Singleton<ModelEditModel>.Instance.styleTexList[styleKey];
                }

                modelStyleItem.FillInfo(styleKey, (view as ModelStyleEditView).addRenderingImage, ((view as ModelStyleEditView).addRenderingBtn).gameObject, texture2D, ClickHandler, DeleteHandler, false);

            }
            SetModelStyleCode();

        }
        else
        {
            GameObject addStyleItem = GameObject.Instantiate((view as ModelStyleEditView).item.gameObject, gridRect);
            addStyleItem.gameObject.SetActive(true);
            ModelStyleItem modelStyleItem = addStyleItem.GetComponent<ModelStyleItem>();
            modelStyleItem.FillInfo(Singleton<ModelEditModel>.Instance.idStyle, (view as ModelStyleEditView).addRenderingImage, ((view as ModelStyleEditView).addRenderingBtn).gameObject, null, ClickHandler, DeleteHandler, true);
            if (Singleton<ModelEditModel>.Instance.oldModelStyleItem != null)
            {
                // The previously tracked row is deselected before the new row takes its place.
                Singleton<ModelEditModel>.Instance.oldModelStyleItem.ClearSelect();
            }
            Singleton<ModelEditModel>.Instance.oldModelStyleItem = modelStyleItem;
            modelStyleItem.OnSelected();
            (view as ModelStyleEditView).styleAttributesTx.text = string.Empty;
            (view as ModelStyleEditView).explainInput.text = string.Empty;
        }
    }

    /// <summary>
    /// Receives the deleted row's 1-based number, renumbers the remaining rows and selects the row
    /// now at that position, or the previous row when the last one went. For example, with two rows
    /// left after deleting row 3, index 2 becomes 1 and row 2 is selected. At least one row must
    /// remain.
    /// </summary>
    private void DeleteHandler(int id)
    {
        int index = id - 1;
        var list = SetModelStyleCode();

        if (index >= list.Length)
        {
            index--;
        }

        list[index].RawClick(null);
        Singleton<ModelEditModel>.Instance.oldID = list[index].name;
    }

    /// <summary>
    /// On row selection, refreshes the text fields and the material panel's style info.
    /// </summary>
    private void ClickHandler()
    {
        UpdataText();
        (Singleton<UIManager>.Instance.GetController(UIType.MatEditView) as MatEditController).SetSelectStyleInfo();
    }

    private void AddRenderBtnClick()
    {
        OpenShot();

    }

    /// <summary>
    /// Refuses a new style until the last row has an image. Otherwise it creates the new style with
    /// a copy of the current data, adds its row, shows the capture button, hides the preview and
    /// renumbers the rows. The grid must already hold at least one row.
    /// </summary>
    private void AddBtnClick()
    {
        ModelStyleItem[] styleItem = (view as ModelStyleEditView).grid.GetComponentsInChildren<ModelStyleItem>();
        if (!styleItem[styleItem.Length - 1].IsRawImage())
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Please_Capture_Or_Upload_An_Effect_Map);
            return;
        }

        Singleton<ModelEditModel>.Instance.GetMaterial(Singleton<ModelEditModel>.Instance.idStyle, false);
        Singleton<ModelEditModel>.Instance.AddStyle();
        Singleton<ModelEditModel>.Instance.CopyData();
        AddStyleBtn(string.Empty);
        (view as ModelStyleEditView).addRenderingBtn.gameObject.SetActive(true);
        (view as ModelStyleEditView).addRenderingImage.gameObject.SetActive(false);

        SetModelStyleCode();

    }

    /// <summary>
    /// Labels the rows 1..n in hierarchy order and returns them, so callers index rows by their
    /// shown number minus one.
    /// </summary>
    private ModelStyleItem[] SetModelStyleCode()
    {
        ModelStyleItem[] styleItem = (view as ModelStyleEditView).grid.GetComponentsInChildren<ModelStyleItem>();
        for (int i = 0; i < styleItem.Length; i++)
        {
            styleItem[i].text.text = (i + 1).ToString();
        }
        return styleItem;
    }

    private void LocalUploadClick(GameObject obj)
    {
        // An empty or null path, such as from a cancelled dialog, changes nothing.
        string openPath = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");
        if (!String.IsNullOrEmpty(openPath))
        {
            SelectFileCallback(openPath);
        }
    }



    /// <summary>
    /// Loads the chosen file, scales it bilinearly to 512x512 and then follows the same bookkeeping
    /// as CropViewEventHandler: the preview image, the styleTexList entry with IsUpdata set and the
    /// selected row's texture. It then hides the render panel and destroys the mask.
    /// </summary>
    private void SelectFileCallback(string path)
    {
        Texture2D tx2d = TextureHelper.ScaleTextureBilinear(TextureHelper.LoadTexture(path), 512, 512);

        (view as ModelStyleEditView).addRenderingImage.GetComponent<RawImage>().texture = tx2d;

        if (Singleton<ModelEditModel>.Instance.styleTexList.ContainsKey(Singleton<ModelEditModel>.Instance.idStyle))
        {
            Singleton<ModelEditModel>.Instance.styleTexList.Remove(Singleton<ModelEditModel>.Instance.idStyle);
        }

        Texture2DInfo texture2D = new Texture2DInfo();
        texture2D.Tex = tx2d;
        texture2D.IsUpdata = true;
        Singleton<ModelEditModel>.Instance.styleTexList.Add(Singleton<ModelEditModel>.Instance.idStyle, texture2D);

        Singleton<ModelEditModel>.Instance.oldModelStyleItem.rawImage.texture = tx2d;
        (view as ModelStyleEditView).renderPanel.gameObject.SetActive(false);
        Singleton<UIManager>.Instance.DestroyUI(UIType.HollowOutMaskView);
    }

    /// <summary>
    /// Opens the attribute selector with the current attribute text and the asset's category;
    /// choices come back through StyleSelectAction.
    /// </summary>
    private void OtherInfoBtn(GameObject obj)
    {
        (view as ModelStyleEditView).selectStyleAttributes.gameObject.SetActive(true);
        (view as ModelStyleEditView).selectStyleAttributes.
            FillInfo(1, StyleSelectAction, (view as ModelStyleEditView).styleAttributesTx.text,
              Singleton<UploadModelManager>.Instance.personalAssetDetail.Category);
    }

    /// <summary>
    /// 选中当前样式属性
    /// </summary>
    public void SelectCurStyleItem()
    {
        // Clicks each row whose GameObject name equals idStyle, so rows are expected to be named
        // by style id; if no row matches, nothing happens.
        ModelStyleItem[] styleItem = (view as ModelStyleEditView).grid.GetComponentsInChildren<ModelStyleItem>();
        for (int i = 0; i < styleItem.Length; i++)
        {
            if (styleItem[i].name == Singleton<ModelEditModel>.Instance.idStyle)
            {
                styleItem[i].RawClick(null);
            }
        }
    }

}
