using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Tests.HousePlans;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

namespace Lanvafen.Tests.Decorating
{
    /// <summary>
    /// Decorating a room from the editor's 3D view: camera views, goods, surfaces, lighting,
    /// pictures and VR. Each test starts from a new plan with one 4 m x 3 m room drawn in 2D and
    /// the 3D house built from it, as the editor does when it goes to decorating.
    /// </summary>
    [Collection("Program")]
    public class DecoratingTests : IDisposable
    {
        private readonly ProgramFixture program;
        private string housePlanId;

        public DecoratingTests(ProgramFixture program)
        {
            this.program = program;
            House();
        }

        private static CameraControl Cameras => CameraControl.Instance;

        /// <summary>
        /// A new plan through the plan screens, one room drawn with the rectangle tool, then the 3D
        /// house built and shown in bird view by MiniView's 3D button.
        /// </summary>
        private void House()
        {
            HousePlanTests.NewPlan(program);
            HousePlanTests.DrawRoom(0, 0, 4, 3);
            HousePlanTests.Go3D();
            housePlanId = HousePlanHelper.PlanInfo.Id;
        }

        /// <summary>Each test's houses are closed by their tabs when the test is done.</summary>
        public void Dispose()
        {
            while (Singleton<MainModel>.Instance.planInfos.Count > 0) HousePlanTests.ClosePlan();
        }

        private static Room LivingRoom => Common.CurPlan.roomsmanager.Rooms.First(r => r.roomtype != RoomsType.DefaultSpace);

        private static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
        {
            Assert.True((expected - actual).magnitude < tolerance, "expected " + expected.ToString("F3") + ", got " + actual.ToString("F3"));
        }

