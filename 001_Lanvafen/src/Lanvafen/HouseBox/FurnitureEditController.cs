/*
 * Drives the edit panel for the currently picked furnishing. PassValue unbinds the view's handlers
 * from the previous pick, and UpdateData then loads the DecorAssetDetail and args from
 * MenuDecorateController and opens the sub-panel that matches the detail's BehaviourTarget. The
 * texture, goods and lighting panels have their behaviour events wired to the view's handlers.
 * PhotoBtnClick and RecoverLayer must be called as a pair: the first saves each child's layer in
 * layerDictionary, moves the children to the "Goods" layer and turns on the screenshot camera, and
 * the second puts them back. The remaining handlers toggle the favourite state, load a thumbnail
 * from disk, open the buy view and close the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Text.RegularExpressions;
using Lanvafen.MelvoVio.Models;
namespace Lanvafen.HouseBox
{
    /// <summary>
    /// Controller registered for FurnitureEditView on the back layer and depth.
    /// </summary>
    public class FurnitureEditController : UIController
    {
        /// <summary>
        /// Starts false and is flipped by SetCollectBtn on each click.
        /// </summary>
        private bool colltrue = false;//控制收藏按钮的状态
        private FurnitureEditView furnitureEditView;

        public bool isShow;
        /// <summary>
        /// Maps every transform of the picked object to its layer from before the photo;
        /// PhotoBtnClick fills it and RecoverLayer reads it.
        /// </summary>
        private Dictionary<Transform, int> layerDictionary = new Dictionary<Transform, int>();
        public FurnitureEditController() : base(UIType.FurnitureEditView, UILayer.Back, UIDepth.Back) { }
        /// <summary>
        /// The clear must come before UpdateData, because UpdateData adds this item's handlers to
        /// the panels' events.
        /// </summary>
        public override void PassValue(params object[] args)
        {
            // The handlers bound for the last picked item go first, so that each change of this one
            // is handled (and undone) once.
            furnitureEditView.OnDisableClear();
            // Bound after the clear, alongside the PanoramicBtnClick listener added in SetView.
            furnitureEditView.panoramicBtn.onClick.AddListener(furnitureEditView.SetPanoramicClick);

            Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);

            // Must run before the detail lookup, since it replaces furnitureEditView.detail.
            UpdateData();
            AssetDetail detail = AssetHelper.GetAssetDetail(furnitureEditView.detail.AssetStyleId);
            // Only an AuthType above 1 records the asset id for uploading and shows the panoramic
            // entry; a missing detail hides it.
            if(null!=detail && null!=detail.Detail && detail.Detail.AuthType > 1)
            {
                Singleton<UploadModelManager>.Instance.assetId = detail.Detail.AssetId;
                furnitureEditView.panoramicObj.SetActive(true);
            }else
            {
                furnitureEditView.panoramicObj.SetActive(false);
            }
           
        }




        public void UpdateData()
        {
            // Both values come from the decorate menu's controller; BuyClick later passes args[5]
            // and args[6] on to the buy view.
            furnitureEditView.detail = (Singleton<UIManager>.Instance.GetController(UIType.MenuDecorateView) as MenuDecorateController).GetDecorAssetDetail();
            furnitureEditView.args = (Singleton<UIManager>.Instance.GetController(UIType.MenuDecorateView) as MenuDecorateController).GetArgsAsset();
            // In VR view no sub-panel opens, but the drawing-edge handling below still runs.
            if (CameraControl.Instance.CurrentView == CameraView.VRView)
            {
            }
            else
            {

                furnitureEditView.FillInfoFurnirture();
                // Texture targets route scale and translate events from the texture panel to the
                // view's handlers.
                if (furnitureEditView.detail.BehaviourTarget == BehaviourTarget.Texture)
                {
                    Singleton<UIManager>.Instance.ShowUI(UIType.TextureControlView, null, furnitureEditView.args);
                    furnitureEditView.ShowSelectView(UIType.TextureControlView);
                    furnitureEditView.texturePlane = Singleton<UIManager>.Instance.UIViews[UIType.TextureControlView].GetComponent<TextureControlView>();
                    furnitureEditView.texturePlane.OnScaleBehaviour += furnitureEditView.ObjectBehaviourHandle;
                    furnitureEditView.texturePlane.OnTransBehaviour += furnitureEditView.TransBehaviourHandle;
                }
                // Object and Light targets get the same goods panel and wiring.
                if (furnitureEditView.detail.BehaviourTarget == BehaviourTarget.Object)
                {

                    Singleton<UIManager>.Instance.ShowUI(UIType.GoodsControlView, null, furnitureEditView.args);
                    furnitureEditView.ShowSelectView(UIType.GoodsControlView);
                    furnitureEditView.objectPlane = Singleton<UIManager>.Instance.UIViews[UIType.GoodsControlView].GetComponent<GoodsControlView>();
                    furnitureEditView.objectPlane.OnObjectBehaviour += furnitureEditView.ObjectBehaviourHandle;
                    furnitureEditView.objectPlane.OnScaleBehaviour += furnitureEditView.ObjectBehaviourHandle;
                }
                if (furnitureEditView.detail.BehaviourTarget == BehaviourTarget.Light)
                {
                    Singleton<UIManager>.Instance.ShowUI(UIType.GoodsControlView, null, furnitureEditView.args);
                    furnitureEditView.ShowSelectView(UIType.GoodsControlView);
                    furnitureEditView.objectPlane = Singleton<UIManager>.Instance.UIViews[UIType.GoodsControlView].GetComponent<GoodsControlView>();
                    furnitureEditView.objectPlane.OnObjectBehaviour += furnitureEditView.ObjectBehaviourHandle;
                    furnitureEditView.objectPlane.OnScaleBehaviour += furnitureEditView.ObjectBehaviourHandle;
                }
                else
                {
                }

                // The lighting panel depends only on whether lightings exist under the target's
                // name, so it can open next to the goods panel.
                if (HousePlanHelper.FindLightings(furnitureEditView.detail.Target.name).Count > 0)
                {
                    Singleton<UIManager>.Instance.ShowUI(UIType.DynamicShowView, null, furnitureEditView.detail.Target.name, furnitureEditView.detail.AssetStyleId,furnitureEditView.detail.Target);
                    furnitureEditView.SetParentObj();
                    furnitureEditView.dynamicShowPlane = (Singleton<UIManager>.Instance.GetController(UIType.DynamicShowView) as DynamicShowController).GetView();
                    furnitureEditView.dynamicShowPlane.OnLightingBehaviour += furnitureEditView.ObjectBehaviourHandle;
                }
                // Group and multiple-choice targets remove any goods panel left from an earlier
                // pick and show the middle panel without the panoramic entry.
                if (furnitureEditView.detail.BehaviourTarget == BehaviourTarget.Group || furnitureEditView.detail.BehaviourTarget == BehaviourTarget.MultipleChoice)
                {
                    Singleton<UIManager>.Instance.DestroyUI(UIType.GoodsControlView);

                    furnitureEditView.midPanel.SetActive(true);

                    furnitureEditView.panoramicObj.SetActive(false);


                }
                else
                {
                    furnitureEditView.saveGroup.SetActive(false);
                    furnitureEditView.midPanel.SetActive(false);
                    furnitureEditView.panoramicObj.SetActive(true);
                    // Moving it to the last sibling draws it above the other children.
                    furnitureEditView.panoramicObj.transform.SetAsLastSibling();
                }
                // The save panel starts hidden on each update; SaveGroupBtnClick opens it.
                furnitureEditView.savePanel.SetActive(false);
            }
            // Edges are always closed first and rebuilt only in top or bottom view.
            Singleton<FurnitureEditModel>.Instance.CloseDrawingEdge();
            if (CameraControl.Instance.CurrentView == CameraView.TopView || CameraControl.Instance.CurrentView == CameraView.BottomView)
            {
                Singleton<FurnitureEditModel>.Instance.InitDrawingEdge();
            }
        }

        public void OnDisableClear()
        {
            if (furnitureEditView != null)
            {
                furnitureEditView.OnDisableClear();
            }
        }

        public void SetPanramicPos()
        {
            furnitureEditView.panoramicObj.SetActive(false);
        }
        public void Rotate()
        {
            if (furnitureEditView.detail.BehaviourTarget == BehaviourTarget.Texture)
            {
                // Steps the texture angle to the next multiple of 45, wrapping at 360: 30 becomes
                // 45, 45 becomes 90, 315 becomes 0.
                furnitureEditView.detail.Angle = (int)((furnitureEditView.detail.Angle + 45) / 45) * 45 % 360;
                furnitureEditView.ObjectBehaviourHandle(Behaviour.Rotate, furnitureEditView.detail.Angle);
            }
            else
            {
                // objectPlane is unset when UpdateData opened no goods panel, so it is fetched and
                // wired here on first use.
                if (!furnitureEditView.objectPlane)
                {
                    furnitureEditView.objectPlane = Singleton<UIManager>.Instance.UIViews[UIType.GoodsControlView].GetComponent<GoodsControlView>();
                    furnitureEditView.objectPlane.OnObjectBehaviour += furnitureEditView.ObjectBehaviourHandle;
                    furnitureEditView.objectPlane.OnScaleBehaviour += furnitureEditView.ObjectBehaviourHandle;
                }

                furnitureEditView.objectPlane.ChangeAngle();

            }
        }


        /// <summary>
        /// Runs when the view is set, binding each button once; the handlers stay for the view's
        /// lifetime.
        /// </summary>
        protected override void SetView()
        {
            furnitureEditView = view as FurnitureEditView;
            furnitureEditView.detailBtn.onClick.AddListener(BuyClick);
            furnitureEditView.closeBtn.onClick.AddListener(CloseBtn);
            furnitureEditView.collectBtn.onClick.AddListener(SetCollectBtn);
            furnitureEditView.panoramicBtn.onClick.AddListener(PanoramicBtnClick);
            furnitureEditView.saveGroupBtn.onClick.AddListener(SaveGroupBtnClick);
            furnitureEditView.photoBtn.onClick.AddListener(PhotoBtnClick);
            furnitureEditView.uploadBtn.onClick.AddListener(UploadBtnClick);

            UIClickListener.Get(furnitureEditView.thumbRawImage.gameObject).ClickHandler = ThumbRawImageClickHandler;

            base.SetView();
        }

        public void RecoverLayer()
        {
            // Toggles the highlight back and reshows the move gizmo, undoing those steps of
            // PhotoBtnClick.
            GameobjectManager.Curpickedobj.GetComponent<HighlightableObject>().FlashingSwitch();
            Transform trans = Main.Instance.transform.Find("XYZMove(Clone)");
            if (trans)
            {
                trans.gameObject.SetActive(true);
            }
            // The screenshot camera is returned to fixed angles before it is disabled.
            CameraControl.Instance.GetCamera(CameraView.ScreenShotView).transform.eulerAngles = new Vector3(45f, 40f, 0);

            CameraControl.Instance.EnableScreenShotView = false;
            foreach (Transform t in layerDictionary.Keys)
            {
                t.gameObject.layer = layerDictionary[t];
            }
            Singleton<ScreenShotModel>.Instance.DestoryScaneModel();
        }

        private void ThumbRawImageClickHandler(GameObject obj)
        {
            PhotoBtnClick();
        }

        private void PhotoBtnClick()
        {
            // Cleared first because Dictionary.Add throws on a key already present.
            layerDictionary.Clear();
            // Bounds are taken before the layer change; the camera is then fitted to their centre
            // and twice their size.
            Bounds bounds = CombineMeshes.GetBounds(GameobjectManager.Curpickedobj);
           
            Transform[] trans = GameobjectManager.Curpickedobj.GetComponentsInChildren<Transform>();
            foreach (Transform t in trans)
            {
                layerDictionary.Add(t, t.gameObject.layer);
                t.gameObject.layer = LayerMask.NameToLayer("Goods");
            }
            BirdViewBehaviour birdViewBehaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.ScreenShotView) as BirdViewBehaviour;
            birdViewBehaviour.CorrectPosition(bounds.center,bounds.size*2f);
            GroupsItem groupsItem = GameobjectManager.Curpickedobj.GetComponent<GroupsItem>();
            // Only group items get a screenshot scene model and a preset angle per item type; for
            // wall decor that angle comes from the first child's direction measured against
            // Vector3.back.
            if(groupsItem != null)
            {
                Singleton<ScreenShotModel>.Instance.SetScaneModel(groupsItem.itemtype, GameobjectManager.Curpickedobj,GetAngle(GameobjectManager.Curpickedobj.transform.GetChild(0).GetComponent<FurnitureItem>().decitem.itemdir,Vector3.back));
                switch (groupsItem.itemtype)
                {
                    case ItemType.im_ceiling:
                        birdViewBehaviour.EulerAnglesNonDamping(new Vector2(0, -45f));
                        break;
                    case ItemType.im_jiaju:
                        birdViewBehaviour.EulerAnglesNonDamping(new Vector2(145f, 28f));
                        break;
                    case ItemType.im_walldecor:
                        birdViewBehaviour.EulerAnglesNonDamping(new Vector2(GetAngle(GameobjectManager.Curpickedobj.transform.GetChild(0).GetComponent<FurnitureItem>().decitem.itemdir,Vector3.back), 0));
                        break;
                }
            }
            CameraControl.Instance.EnableScreenShotView = true;
            // The highlight is toggled off and the gizmo hidden so neither appears in the shot.
            GameobjectManager.Curpickedobj.GetComponent<HighlightableObject>().FlashingSwitch();
            Transform trans1 = Main.Instance.transform.Find("XYZMove(Clone)");
            if (trans1)
            {
                trans1.gameObject.SetActive(false);
            }

            Singleton<UIManager>.Instance.ShowUI(UIType.ScreenShotView);
        }

        public float GetAngle(Vector3 v1, Vector3 v2)
        {
            // The acos of the normalised dot gives an unsigned angle, and the cross product's y
            // sets its sign; both vectors must be non-zero. Example: (1,0,0) against back (0,0,-1)
            // gives 90, the cross has y = 1, so the result is -90.
            float angle = Mathf.Acos(Vector3.Dot(v1, v2) / (v1.magnitude * v2.magnitude)) * Mathf.Rad2Deg;//余弦计算弧度，转角度

            if (Vector3.Cross(v1, v2).y > 0)
            {
                angle *= -1;
            }
            return angle;
        }

        private void UploadBtnClick()
        {
            string str = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");
            // A cancelled dialog returns an empty path and nothing changes.
            if (!string.IsNullOrEmpty(str))
            {
                // The image is scaled to 512x512 and kept both on the preview and in
                // thumbTexture2D.
                Texture2D tex = TextureHelper.ScaleTextureBilinear(TextureHelper.LoadTexture(str), 512, 512);
                furnitureEditView.thumbRawImage.texture = tex;
                furnitureEditView.thumbTexture2D = tex;
            }
        }

        private void SaveGroupBtnClick()
        {
            furnitureEditView.saveGroup.SetActive(false);
            furnitureEditView.savePanel.SetActive(true);
        }

        private void PanoramicBtnClick()
        {
        }

        private void SetCollectBtn()
        {
            Transform outchoose = furnitureEditView.collectBtn.transform;
            if (colltrue)
            {
                colltrue = false;
                // The FavoriteAsset request goes out only on this branch and its reply is ignored;
                // the other branch changes only the visuals.
                APIHelper.FavoriteAsset(furnitureEditView.detail.AssetStyleId,(empty, status) => {

                });
                outchoose.Find("Image").GetComponent<Image>().color = new Color(255f / 255, 140 / 255f, 20 / 255f);
                outchoose.Find("Texted").gameObject.SetActive(true);
                outchoose.Find("Text").gameObject.SetActive(false);
            }
            else
            {
                colltrue = true;
                outchoose.Find("Image").GetComponent<Image>().color = Color.white;
                outchoose.Find("Texted").gameObject.SetActive(false);
                outchoose.Find("Text").gameObject.SetActive(true);
            }
        }


        private void CloseBtn()
        {
            Singleton<UIManager>.Instance.HideUI(UIType.FurnitureEditView);
            (Singleton<UIManager>.Instance.GetController(UIType.MenuDecorateView) as MenuDecorateController).GetMaterialState();
            // The panoramic entry is hidden 0.4 s after closing, on a separate MonoBehaviour that
            // runs the coroutine.
            MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(DelayToInvoke.DelayToInvokeDo(() =>
            {
                SetPanramicPos();
            }, 0.4f));
        }
        private void BuyClick()
        {
            furnitureEditView.detailBtn.transform.Find("Image").GetComponent<Image>().sprite = furnitureEditView.sprite1;
            // The buy view opens only while the ancestor three levels above content has fewer than
            // two children.
            if(furnitureEditView.content.parent.parent.parent.childCount<2)
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.BuyControlView, null, furnitureEditView.args[5], furnitureEditView.args[6]);
                furnitureEditView.ShowSelectView(UIType.BuyControlView);
            }
        }
       


        /// <summary>
        /// Returns the current detail, or null before one is loaded.
        /// </summary>
        public DecorAssetDetail GetDecorAssetDetail()
        {
            if (furnitureEditView.detail != null)
            {
                return furnitureEditView.detail;
            }

            return null;
        }


    }
}
