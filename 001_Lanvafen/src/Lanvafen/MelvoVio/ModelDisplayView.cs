/*
 * Shows one placed decoration model on its own. Start moves every active transform under Target
 * onto the "Goods" layer and records each original layer in goodsLayers. Close puts those layers
 * back, restores the camera's last view and swaps back to the decorate view. Target, DecoData and
 * HasExplodedView must be set through the controller's PassValue before Start runs. The edit and
 * copy buttons fetch the asset's details over HTTP and load its bundle. They then fill the shared
 * UploadModelManager singleton with the category data, textures, materials and an instantiated
 * model, close this view and open the model editor.
 */
namespace Lanvafen.MelvoVio
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using System;
    using System.Collections.Generic;

    public class ModelDisplayView : ViewPresenter
    {
        /// <summary>
        /// Original layer of each object under Target, keyed by GameObject. It is filled in Start,
        /// replayed by Close, and stays null until Start runs.
        /// </summary>
        private Dictionary<GameObject, int> goodsLayers;
        public Button close;
        public Button explodedViewBtn, advancedEditor;
        public Text infoText;
        public Button prompt;
        public GameObject infoPanel;

        /// <summary>
        /// Kept as a GameObject, so WhenAwake fetches its Button component to attach the click
        /// handler.
        /// </summary>
        public GameObject CopyBtn;
        private bool isEdit;
        /// <summary>
        /// Set only by the copy button. It decides whether EditEntry becomes 1 (copy) or 0 (direct
        /// edit) once the bundle has loaded.
        /// </summary>
        private bool isCopy;
        private int allowCopying;
        private bool isOwn;
        /// <summary>
        /// Flipped on each exploded-view click. When it is true, Close fires the same event once
        /// more so the exploded state is undone before the view goes away.
        /// </summary>
        private bool openedExplodedView;//是否打开了爆炸视图

        public GameObject Target
        {
            get;
            set;
        }
        public DecoData DecoData
        {
            get;
            set;
        }

        public bool HasExplodedView
        {
            get;
            set;
        }

        /// <summary>
        /// explodedViewBtn is not wired here. Start wires it, and only when HasExplodedView is
        /// true.
        /// </summary>
        protected override void WhenAwake()
        {
            close.onClick.AddListener(() =>
            {
                Close();
            });
            advancedEditor.onClick.AddListener(() =>
            {
                EditoModel();
            });
            prompt.onClick.AddListener(() =>
            {
                PromptClick();
            });
            CopyBtn.GetComponent<Button>().onClick.AddListener(() => {
                CopyBtnClick();
            });
        }
        //高级编辑
        void CopyBtnClick() {
            // The flag must be set before EditoModel, because the asynchronous bundle callback
            // reads it when it chooses EditEntry.
            isCopy = true;
            EditoModel();
        }
        private void PromptClick()
        {
            // Toggles the info panel based on whether it is currently visible in the hierarchy, so
            // a panel hidden by an inactive parent counts as closed.
            bool a = infoPanel.activeInHierarchy;
            infoPanel.SetActive(!a);
        }
        void Start()
        {
            int modelLayer = LayerMask.NameToLayer("Goods");
            goodsLayers = new Dictionary<GameObject, int>();
            // GetComponentsInChildren includes Target itself but, by default, skips inactive
            // descendants. Those keep their layer and are not recorded for restoring.
            foreach (Transform item in Target.GetComponentsInChildren<Transform>())
            {
                goodsLayers.Add(item.gameObject, item.gameObject.layer);
                item.gameObject.layer = modelLayer;
            }

            // The button is shown and wired only when an exploded view exists. Otherwise its
            // active state in the scene is left unchanged.
            if (HasExplodedView)
            {
                explodedViewBtn.gameObject.SetActive(true);
                explodedViewBtn.onClick.AddListener(() =>
                {
                    // The flag flips before the event fires. For example, two clicks leave it
                    // false, so Close fires nothing extra.
                    openedExplodedView = !openedExplodedView;
                    EventDispatcher.TriggerEvent<string>(MyEventType.ExplodedView, DecoData.id);
                });
            }
        }
        //编辑该模型
        void EditoModel()
        {
            // Fetches the asset by DecoData.itemgoodsid. Any status other than OK is ignored and
            // the view stays open.
            Lanvafen.HouseBox.APIHelper.GetPersonalAssetDetail(DecoData.itemgoodsid, (r, s) =>
            {
                if (s == HTTPStatus.OK)
                {
                    WaitForModeConfig(r);
                }
            });
        }
        /// <summary>
        /// 模型编辑时需要获取资源取初始化
        /// </summary>
        /// <param name="r"></param>
        private void WaitForModeConfig(Lanvafen.HouseBox.Models.PersonalAssetDetail r)
        {
            // Stores the fetched detail on the shared manager. Its Id also becomes FbxInfo.guid.
            Singleton<UploadModelManager>.Instance.personalAssetDetail = r;
            Singleton<UploadModelManager>.Instance.FbxInfo.guid = Singleton<UploadModelManager>.Instance.personalAssetDetail.Id;
            // The category lookup supplies SecondId, the selected texture, the layer and the
            // ResType used below to pick the load path.
            ThirdLevelDto data = WebConfigHelper.GetCategoryById(r.Category);
            // When isOwn is false, the edited copy starts as public, with copying disallowed and
            // no tags.
            if (!isOwn)
            {
                Singleton<UploadModelManager>.Instance.personalAssetDetail.AccessLevel = (int)PrivacyType.Pubilc;
                Singleton<UploadModelManager>.Instance.personalAssetDetail.AllowCopying = 0;
                Singleton<UploadModelManager>.Instance.personalAssetDetail.Tags = string.Empty;
            }
            Singleton<UploadModelManager>.Instance.SecondId = data.SecondId;
            Singleton<UploadModelManager>.Instance.selectedTx = data.Seletx;
            Singleton<UploadModelManager>.Instance.mouldType = data.Layer;
            Singleton<UploadModelManager>.Instance.SetAssistPlaneType(data.Layer);
            Singleton<UploadModelManager>.Instance.StyleId = DecoData.styleid;
            // Records the current plan id, together with this decoration's style id and id, on the
            // manager.
            Singleton<UploadModelManager>.Instance.PlanId = HousePlanHelper.Plan.Id;
            Singleton<UploadModelManager>.Instance.ModelId = DecoData.id;
            // The callback receives all objects loaded from the bundle at r.File.Path and does the
            // rest of the setup there.
            AssetBundleManager.LoadAllAsset(r.File.Path, "Goods", (objList) =>
            {
                GameObject bundleModelGo = null;
                // Map-type categories instantiate the GoodsFloor prefab from Resources at height
                // 0.2 and only collect textures. Other categories collect textures and materials
                // and instantiate a GameObject from the bundle.
                if (data.ResType.Equals(ModelIntConstant.MapResType))
                {
                    Singleton<UploadModelManager>.Instance.renderType = RenderType.Map;
                    if (bundleModelGo == null)
                    {
                        bundleModelGo = Instantiate(Resources.Load<GameObject>("Model/GoodsFloor"));
                        bundleModelGo.transform.position = new Vector3(0, 0.2f, 0);
                    }
                    foreach (var obj in objList)
                    {
                        if (obj.GetType() == typeof(Texture2D))
                        {
                            Singleton<UploadModelManager>.Instance.Tex.Add(obj.name, obj as Texture2D);
                        }
                    }
                }
                else
                {
                    Singleton<UploadModelManager>.Instance.renderType = RenderType.Model;
                    foreach (var obj in objList)
                    {
                        if (obj.GetType() == typeof(Texture2D))
                        {
                            Singleton<UploadModelManager>.Instance.Tex.Add(obj.name, obj as Texture2D);
                        }
                        else if (obj.GetType() == typeof(GameObject))
                        {
                            // Only the first GameObject in the list is instantiated and given
                            // instanced materials; later ones are skipped.
                            if (bundleModelGo == null)
                            {
                                bundleModelGo = Instantiate(obj as GameObject);
                                Singleton<UploadModelManager>.Instance.InstantiateMat(bundleModelGo);
                            }

                        }
                        else if (obj.GetType() == typeof(Material))
                        {
                            Singleton<UploadModelManager>.Instance.myMats.Add(obj as Material);
                        }
                    }
                }
                // EditEntry 1 marks an edit entered through the copy button, and 0 marks a direct
                // edit.
                if (isCopy == true)
                {
                    Singleton<UploadModelManager>.Instance.EditEntry = 1;
                }
                else
                {
                    Singleton<UploadModelManager>.Instance.EditEntry = 0;
                }
                Singleton<UploadModelManager>.Instance.isEdit = true;
                GoToEditModelView(bundleModelGo);
            }, false);
        }
        //对我的信息进行更新
        void YesAction()
        {
            Close(false);
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.ModelLibrary);
        }
        //点击这个方法进行进入编辑模型
        private void GoToEditModelView(GameObject model)
        {
            // Closing without easing snaps the camera back and shows the decorate view before the
            // editor is opened.
            Close(false);
            Singleton<UploadModelManager>.Instance.model = model;
            // The model is placed at the origin, then recentred, moved to the goods layer and
            // stripped of child colliders before ModelController is attached.
            Singleton<UploadModelManager>.Instance.model.transform.position = Vector3.zero;
            Singleton<UploadModelManager>.Instance.RegulateCenter(model);
            Singleton<UploadModelManager>.Instance.SetAsGoodLayer(model);
            Singleton<UploadModelManager>.Instance.ClearChildCollider(model);
            MaterialControl.EnterModelEditorView(Singleton<UploadModelManager>.Instance.model);
            model.AddComponent<ModelController>();
            // For OBJ-sourced assets the data is converted and the editor receives the asset id;
            // for all others it receives -1.
            if (Singleton<UploadModelManager>.Instance.FbxInfo.isObj)
            {
                Singleton<UploadModelManager>.Instance.DataConversion();
                Singleton<UIManager>.Instance.ShowUI(UIType.EditModelView, null, Singleton<UploadModelManager>.Instance.personalAssetDetail.Id);
            }
            else
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.EditModelView, null, -1);
            }
            // Hides the goods list, switches the personal view to the model library tab and
            // re-enables camera control.
            Singleton<UIManager>.Instance.HideUI(UIType.MyGoodView);
            (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.ModelLibrary);
            CameraControl.Instance.EnableBehaviour = true;
        }
        /// <summary>
        /// easing true animates the camera back to its last view, while false sets that view at
        /// once.
        /// </summary>
        public void Close(bool easing = true)
        {
            if (openedExplodedView)
            {
                EventDispatcher.TriggerEvent<string>(MyEventType.ExplodedView, DecoData.id);
            }

            if (easing)
            {
                CameraControl.Instance.SwitchCameraView(CameraControl.Instance.LastView);
            }
            else
            {
                CameraControl.Instance.SetCameraView(CameraControl.Instance.LastView);
            }

            // Restores every layer recorded in Start.
            foreach (var item in goodsLayers)
            {
                item.Key.layer = item.Value;
            }

            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
            // Destroys this view through the UI manager, so it comes last.
            Singleton<UIManager>.Instance.DestroyUI(UIType.ModelDisplayView);
        }
        private class PromptInfo
        {
            public static string PermissionsOne = "您是该模型得创作者，编辑保存后将直接影响你模型库得同件模型！如果您不希望覆盖原有得模型可考虑";
            public static string PermissionsTwo = "该模型作者不愿意共享其模型，您可以查看下其他模型";
            public static string PermissionsThree = "该模型作者共享其模型，您可以对其进行编辑，生成自己的作品";
        }
    }
}