        private static void SwitchTo(CameraView view)
        {
            Cameras.SwitchCameraView(view);
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == view && !Cameras.easingCamera.gameObject.activeSelf));
        }

        [Fact]
        public void CameraViewsMoveTheCameraAndTheViewState()
        {
            var cc = Cameras;
            var steps = new (CameraView view, ViewState state, bool orthographic)[]
            {
                (CameraView.TopView, ViewState.VTopView, true),
                (CameraView.BottomView, ViewState.VBottomView, true),
                (CameraView.RoamingView, ViewState.VFspView, false),
                (CameraView.BirdView, ViewState.VOverlook, false),
                (CameraView.LayoutView, ViewState.VLayoutView, true),
                (CameraView.BirdView, ViewState.VOverlook, false),
            };
            // The views are fitted to the house as going to decorating does (MiniController.GoDecorate).
            Vector3 center = Vector3.zero, wander = Vector3.zero, room = Vector3.zero, size = Vector3.zero;
            MiniModel.Calcule(ref center, ref wander, ref room, ref size);
            cc.CorrectCamera(center, wander, room, size);
            foreach (var step in steps)
            {
                CameraView last = cc.CurrentView;
                SwitchTo(step.view);
                Camera camera = cc.GetCamera(step.view);
                Assert.Equal(last, cc.LastView);
                Assert.Equal(step.state, Main.CurState);
                Assert.True(camera.gameObject.activeInHierarchy);
                Assert.False(cc.GetCamera(last).gameObject.activeInHierarchy);
                Assert.True(step.orthographic == camera.orthographic, step.view + " orthographic: " + camera.orthographic);
                // The easing camera ends where the new camera stands, with its projection.
                Assert.Equal(camera.transform.position, cc.easingCamera.transform.position);
                Assert.Equal(camera.projectionMatrix, cc.easingCamera.projectionMatrix);
                Assert.Equal(step.view != CameraView.LayoutView, cc.IsDecorViewport);
            }
            // Top and bottom views stand over the middle of the house; the bottom view picks
            // ceilings only.
            Assert.Equal((center.x, center.z), (cc.GetCamera(CameraView.TopView).transform.position.x, cc.GetCamera(CameraView.TopView).transform.position.z));
            SwitchTo(CameraView.BottomView);
            Assert.Equal(1 << 14, PickerManager.LayerMask);

            // Close-up view puts the sun out and picks what its camera draws.
            SwitchTo(CameraView.GoodsView);
            Light sun = GameObject.Find(HouseType.House + "/Lights/Sun").GetComponentInChildren<Light>();
            Assert.Equal(0f, sun.intensity);
            Assert.Equal(cc.GetCamera(CameraView.GoodsView).cullingMask, PickerManager.LayerMask);
            SwitchTo(CameraView.BirdView);
            Assert.True(sun.intensity > 0f);

            // The mobile view locks the state: the camera still switches, the state does not.
            Main.CurState = ViewState.VMobileView;
            SwitchTo(CameraView.RoamingView);
            Assert.Equal(ViewState.VMobileView, Main.CurState);
            Main.CurState = ViewState.VFspView;
            SwitchTo(CameraView.BirdView);
            Assert.Equal(ViewState.VOverlook, Main.CurState);
        }

        private static int Category(string name) => WebConfigHelper.Category.Categorys.First(c => c.Name == name).Id;

        private static T Opened<T>(UIType type) where T : ViewPresenter
        {
            return (T)Singleton<UIManager>.Instance.GetController(type).View;
        }

        private static void Press(Transform view, string path)
        {
            view.Find(path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            ProgramFixture.Frames(() => false, 5);
        }

        [Fact]
        public void TheLibraryFindsGoodsByKeywordCategoryAndStyle()
        {
            program.SignedIn();
            // A brand made on the account screens' brand manager (its create page) is in the
            // category config from the next sync (as the next start does it).
            string brandName = "品牌" + Guid.NewGuid().ToString("N").Substring(0, 6);
            int exceptions = PlayerLoopHost.Exceptions.Count;
            Singleton<UIManager>.Instance.ShowUI(UIType.BrandManagerView);
            var brandManager = Opened<BrandManagerView>(UIType.BrandManagerView);
            brandManager.create.button.onClick.Invoke();
            var create = Opened<CreateBrandView>(UIType.CreateBrandView);
            create.nameInput.TextContent = brandName;
            create.submit.button.onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => !Singleton<UIManager>.Instance.LoadedUI(UIType.CreateBrandView)));
            UIClickListener.Get(brandManager.close.gameObject).OnClick();
            Assert.Equal(string.Empty, string.Join("\n", PlayerLoopHost.Exceptions.Skip(exceptions)));
            WebConfigHelper.Sync();
            Assert.True(ProgramFixture.Frames(() => WebConfigHelper.Category.Brands.Any(b => b.Name == brandName)));
            int brand = WebConfigHelper.Category.Brands.First(b => b.Name == brandName).Id;
            string modern = WebConfigHelper.Category.Attributes.First(a => a.Alias == "AssetStyle").Options.First(o => o.Alias == "XD").Id.ToString();
            string chinese = WebConfigHelper.Category.Attributes.First(a => a.Alias == "AssetStyle").Options.First(o => o.Alias == "ZS").Id.ToString();
            LibraryAsset("布艺沙发甲", Category("沙发"), "Model", modern);
            LibraryAsset("皮沙发乙", Category("沙发"), "Model", chinese);
            LibraryAsset("台灯丙", Category("灯具"), "Model", modern);
            LibraryAsset("实木沙发丁", Category("沙发"), "Model", modern, brand);

            // The decorate bar's soft-furnishing button opens the library on the public goods (a
            // new one, as at the next start: one opened before keeps the brands it was built with).
            Singleton<UIManager>.Instance.DestroyUI(UIType.MaterialLibraryView);
            Singleton<UIManager>.Instance.ShowUI(UIType.MaterialLibraryView, null, new object[] { "soft" });
            var view = Opened<MaterialLibraryView>(UIType.MaterialLibraryView);
            Func<string[]> listed = () => view.supScrollView.content.Cast<Transform>()
                .Select(c => c.Find("Name").GetComponent<UnityEngine.UI.Text>().text).Where(n => "甲乙丙丁".Contains(n[n.Length - 1])).OrderBy(n => n).ToArray();
            var search = view.searchInfoBox.searchInput;

            // A keyword, then a category's name, typed in the search box.
            search.SubmitText("布艺");
            Assert.True(ProgramFixture.Frames(() => listed().SequenceEqual(new[] { "布艺沙发甲" })), string.Join(",", listed()));
            search.SubmitText("沙发");
            Assert.True(ProgramFixture.Frames(() => listed().SequenceEqual(new[] { "实木沙发丁", "布艺沙发甲", "皮沙发乙" })), string.Join(",", listed()));

            // A style chosen in the style filter box narrows the category to the goods of that style.
            StyleFilterBox box = view.styleFilterBox;
            box.styleFilterTg.isOn = true;
            ScreenItem styles = box.GetComponentsInChildren<ScreenItem>().First(i => i.categoryAttribute?.Alias == "AssetStyle");
            styles.content.Find(chinese).GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            Press(box.transform, "ScrollView/Viewport/Content/BottomPanel/SureBtn");
            Assert.True(ProgramFixture.Frames(() => listed().SequenceEqual(new[] { "皮沙发乙" })), string.Join(",", listed()));
            box.styleFilterTg.isOn = true;
            Press(box.transform, "ScrollView/Viewport/Content/BottomPanel/ClearBtn");
            Press(box.transform, "ScrollView/Viewport/Content/BottomPanel/SureBtn");

            // The furniture entry of the category bar picks its first category, the sofas; the
            // brand row of the filter box narrows them to the brand's.
            int furniture = WebConfigHelper.Category.Attributes.First(a => a.Alias == "MajorSort").Options.First(o => o.Alias == "S_JJ").Id;
            UIClickListener.Get(view.leftPanel.Find(furniture.ToString()).gameObject).OnClick();
            Assert.True(ProgramFixture.Frames(() => listed().SequenceEqual(new[] { "实木沙发丁", "布艺沙发甲", "皮沙发乙" })), string.Join(",", listed()));
            box.styleFilterTg.isOn = true;
            ScreenItem brands = box.GetComponentsInChildren<ScreenItem>().First(i => i.type == 0);
            brands.content.Find(brand.ToString()).GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            Press(box.transform, "ScrollView/Viewport/Content/BottomPanel/SureBtn");
            Assert.True(ProgramFixture.Frames(() => listed().SequenceEqual(new[] { "实木沙发丁" })), string.Join(",", listed()));
            box.styleFilterTg.isOn = true;
            Press(box.transform, "ScrollView/Viewport/Content/BottomPanel/ClearBtn");
            Press(box.transform, "ScrollView/Viewport/Content/BottomPanel/SureBtn");
            // The brand's name typed in the search box finds its goods too.
            search.SubmitText(brandName);
            Assert.True(ProgramFixture.Frames(() => listed().SequenceEqual(new[] { "实木沙发丁" })), string.Join(",", listed()));

            // A search answered while the plans' tab is shown (the goods list hidden) is listed
            // when the goods are shown again.
            search.SubmitText("沙发");
            Singleton<UIManager>.Instance.ShowUI(UIType.MaterialLibraryView, null, new object[] { "plan" });
            ProgramFixture.Frames(() => false, 30);
            Singleton<UIManager>.Instance.ShowUI(UIType.MaterialLibraryView, null, new object[] { "soft" });
            Assert.True(ProgramFixture.Frames(() => listed().Length == 3), string.Join(",", listed()));
            Assert.Equal(string.Empty, string.Join("\n", PlayerLoopHost.Exceptions.Skip(exceptions)));
            view.closeBtn.button.onClick.Invoke();
        }

        /// <summary>
        /// A second room, apart from the first, drawn in 2D (MiniView's 2D button), then 3D again
        /// in the given view; a library good (a bed of that name, 2 m x 1.8 m x 0.5 m) whose model
        /// is a file on the server. Answers the two rooms, left to right.
        /// </summary>
        private Room[] TwoRoomsAndABed(CameraView view, string name, out string style)
        {
            program.SignedIn();
            Singleton<UIManager>.Instance.GetController(UIType.MiniView).View.transform.Find("GoDraw").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.LayoutView && !Cameras.easingCamera.gameObject.activeSelf, 100));
            HousePlanTests.DrawRoom(6, 0, 9, 3);
            HousePlanTests.Go3D();
            SwitchTo(view);
            Room[] rooms = Common.CurPlan.roomsmanager.Rooms.Where(r => r.roomtype != RoomsType.DefaultSpace).OrderBy(r => r.roomcenter.x).ToArray();
            Assert.Equal(2, rooms.Length);
            PlayerLoopHost.Exceptions.Clear();
            style = LibraryAsset(name, Category("床"), "Model", string.Empty, model: "(200, 180, 50)");
            return rooms;
        }

        /// <summary>
        /// Drags a card out of its list and releases it over the room, as a user does: the
        /// button goes down on the card (the UI), the pointer moves out over the room and the good is
        /// handed to the scene (once, though the drag goes on over some frames), which loads its model;
        /// held there, the model follows the pointer; then the button is released. Answers the item
        /// placed in the room.
        /// </summary>
        internal static DecorateItem DragInto(Room room, MatItem item, string style)
        {
            // Behind the room's middle, where the lamp hangs.
            Vector3 over = Camera.main.WorldToScreenPoint(room.roomcenter + new Vector3(0, 0, 0.7f));
            var before = room.decorateplan.decorateitems.ToList();
            InputHost.MousePosition = over + new Vector3(-200, 0, 0);
            UnityEngine.EventSystems.EventSystem.current.pointerOverGameObject = true;
            ProgramFixture.Frames(() => false, 2);
            var handed = new List<GoodsItem>();
            Action<GoodsItem> toScene = handed.Add;
            EventDispatcher.AddListener(MyEventType.DragModelToScene, toScene);
            var press = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = InputHost.MousePosition, delta = new Vector2(30, 0), pointerPress = item.gameObject, pointerDrag = item.gameObject };
            InputHost.SetKey(KeyCode.Mouse0, true);
            item.OnPointerDown(press);
            ProgramFixture.Frames(() => false, 1);
            UnityEngine.EventSystems.EventSystem.current.pointerOverGameObject = false;
            for (int step = 3; step >= 0; step--)
            {
                InputHost.MousePosition = press.position = over - new Vector3(10 * step, 0, 0);
                item.OnDrag(press);
                ProgramFixture.Frames(() => false, 1);
            }
            Assert.True(ProgramFixture.Frames(() => handed.Count > 0));
            EventDispatcher.RemoveListener(MyEventType.DragModelToScene, toScene);
            Assert.Equal(style, Assert.Single(handed).StyleId);
            Assert.True(ProgramFixture.Frames(() => (DecorateManager.newobj as GameObject)?.GetComponent<TemItemComponent>() != null, 100));
            ProgramFixture.Frames(() => false, 2);
            InputHost.SetKey(KeyCode.Mouse0, false);
            item.OnEndDrag(press);
            DecorateItem placed = null;
            Assert.True(ProgramFixture.Frames(() => (placed = room.decorateplan.decorateitems.FirstOrDefault(i => i.styleid == style && i.itemgameobj && !before.Contains(i))) != null, 100));
            Assert.Same(room, Common.DM.PointInRoom(placed.itemgameobj.transform.position));
            Assert.Equal(room.roomname, HousePlanHelper.Plan.DecorateList.Single(g => g.Id == placed.itemid).RoomId);
            ProgramFixture.Frames(() => false, 2);
            return placed;
        }

        /// <summary>
        /// The soft furnishings' library opened (the decorate bar's button) and a good's name
        /// searched; answers its card.
        /// </summary>
        internal static MatItem LibraryCard(string name)
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.MaterialLibraryView, null, new object[] { "soft" });
            var library = Opened<MaterialLibraryView>(UIType.MaterialLibraryView);
            library.searchInfoBox.searchInput.SubmitText(name);
            Func<Transform> card = () => library.supScrollView.content.Cast<Transform>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.Find("Name").GetComponent<UnityEngine.UI.Text>().text == name);
            // The list first shows the library's page, then the search's: the card is taken once it stays.
            Transform last = null;
            int kept = 0;
            Assert.True(ProgramFixture.Frames(() =>
            {
                Transform now = card();
                kept = now != null && now == last ? kept + 1 : 0;
                last = now;
                return kept == 10;
            }));
            return last.GetComponent<MatItem>();
        }

        /// <summary>
        /// Clicks the item where it is seen, unless it is picked with its menu open already (a
        /// click then would put it down); one click opens its menu. Answers the menu.
        /// </summary>
        private static Transform ClickOpens(DecorateItem item)
        {
            Func<bool> opened = () => GameobjectManager.Furniture?.decitem == item && Singleton<UIManager>.Instance.LoadedUI(UIType.MenuDecorateView);
            if (!opened()) HousePlanTests.ClickIn3D(CombineMeshes.GetBounds(item.itemgameobj).center);
            Assert.True(opened());
            return Opened<MenuDecorateView>(UIType.MenuDecorateView).transform;
        }

        [Fact]
        public void TheDecorateMenuListsACategorysGoodsWhichDragIntoTwoRooms()
        {
            Room[] rooms = TwoRoomsAndABed(CameraView.BirdView, "床甲", out string style);

            // A second-level category of the decorate menu opens the goods list with its goods.
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateSortView);
            var menu = Opened<DecorateSortView>(UIType.DecorateSortView);
            Transform bed = menu.grid.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.text == "床" && t.transform.parent.name == "Second").transform;
            UIClickListener.Get(bed.gameObject).OnClick();
            Assert.True(ProgramFixture.Frames(() => Singleton<UIManager>.Instance.LoadedUI(UIType.DecorateGoodsView)));
            var list = Opened<DecorateGoodsView>(UIType.DecorateGoodsView).goods.content;
            Func<Transform> card = () => list.Cast<Transform>().FirstOrDefault(c => c.Find("Name").GetComponent<UnityEngine.UI.Text>().text == "床甲");
            Assert.True(ProgramFixture.Frames(() => card() != null));

            // Dragged out of the list and released over a room, the good is placed in the room under the pointer.
            foreach (Room room in rooms) DragInto(room, card().GetComponent<MatItem>(), style);
            Assert.Empty(PlayerLoopHost.Exceptions);
            Singleton<UIManager>.Instance.HideUI(UIType.DecorateGoodsView);
            UIClickListener.Get(menu.close.gameObject).OnClick();
        }

        [Fact]
        public void ACopyAskedForBesideThePointerIsLaidThere()
        {
            program.SignedIn();
            SwitchTo(CameraView.TopView);
            string style = LibraryAsset("方椅", Category("沙发"), "Model", string.Empty, model: "(80, 80, 90)");
            GoodsItem goods = null;
            AssetHelper.SyncAssetDetail(new Lanvafen.HouseBox.Models.AssetItem { Id = style, Flag = "1" }, d => goods = (GoodsItem)d);
            Assert.True(ProgramFixture.Frames(() => goods != null));
            // The pointer over the floor at (1, 0, 1), the copy asked for 1 m east of it.
            InputHost.MousePosition = Camera.main.WorldToScreenPoint(new Vector3(1, 0, 1));
            DecorateItem copy = Common.DM.CreateCopy(goods, string.Empty, new Vector3(1, 0, 0));
            Assert.True(ProgramFixture.Frames(() => copy.itemgameobj));
            Near(new Vector3(2, 0, 1), copy.itemgameobj.transform.position, 0.05f);
        }

        [Fact]
        public void GoodsDraggedFromTheLibraryInTopViewStandOnTheFloorAndTheirMenusTurnCopyReplaceRemoveAndUndo()
        {
            Room[] rooms = TwoRoomsAndABed(CameraView.TopView, "床乙", out string style);
            string other = LibraryAsset("床丙", Category("床"), "Model", string.Empty, model: "(160, 200, 45)");
            foreach (Room room in rooms)
            {
                // The bed stands on the floor with the size its asset gives; a click on it opens
                // its menu, with what a piece of furniture allows.
                DecorateItem bed = DragInto(room, LibraryCard("床乙"), style);
                Bounds size = CombineMeshes.GetBounds(bed.itemgameobj);
                Near(new Vector3(2, 0.5f, 1.8f), size.size);
                Assert.Equal(0f, size.min.y, 3);
                Transform menu = ClickOpens(bed);
                Assert.Equal(new[] { "Remove", "Rotate", "Mirroring", "Replace", "Copy" },
                    menu.Find("buttons").Cast<Transform>().Where(b => b.gameObject.activeSelf).Select(b => b.name));

                // Rotate turns it by 90° (about the upright); copy lays a second bed in the room,
                // which the tools bar's undo takes away again.
                Press(menu, "buttons/Rotate");
                ProgramFixture.Frames(() => false, 60);
                Near(new Vector3(1.8f, 0.5f, 2), CombineMeshes.GetBounds(bed.itemgameobj).size);
                // The tools bar's undo turns it back, its redo turns it again.
                foreach (var (tool, turned) in new[] { ("Undo", new Vector3(2, 0.5f, 1.8f)), ("Redo", new Vector3(1.8f, 0.5f, 2)) })
                {
                    PressTool("DownTools/" + tool);
                    ProgramFixture.Frames(() => false, 60);
                    Near(turned, CombineMeshes.GetBounds(bed.itemgameobj).size);
                }
                Func<int> beds = () => room.decorateplan.decorateitems.Where(i => i.styleid == style && i.itemgameobj).Select(i => i.itemgameobj).Distinct().Count();
                Func<Vector3> copied = () => room.decorateplan.decorateitems.First(i => i.styleid == style && i.itemgameobj && i != bed).itemgameobj.transform.position;
                Press(menu, "buttons/Copy");
                Assert.True(ProgramFixture.Frames(() => beds() == 2));
                Vector3 stood = copied();
                PressTool("DownTools/Undo");
                Assert.Equal(1, beds());
                // Redo, after a click elsewhere on the floor, puts the copy back where it stood.
                HousePlanTests.ClickIn3D(room.roomcenter + new Vector3(-1.2f, 0, -1));
                PressTool("DownTools/Redo");
                Assert.True(ProgramFixture.Frames(() => beds() == 2));
                Near(stood, copied());
                PressTool("DownTools/Undo");
                Assert.Equal(1, beds());

                // Remove takes it away; undo brings it back where it was.
                GameObject obj = bed.itemgameobj;
                Vector3 at = obj.transform.position;
                Press(ClickOpens(bed), "buttons/Remove");
                Assert.Null(Common.DM.FindAItem(bed.itemid));
                Assert.False(obj.activeInHierarchy);
                PressTool("DownTools/Undo");
                Assert.Same(bed, Common.DM.FindAItem(bed.itemid));
                Near(at, obj.transform.position);

                // Replace opens the list of the bed's category; the other bed chosen there takes its
                // place, standing there turned as the bed was.
                Press(ClickOpens(bed), "buttons/Replace");
                Assert.True(ProgramFixture.Frames(() => Singleton<UIManager>.Instance.LoadedUI(UIType.ReplaceGoodsView)));
                var list = Opened<ReplaceGoodsView>(UIType.ReplaceGoodsView).supScrollView.content;
                Func<Transform> replacement = () => list.Cast<Transform>().FirstOrDefault(c => c.Find("Name").GetComponent<UnityEngine.UI.Text>().text == "床丙");
                Assert.True(ProgramFixture.Frames(() => replacement() != null));
                UIClickListener.Get(replacement().gameObject).OnClick();
                DecorateItem replaced = null;
                Assert.True(ProgramFixture.Frames(() => (replaced = room.decorateplan.decorateitems.FirstOrDefault(i => i.styleid == other && i.itemgameobj)) != null));
                ProgramFixture.Frames(() => false, 5);
                Assert.Null(Common.DM.FindAItem(bed.itemid));
                Near(new Vector3(at.x, 0, at.z), replaced.itemgameobj.transform.position);
                Near(new Vector3(2, 0.45f, 1.6f), CombineMeshes.GetBounds(replaced.itemgameobj).size);
                Assert.Equal(0f, CombineMeshes.GetBounds(replaced.itemgameobj).min.y, 3);
                Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView);
                ClickOpens(replaced);
            }

            // The edit panel's detail button shows the buy panel with the price and shop link
            // stored with the style.
            lock (program.Server.Store)
            {
                program.Server.Store.FindAssetByStyle(other, out LanvafenServer.AssetStyle stored);
                stored.Fields["price"] = 2999f;
                stored.Fields["link"] = "http://shop.example/bed";
            }
            Press(Opened<FurnitureEditView>(UIType.FurnitureEditView).transform, "detailBtn");
            Transform buy = Opened<BuyControllerView>(UIType.BuyControlView).transform;
            Assert.True(ProgramFixture.Frames(() => buy.Find("InfoPrice").GetComponent<UnityEngine.UI.Text>().text.EndsWith("2999")));
            Assert.True(buy.Find("Button").gameObject.activeSelf);
            Singleton<UIManager>.Instance.DestroyUI(UIType.BuyControlView);
            // The length slider of its panel scales it.
            GameObject picked = GameobjectManager.Curpickedobj;
            var panel = Opened<GoodsControlView>(UIType.GoodsControlView).transform;
            panel.Find("Properties/Length/Slider").GetComponent<UnityEngine.UI.Slider>().value *= 1.5f;
            ProgramFixture.Frames(() => false, 5);
            Assert.Equal(1.5f, picked.transform.localScale.x, 2);
            // The edit panel's close button hides it, and its panoramic controls 0.4 s later.
            var edit = Opened<FurnitureEditView>(UIType.FurnitureEditView);
            Assert.True(edit.panoramicObj.activeSelf);
            Press(edit.transform, "closeBtn");
            Assert.True(ProgramFixture.Frames(() => !edit.panoramicObj.activeSelf, 30));
            // The clicks in the room ended the typing in the search box: the key 1 turns to the bird view.
            InputManager.Instance.PickObjectClear();
            InputHost.PressOnce(KeyCode.Alpha1);
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.BirdView && !Cameras.easingCamera.gameObject.activeSelf));
            Assert.Empty(PlayerLoopHost.Exceptions);
            Opened<MaterialLibraryView>(UIType.MaterialLibraryView).closeBtn.button.onClick.Invoke();
        }

        [Fact]
        public void TwoGoodsGroupedByTheirMenuStayGroupedAfterAReopenAndUngroupSplitsThem()
        {
            // The benches are one group in the scene and in the plan's groups, or apart in both.
            string[] members = null;
            Action<bool> grouped = on =>
            {
                Transform parent = Assert.Single(members.Select(m => Common.DM.FindAItem(m).itemgameobj.transform.parent).Distinct());
                Assert.Equal(on, parent != LivingRoom.room.transform && parent.tag == "Group" && LivingRoom.decorateplan.decorateitems.Any(i => i.itemgameobj == parent.gameObject));
                Assert.Equal(on ? members : new string[0], HousePlanHelper.Plan.GroupsList.SelectMany(g => g.Members).OrderBy(n => n));
            };
            program.SignedIn();
            SwitchTo(CameraView.TopView);
            PlayerLoopHost.Exceptions.Clear();
            string style = LibraryAsset("长凳甲", Category("床"), "Model", string.Empty, model: "(120, 20, 45)");
            // Two benches laid across each other (the first turned by its menu): a click on the
            // second, then a Ctrl+click on the first, makes a group whose menu offers Group.
            DecorateItem first = DragInto(LivingRoom, LibraryCard("长凳甲"), style);
            Press(ClickOpens(first), "buttons/Rotate");
            ProgramFixture.Frames(() => false, 60);
            InputManager.Instance.PickObjectClear();
            DecorateItem second = DragInto(LivingRoom, LibraryCard("长凳甲"), style);
            members = new[] { first.itemid, second.itemid }.OrderBy(n => n).ToArray();
            HousePlanTests.ClickIn3D(CombineMeshes.GetBounds(second.itemgameobj).center + new Vector3(0.45f, 0, 0));
            InputHost.SetKey(KeyCode.LeftControl, true);
            HousePlanTests.ClickIn3D(CombineMeshes.GetBounds(first.itemgameobj).center + new Vector3(0, 0, 0.45f));
            InputHost.SetKey(KeyCode.LeftControl, false);
            GameObject group = GameobjectManager.Curpickedobj;
            Assert.Equal(members, group.transform.Cast<Transform>().Select(t => t.name).OrderBy(n => n));
            Press(Opened<MenuDecorateView>(UIType.MenuDecorateView).transform, "buttons/Group");
            Assert.Equal("Group", group.tag);
            Assert.Contains(LivingRoom.decorateplan.decorateitems, i => i.itemgameobj == group);
            Assert.Equal(members, Assert.Single(HousePlanHelper.Plan.GroupsList).Members.OrderBy(n => n));
            // The tools bar's Undo splits them, its Redo groups them again.
            PressTool("DownTools/Undo");
            grouped(false);
            PressTool("DownTools/Redo");
            grouped(true);
            InputManager.Instance.PickObjectClear();

            // Saved, closed and opened again, the benches are still one group; a click on one
            // picks the group, whose UnGroup splits it.
            SaveNamed("Benches");
            HousePlanTests.ClosePlan();
            HousePlanTests.Reopen(housePlanId);
            HousePlanTests.Go3D();
            SwitchTo(CameraView.TopView);
            Func<Transform> parent = () => Common.DM.FindAItem(members[0])?.itemgameobj?.transform.parent;
            Assert.True(ProgramFixture.Frames(() => parent()?.tag == "Group", 200));
            grouped(true);
            HousePlanTests.ClickIn3D(CombineMeshes.GetBounds(parent().gameObject).center);
            Assert.Same(parent().gameObject, GameobjectManager.Curpickedobj);
            Press(Opened<MenuDecorateView>(UIType.MenuDecorateView).transform, "buttons/UnGroup");
            grouped(false);
            Assert.DoesNotContain(LivingRoom.decorateplan.decorateitems, i => i.itemgameobj && i.itemgameobj.tag == "Group");
            // Undo groups them again, Redo splits them, and so they stay after a save and reopen.
            PressTool("DownTools/Undo");
            grouped(true);
            PressTool("DownTools/Redo");
            grouped(false);
            int saves = program.Calls("SaveHousePlan");
            PressTool("DownTools/Save");
            Assert.True(ProgramFixture.Frames(() => program.Calls("SaveHousePlan") > saves));
            HousePlanTests.ClosePlan();
            HousePlanTests.Reopen(housePlanId);
            HousePlanTests.Go3D();
            Assert.True(ProgramFixture.Frames(() => members.All(m => Common.DM.FindAItem(m)?.itemgameobj), 200));
            grouped(false);
            Assert.Empty(PlayerLoopHost.Exceptions);
        }

        [Fact]
        public void TheLampTheSkirtingAndTheCorniceOpenTheirMenusAndTheRunsAreReplaced()
        {
            program.SignedIn();
            SwitchTo(CameraView.BirdView);
            HousePlanTests.LookDown();
            Room room = LivingRoom;
            PlayerLoopHost.Exceptions.Clear();
            // The default lamp hangs from the middle of the ceiling at its asset's size; a click on
            // it opens its menu.
            DecorateItem lamp = room.decorateplan.decorateitems.Single(i => i.itemlayer == 14 && !(i is TextureItem));
            Bounds hung = CombineMeshes.GetBounds(lamp.itemgameobj);
            Near(new Vector3(0.6f, 0.15f, 0.6f), hung.size);
            Assert.Equal(HouseType.Height, hung.max.y, 2);
            HousePlanTests.ClickIn3D(hung.center);
            Assert.Same(lamp, GameobjectManager.Furniture?.decitem);
            Assert.True(Singleton<UIManager>.Instance.LoadedUI(UIType.MenuDecorateView));
            InputManager.Instance.PickObjectClear();
            foreach (var (layer, name, at, depth) in new[] { (AttachLayer.TJ, "踢脚线乙", new Vector3(3.875f, 0.05f, 1.5f), 0.015f), (AttachLayer.DJ, "顶角线乙", new Vector3(3.86f, HouseType.Height - 0.05f, 1.5f), 0.08f) })
            {
                // The skirting (cornice) runs round the room, 3.76 x 2.76 inside its walls, as
                // deep as its model, along the inner face of every wall.
                Func<DecorateItem> laid = () => room.decorateplan.decorateitems.SingleOrDefault(i => LayerMask.LayerToName(i.itemlayer) == layer.ToString() && i.itemgameobj);
                DecorateItem item = laid();
                Bounds run = CombineMeshes.GetBounds(item.itemgameobj);
                Near(new Vector3(3.76f + depth, 2f, 2.76f + depth), new Vector3(run.size.x, 2f, run.size.z));
                // A click on the run along the right wall opens the menu of the room's skirting (cornice).
                HousePlanTests.ClickIn3D(at);
                Assert.Same(item, GameobjectManager.Furniture?.decitem);
                Transform menu = Opened<MenuDecorateView>(UIType.MenuDecorateView).transform;
                Assert.Equal(new[] { "Remove", "Replace", "Copy" }, menu.Find("buttons").Cast<Transform>().Where(b => b.gameObject.activeSelf).Select(b => b.name));

                // Its replace button lists the library's goods; another one searched and chosen
                // there is laid along the walls instead.
                string other = LibraryAsset(name, 0, "Model", string.Empty, model: "(100, 2, 12)", layer: layer);
                Press(menu, "buttons/Replace");
                Assert.True(ProgramFixture.Frames(() => Singleton<UIManager>.Instance.LoadedUI(UIType.ReplaceGoodsView)));
                var replace = Opened<ReplaceGoodsView>(UIType.ReplaceGoodsView);
                replace.searchInfoBox.searchInput.SubmitText(name);
                Func<Transform> card = () => replace.supScrollView.content.Cast<Transform>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.Find("Name").GetComponent<UnityEngine.UI.Text>().text == name);
                Assert.True(ProgramFixture.Frames(() => card() != null));
                UIClickListener.Get(card().gameObject).OnClick();
                Assert.True(ProgramFixture.Frames(() => laid()?.styleid == other));
                Assert.DoesNotContain(item, room.decorateplan.decorateitems);
                Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView);
                InputManager.Instance.PickObjectClear();
            }
            HousePlanTests.LookDown(false);
            Assert.Empty(PlayerLoopHost.Exceptions);
        }

        [Fact]
        public void OneKeyDecorationLaysASampleRoomsGoodsInTheRoom()
        {
            SwitchTo(CameraView.BirdView);
            Room room = LivingRoom;
            // The armchair is a library model (a file on the server), dragged from the library
            // into the room; the sample's laying loads it, as it does the room's default decoration.
            program.SignedIn();
            string style = LibraryAsset("armchair", Category("沙发"), "Model", string.Empty, model: "(80, 80, 90)");
            DecorateItem placed = DragInto(room, LibraryCard("armchair"), style);
            Opened<MaterialLibraryView>(UIType.MaterialLibraryView).closeBtn.button.onClick.Invoke();
            Vector3 at = placed.itemgameobj.transform.position;

            // The sample: this plan as saved and made a public work by the back office (the server's
            // works.txt), shown in the library's plan window; its add button lays the sample's goods
            // in this plan's rooms of the same name.
            var sample = SavedPlan();
            string published = System.IO.Path.Combine(program.Server.Store.DataFolder, "works.txt");
            System.IO.File.WriteAllText(published, sample.Id);
            DecorateMenuModel.curSelectRoomId = string.Empty;
            Singleton<UIManager>.Instance.ShowUI(UIType.MaterialLibraryView, null, new object[] { "plan" });
            var library = Opened<MaterialLibraryView>(UIType.MaterialLibraryView);
            var works = Singleton<MaterialLibraryModel>.Instance;
            Func<Transform> card = () => library.suitSupScrollView.content.Cast<Transform>().FirstOrDefault(c => works.DesignWorkDict.TryGetValue(int.Parse(c.name), out var w) && w.Id == sample.WorkId);
            bool listed = ProgramFixture.Frames(() => card() != null);
            System.IO.File.Delete(published);
            Assert.True(listed);
            card().Find("Mask/addBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            // The room is cleared, the sample's goods laid, then the one-key pass that keeps doors
            // free (AKeyDecorate) runs and the room leaves one-key mode.
            Func<DecorateItem> chair = () => room.decorateplan.decorateitems.FirstOrDefault(i => i.styleid == style && i != placed && i.itemgameobj);
            Assert.True(ProgramFixture.Frames(() => chair() != null && !room.decorateplan.AKeyDecorate, 600));
            Assert.False(placed.itemgameobj);
            Assert.Contains(style, HousePlanHelper.DecorateList(room.roomname).Select(g => g.StyleId));
            library.closeBtn.button.onClick.Invoke();
            // Placed again from its place relative to the room.
            Near(at, chair().itemgameobj.transform.position, 0.1f);
        }

        [Fact]
        public void TheOneKeyPassTurnsTheGoodsToTheLeastBlockedLayoutThenPushesThemOffTheDoors()
        {
            // A door in the middle of each wall (MiniView's 2D button, a door dropped there, 3D again).
            program.SignedIn();
            Singleton<UIManager>.Instance.GetController(UIType.MiniView).View.transform.Find("GoDraw").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.LayoutView && !Cameras.easingCamera.gameObject.activeSelf, 100));
            foreach (var (x, y) in new[] { (2f, 0f), (4f, 1.5f), (2f, 3f), (0f, 1.5f) })
                Singleton<DoorwayManager>.Instance.CreateDoorway(Guid.NewGuid().ToString("N"), DoorwayType.单开门, new Vector2(x, y));
            HousePlanTests.Go3D();
            SwitchTo(CameraView.TopView);
            // An armchair behind the room's middle stands in front of the back door, and turned a
            // quarter at a time, in front of each other door (least of all the side ones).
            string style = LibraryAsset("单人椅", Category("沙发"), "Model", string.Empty, model: "(80, 80, 90)");
            DecorateItem chair = DragInto(LivingRoom, LibraryCard("单人椅"), style);
            Opened<MaterialLibraryView>(UIType.MaterialLibraryView).closeBtn.button.onClick.Invoke();
            const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            Type pass = typeof(DecoratePlan).Assembly.GetType("AKeyDecorate");
            // The pass's own measure: the area by which the goods stand in front of doors.
            Func<float> blocking = () =>
            {
                object check = Activator.CreateInstance(pass, LivingRoom);
                pass.GetMethod("DoorBeObscured", own, null, Type.EmptyTypes, null).Invoke(check, null);
                return (float)pass.GetField("minoverlap", own).GetValue(check);
            };
            Assert.True(blocking() > 0.01f);
            // The one-key pass leaves it in front of no door (at most touching a door's space).
            typeof(DecoratePlan).GetMethod("AKeyObscuredProc", own).Invoke(LivingRoom.decorateplan, null);
            Assert.True(blocking() < 1e-4f, blocking().ToString());
            // Moved clear of the doors, the next pass leaves it where it stands.
            Vector3 clear = new Vector3(2.5f, 0, 1.5f);
            chair.itemgameobj.transform.position = clear;
            chair.relativepos = LivingRoom.decorateplan.InCaculateRealPos(clear);
            Quaternion turned = chair.itemgameobj.transform.rotation;
            typeof(DecoratePlan).GetMethod("AKeyObscuredProc", own).Invoke(LivingRoom.decorateplan, null);
            Near(clear, chair.itemgameobj.transform.position);
            Assert.Equal(turned, chair.itemgameobj.transform.rotation);
        }

        [Fact]
        public void ALightIsAddedAndChangedFromTheLightManager()
        {
            // A second room beside the first (MiniView's 2D button, the rectangle tool, 3D again).
            Singleton<UIManager>.Instance.GetController(UIType.MiniView).View.transform.Find("GoDraw").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.LayoutView && !Cameras.easingCamera.gameObject.activeSelf, 100));
            HousePlanTests.DrawRoom(6, 0, 9, 3);
            HousePlanTests.Go3D();
            // Seen from above: the bird view looks along the ceiling, over the room's cornice.
            SwitchTo(CameraView.TopView);
            // The tools bar's picture adjust panel, its light manager tab, the virtual lights tab.
            PressTool("UpTools/Menus/PostProcessing");
            var panel = Opened<PictureAdjustView>(UIType.PictureAdjustView);
            panel.lightManToggle.isOn = true;
            Assert.True(ProgramFixture.Frames(() => Singleton<UIManager>.Instance.LoadedUI(UIType.LightManageView)));
            var manager = Opened<LightManageView>(UIType.LightManageView);
            manager.virLightToggle.isOn = true;
            PlayerLoopHost.Exceptions.Clear();
            // Dropped outside the house, the light would hang from no ceiling: nothing is made.
            InputHost.MousePosition = Camera.main.WorldToScreenPoint(new Vector3(-3, 0, 1.5f));
            Press(manager.transform, "BottomPanel/VirScrollView/0");
            InputHost.PressOnce(KeyCode.Mouse0);
            ProgramFixture.Frames(() => false, 5);
            Assert.Empty(HousePlanHelper.Plan.Lights);
            // The add button's picture follows the pointer; a click over a room (seen from above,
            // the pointer on its ceiling) hangs a point light from that ceiling, beside the room's
            // lamp, which hangs in the middle. One in each room.
            foreach (Room room in Common.CurPlan.roomsmanager.Rooms.Where(r => r.roomtype != RoomsType.DefaultSpace))
            {
                manager.virLightToggle.isOn = true;
                Vector3 under = GameObject.Find("ceiling_" + room.roomname).GetComponent<Renderer>().bounds.center - new Vector3(1, 0, 0);
                InputHost.MousePosition = Camera.main.WorldToScreenPoint(under);
                Press(manager.transform, "BottomPanel/VirScrollView/0");
                InputHost.PressOnce(KeyCode.Mouse0);
                Lighting hung = null;
                Assert.True(ProgramFixture.Frames(() => (hung = HousePlanHelper.Plan.Lights.FirstOrDefault(l => HousePlanHelper.Plan.DecorateList.Single(g => g.Id == l.Id).RoomId == room.roomname)) != null));
                Near(under, Assert.Single(room.decorateplan.decorateitems, i => i.itemid == hung.Id).itemgameobj.transform.position);
                // The new light is picked (its menu hides the panel); the tools bar's button
                // brings the light manager back, which lists it.
                PressTool("UpTools/Menus/PostProcessing");
                Assert.True(ProgramFixture.Frames(() => manager.norContent.Cast<Transform>().Any(r => r.GetComponent<LightManItem>().lighting == hung)));
            }
            Assert.Empty(PlayerLoopHost.Exceptions);

            // Both are listed, each under its room.
            manager.lightToggle.isOn = true;
            var rows = manager.norContent.Cast<Transform>().Select(r => r.GetComponent<LightManItem>()).ToArray();
            Assert.Equal(2, rows.Length);
            foreach (var listed in rows)
            {
                string roomId = HousePlanHelper.Plan.DecorateList.Single(g => g.Id == listed.lighting.Id).RoomId;
                Assert.Equal(HousePlanHelper.Plan.Rooms.Single(r => r.Id == roomId).Name, listed.roomName.text);
            }
            // A row opens the light's panel (which leaves the light as it is), whose brightness,
            // range and colour change the light, and whose switch turns it off.
            var row = rows[0];
            Lighting kept = row.lighting;
            var made = (kept.Intensity, kept.Range, kept.Angle);
            row.itemToggle.isOn = true;
            Assert.True(ProgramFixture.Frames(() => Singleton<UIManager>.Instance.LoadedUI(UIType.LightingInfoView)));
            ProgramFixture.Frames(() => false, 2);
            Assert.Equal(made, (kept.Intensity, kept.Range, kept.Angle));
            var info = Opened<LightingInfoView>(UIType.LightingInfoView);
            info.brightnessInput.SubmitText("2.5");
            info.rangeInput.SubmitText("6");
            info.palettesubView.transform.Find("HexColorValue").GetComponent<UnityEngine.UI.InputField>().SubmitText("804000");
            info.switchToggle.isOn = false;
            ProgramFixture.Frames(() => false, 2);
            Light light = DecorateManager.GetItemGameObject(kept.Id).GetComponentInChildren<Light>();
            Assert.Equal((2.5f, 6f, false), (light.intensity, light.range, light.enabled));
            Near(new Vector3(0.5f, 0.25f, 0), new Vector3(light.color.r, light.color.g, light.color.b), 0.01f);
            Assert.Equal((2.5f, 6f, light.color, false), (kept.Intensity, kept.Range, (Color)kept.Color, kept.Power));
            Assert.False(row.showTogggle.isOn);
            // Saved with the plan (the tools bar's Save asks a new plan's name).
            SaveNamed("Lit");
            lock (program.Server.Store) Assert.Equal(2, program.Server.Store.FindPlan(housePlanId).Data["Lights"].Count());
            Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);
            // Put down and clicked again, the light is picked with its icons panel filled again.
            InputManager.Instance.PickObjectClear();
            ProgramFixture.Frames(() => false, 2);
            var item = Common.DM.FindAItem(kept.Id);
            HousePlanTests.ClickIn3D(CombineMeshes.GetBounds(item.itemgameobj).center);
            Assert.Same(item, GameobjectManager.Furniture?.decitem);
            Assert.True(Singleton<UIManager>.Instance.LoadedUI(UIType.DynamicShowView));
            Assert.Empty(PlayerLoopHost.Exceptions);
            InputManager.Instance.PickObjectClear();

            // Closed and opened again, in 3D: the light manager lists both lights, the changed
            // one with its brightness and switched off.
            HousePlanTests.ClosePlan();
            HousePlanTests.Reopen(housePlanId);
            HousePlanTests.Go3D();
            PressTool("UpTools/Menus/PostProcessing");
            Opened<PictureAdjustView>(UIType.PictureAdjustView).lightManToggle.isOn = true;
            manager = Opened<LightManageView>(UIType.LightManageView);
            Assert.True(ProgramFixture.Frames(() => manager.norContent.Cast<Transform>().Count() == 2));
            row = manager.norContent.Cast<Transform>().Select(r => r.GetComponent<LightManItem>()).Single(r => r.lighting.Id == kept.Id);
            Assert.Equal((2.5f, false, false), (row.lighting.Intensity, row.lighting.Power, row.showTogggle.isOn));
            Light reopened = DecorateManager.GetItemGameObject(kept.Id).GetComponentInChildren<Light>(true);
            Assert.Equal((2.5f, false), (reopened.intensity, reopened.enabled));
            Assert.Empty(PlayerLoopHost.Exceptions);

            // The other light picked alone, the changed one added with Ctrl, then the other taken
            // out and back in with Ctrl: the panel is filled from the changed light, first of the
            // two, and the other keeps its own brightness.
            var other = manager.norContent.Cast<Transform>().Select(r => r.GetComponent<LightManItem>()).Single(r => r != row);
            float own = other.lighting.Intensity;
            Assert.NotEqual(2.5f, own);
            other.itemToggle.isOn = true;
            InputHost.SetKey(KeyCode.LeftControl, true);
            ProgramFixture.Frames(() => false, 2);
            row.itemToggle.isOn = true;
            other.itemToggle.isOn = false;
            other.itemToggle.isOn = true;
            ProgramFixture.Frames(() => false, 2);
            InputHost.SetKey(KeyCode.LeftControl, false);
            Assert.Equal(new[] { row.lighting, other.lighting }, Singleton<LightManageModel>.Instance.selectlightingList);
            Assert.Equal("2.5", Opened<LightingInfoView>(UIType.LightingInfoView).brightnessInput.text);
            Light otherLight = DecorateManager.GetItemGameObject(other.lighting.Id).GetComponentInChildren<Light>(true);
            Assert.Equal((own, own), (other.lighting.Intensity, otherLight.intensity));
            Assert.Empty(PlayerLoopHost.Exceptions);
            Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);
        }

        /// <summary>
        /// A skybox of the general library for one time of day (the back office's: its file an
        /// image of six 1-pixel faces in a row, +x red); answers its id and its thumbnail's file name.
        /// </summary>
        private (string id, string thumb) Skybox(string time)
        {
            var store = program.Server.Store;
            var image = new Texture2D(6, 1);
            image.SetPixel(0, 0, Color.red);
            string link = store.SaveFile(image.EncodeToPNG(), null, "asset");
            var asset = new LanvafenServer.Asset { Guid = Guid.NewGuid().ToString("N"), Number = store.NextId(), Owner = "library", Modified = DateTime.Now };
            asset.Fields["accesslevel"] = 2;
            asset.Fields["category"] = WebConfigHelper.GetCategoryByAlias("Skybox").Id;
            asset.Fields["library"] = WebConfigHelper.GetLibraryTypeId(LibraryType.General);
            asset.Fields["attributes"] = WebConfigHelper.GetOptionIdByAlias(time).ToString();
            asset.Fields["fileguid"] = link.Substring(link.LastIndexOf('/') + 1);
            asset.Fields["attachlayer"] = WebConfigHelper.GetAttachLayerId(AttachLayer.Other);
            asset.Fields["size"] = "(1, 1, 1)";
            var style = new LanvafenServer.AssetStyle { Guid = Guid.NewGuid().ToString("N"), AssetGuid = asset.Guid, Flag = "1", Modified = DateTime.Now };
            style.Fields["name"] = time;
            style.Fields["thumb"] = store.SaveFile(image.EncodeToPNG(), "png");
            style.Fields["type"] = WebConfigHelper.Category.Attributes.First(a => a.Alias == "CombinationCategory").Options.First(o => o.Alias == "RawAsset").Id;
            style.Fields["attributes"] = string.Empty;
            asset.Styles.Add(style);
            lock (store) store.Assets.Add(asset);
            return (style.Guid, System.IO.Path.GetFileName((string)style.Fields["thumb"]));
        }

        [Fact]
        public void TheEnvironmentSettingsListAndApplyTheLibrarysSkyboxesOfTheTimeOfDay()
        {
            var (day, night) = (Skybox("Day"), Skybox("Night"));
            // The tools bar's picture adjust panel opens on its environment tab, at the plan's
            // time (9 o'clock): the default scene, then the day skyboxes with their thumbnails.
            PlayerLoopHost.Exceptions.Clear();
            PressTool("UpTools/Menus/PostProcessing");
            Assert.True(ProgramFixture.Frames(() => Singleton<UIManager>.Instance.LoadedUI(UIType.EnvironmentSettingView)));
            var view = Opened<EnvironmentSettingView>(UIType.EnvironmentSettingView);
            Transform list = view.defaultScene.transform.parent;
            Func<string, bool> listed = thumb => list.childCount == 2 && list.GetChild(1).Find("Background").GetComponent<UnityEngine.UI.RawImage>().texture.name.EndsWith(thumb);
            Assert.True(ProgramFixture.Frames(() => listed(day.thumb)));
            // Picked, the skybox is loaded and shown, for every daytime setting of the plan.
            list.GetChild(1).GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            Assert.True(ProgramFixture.Frames(() => HousePlanHelper.Environment.SkyboxId == day.id));
            var sky = Assert.IsType<Cubemap>(HousePlanHelper.Environment.SkyboxMaterial.GetTexture("_Tex"));
            Assert.Equal(Color.red, sky.GetPixel(CubemapFace.PositiveX, 0, 0));
            Assert.All(HousePlanHelper.Plan.EnvironmentSettings.Where(e => e.Time != 21), e => Assert.Equal(day.id, e.SkyboxId));
            // The skybox's turn is kept in the plan's setting of its time, which is saved.
            view.transform.Find("SkyBox/Slider").GetComponent<UnityEngine.UI.Slider>().value = 90f;
            Assert.Equal(90f, HousePlanHelper.Plan.EnvironmentSettings.Find(e => e.Time == 9).SkyboxRotation);
            // A click on a time button sets its time and turns the others off; one on stays on.
            var times = ConfigHelper.EnvironmentProfile.Environments.Select(e => e.Time).ToList();
            Func<int, UnityEngine.UI.Toggle> timeButton = t => view.transform.Find("Time/Times/" + times.IndexOf(t)).GetComponent<UnityEngine.UI.Toggle>();
            foreach (int t in new[] { 12, 17, 17, 21 })
            {
                timeButton(t).OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
                Assert.Equal(t, HousePlanHelper.Plan.SunLight.Time);
                Assert.Equal(new[] { t }, times.Where(e => timeButton(e).isOn));
            }
            // The panel, showing each time's sun, left it as the profile has it (noon's is 1.2).
            Assert.Equal(1.2f, HousePlanHelper.Plan.EnvironmentSettings.Find(e => e.Time == 12).SunIntensity);
            // Its night button (21 o'clock) lists the night skyboxes instead and locks the sun.
            Assert.True(ProgramFixture.Frames(() => listed(night.thumb)));
            Assert.Equal((21, false), (HousePlanHelper.Plan.SunLight.Time, view.transform.Find("SunLight").GetComponent<CanvasGroup>().interactable));
            // The panel's Close takes the tab along, no longer open; the panel opened again shows it.
            Press(Opened<PictureAdjustView>(UIType.PictureAdjustView).transform, "Close");
            Assert.True(ProgramFixture.Frames(() => Singleton<UIManager>.Instance.IsHideUI(UIType.PictureAdjustView)));
            Assert.DoesNotContain(UIType.EnvironmentSettingView, Singleton<UIManager>.Instance.UIViews.Where(v => v.Value && v.Value.activeInHierarchy).Select(v => v.Key));
            PressTool("UpTools/Menus/PostProcessing");
            Assert.True(ProgramFixture.Frames(() => view.gameObject.activeInHierarchy));
            Assert.Empty(PlayerLoopHost.Exceptions);
            Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);
        }

        /// <summary>The tools bar's Save of a new plan, under the name typed in the box it asks with.</summary>
        private void SaveNamed(string name)
        {
            int saves = program.Calls("SaveHousePlan");
            PressTool("DownTools/Save");
            var box = MessageBoxView.Instance;
            Assert.True(ProgramFixture.Frames(() => box.gameObject.activeSelf && box.GetComponent<CanvasGroup>().alpha == 1f, 100));
            box.input.TextContent = name;
            box.trueAct.button.onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => program.Calls("SaveHousePlan") > saves && !box.gameObject.activeSelf));
        }

        private static void PressTool(string path)
        {
            Press(Singleton<UIManager>.Instance.GetController(UIType.ToolsView).View.transform, path);
        }

        [Fact]
        public void SunAmbientAndQuality()
        {
            // The sun: the position set in the sun view turns it (along +x: yaw 270; from -x: 90).
            HousePlanHelper.Plan.SunLight = null;
            Singleton<UIManager>.Instance.ShowUI(UIType.SetSunView);
            Transform sun = GameObject.Find(HouseType.House + "/Lights/Sun").transform;
            Assert.Equal(new Vector2(1, 0), (Vector2)HousePlanHelper.Plan.SunLight.Position);
            Assert.Equal(270f, sun.GetComponentInChildren<Light>().transform.eulerAngles.y, 2);
            var view = (SetSunView)Singleton<UIManager>.Instance.GetController(UIType.SetSunView).View;
            view.SetPos(new Vector2(Mathf.Cos(Mathf.PI), Mathf.Sin(Mathf.PI)));
            Assert.Equal(90f, sun.GetComponentInChildren<Light>().transform.eulerAngles.y, 2);

            // Ambient brightness goes from Main's event to LightManager.SetAmbient.
            EventDispatcher.TriggerEvent<float>(MyEventType.ChangeAmbientBrightness, 0.35f);
            Assert.Equal(Color.white * 0.35f, RenderSettings.ambientLight);

            // Quality: low turns ambient occlusion and reflections off, high back on, and the
            // choice is kept in the configuration. Bird, top and bottom views lock it low; the
            // other views bring the saved choice back.
            SwitchTo(CameraView.RoamingView);
            EnvironmentHelper.Profile.TryGetSettings(out AmbientOcclusion ao);
            EnvironmentHelper.Profile.TryGetSettings(out ScreenSpaceReflections ssr);
            EnvironmentHelper.SetQuality(Quality.Low);
            Assert.Equal((Quality.Low, false, false, "Low"), (EnvironmentHelper.Quality, ao.active, ssr.active, ConfigHelper.GetConfigValue("Quality", "High")));
            EnvironmentHelper.SetQuality(Quality.High);
            Assert.Equal((Quality.High, true, true, "High"), (EnvironmentHelper.Quality, ao.active, ssr.active, ConfigHelper.GetConfigValue("Quality", "High")));
            SwitchTo(CameraView.BirdView);
            EnvironmentHelper.SetQuality(Quality.Medium);
            Assert.Equal((Quality.Low, false, false, "Medium"), (EnvironmentHelper.Quality, ao.active, ssr.active, ConfigHelper.GetConfigValue("Quality", "High")));
            SwitchTo(CameraView.RoamingView);
            Assert.Equal((Quality.Medium, true, false), (EnvironmentHelper.Quality, ao.active, ssr.active));
            EnvironmentHelper.SetQuality(Quality.High);
            SwitchTo(CameraView.BirdView);
        }

        [Fact]
        public void VRWithoutAHeadsetDoesNothing()
        {
            var cc = Cameras;
            SwitchTo(CameraView.BirdView);
            InputManager.Instance.PickObjectClear();
            PlayerLoopHost.Exceptions.Clear();
            Assert.True(string.IsNullOrEmpty(UnityEngine.XR.XRSettings.loadedDeviceName));

            // Alt+V asks for the VR view: with no headset loaded the view and state stay.
            InputHost.SetKey(KeyCode.LeftAlt, true);
            InputHost.PressOnce(KeyCode.V);
            ProgramFixture.Frames(() => false, 5);
            InputHost.SetKey(KeyCode.LeftAlt, false);
            cc.SwitchCameraView(CameraView.VRView);
            ProgramFixture.Frames(() => false, 5);
            Assert.Equal((CameraView.BirdView, ViewState.VOverlook, false), (cc.CurrentView, Main.CurState, Application.runInBackground));

            // The controllers' picking, with no tracked device behind them, picks nothing.
            VRPicker picker = VRRig();
            GameObject picked = PickerManager.HitObj;
            ProgramFixture.Frames(() => false, 30);
            Assert.Equal(picked, PickerManager.HitObj);
            Assert.Null(GameobjectManager.Curpickedobj);
            Assert.Equal(CameraView.BirdView, cc.CurrentView);
            Assert.Empty(PlayerLoopHost.Exceptions);
            UnityEngine.Object.Destroy(picker.gameObject);
            ProgramFixture.Frames(() => false, 2);
        }

        /// <summary>The VR picker on a rig of two controllers, neither tracked.</summary>
        private static VRPicker VRRig()
        {
            using (PlayerLoopHost.LoadingScene())
            {
                var rig = new GameObject("VRPicker");
                var left = new GameObject("Controller (left)");
                var right = new GameObject("Controller (right)");
                left.transform.SetParent(rig.transform, false);
                right.transform.SetParent(rig.transform, false);
                left.AddComponent<SteamVR_TrackedObject>();
                VRPicker picker = rig.AddComponent<VRPicker>();
                picker.leftController = left.AddComponent<SteamVR_TrackedController>();
                picker.rightController = right.AddComponent<SteamVR_TrackedController>();
                picker.RightTrackdeObjec = right.AddComponent<SteamVR_TrackedObject>();
                picker.leftLaser = left.AddComponent<SteamVR_LaserPointer>();
                picker.menuMap = new GameObject("menuMap");
                picker.leftMenuMap = new GameObject("leftMenuMap");
                picker.rightHint = new GameObject("rightHint");
                picker.leftHint = new GameObject("leftHint");
                return picker;
            }
        }

        [Fact]
        public void VRTouchpadShowsTheMapWhileTouchedAtNinetyFramesASecond()
        {
            // The right controller tracked, its laser under it; 90 frames a second, more than the 50 physics steps.
            VRPicker picker = VRRig();
            picker.RightTrackdeObjec.index = SteamVR_TrackedObject.EIndex.Device1;
            var laser = new GameObject("New Game Object");
            laser.transform.SetParent(picker.rightController.transform, false);
            picker.menuMap.SetActive(false);
            SteamVR_Controller.Device pad = SteamVR_Controller.Input(1);
            float step = PlayerLoopHost.FrameStep;
            PlayerLoopHost.FrameStep = 1f / 90;
            try
            {
                ProgramFixture.Frames(() => false, 60);
                // A touch and its release, each reported for one frame in which no physics step falls, show the
                // map and hide the laser, then the reverse.
                foreach (bool touched in new[] { true, false })
                {
                    Assert.True(ProgramFixture.Frames(() => Time.fixedTime + Time.fixedDeltaTime > Time.time + PlayerLoopHost.FrameStep + 1e-4f));
                    pad.touchState = touched ? SteamVR_Controller.ButtonMask.Touchpad : 0;
                    PlayerLoopHost.RunFrame();
                    pad.prevTouchState = pad.touchState;
                    ProgramFixture.Frames(() => false, 3);
                    Assert.Equal((touched, !touched), (picker.menuMap.activeSelf, laser.activeSelf));
                }
            }
            finally
            {
                PlayerLoopHost.FrameStep = step;
                pad.touchState = pad.prevTouchState = 0;
                UnityEngine.Object.Destroy(picker.gameObject);
                ProgramFixture.Frames(() => false, 2);
            }
        }

        /// <summary>
        /// The plan saved by the signed-in user and among the user's designs, as the personal page
        /// lists them (a new one is first saved through the save dialog).
        /// </summary>
        private LanvafenServer.Plan SavedPlan()
        {
            program.SignedIn();
            bool? saved = null;
            HousePlanHelper.Submit(ok => saved = ok);
            Assert.True(ProgramFixture.Frames(() => saved.HasValue) && saved.Value);
            if (!PersonalModel.Instance.designList.Exists(p => p.Id == HousePlanHelper.Plan.Id)) PersonalModel.Instance.designList.Add(HousePlanHelper.PlanInfo);
            return program.Server.Store.Plans.Single(p => p.Id == HousePlanHelper.Plan.Id);
        }

        /// <summary>Presses a screen's message button and sends the picture to another account.</summary>
        private void ShareToAnotherAccount(Transform screen, string button)
        {
            string friend = "137" + new System.Random().Next(10000000, 99999999);
            lock (program.Server.Store) program.Server.Store.Create("friend", friend, "secret12");
            Press(screen, button);
            Transform share = Opened<MessageShareView>(UIType.MessageShareView).transform;
            share.Find("AccountInput").GetComponent<UnityEngine.UI.InputField>().SubmitText(friend);
            int shares = program.Server.Store.Shares.Count;
            Press(share, "SendBtn");
            Assert.True(ProgramFixture.Frames(() => program.Server.Store.Shares.Count == shares + 1));
            Assert.Equal(program.Server.Store.FindLogin(friend).OpenId, (string)program.Server.Store.Shares.Last()["To"]);
        }

        [Fact]
        public void AnEffectPictureIsMadeUploadedDownloadedAndSharedFromTheRenderOutputScreens()
        {
            // A wall drawn in 2D, the wall tool still drawing on from its end when the 3D button
            // is pressed: going to 3D ends the drawing and keeps the wall.
            Singleton<UIManager>.Instance.GetController(UIType.MiniView).View.transform.Find("GoDraw").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.LayoutView && !Cameras.easingCamera.gameObject.activeSelf, 100));
            HousePlanTests.DrawLine(1, 6, 3.5f, 6, false);
            HousePlanTests.Go3D();
            Assert.Equal(5, HousePlanHelper.Plan.Walls.Count);
            var plan = SavedPlan();
            int pictures = plan.Pictures.Count;

            // The tools bar's Capture button opens the render output panel; its effect picture
            // entry opens the plan's effect page, whose button takes an HD picture.
            PressTool("UpTools/Menus/Capture");
            Press(Opened<RenderOutputView>(UIType.RenderOutputView).transform, "Effect");
            Assert.True(ProgramFixture.Frames(() => Singleton<UIManager>.Instance.LoadedUI(UIType.PlanEffectView)));
            Transform effects = Opened<PlanEffectView>(UIType.PlanEffectView).transform;
            Press(effects, "Bottom/EffectPicturePanel/EffectBtn");
            Press(effects, "SelectResolutionPanel/CreateBtn");

            // The picture editor uploads it at once as an effect picture of the plan.
            Assert.True(ProgramFixture.Frames(() => plan.Pictures.Count == pictures + 1));
            Assert.Equal("HD", (string)plan.Pictures.Last()["Size"]);
            Assert.Equal((1920, 1080), Stored((string)plan.Pictures.Last()["Picture"]));
            // The effect page lists it.
            Assert.Single(Opened<PlanEffectView>(UIType.PlanEffectView).effectContent.Cast<Transform>(), r => r.GetComponent<RawImageItem>().effectPicture.Picture == (string)plan.Pictures.Last()["Picture"]);
            // Its marker on the plan, taken down and put up again, alone or with all, is shown again.
            var marks = PlanEffectManager.Instance;
            Transform shown = marks.transform.parent.parent.Find("List/EffectPicList");
            var pictureList = Singleton<PlanEffectModel>.Instance.effectOnePicList;
            Assert.Equal(pictureList.Count, shown.childCount);
            marks.DeleteEffectPicItem(pictureList.Last());
            marks.CreateEffectPicItem(pictureList.Last(), 1);
            Assert.Equal(pictureList.Count, shown.childCount);
            marks.DeleteAllPicItem();
            marks.CreateList(pictureList, 1);
            Assert.Equal(pictureList.Count, shown.childCount);
            // The plan's grid, hidden for the shot, is back.
            Assert.True(GlobalValue._2DParent.Find("ToolGrid").gameObject.activeSelf);

            // The editor's download button writes the picture to the file chosen.
            Transform editor = Opened<CaptureEditorView>(UIType.CaptureEditorView).transform;
            string file = System.IO.Path.Combine(program.WorkingFolder, "shot.jpg");
            FileBrowser.NextPath = file;
            Press(editor, "Download");
            var written = new Texture2D(2, 2);
            Assert.True(written.LoadImage(System.IO.File.ReadAllBytes(file)));
            Assert.Equal((1920, 1080), (written.width, written.height));

            // Shared to another account from the editor's message button.
            ShareToAnotherAccount(editor, "Capture/QrCodePanel/SendMessageBtn");
            Singleton<UIManager>.Instance.DestroyUI(UIType.CaptureEditorView);
            Singleton<UIManager>.Instance.HideUI(UIType.PlanEffectView);
        }

        [Fact]
        public void APanoramaIsMadeUploadedAndSharedFromThePlanEffectScreen()
        {
            var plan = SavedPlan();
            int pictures = plan.Pictures.Count;

            // Panoramas are taken where one stands in the room: the render output's panorama
            // entry, its create button, then the resolution panel's (3K by default).
            SwitchTo(CameraView.RoamingView);
            Singleton<UIManager>.Instance.ShowUI(UIType.RenderOutputView);
            Press(Opened<RenderOutputView>(UIType.RenderOutputView).transform, "Panorama");
            Transform effects = Opened<PlanEffectView>(UIType.PlanEffectView).transform;
            effects.Find("Top/CreateImageTg").GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            Press(effects, "Bottom/PanoramaPanel/PanormaBtn");
            Press(effects, "SelectResolutionPanel/CreateBtn");

            // The panorama browser shows it on its sky box and uploads it with a 1920 x 1080 preview.
            Assert.True(ProgramFixture.Frames(() => plan.Pictures.Count == pictures + 1 && plan.Pictures.Last()["Link"] != null));
            var pano = plan.Pictures.Last();
            Assert.Equal("3K", (string)pano["Size"]);
            Assert.Equal((1920, 1080), Stored((string)pano["Thumb"]));
            Assert.NotNull(PanoramaManager.Instance.GetComponent<Skybox>().material);

            // Shared to another account from the browser's message button, once the browser has
            // the server's answer and shows itself (it stays transparent until then).
            Transform browser = Opened<PmaBrowserView>(UIType.PmaBrowserView).transform;
            Assert.True(ProgramFixture.Frames(() => browser.GetComponent<PmaBrowserView>().ViewGroup.alpha == 1f));
            ShareToAnotherAccount(browser, "PreviewPanel/QrCodePanel/SendMessageBtn");
            Assert.Equal(1, (int)program.Server.Store.Shares.Last()["Type"]);
            Press(browser, "PreviewPanel/Close");

            // The upload panel, its cube's six faces filled and closed, opens again empty: one
            // face added there is not enough to save.
            string face = System.IO.Path.Combine(program.WorkingFolder, "face.png");
            System.IO.File.WriteAllBytes(face, new Texture2D(2, 2).EncodeToPNG());
            Func<Transform> upload = () => { Press(effects, "Bottom/PanoramaPanel/UploadBtn"); return Opened<UploadPnaPictureView>(UIType.UploadPnaPictureView).transform; };
            Transform panel = upload();
            foreach (string side in new[] { "Left", "Right", "Forward", "Back", "Down", "Up" })
            {
                FileBrowser.NextPath = face;
                Press(panel, "UploadPnaPanel/CubePanel/CubePicture/" + side + "Raw/CorssAddBtn");
            }
            Press(panel, "UploadPnaPanel/Close");
            panel = upload();
            FileBrowser.NextPath = face;
            Press(panel, "UploadPnaPanel/CubePanel/CubePicture/LeftRaw/CorssAddBtn");
            var errors = new List<string>();
            Action<int, string> onError = (c, e) => errors.Add(e);
            HTTPEvents.OnErrorEvent += onError;
            try { Press(panel, "UploadPnaPanel/SaveBtn"); } finally { HTTPEvents.OnErrorEvent -= onError; }
            Assert.Equal(new[] { InfoStr.Please_Fill_In_6_Pictures }, errors);
            Press(panel, "UploadPnaPanel/Close");
            Singleton<UIManager>.Instance.HideUI(UIType.PlanEffectView);
            SwitchTo(CameraView.BirdView);

            // The videos' VR button goes to the recording view, whose return button brings the
            // camera back to the effect page with the design screens and tools.
            PressTool("UpTools/Menus/Capture");
            Press(Opened<RenderOutputView>(UIType.RenderOutputView).transform, "Video");
            Press(Opened<PlanEffectView>(UIType.PlanEffectView).transform, "Bottom/VRVideoPanel/VRBtn");
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.RecordView && !Cameras.easingCamera.gameObject.activeSelf));
            Press(Opened<RecordVideoView>(UIType.RecordVideoView).transform, "ReturnBtn");
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.BirdView && !Cameras.easingCamera.gameObject.activeSelf));
            var screens = new[] { UIType.RecordVideoView, UIType.PlanEffectView, UIType.DecorateView, UIType.ToolsView, UIType.MiniView, UIType.CameraNavView };
            Assert.Equal(new[] { false, true, true, true, true, true }, screens.Select(Singleton<UIManager>.Instance.LoadedUI));
            Assert.True(Opened<PlanEffectView>(UIType.PlanEffectView).vRVideoPanel.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// A finish in the library: an asset with one style, public, of the texture type.
        /// The server stand-in holds no art, so loading its bundle fails and the program uses its
        /// own fallback material for surface finishes.
        /// </summary>
        private string LibraryFinish(string name) => LibraryAsset(name, 0, "Texture", string.Empty);

        /// <summary>
        /// A public library asset of a category with one style (of a CombinationCategory type and
        /// style attributes), known to the program's asset cache; answers the style's id. A model
        /// of that size (cm) is a file on the server, as an uploaded model is (a box here), laid
        /// on the layer given.
        /// </summary>
        private string LibraryAsset(string name, int category, string type, string attributes, int brand = 0, string model = null, AttachLayer? layer = null)
        {
            var asset = new LanvafenServer.Asset { Guid = Guid.NewGuid().ToString("N"), Number = 1, Owner = "library", Modified = DateTime.Now };
            asset.Fields["accesslevel"] = 2;
            asset.Fields["size"] = model ?? "(60, 60, 1)";
            if (model != null)
            {
                string link = program.Server.Store.SaveFile(LanvafenServer.Seed.Box(model, layer?.ToString()), string.Empty, "bundles");
                asset.Fields["fileguid"] = link.Substring(link.LastIndexOf('/') + 1);
            }
            asset.Fields["angle"] = "(0, 0, 0)";
            asset.Fields["attributes"] = string.Empty;
            asset.Fields["category"] = category;
            asset.Fields["library"] = WebConfigHelper.GetLibraryTypeId(LibraryType.Goods);
            asset.Fields["attachlayer"] = layer == null ? 0 : WebConfigHelper.GetAttachLayerId(layer.Value);
            var style = new LanvafenServer.AssetStyle { Guid = Guid.NewGuid().ToString("N"), AssetGuid = asset.Guid, Flag = "1", Modified = DateTime.Now };
            style.Fields["name"] = name;
            style.Fields["type"] = WebConfigHelper.Category.Attributes.First(a => a.Alias == "CombinationCategory").Options.First(o => o.Alias == type).Id;
            style.Fields["attributes"] = attributes;
            style.Fields["brandid"] = brand;
            asset.Styles.Add(style);
            program.Server.Store.Assets.Add(asset);
            bool synced = false;
            AssetHelper.SyncAssetDetail(new Lanvafen.HouseBox.Models.AssetItem { Id = style.Guid, Flag = style.Flag }, d => synced = true);
            Assert.True(ProgramFixture.Frames(() => synced));
            return style.Guid;
        }

        /// <summary>
        /// Drops a finish from the library along the ray, as dragging it onto a surface does, and
        /// answers the surface item made.
        /// </summary>
        private static TextureItem Finish(string styleId, int layer, Ray ray)
        {
            var goods = new GoodsItem
            {
                Id = 9100 + layer, Name = "finish", Layer = LayerMask.LayerToName(layer), ResType = 1, Bundle = "finish", StyleId = styleId,
                SortId = 300 + layer, Size = (IVector3)new Vector3(60, 60, 1), Parts = new List<GoodsItem>(),
            };
            var creator = new ItemCreator();
            Assert.Equal("sucess", creator.BeginDecorateItem(goods, ray));
            Assert.True(ProgramFixture.Frames(() => (creator.newitem as TextureItem)?.itemmat != null));
            return (TextureItem)creator.newitem;
        }

        [Fact]
        public void FinishOnTheFloorAndItsMaterial()
        {
            program.SignedIn();
            SwitchTo(CameraView.BirdView);
            string tile = LibraryFinish("tile");

            // The floor, seen from above.
            TextureItem floor = Finish(tile, 10, new Ray(new Vector3(2, 2.5f, 1.5f), Vector3.down));
            Assert.Equal("FloortileItem", floor.GetType().Name);
            Assert.Equal("floor_" + LivingRoom.roomname, floor.itemframobj.name);
            Assert.Same(floor.itemmat, floor.itemframobj.GetComponent<Renderer>().sharedMaterial);

            // The material's settings change what is drawn and what is saved.
            var model = new IMaterial();
            var control = new MaterialControl(floor.itemmat, model);
            control.Metallic(0.4f);
            control.Smoothness(0.7f);
            Assert.Equal((0.4f, 0.7f), (floor.itemmat.GetFloat("_Metallic"), floor.itemmat.GetFloat("_Glossiness")));
            Assert.Equal((0.4f, 0.7f), (model.Metallic, model.Smoothness));
        }

        [Fact]
        public void AStylesMaterialIsMatchedByMeshNamePastAConfigWithNoMeshes()
        {
            // A model's material named after its mesh ("<mesh>Mat") takes the config that lists
            // the mesh, though an earlier config lists none.
            var model = new GameObject("styled");
            model.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "BodyMat" };
            var configs = new List<Lanvafen.HouseBox.Models.MaterialConfig>
            {
                new Lanvafen.HouseBox.Models.MaterialConfig { Name = "Glass" },
                new Lanvafen.HouseBox.Models.MaterialConfig { Name = "Steel", MeshInfo = new List<string> { "Body" } },
            };
            AssignMaterial.AssociatedMat(model, configs);
            Assert.Equal("Steel", model.GetComponent<MeshRenderer>().sharedMaterial.name);
            UnityEngine.Object.Destroy(model);
        }

        [Fact]
        public void ANewPlansSurfacesAreFinishedAndTheirMenusOpenPavingAndModelling()
        {
            program.SignedIn();
            // A second plan, added from the tab bar beside the first: its 3D views look at its
            // own house, not at the first one (hidden 1000 m away).
            HousePlanTests.NewPlan(program);
            HousePlanTests.DrawRoom(0, 0, 4, 3);
            HousePlanTests.Go3D();
            housePlanId = HousePlanHelper.PlanInfo.Id;
            // The new plan's room is finished with the server's default decoration: the floor of
            // its kind (an unnamed room's is the bedroom's), the paint on each wall face, the
            // ceiling (each a 2×2 blank image).
            Room room = LivingRoom;
            GameObject floor = GameObject.Find("floor_" + room.roomname), ceiling = GameObject.Find("ceiling_" + room.roomname);
            Func<string, TextureItem[]> finish = name => room.decorateplan.decorateitems.OfType<TextureItem>()
                .Where(i => i.Decodata.styleid == ConfigHelper.Category.DefaultGoods.Single(g => g.Name == name).StyleId).ToArray();
            Assert.True(ProgramFixture.Frames(() => finish("天花板").Length == 1));
            Assert.Same(Assert.Single(finish("卧室")).itemmat, floor.GetComponent<Renderer>().sharedMaterial);
            Assert.Equal(4, finish("墙面").Length);
            Assert.Same(finish("墙面")[0].itemmat, room.WallFaces.Single(f => f.wallid == finish("墙面")[0].itemframe).faceobj.GetComponent<Renderer>().sharedMaterial);
            Assert.Same(Assert.Single(finish("天花板")).itemmat, ceiling.GetComponent<Renderer>().sharedMaterial);
            Assert.Equal(2, floor.GetComponent<Renderer>().sharedMaterial.mainTexture.width);

            // A wall's face, clicked in the bird view, opens the wall's menu, whose paving button
            // takes the paving tools to that wall.
            SwitchTo(CameraView.BirdView);
            HousePlanTests.ClickIn3D(new Vector3(2, 1.5f, 2.88f));
            Transform menu = Opened<MenuDecorateView>(UIType.MenuDecorateView).transform;
            Transform face = Opened<MenuDecorateView>(UIType.MenuDecorateView).detail.Target.transform;
            Assert.Equal(("bk", DataController.Instance.WallSurfacesParent), (face.name, face.parent.parent));
            Press(menu, "buttons/Paving");
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.PavingView));
            InputManager.Instance.PickObjectClear();
            Press(Opened<JoinToolView>(UIType.JoinToolView).transform, "Title/Close");
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.BirdView && !Cameras.easingCamera.gameObject.activeSelf));

            // The bird view is turned to look down on the room (a drag with the wheel button); a
            // click on the floor (away from the lamp and the wall's paving) opens its menu, which
            // offers paving; its button goes to the paving view.
            HousePlanTests.LookDown();
            HousePlanTests.ClickIn3D(new Vector3(0.8f, 0, 0.5f));
            HousePlanTests.LookDown(false);
            Assert.Same(floor, Opened<MenuDecorateView>(UIType.MenuDecorateView).detail.Target);
            Assert.Equal((true, false), (menu.Find("buttons/Paving").gameObject.activeSelf, menu.Find("buttons/Modeling").gameObject.activeSelf));
            Press(menu, "buttons/Paving");
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.PavingView));
            InputManager.Instance.PickObjectClear();
            // The paving tools' close button goes back to the bird view.
            Press(Opened<JoinToolView>(UIType.JoinToolView).transform, "Title/Close");
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.BirdView && !Cameras.easingCamera.gameObject.activeSelf));
            // The paved plan goes to 2D and back to 3D (MiniView's buttons) with its paving.
            Assert.NotEmpty(PavingAreaManager.Instance.areas[housePlanId]);
            Singleton<UIManager>.Instance.GetController(UIType.MiniView).View.transform.Find("GoDraw").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.LayoutView && !Cameras.easingCamera.gameObject.activeSelf, 100));
            PlayerLoopHost.Exceptions.Clear();
            HousePlanTests.Go3D();
            Assert.Empty(PlayerLoopHost.Exceptions);

            // The ceiling, clicked from below (away from the lamp), offers modelling instead: its
            // button saves the new plan (the name asked for is confirmed) and opens the ceiling
            // editor on that ceiling, in the goods view.
            ceiling = GameObject.Find("ceiling_" + room.roomname);
            SwitchTo(CameraView.BottomView);
            HousePlanTests.ClickIn3D(ceiling.GetComponent<Renderer>().bounds.center - new Vector3(1, 0, 0.5f));
            Assert.Same(ceiling, Opened<MenuDecorateView>(UIType.MenuDecorateView).detail.Target);
            Assert.Equal((false, true), (menu.Find("buttons/Paving").gameObject.activeSelf, menu.Find("buttons/Modeling").gameObject.activeSelf));
            PlayerLoopHost.Exceptions.Clear();
            Press(menu, "buttons/Modeling");
            var box = MessageBoxView.Instance;
            Assert.True(ProgramFixture.Frames(() => box.gameObject.activeSelf && box.GetComponent<CanvasGroup>().alpha == 1f, 100));
            box.trueAct.button.onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => Singleton<UIManager>.Instance.LoadedUI(UIType.CeilingOperationView) && Cameras.CurrentView == CameraView.GoodsView, 100));
            BuiderModelController shape = BuiderModelManager.Instance.currentModel;
            Assert.Same(ceiling, BuiderModelManager.Instance.FindCeiling(shape.model.name));
            // Its return button goes back to the view it came from; the shape is kept in the plan on that ceiling.
            Press(Opened<CeilingOperationView>(UIType.CeilingOperationView).transform, "TopPanel/ReturnBtn");
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.BottomView && !Cameras.easingCamera.gameObject.activeSelf, 100));
            Assert.Equal(ceiling.name, HousePlanHelper.Plan.Decors.Single(d => d.Id == shape.model.name).AttachId);
            Assert.Empty(PlayerLoopHost.Exceptions);
            InputManager.Instance.PickObjectClear();
            ProgramFixture.Frames(() => false, 2);
        }

        [Fact]
        public void FinishOnAWallFace()
        {
            program.SignedIn();
            SwitchTo(CameraView.BirdView);
            string paint = LibraryFinish("paint");
            // The layout view empties the wall faces; going (back) to decorating rebuilds them
            // (MiniController.GoDecorate).
            ((MiniController)Singleton<UIManager>.Instance.GetController(UIType.MiniView)).ChangeToDecorate();

            // The east wall's inner face (a face under PlanRoot's WallsSurfaces), seen from the room.
            TextureItem wall = Finish(paint, 12, new Ray(new Vector3(2, 1.2f, 1.5f), Vector3.right));
            Assert.Equal("WallpaperItem", wall.GetType().Name);
            // The item stands for the wall (under the house's Walls); the room's face of it that
            // was hit, under WallsSurfaces, draws the finish.
            Assert.Equal(("Walls", "BK"), (wall.itemgameobj.transform.parent.name, wall.itemwf));
            GameObject face = LivingRoom.WallFaces.Single(f => f.wallid == wall.itemframe).faceobj;
            Assert.Equal((12, "bk"), (face.layer, face.name));
            Assert.True(DecorateManager.IsWallFace(face));
            Assert.Same(wall.itemmat, face.GetComponent<Renderer>().sharedMaterial);
            Assert.Equal(4f, face.GetComponent<Renderer>().bounds.center.x, 0.2f);

            // The plan's saved model records the finish on that wall face.
            Goods saved = HousePlanHelper.Plan.DecorateList.Single(g => g.Id == wall.itemid);
            Assert.Equal((paint, 12, wall.itemframe, wall.itemwf), (saved.StyleId, saved.Layer, saved.AttachId, saved.Param.Split(';')[0]));
        }

        private (int, int) Stored(string link)
        {
            var file = program.Server.Store.Files[link.Substring(link.LastIndexOf('/') + 1)];
            var texture = new Texture2D(2, 2);
            Assert.True(texture.LoadImage(file.Data));
            Assert.All(texture.GetPixels32(), c => Assert.True(c.r < 8 && c.g < 8 && c.b < 8));
            return (texture.width, texture.height);
        }
    }
}
