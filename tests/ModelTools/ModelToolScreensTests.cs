using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanvafen.HouseBox.Models;
using Lanvafen.Tests.HousePlans;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Lanvafen.Tests.ModelTools
{
    /// <summary>
    /// The model tool and the ceiling editor from their prefabs (the ceiling editor opened by the
    /// clicked ceiling's menu), through their own tiles and buttons.
    /// </summary>
    [Collection("Program")]
    public class ModelToolScreensTests
    {
        private readonly ProgramFixture program;

        public ModelToolScreensTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>A new plan with one 4 x 3 room (and a 3 x 3 one beside it), shown in 3D; answers the first room's id.</summary>
        private string Room(bool neighbour = false)
        {
            HousePlanTests.NewPlan(program);
            HousePlanTests.DrawRoom(0, 0, 4, 3);
            if (neighbour)
            {
                HousePlanTests.DrawRoom(5, 0, 8, 3);
            }
            HousePlanTests.Go3D();
            Settled(CameraView.BirdView);
            // The plan is one of the user's saved designs, so the tools open without asking to save it.
            PersonalModel.Instance.designList.Add(HousePlanHelper.PlanInfo);
            return Common.CurPlan.roomsmanager.Rooms.First(r => r.roomtype != RoomsType.DefaultSpace).roomname;
        }

        /// <summary>Frames until the camera has eased into the view.</summary>
        private static void Settled(CameraView view)
        {
            Assert.True(ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == view && !CameraControl.Instance.easingCamera.gameObject.activeSelf));
        }

        /// <summary>Clicks a tile of a shape list, as the pointer does.</summary>
        private static void Click(GameObject tile)
        {
            tile.GetComponent<UIClickListener>().OnPointerClick(new PointerEventData(EventSystem.current));
        }

        /// <summary>One left click (press, then release) at the pointer.</summary>
        private static void LeftClick()
        {
            // Input set by the host applies from the next frame.
            InputHost.SetKey(KeyCode.Mouse0, true);
            PlayerLoopHost.RunFrame();
            PlayerLoopHost.RunFrame();
            InputHost.SetKey(KeyCode.Mouse0, false);
            PlayerLoopHost.RunFrame();
            PlayerLoopHost.RunFrame();
        }

        /// <summary>
        /// A dropped shape picked by one click on it, which opens its own sizes panel (a cube's
        /// length, a cylinder's radius), then dragged by the pointer to a point of the floor.
        /// </summary>
        private static void PickAndMove(LowPolyController shape, Vector3 to)
        {
            InputHost.MousePosition = Screen(shape.model.GetComponent<MeshRenderer>().bounds.center);
            PlayerLoopHost.RunFrame();
            LeftClick();
            Transform sizes = Assert.IsType<OperationModelView>(ViewHelper.View).sliderList;
            Assert.Equal(shape.poly is ProCylinder, sizes.Find("Radius").gameObject.activeSelf);
            Assert.Equal(shape.poly is ProCube, sizes.Find("Length").gameObject.activeSelf);
            InputHost.SetKey(KeyCode.Mouse0, true);
            PlayerLoopHost.RunFrames(2);
            InputHost.MousePosition = Screen(to);
            PlayerLoopHost.RunFrames(2);
            InputHost.SetKey(KeyCode.Mouse0, false);
            PlayerLoopHost.RunFrames(2);
            Assert.Equal(to.x, shape.model.transform.position.x, 1);
            Assert.Equal(to.z, shape.model.transform.position.z, 1);
        }

        /// <summary>
        /// The clicked floor's or wall's menu: its paving button opens the paving tools on the
        /// surface (where paving, if given, is done on them), whose Modeling button takes it to the
        /// model tool; answers the tool.
        /// </summary>
        private static ModelToolView ModelTool(System.Action<Transform> paving = null)
        {
            UIManager ui = Singleton<UIManager>.Instance;
            ui.GetController(UIType.MenuDecorateView).View.transform.Find("buttons/Paving").GetComponent<Button>().onClick.Invoke();
            Settled(CameraView.PavingView);
            paving?.Invoke(ui.GetController(UIType.JoinToolView).View.transform);
            InputManager.Instance.PickObjectClear();
            ui.GetController(UIType.JoinToolView).View.transform.Find("Title/Modeling").GetComponent<Button>().onClick.Invoke();
            Assert.False(ui.LoadedUI(UIType.JoinToolView));
            Assert.True(ProgramFixture.Frames(() => ui.GetController(UIType.ModelToolView).View != null));
            Settled(CameraView.GoodsView);
            return (ModelToolView)ui.GetController(UIType.ModelToolView).View;
        }

        /// <summary>
        /// A built shape clicked in 3D (near its foot, under the room's cornice) opens its model's
        /// menu, whose Modeling opens the model tool on it again.
        /// </summary>
        private static ModelToolView Remodel(LowPolyController shape)
        {
            UIManager ui = Singleton<UIManager>.Instance;
            Bounds box = shape.model.GetComponent<MeshRenderer>().bounds;
            HousePlanTests.ClickIn3D(new Vector3(box.center.x, box.min.y + 0.2f, box.center.z));
            var menu = (MenuDecorateView)ui.GetController(UIType.MenuDecorateView).View;
            Assert.Same(BuiderModelManager.Instance.currentModel.model, menu.detail.Target);
            menu.transform.Find("buttons/Modeling").GetComponent<Button>().onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => ui.GetController(UIType.ModelToolView).View != null));
            Settled(CameraView.GoodsView);
            InputManager.Instance.PickObjectClear();
            return (ModelToolView)ui.GetController(UIType.ModelToolView).View;
        }

        /// <summary>
        /// Each floor, clicked in the top view beside its middle, opens its own menu; no area
        /// drawing or paving area panel is left on in 3D.
        /// </summary>
        private static void FloorMenus(params GameObject[] floors)
        {
            UIManager ui = Singleton<UIManager>.Instance;
            Assert.False(ui.LoadedUI(UIType.MenuDecorateView));
            foreach (GameObject floor in floors)
            {
                HousePlanTests.ClickIn3D(floor.GetComponent<Renderer>().bounds.center - new Vector3(0, 0, 1.1f));
                Assert.True(ui.LoadedUI(UIType.MenuDecorateView));
                Assert.Same(floor, ((MenuDecorateView)ui.GetController(UIType.MenuDecorateView).View).detail.Target);
            }
            Assert.False(GlobalValue._2DParent.GetComponent<AreaDraw>().enabled);
            Assert.Null(ViewHelper.View);
        }

        private static Vector3 Screen(Vector3 world) => CameraControl.Instance.GetCamera(CameraView.GoodsView).WorldToScreenPoint(world);

        /// <summary>The model editor opened on an imported .obj, as the upload screen opens it; answers its material panel.</summary>
        private static MatSettingView Import(string obj)
        {
            Transform upload = ModelToolsTests.UploadButton();
            FileBrowser.NextPath = obj;
            Click(upload.gameObject);
            UIManager ui = Singleton<UIManager>.Instance;
            Assert.True(ProgramFixture.Frames(() => ui.GetController(UIType.MatSettingView).View != null));
            return (MatSettingView)ui.GetController(UIType.MatSettingView).View;
        }

        /// <summary>Closes the editor's screens and gives the middle layer back its state.</summary>
        private static void CloseEditor(bool middleShown)
        {
            UIManager ui = Singleton<UIManager>.Instance;
            foreach (UIType screen in new[] { UIType.MaterialModuleView, UIType.MatEditView, UIType.MatSettingView, UIType.ModelStyleEditView, UIType.ModelEditView, UIType.UploadModelView, UIType.HollowOutMaskView })
            {
                ui.DestroyUI(screen);
            }
            ui.uiMiddle.gameObject.SetActive(middleShown);
        }

        [Fact]
        public void CubeAndCylinderFromTheModelToolAreMovedScaledAndSaved()
        {
            program.SignedIn();
            string roomId = Room(true);
            // The room's floor, clicked in the top view (the camera bar's button), goes to the model tool.
            GameObject floor = GameObject.Find("floor_" + roomId);
            UIManager ui = Singleton<UIManager>.Instance;
            ui.GetController(UIType.CameraNavView).View.transform.Find("view/TopView").GetComponent<Button>().onClick.Invoke();
            Settled(CameraView.TopView);
            // The neighbour room's floor first: its menu's Paving opens the paving tools on it
            // (which give it its paving area), and their Close closes them.
            HousePlanTests.ClickIn3D(new Vector3(7.4f, 0, 0.6f));
            var menu = (MenuDecorateView)ui.GetController(UIType.MenuDecorateView).View;
            GameObject neighbour = menu.detail.Target;
            menu.transform.Find("buttons/Paving").GetComponent<Button>().onClick.Invoke();
            Settled(CameraView.PavingView);
            ui.GetController(UIType.JoinToolView).View.transform.Find("Title/Close").GetComponent<Button>().onClick.Invoke();
            Settled(CameraView.TopView);
            HousePlanTests.ClickIn3D(new Vector3(3, 0, 2));
            Assert.Same(floor, ((MenuDecorateView)ui.GetController(UIType.MenuDecorateView).View).detail.Target);
            // In the floor's paving tools, an area is drawn (x and z 0.4 to 1.2) before Modeling.
            Lanvafen.MelvoVio.Models.PavingArea drawn = null;
            var view = ModelTool(tools => drawn = Assert.Single(Paving.PavingTests.DrawRect(tools, true, new Vector3(0.4f, 0, 0.4f), new Vector3(1.2f, 0, 1.2f))));
            try
            {
                var model = BuiderModelManager.Instance.currentModel;
                Assert.Equal(9, view.d3ModelTgs.Count);

                // The cube tile is picked; over the plan the shape is made and follows the pointer
                // until the click that drops it.
                InputHost.MousePosition = Screen(new Vector3(1, 0, 1));
                Click(view.d3Model.Find("101").gameObject);
                PlayerLoopHost.RunFrame();
                LowPolyController cube = Assert.Single(model.polys.Values);
                Assert.IsType<ProCube>(cube.poly);
                InputHost.MousePosition = Screen(new Vector3(3, 0, 2));
                PlayerLoopHost.RunFrame();
                LeftClick();
                Assert.Equal(3f, cube.model.transform.position.x, 1);
                Assert.Equal(2f, cube.model.transform.position.z, 1);

                InputHost.MousePosition = Screen(new Vector3(1, 0, 1));
                Click(view.d3Model.Find("401").gameObject);
                PlayerLoopHost.RunFrame();
                LeftClick();
                LowPolyController cylinder = Assert.Single(model.polys.Values, p => p != cube);
                Assert.IsType<ProCylinder>(cylinder.poly);

                // The dropped cylinder is selected: its sizes panel scales it by the typed length (mm).
                Transform sizes = ViewHelper.View is Component panel ? panel.transform.Find("ScrollView/Viewport/Content/SliderList") : null;
                Assert.NotNull(sizes);
                InputField height = sizes.Find("Height").GetComponentInChildren<InputField>();
                height.SubmitText((2 * ConfigHelper.Unit.Factor).ToString());
                Assert.Equal(2f, ((ProCylinder)cylinder.poly).Height, 3);
                Assert.Equal(2f, cylinder.model.GetComponent<MeshFilter>().sharedMesh.bounds.size.y, 3);

                // A click on the bare floor picks nothing; each dropped shape is picked by a click
                // on it and moved by dragging it (the cylinder at once, just resized), throwing nothing.
                int thrown = PlayerLoopHost.Exceptions.Count;
                InputHost.MousePosition = Screen(new Vector3(2f, 0, 0.5f));
                LeftClick();
                PickAndMove(cylinder, new Vector3(2f, 0, 1.2f));
                PickAndMove(cube, new Vector3(3f, 0, 1f));
                PickAndMove(cylinder, new Vector3(3f, 0, 2.3f));
                Assert.Equal(thrown, PlayerLoopHost.Exceptions.Count);

                // Extrusion (the tool bar's button), a click on the cube's top face, and the
                // gizmo's up handle dragged by 0.5 (the test holds the handle, as the gizmo does
                // while the pointer drags it): the face is lifted on four new walls.
                view.extrusionBtn.onClick.Invoke();
                Vector3 size = cube.model.msh.bounds.size;
                int faces = cube.model.faces.Length;
                Bounds box = cube.model.GetComponent<MeshRenderer>().bounds;
                InputHost.MousePosition = Screen(new Vector3(box.center.x, box.max.y, box.center.z));
                PlayerLoopHost.RunFrame();
                LeftClick();
                Transform handle = GlobalValue._2DParent.Find("axisObj");
                Assert.Equal(box.max.y, handle.position.y, 2);
                var gizmo = CameraControl.Instance.GetCamera(CameraView.GoodsView).GetComponent<TransformGizmo>();
                gizmo.selectedAxis = Axis.Y;
                InputHost.SetKey(KeyCode.Mouse0, true);
                handle.position += new Vector3(0, 0.5f, 0);
                PlayerLoopHost.RunFrame();
                PlayerLoopHost.RunFrame();
                InputHost.SetKey(KeyCode.Mouse0, false);
                PlayerLoopHost.RunFrame();
                gizmo.selectedAxis = Axis.None;
                Assert.Equal(faces + 4, cube.model.faces.Length);
                Assert.Equal(size.y + 0.5f, cube.model.msh.bounds.size.y, 3);

                view.save.onClick.Invoke();
                Lanvafen.MelvoVio.Models.DecorAsset saved = HousePlanHelper.Plan.Decors.Single(d => d.Id == model.model.name);
                Assert.Equal(floor.name, saved.AttachId);
                // The shapes are saved where they were moved to.
                Assert.Equal(3f, model.model.transform.TransformPoint((Vector3)cube.poly.Position).x, 1);
                Assert.Equal(2.3f, model.model.transform.TransformPoint((Vector3)cylinder.poly.Position).z, 1);
                // The cube is saved as its extruded mesh.
                Assert.Equal(0, cube.poly.Type);
                Assert.Equal(size.y + 0.5f, cube.poly.PolyMesh.Vertices.Max(v => v.Y) - cube.poly.PolyMesh.Vertices.Min(v => v.Y), 3);

                // Back in 3D (the area partition toggle turned on and off before Return), each
                // room's floor, paved as the paving tools opened, still opens its own menu. A click
                // on the cube opens its model's menu, whose Modeling goes back to the tool on the
                // floor, where (out of extrusion by the tool bar's model toggle) the cylinder is
                // picked and moved again; after a Return with the area partition on, the floors
                // open their menus too.
                view.AreaPartitionTg.isOn = true;
                // With the area partition on, a click on the drawn area, where the tool shows it, opens its panel.
                InputHost.MousePosition = Screen(new Vector3(0.8f, 0, 0.8f));
                PlayerLoopHost.RunFrame();
                LeftClick();
                Assert.IsType<PavingAreaView>(ViewHelper.View);
                Assert.True(PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][drawn.Id].selected);
                view.AreaPartitionTg.isOn = false;
                view.returnBtn.onClick.Invoke();
                Settled(CameraView.TopView);
                FloorMenus(floor, neighbour);
                view = Remodel(cube);
                Assert.Same(floor, GlobalValue._2DParent.GetComponent<PolyBuildering>().attach);
                view.modelTg.isOn = true;
                PickAndMove(cylinder, new Vector3(1.5f, 0, 2.3f));
                view.AreaPartitionTg.isOn = true;
                view.returnBtn.onClick.Invoke();
                Settled(CameraView.TopView);
                FloorMenus(floor, neighbour);

                // The plan is saved, closed and reopened from the recent designs: its shapes are built again where they were moved.
                int saves = program.Calls("SaveHousePlan");
                ui.GetController(UIType.ToolsView).View.transform.Find("DownTools/Save").GetComponent<Button>().onClick.Invoke();
                Assert.True(ProgramFixture.Frames(() => program.Calls("SaveHousePlan") > saves));
                string planId = HousePlanHelper.PlanInfo.Id, name = model.model.name;
                HousePlanTests.ClosePlan();
                ((NewPurePersonalView)ui.GetController(UIType.NewPurePersonalView).View).startDesginBtn.button.onClick.Invoke();
                Transform recent = ui.GetController(UIType.SelectTypeView).View.transform.Find("SelectView/RecentDesignPanel/MyDesign/DesignGrid/Item0");
                Assert.True(ProgramFixture.Frames(() => recent.GetComponent<SingleSleectView>().housePlanInfo?.Id == planId));
                UIClickListener.Get(recent.gameObject).OnClick();
                Assert.True(ProgramFixture.Frames(() => BuiderModelManager.Instance.models[name].model));
                Assert.Equal(new[] { "1.5", "3.0" }, BuiderModelManager.Instance.models[name].polys.Values.Select(p => p.model.transform.position.x.ToString("F1")).OrderBy(x => x));
                Assert.All(BuiderModelManager.Instance.models[name].polys.Values, p => Assert.Equal(GlobalValue.layerToDM, p.model.gameObject.layer));
                // In 3D, the reopened model is picked by a click on its cube (saved as its mesh) as well.
                HousePlanTests.Go3D();
                ui.GetController(UIType.CameraNavView).View.transform.Find("view/TopView").GetComponent<Button>().onClick.Invoke();
                Settled(CameraView.TopView);
                view = Remodel(BuiderModelManager.Instance.models[name].polys.Values.Single(p => p.poly.Type == 0));
                view.returnBtn.onClick.Invoke();
                Settled(CameraView.TopView);
            }
            finally
            {
                // What Return does for the tool (Return's camera switch also refreshes the plan
                // screens' bars, which these tests don't open).
                ui.DestroyUI(UIType.ModelToolView);
                ui.DestroyUI(UIType.ModelOperationView);
                GlobalValue._2DParent.GetComponent<PolyBuildering>().enabled = false;
                CameraControl.Instance.SetCameraView(CameraView.BlankView);
            }
        }

        [Fact]
        public void ShapesBuiltOnAWallArePickedInTheRoomAndEditedAgain()
        {
            program.SignedIn();
            string roomId = Room();
            UIManager ui = Singleton<UIManager>.Instance;
            // The far wall's face, clicked in the bird view, goes to the model tool.
            HousePlanTests.ClickIn3D(new Vector3(2, 1.5f, 2.88f));
            GameObject face = ((MenuDecorateView)ui.GetController(UIType.MenuDecorateView).View).detail.Target;
            // In its paving tools, two rectangles are drawn on the wall's flat base area first.
            Lanvafen.MelvoVio.Models.PavingArea[] drawn = null;
            Bounds Seen(Lanvafen.MelvoVio.Models.PavingArea a) => PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][a.Id].Obj.GetComponent<Renderer>().bounds;
            void Standing() => Assert.All(drawn, a => Assert.True(Seen(a).size.z < 0.005f && Mathf.Abs(Seen(a).min.z - 2.88f) < 0.005f, "standing " + Seen(a)));
            var view = ModelTool(tools =>
            {
                Vector3 min = Seen(HousePlanHelper.Plan.PavingAreas.Single(a => a.AttachId == PavingGenerator.Instance.AttachId)).min;
                drawn = Paving.PavingTests.DrawRect(tools, true, min + new Vector3(0.5f, 0, 0.8f), min + new Vector3(1.5f, 0, 1.8f), min + new Vector3(2.5f, 0, 0.8f), min + new Vector3(3.5f, 0, 1.8f));
            });
            try
            {
                Assert.Same(face, GlobalValue._2DParent.GetComponent<PolyBuildering>().attach);
                // With the area partition on they stand on the wall, and a click on each (the second
                // first), where the tool shows it, opens its panel; off, they stand there and a click
                // on the second selects nothing.
                view.AreaPartitionTg.isOn = true;
                foreach (var area in drawn.Reverse())
                {
                    Standing();
                    InputHost.MousePosition = Screen(Seen(area).center);
                    PlayerLoopHost.RunFrame();
                    LeftClick();
                    Assert.IsType<PavingAreaView>(ViewHelper.View);
                    Assert.True(PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][area.Id].selected);
                }
                view.AreaPartitionTg.isOn = false;
                Standing();
                InputHost.MousePosition = Screen(Seen(drawn[1]).center);
                PlayerLoopHost.RunFrame();
                LeftClick();
                Assert.False(PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][drawn[1].Id].selected);
                var model = BuiderModelManager.Instance.currentModel;
                // A cube dropped at the middle of the tool's view, the wall's middle, is made
                // there; a cylinder is dropped beside it. The cube is moved along the wall, then
                // the cylinder (each picked while the other's panel is open).
                Vector3 centre = face.GetComponent<Renderer>().bounds.center;
                InputHost.MousePosition = Screen(centre);
                Click(view.d3Model.Find("101").gameObject);
                PlayerLoopHost.RunFrame();
                LeftClick();
                Vector3 dropped = Assert.Single(model.polys.Values).model.transform.position;
                Assert.Equal(centre.x, dropped.x, 1);
                Assert.Equal(centre.y, dropped.y, 1);
                InputHost.MousePosition = Screen(new Vector3(1, 1.6f, 2.88f));
                Click(view.d3Model.Find("401").gameObject);
                PlayerLoopHost.RunFrame();
                LeftClick();
                LowPolyController cube = model.polys.Values.Single(p => p.poly is ProCube), cylinder = model.polys.Values.Single(p => p.poly is ProCylinder);
                PickAndMove(cube, new Vector3(3.2f, 1.7f, 2.88f));
                PickAndMove(cylinder, new Vector3(1.2f, 1.6f, 2.88f));
                view.save.onClick.Invoke();
                Assert.Equal(face.transform.parent.name + "/" + face.name, HousePlanHelper.Plan.Decors.Single(d => d.Id == model.model.name).AttachId);

                // Back in the room, a click on either shape opens the model's menu, whose Modeling
                // opens the tool on the wall again with both shapes.
                foreach (LowPolyController shape in new[] { cube, cylinder })
                {
                    view.returnBtn.onClick.Invoke();
                    Settled(CameraView.BirdView);
                    view = Remodel(shape);
                    Assert.Same(face, GlobalValue._2DParent.GetComponent<PolyBuildering>().attach);
                    Assert.Equal(2, BuiderModelManager.Instance.currentModel.polys.Count);
                }
                PickAndMove(cylinder, new Vector3(1.8f, 1.6f, 2.88f));
                // A Return with the area partition on leaves the areas standing, and a click on one
                // goes to the wall, whose paving tools opened again lay them flat, on screen.
                view.AreaPartitionTg.isOn = true;
                view.returnBtn.onClick.Invoke();
                Settled(CameraView.BirdView);
                Standing();
                HousePlanTests.ClickIn3D(Seen(drawn[0]).center);
                Assert.Same(face, ((MenuDecorateView)ui.GetController(UIType.MenuDecorateView).View).detail.Target);
                ui.GetController(UIType.MenuDecorateView).View.transform.Find("buttons/Paving").GetComponent<Button>().onClick.Invoke();
                Settled(CameraView.PavingView);
                Assert.All(drawn, a => Assert.True(Seen(a).size.y < 0.005f && new[] { Seen(a).min, Seen(a).max }.Select(Camera.main.WorldToViewportPoint).All(v => v.x > 0 && v.x < 1 && v.y > 0 && v.y < 1 && v.z > 0), "flat " + Seen(a)));
                ui.GetController(UIType.JoinToolView).View.transform.Find("Title/Close").GetComponent<Button>().onClick.Invoke();
                Settled(CameraView.BirdView);

                // The floor's tool next (the wall's cylinder, picked last, is no longer the
                // selection there): a cube dropped beside the lamp over the middle of the floor,
                // where the floor's paving area (made as the paving tools opened) has its centre,
                // is picked in the top view and edited again.
                GameObject floor = GameObject.Find("floor_" + roomId);
                Vector3 middle = floor.GetComponent<Renderer>().bounds.center;
                ui.GetController(UIType.CameraNavView).View.transform.Find("view/TopView").GetComponent<Button>().onClick.Invoke();
                Settled(CameraView.TopView);
                HousePlanTests.ClickIn3D(new Vector3(3.4f, 0, 0.6f));
                Assert.Same(floor, ((MenuDecorateView)ui.GetController(UIType.MenuDecorateView).View).detail.Target);
                view = ModelTool();
                InputHost.MousePosition = Screen(middle + new Vector3(0.45f, 0, -0.4f));
                Click(view.d3Model.Find("101").gameObject);
                PlayerLoopHost.RunFrame();
                LeftClick();
                LowPolyController onFloor = Assert.Single(BuiderModelManager.Instance.currentModel.polys.Values);
                view.returnBtn.onClick.Invoke();
                Settled(CameraView.TopView);
                Bounds built = BuiderModelManager.Instance.currentModel.model.GetComponent<Collider>().bounds;
                Assert.True(built.Contains(new Vector3(middle.x, built.center.y, middle.z)));
                view = Remodel(onFloor);
                Assert.Same(floor, GlobalValue._2DParent.GetComponent<PolyBuildering>().attach);
                view.returnBtn.onClick.Invoke();
                Settled(CameraView.TopView);
            }
            finally
            {
                ui.DestroyUI(UIType.ModelToolView);
                ui.DestroyUI(UIType.ModelOperationView);
                GlobalValue._2DParent.GetComponent<PolyBuildering>().enabled = false;
                // A free workspace keeps two plans open at most.
                HousePlanTests.ClosePlan();
                CameraControl.Instance.SetCameraView(CameraView.BlankView);
            }
        }

        [Fact]
        public void CeilingProfileIsLoftedAlongTheRoomAndItsSizesApplied()
        {
            program.SignedIn();
            string roomId = Room(true);
            UIManager ui = Singleton<UIManager>.Instance;
            // Room 1's north wall (clicked in the bird view; its tools ended by a right click) and its floor
            // (looked down at) paved with a rectangle each, lying flat in the paving view with edges at z 2.3
            // and 2.25, within 0.1 m of a circle's click below that the ceiling editor must not snap to them.
            foreach (var (surface, wall, corners) in new (System.Action, bool, Vector3[])[] {
                (() => HousePlanTests.ClickIn3D(new Vector3(2, 1.5f, 2.88f)), true, new[] { new Vector3(0.6f, 0, 2.3f), new Vector3(1.6f, 0, 3.605f) }),
                (() => { HousePlanTests.LookDown(); HousePlanTests.ClickIn3D(new Vector3(3, 0, 1)); HousePlanTests.LookDown(false); }, false, new[] { new Vector3(0.6f, 0, 0.9f), new Vector3(1.6f, 0, 2.25f) }) })
            {
                surface();
                ui.GetController(UIType.MenuDecorateView).View.transform.Find("buttons/Paving").GetComponent<Button>().onClick.Invoke();
                Settled(CameraView.PavingView);
                Transform tools = ui.GetController(UIType.JoinToolView).View.transform;
                var drawn = Assert.Single(Paving.PavingTests.DrawRect(tools, wall, corners));
                Assert.All(corners, c => Assert.Contains(drawn.Vertexs, v => Vector2.Distance((Vector2)v.Data, new Vector2(c.x, c.z)) < 1e-3f));
                tools.Find("Title/Close").GetComponent<Button>().onClick.Invoke();
                Settled(CameraView.BirdView);
            }
            // The room's ceiling, clicked from below (beside its lamp), opens its menu, whose
            // modelling button opens the ceiling editor on it.
            GameObject ceiling = GameObject.Find("ceiling_" + roomId);
            float h = HousePlanHelper.FloorHeight;
            CameraControl.Instance.SwitchCameraView(CameraView.BottomView);
            Settled(CameraView.BottomView);
            HousePlanTests.ClickIn3D(ceiling.GetComponent<Renderer>().bounds.center - new Vector3(1, 0, 0.5f));
            ui.GetController(UIType.MenuDecorateView).View.transform.Find("buttons/Modeling").GetComponent<Button>().onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => ui.GetController(UIType.CeilingOperationView).View != null));
            var view = (CeilingOperationView)ui.GetController(UIType.CeilingOperationView).View;
            try
            {
                Settled(CameraView.GoodsView);
                var model = BuiderModelManager.Instance.currentModel;
                // A template picked and dropped at a point of the ceiling.
                void Drop(string template, Vector3 at)
                {
                    InputHost.MousePosition = Screen(at);
                    Click(view.ceilingTemPanelRectTransform.Find(template).gameObject);
                    PlayerLoopHost.RunFrame();
                    LeftClick();
                }
                // An area drawn with the square toggle: two corners, a right click to end.
                void Area(Vector3 corner, Vector3 other)
                {
                    view.squareTg.isOn = true;
                    foreach (Vector3 c in new[] { corner, other })
                    {
                        InputHost.MousePosition = Screen(c);
                        PlayerLoopHost.RunFrame();
                        LeftClick();
                    }
                    InputHost.PressOnce(KeyCode.Mouse1);
                    PlayerLoopHost.RunFrames(3);
                    view.squareTg.isOn = false;
                }
                // A moulding's extent.
                Bounds Hung(LowPolyController l) => l.model.GetComponentsInChildren<MeshFilter>().Where(f => f.sharedMesh != null).Select(f => f.sharedMesh.bounds).Aggregate((a, c) => { a.Encapsulate(c); return a; });
                // A moulding lies inside the outline x0..x1, z0..z1 (its extent is the outline's), its inner rim
                // width in from every side, the side closing its ring too, mitred at each corner.
                void Inside(LowPolyController l, float x0, float z0, float x1, float z1, float width)
                {
                    Bounds b = Hung(l);
                    Assert.Equal(new[] { x0, z0, x1, z1 }, new[] { b.min.x, b.min.z, b.max.x, b.max.z }.Select(v => (float)System.Math.Round(v, 3)));
                    var rim = l.model.GetComponentsInChildren<MeshFilter>().Where(f => f.sharedMesh != null).SelectMany(f => f.sharedMesh.vertices).Select(v => new Vector2(v.x, v.z)).ToList();
                    Assert.All(new[] { new Vector2(x0 + width, z0 + width), new Vector2(x1 - width, z0 + width), new Vector2(x1 - width, z1 - width), new Vector2(x0 + width, z1 - width) },
                        c => Assert.Contains(rim, v => Vector2.Distance(v, c) < 0.001f));
                }

                // A corner pressed 0.16 m in from the east wall, the pointer dragged 0.23 m into the wall (nearer
                // the corner than a second corner may be) and released there: no rectangle is made, though the
                // preview outside the room runs to the outline's nearest corner.
                view.squareTg.isOn = true;
                InputHost.MousePosition = Screen(new Vector3(3.72f, h, 1.5f));
                PlayerLoopHost.RunFrame();
                InputHost.SetKey(KeyCode.Mouse0, true);
                PlayerLoopHost.RunFrames(2);
                InputHost.MousePosition = Screen(new Vector3(3.95f, h, 1.5f));
                PlayerLoopHost.RunFrames(2);
                InputHost.SetKey(KeyCode.Mouse0, false);
                PlayerLoopHost.RunFrames(2);
                InputHost.PressOnce(KeyCode.Mouse1);
                PlayerLoopHost.RunFrames(3);
                view.squareTg.isOn = false;
                Assert.Empty(model.areas);

                // Template A dropped on the ceiling, in no area: a moulding inside the room along its inner
                // outline (x 0.12..3.88, z 0.12..2.88 in the walls 0.24 m thick), 0.1 m wide.
                Drop("TemA", new Vector3(2, h, 1.5f));
                LowPolyController loft = Assert.Single(model.polys.Values);
                var rect = Assert.IsType<LoftingRect>(loft.poly);
                Assert.Equal(4, rect.Track.Count);
                Inside(loft, 0.12f, 0.12f, 3.88f, 2.88f, 0.1f);

                // Picking the moulding shows its sizes (as PolyLofting does); a typed height is applied.
                ui.ShowUI(UIType.CeilingProfileParamView, null, loft.poly);
                ui.Refresh(UIType.CeilingProfileParamView);
                var param = (CeilingProfileParamView)ui.GetController(UIType.CeilingProfileParamView).View;
                InputField onceHeight = param.content.Find("OnceHeight").GetComponentInChildren<InputField>();
                onceHeight.SubmitText((0.2f * ConfigHelper.Unit.Factor).ToString());
                Assert.Equal(0.2f, rect.OnceHeight, 3);
                var meshes = loft.model.GetComponentsInChildren<MeshFilter>().Select(f => f.sharedMesh).Where(m => m != null && m.vertexCount > 0).ToList();
                Bounds b = meshes[0].bounds;
                meshes.ForEach(m => b.Encapsulate(m.bounds));
                Assert.Equal(0.2f, b.size.y, 2);

                // Template B dropped there, inside the moulding's track, takes its place along the same outline.
                Drop("TemB", new Vector3(2, h, 1.5f));
                loft = Assert.Single(model.polys.Values);
                Assert.IsType<LoftingTemplet1>(loft.poly);
                Inside(loft, 0.12f, 0.12f, 3.88f, 2.88f, 0.1f);
                // Rectangles beside the later areas, clicked within 0.3 m of the tracks' lines relative to the
                // model (x 1.88, z 1.38), are made where clicked (plan x0, z0, x1, z1); a corner 0.2 m from the
                // room moulding's track (x 3.7) is made on it (x 3.88).
                float[] Drawn(Vector3 corner, Vector3 other)
                {
                    Area(corner, other);
                    List<Vector2> v = model.areas.Values.Last().areaVerts;
                    return new[] { v.Min(p => p.x), v.Min(p => p.y), v.Max(p => p.x), v.Max(p => p.y) }.Select(f => (float)System.Math.Round(f, 3)).ToArray();
                }
                Assert.Equal(new[] { 1.6f, 0.45f, 3.88f, 0.55f }, Drawn(new Vector3(1.6f, h, 0.45f), new Vector3(3.7f, h, 0.55f)));
                Assert.Equal(new[] { 0.45f, 1.2f, 0.6f, 1.8f }, Drawn(new Vector3(0.45f, h, 1.2f), new Vector3(0.6f, h, 1.8f)));
                // Template A dropped in an area drawn on the ceiling lies inside the area.
                Area(new Vector3(0.8f, h, 0.7f), new Vector3(2, h, 2.2f));
                Drop("TemA", new Vector3(1.4f, h, 1.45f));
                LowPolyController inArea = Assert.Single(model.polys.Values, l => l != loft);
                Assert.IsType<LoftingRect>(inArea.poly);
                Inside(inArea, 0.8f, 0.7f, 2, 2.2f, 0.1f);

                view.saveBtn.onClick.Invoke();
                Assert.Contains(HousePlanHelper.Plan.Decors, d => d.AttachId == ceiling.name);

                // Twice, an area drawn beside it and picked: the line toggle opens the outline tool
                // on it, whose Save refuses an outline not drawn yet. Four clicks with the add-vertex
                // toggle on and a right click draw a closed outline (the second time with its bottom
                // edge bent by the edge panel's curve button), which Save lofts round the area in its
                // place.
                int exceptions = PlayerLoopHost.Exceptions.Count;
                foreach (bool bent in new[] { false, true })
                {
                    Area(new Vector3(2.5f, h, 0.7f), new Vector3(3.4f, h, 2.2f));
                    InputHost.MousePosition = Screen(new Vector3(2.95f, h, 1.45f));
                    PlayerLoopHost.RunFrame();
                    LeftClick();
                    Assert.Single(model.areas.Values, a => a.selected);
                    view.lineTg.isOn = true;
                    var outline = (CustonDrawLineView)ui.GetController(UIType.CustonDrawLineView).View;
                    outline.saveButton.onClick.Invoke();
                    Assert.True(ui.LoadedUI(UIType.CustonDrawLineView));
                    outline.addControllerToggle.isOn = true;
                    foreach (Vector2 point in new[] { new Vector2(300, 600), new Vector2(600, 600), new Vector2(600, 400), new Vector2(300, 400) })
                    {
                        InputHost.MousePosition = point;
                        PlayerLoopHost.RunFrame();
                        LeftClick();
                    }
                    InputHost.PressOnce(KeyCode.Mouse1);
                    PlayerLoopHost.RunFrames(3);
                    if (bent)
                    {
                        // The pointer over the bottom edge (the third vertex's, drawn next to last)
                        // shows the edge panel, whose curve button bends it.
                        outline.canvas.transform.GetChild(outline.canvas.transform.childCount - 2).Find("Line0").GetComponent<BezerHandle>().OnPointerEnter(null);
                        Assert.True(outline.editEdgePanel.gameObject.activeSelf);
                        outline.turnCurveButton.onClick.Invoke();
                    }
                    outline.saveButton.onClick.Invoke();
                    Assert.False(ui.LoadedUI(UIType.CustonDrawLineView));
                    view.lineTg.isOn = false;
                    var shape = Assert.IsType<LoftingTempletCuston>(model.polys.Values.Last().poly);
                    Assert.Equal(bent ? 5 : 4, shape.PolyMesh.Tangents.Count);
                    // It hangs from the ceiling, 0.2 m deep, the bent edge 0.05 m deeper at its middle.
                    Bounds hung = Hung(model.polys.Values.Last());
                    Assert.Equal(h, hung.max.y, 2);
                    Assert.Equal(h - (bent ? 0.25f : 0.2f), hung.min.y, 2);
                    // It lies inside its area, 0.3 m (the outline's width) in from every side.
                    Inside(model.polys.Values.Last(), 2.5f, 0.7f, 3.4f, 2.2f, 0.3f);
                }

                // Twice: Return goes back to the bottom view, where a click on the moulding opens
                // its model's menu, whose Modeling opens the editor again with them.
                var shapes = model.polys.Values.ToList();
                for (int i = 0; i < 2; i++)
                {
                    view.returnBtn.onClick.Invoke();
                    Settled(CameraView.BottomView);
                    HousePlanTests.ClickIn3D(new Vector3(0.15f, h - 0.1f, 1.5f));
                    var menu = (MenuDecorateView)ui.GetController(UIType.MenuDecorateView).View;
                    Assert.Same(model.model, menu.detail.Target);
                    menu.transform.Find("buttons/Modeling").GetComponent<Button>().onClick.Invoke();
                    Assert.True(ProgramFixture.Frames(() => ui.GetController(UIType.CeilingOperationView).View != null));
                    view = (CeilingOperationView)ui.GetController(UIType.CeilingOperationView).View;
                    Settled(CameraView.GoodsView);
                    Assert.Equal(shapes, BuiderModelManager.Instance.currentModel.polys.Values);
                }
                // Twice, with the circle toggle, two clicks inside the room make a circle area centred on the first
                // through the second (0.3 m away), the first circle's not snapped to the floor's and the wall's
                // paving edges (Control held, not aligned to the area's corner at (0.8, 2.2) either); a first click
                // outside the room (in its wall) makes none, the second starting one. TemA dropped in the first
                // circle lies inside it, its rim 0.1 m in from the circle.
                model = BuiderModelManager.Instance.currentModel;
                view.circleTg.isOn = true;
                InputHost.SetKey(KeyCode.LeftControl, true);
                var circles = new List<BuiderAreaController>();
                foreach (Vector3 c in new[] { new Vector3(0.9f, h, 2.3f), new Vector3(3, h, 2.5f), new Vector3(2, h, 3.1f) })
                {
                    var before = model.areas.Values.ToList();
                    foreach (Vector3 p in new[] { c, c - new Vector3(0, 0, 0.3f) })
                    {
                        InputHost.MousePosition = Screen(p);
                        PlayerLoopHost.RunFrame();
                        LeftClick();
                    }
                    var made = model.areas.Values.Except(before).ToList();
                    Assert.Equal(c.z > 3 ? 0 : 1, made.Count);
                    circles.AddRange(made);
                    Assert.All(made.SelectMany(a => a.areaVerts), v => Assert.Equal(0.3f, Vector2.Distance(v, new Vector2(c.x, c.z)), 2));
                }
                view.circleTg.isOn = false;
                InputHost.SetKey(KeyCode.LeftControl, false);
                var mouldings = model.polys.Values.ToList();
                Drop("TemA", new Vector3(0.9f, h, 2.3f));
                LowPolyController inCircle = Assert.Single(model.polys.Values.Except(mouldings));
                Assert.DoesNotContain(circles[0], model.areas.Values);
                Assert.All(inCircle.model.GetComponentsInChildren<MeshFilter>().Where(f => f.sharedMesh != null).SelectMany(f => f.sharedMesh.vertices),
                    v => Assert.InRange(Vector2.Distance(new Vector2(v.x, v.z), new Vector2(0.9f, 2.3f)), 0.199f, 0.301f));

                view.returnBtn.onClick.Invoke();
                Settled(CameraView.BottomView);
                // Two view keys pressed within the camera's ease (top, then bird) end in the bird view.
                InputHost.PressOnce(KeyCode.Alpha3);
                PlayerLoopHost.RunFrames(4);
                InputHost.PressOnce(KeyCode.Alpha1);
                Settled(CameraView.BirdView);
                Assert.Equal(string.Empty, string.Join("\n", PlayerLoopHost.Exceptions.Skip(exceptions)));
            }
            finally
            {
                InputHost.SetKey(KeyCode.LeftControl, false);
                // What Return does for the editor (see above).
                ui.DestroyUI(UIType.CeilingOperationView);
                ui.DestroyUI(UIType.CeilingProfileParamView);
                GlobalValue._2DParent.GetComponent<PolyLofting>().enabled = false;
                HousePlanTests.ClosePlan();
                CameraControl.Instance.SetCameraView(CameraView.BlankView);
            }
        }

        /// <summary>
        /// The material library tab of the model editor's material settings: a library material
        /// (published on the server here) is found by name in the tab's search box, and picking its
        /// tile puts its colour on the material selected in the editor.
        /// </summary>
        [Fact]
        public void MaterialPickedInTheLibraryTabIsAppliedToTheSelectedMaterial()
        {
            program.SignedIn();
            string name = "W" + System.Guid.NewGuid().ToString("N").Substring(0, 6);
            var walnut = new Material(Shader.Find("Standard")) { name = name, color = new Color(0.4f, 0.2f, 0.1f) };
            byte[] config = System.Text.Encoding.UTF8.GetBytes(XXTEA.NetEncrypt(LitJson.JsonMapper.ToJson(ModelEditHelper.GetMaterialInfo(walnut, walnut)), StorageHelper.Key));
            RecordId asset = null, style = null;
            Lanvafen.HouseBox.APIHelper.AddAsset(string.Empty, 0, string.Empty, 0, string.Empty, string.Empty, string.Empty, string.Empty, 0, 0, string.Empty, WebConfigHelper.GetLibraryTypeId(LibraryType.Material), (r, s) => asset = r);
            Assert.True(ProgramFixture.Frames(() => asset != null));
            Lanvafen.HouseBox.APIHelper.AddAssetStyle(string.Empty, string.Empty, string.Empty, string.Empty, name, string.Empty, string.Empty, config, asset.Guid, WebConfigHelper.GetAssetTypeId(AssetType.Material), 0, string.Empty, string.Empty, string.Empty, (r, s) => style = r);
            Assert.True(ProgramFixture.Frames(() => style != null));

            // The editor on an imported model, as the upload screen opens it.
            string obj = Path.Combine(program.WorkingFolder, "cube-" + name + ".obj");
            File.WriteAllText(obj, "o box\nv 0 0 0\nv 0.4 0 0\nv 0.4 0 0.4\nv 0 0.45 0\nf 1 2 3\nf 1 2 4\n");
            UIManager ui = Singleton<UIManager>.Instance;
            bool middleShown = ui.uiMiddle.gameObject.activeSelf;
            int exceptions = PlayerLoopHost.Exceptions.Count;
            try
            {
                MatSettingView settings = Import(obj);
                Material selected = ModelEditModel.Instance.selected;
                Assert.NotNull(selected);

                Click(settings.matLibraryBtn.gameObject);
                var library = (MaterialModuleView)ui.GetController(UIType.MaterialModuleView).View;
                Assert.True(library.gameObject.activeSelf);
                library.searchInfoBox.searchInput.SubmitText(name);
                Transform content = library.supScrollView.content;
                Assert.True(ProgramFixture.Frames(() => content.childCount == 1 && content.GetChild(0).Find("Name").GetComponent<Text>().text == name));
                Click(content.GetChild(0).gameObject);
                Assert.True(ProgramFixture.Frames(() => selected.color == walnut.color));
                Assert.Same(selected, ModelEditModel.Instance.selected);
                // The editor opened, and the material panel shows the applied material's values.
                Assert.Equal(string.Empty, string.Join("\n", PlayerLoopHost.Exceptions.Skip(exceptions)));
            }
            finally
            {
                CloseEditor(middleShown);
            }
        }

        /// <summary>
        /// A style of an imported model with two materials, each given its colour in the material
        /// panel, given a picture on the style screen and submitted: the server keeps the style
        /// with both materials' colours, and its picture.
        /// </summary>
        [Fact]
        public void StyleWithTwoMaterialsIsSubmittedFromTheStyleScreen()
        {
            program.SignedIn();
            string folder = Path.Combine(program.WorkingFolder, "style-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string obj = Path.Combine(folder, "table.obj");
            File.WriteAllText(obj, "mtllib table.mtl\no table\nv 0 0 0\nv 1 0 0\nv 1 0 1\nv 0 0 1\nv 0 0.7 0\nusemtl Oak\nf 1 2 3 4\nusemtl Steel\nf 1 2 5\n");
            File.WriteAllText(Path.Combine(folder, "table.mtl"), "newmtl Oak\nKd 1 1 1\nnewmtl Steel\nKd 1 1 1\n");
            UIManager ui = Singleton<UIManager>.Instance;
            bool middleShown = ui.uiMiddle.gameObject.activeSelf;
            int exceptions = PlayerLoopHost.Exceptions.Count;
            try
            {
                MatSettingView settings = Import(obj);
                PersonalAssetDetail asset = UploadModelManager.Instance.personalAssetDetail;
                Assert.True(ProgramFixture.Frames(() => !string.IsNullOrEmpty(asset.File?.Guid)));
                // The size step, from the editor's "adjust size": a category picked, placed on the
                // wall, scaled by 2; its "go edit" makes the new model an asset and goes back to the editor.
                var editor = (ModelEditView)ui.GetController(UIType.ModelEditView).View;
                editor.adjustSizeBtn.onClick.Invoke();
                var orientation = (AdjustOrientationView)ui.GetController(UIType.AdjustOrientationView).View;
                Transform size = orientation.transform.Find("AdjustSizePanel");
                PlayerLoopHost.RunFrame();
                Click(size.Find("bg/ClassifyBtn").gameObject);
                PlayerLoopHost.RunFrame();
                Transform classes = size.Find("SelectClass");
                // The table's category (so it is one of the goods library's tables, not its tiles, which other tests list).
                Category category = WebConfigHelper.Category.Categorys.First(c => c.Name == "桌椅");
                classes.Find("SecondView/Grid").Cast<Transform>().First(t => category.AttributeOptions.Contains(int.Parse(t.name))).GetComponent<Toggle>().isOn = true;
                classes.Find("ThirdView/Grid/" + category.Id).GetComponent<Toggle>().isOn = true;
                Click(classes.Find("Ensure").gameObject);
                // A label of the user's own: made in the tag popup's field, picked there and confirmed.
                Click(size.Find("bg/LabelBtn").gameObject);
                Transform tags = size.Find("SelectTag/TagPopup");
                InputField newTag = tags.GetComponentInChildren<InputField>();
                Transform grid = tags.Find("Template/Grid");
                Assert.True(ProgramFixture.Frames(() => newTag.transform.parent == grid));
                string tagName = "oak " + System.Guid.NewGuid().ToString("N").Substring(0, 6);
                newTag.SubmitText(tagName);
                Transform tag = null;
                Assert.True(ProgramFixture.Frames(() => (tag = grid.Cast<Transform>().FirstOrDefault(t => t.Find("Content")?.GetComponent<Text>().text == tagName)) != null));
                Click(tag.gameObject);
                string tagId = tag.name;
                Click(size.Find("SelectTag/Ensure").gameObject);
                Assert.Equal(tagName, size.Find("bg/Label/Text").GetComponent<Text>().text);
                size.Find("bg/ModelPanel/PlacePosition/Content/QMBtn").GetComponent<Toggle>().isOn = true;
                size.Find("bg/ModelPanel/DocumentUnit/CustomInput").GetComponent<InputField>().text = "2";
                int added = program.Calls("AddAsset");
                Click(size.Find("bg/goEditBtn").gameObject);
                Assert.True(ProgramFixture.Frames(() => !string.IsNullOrEmpty(asset.Id)));
                Assert.Equal(added + 1, program.Calls("AddAsset"));
                Assert.False(orientation.gameObject.activeSelf);
                Assert.True(editor.gameObject.activeSelf);
                var edit = (MatEditView)ui.GetController(UIType.MatEditView).View;
                Assert.Equal(2, settings.grid.childCount);
                // Oak red and Steel green, each picked in the material list and typed in the panel.
                var colours = new Dictionary<string, Color> { ["Oak"] = Color.red, ["Steel"] = Color.green };
                foreach (Transform material in settings.grid)
                {
                    Click(material.gameObject);
                    edit.baseColorInput.SubmitText(ColorUtility.ToHtmlStringRGBA(colours[material.name]));
                }
                // Oak's tiling X slid to 3 in the panel: the material repeats its texture 3 times
                // across; its Y typed 2.5, then Steel's X typed 4 (the Oak field losing the focus).
                Click(settings.grid.Find("Oak").gameObject);
                edit.baseTillXSliderGroups.GetComponentInChildren<Slider>().value = 3;
                Assert.Equal(3f, ModelEditModel.Instance.selected.mainTextureScale.x);
                edit.baseTillYSliderGroups.GetComponentInChildren<InputField>().SubmitText("2.5");
                Click(settings.grid.Find("Steel").gameObject);
                edit.baseTillXSliderGroups.GetComponentInChildren<InputField>().SubmitText("4");

                var styles = (ModelStyleEditView)ui.GetController(UIType.ModelStyleEditView).View;
                // The style's picture: the capture panel's "local upload" of a picture of the user's.
                string picture = Path.Combine(folder, "table.png");
                var png = new Texture2D(4, 4);
                png.SetPixels(Enumerable.Repeat(Color.red, 16).ToArray());
                File.WriteAllBytes(picture, png.EncodeToPNG());
                // The style has no picture yet, so its add button is shown; it opens the capture panel.
                Assert.True(styles.addRenderingBtn.gameObject.activeInHierarchy);
                styles.addRenderingBtn.onClick.Invoke();
                PlayerLoopHost.RunFrame();
                Assert.True(styles.renderPanel.gameObject.activeInHierarchy);
                FileBrowser.NextPath = picture;
                styles.renderPanel.localUploadBtn.onClick.Invoke();
                int uploads = program.Calls("UploadFile");
                styles.submitAndExit.onClick.Invoke();
                MaterialList style = ModelEditModel.Instance.materialDto.Styles[ModelEditModel.Instance.idStyle];
                Assert.True(ProgramFixture.Frames(() => !string.IsNullOrEmpty(style.Id)));
                // Submitted and exited, the editor (opened from the upload screen) goes back to the goods list.
                Assert.True(ProgramFixture.Frames(() => ui.LoadedUI(UIType.MyGoodView) && !ui.LoadedUI(UIType.ModelEditView)));

                PersonalAssetDetail detail = null;
                Lanvafen.HouseBox.APIHelper.GetPersonalAssetDetail(asset.Id, (r, st) => detail = r);
                Assert.True(ProgramFixture.Frames(() => detail != null));
                var saved = Assert.Single(detail.Styles, st => st.Id == style.Id);
                // The size step's choices: the category, the label, the wall layer and twice the file's 1 m width.
                Assert.Equal(category.Id, detail.Category);
                Assert.Equal(tagId, detail.Tags);
                Assert.Equal(WebConfigHelper.GetAttachLayerId(AttachLayer.QM), detail.AttachLayerId);
                Assert.Equal(200f, ((Vector3)Lanvafen.MelvoVio.Models.IVector3.Parse(detail.Size)).x, 1);
                // Its picture went up first, and the style carries its link.
                Assert.Equal(uploads + 1, program.Calls("UploadFile"));
                Assert.False(string.IsNullOrEmpty(style.Thumb));
                var config = LitJson.JsonMapper.ToObject<StyleConfig>(XXTEA.NetDecrypt(saved.Config, StorageHelper.Key));
                Assert.Equal(new[] { "Oak", "Steel" }, config.Materials.Select(m => m.Name).OrderBy(n => n));
                foreach (var m in config.Materials)
                {
                    Assert.Equal(colours[m.Name], new Color(m.BaseColor.R, m.BaseColor.G, m.BaseColor.B));
                    Assert.Equal(m.Name == "Oak" ? (3f, 2.5f) : (4f, 1f), (m.MainTilling.X, m.MainTilling.Y));
                }
                Assert.Equal(string.Empty, string.Join("\n", PlayerLoopHost.Exceptions.Skip(exceptions)));
            }
            finally
            {
                CloseEditor(middleShown);
            }
        }
    }
}
