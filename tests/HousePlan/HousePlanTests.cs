using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lanvafen.Tests.HousePlans
{
    /// <summary>
    /// The house plan editor as a user runs it: the plan type screen's Draw button opens a plan,
    /// DrawView's tools and mouse clicks on the plan draw it, ToolsView's buttons undo, redo and
    /// save, MiniView's button goes to 3D, and the tab's close button closes it. Walls are 0.24 m
    /// wide, so a room drawn 4 x 3 on the wall centres has 3.76 x 2.76 m inside.
    /// </summary>
    [Collection("Program")]
    public class HousePlanTests
    {
        private readonly ProgramFixture program;

        public HousePlanTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>Signed in, with the account (and its workspace) read as the home screen reads it.</summary>
        private static void SignedIn(ProgramFixture program)
        {
            program.SignedIn();
            if (UserHelper.Workspace == null)
            {
                HTTPStatus? read = null;
                UserHelper.GetUserInfo(s => read = s);
                Assert.True(ProgramFixture.Frames(() => read.HasValue));
            }
        }

        private static UIManager UI => Singleton<UIManager>.Instance;
        private static Lanvafen.MelvoVio.Models.HousePlan Plan => HousePlanHelper.Plan;
        private static string Id => HousePlanHelper.PlanInfo.Id;
        private static Vector2 At(string vertexId) => Plan.GetVertexData(vertexId);
        /// <summary>Points clicked on the plan come back through the camera, so to within rounding.</summary>
        private static bool Close(Vector2 a, Vector2 b) => Vector2.Distance(a, b) < 1e-4f;
        private static List<(Vector2, Vector2)> WallEnds => Plan.Walls.Select(w => (At(w.StartId), At(w.EndId))).ToList();

        private static Transform Find(UIType type, string path)
        {
            Transform t = UI.GetController(type).View.transform.Find(path);
            Assert.True(t, type + "/" + path);
            return t;
        }

        private static void Press(UIType type, string path) => Find(type, path).GetComponent<Button>().onClick.Invoke();

        private static void Click(UIType type, string path) => Click(Find(type, path));

        private static void Click(Transform t) => UIClickListener.Get(t.gameObject).OnClick();

        private static ToggleButton OpenTab => Find(UIType.MainView, "PlanBg/HousePlans").GetComponentsInChildren<ToggleButton>().Single(t => t.index == Singleton<MainModel>.Instance.selectIndex);

        /// <summary>
        /// A new plan, as the signed-in user starts one: the home screen's "start design" (pressed
        /// with no hover before it; or the tab bar's add button when a plan is open), then the plan
        /// type screen's Draw button.
        /// </summary>
        internal static string NewPlan(ProgramFixture program)
        {
            SignedIn(program);
            int open = Singleton<MainModel>.Instance.planInfos.Count;
            if (open == 0)
            {
                layersBefore = (UI.uiBack.gameObject.activeSelf, UI.uiMiddle.gameObject.activeSelf, GlobalValue._2DParent.gameObject.activeSelf);
                if (!UI.LoadedUI(UIType.NewPurePersonalView)) UI.ShowUI(UIType.NewPurePersonalView);
                if (!UI.LoadedUI(UIType.NewRichHomeView)) UI.ShowUI(UIType.NewRichHomeView);
                ((NewRichHomeView)UI.GetController(UIType.NewRichHomeView).View).startDesignBtn.button.onClick.Invoke();
            }
            else
            {
                Click(UIType.MainView, "PlanAdd");
            }
            Assert.True(UI.LoadedUI(UIType.SelectTypeView));
            Press(UIType.SelectTypeView, "SelectView/Draw");
            Assert.True(ProgramFixture.Frames(() => !UI.LoadedUI(UIType.SelectTypeView), 100));
            Assert.Equal(open + 1, Singleton<MainModel>.Instance.planInfos.Count);
            Assert.Equal(HousePlanHelper.PlanInfo.Name, OpenTab.text.text);
            Assert.Equal(CameraView.LayoutView, CameraControl.Instance.CurrentView);
            Assert.False(UI.IsHideUI(UIType.DrawView));
            return Id;
        }

        /// <summary>
        /// Closes the open plan by its tab's close button; a changed plan asks first, and is
        /// closed without saving. Its tab goes, and its 2D tables with it.
        /// </summary>
        internal static void ClosePlan()
        {
            int open = Singleton<MainModel>.Instance.planInfos.Count;
            string id = Id;
            var box = MessageBoxView.Instance;
            UIClickListener.Get(OpenTab.transform.Find("Close").gameObject).OnClick();
            PlayerLoopHost.RunFrames(3);
            if (box.gameObject.activeSelf)
            {
                Answer(false);
            }
            Transform tabs = Find(UIType.MainView, "PlanBg/HousePlans");
            Assert.True(ProgramFixture.Frames(() => Singleton<MainModel>.Instance.planInfos.Count == open - 1 && tabs.GetComponentsInChildren<ToggleButton>(true).Count(t => t.gameObject.activeSelf) == open - 1, 200));
            Assert.False(Singleton<WallManager>.Instance.walls.ContainsKey(id));
            Assert.False(Singleton<VertexManager>.Instance.vertexs.ContainsKey(id));
            // The tab bar's add button slides back (0.5 s) before the next tab can close.
            PlayerLoopHost.RunFrames(20);
            // Closing the design tab switches the design layers off; the last plan's close puts
            // them back as the other tests found them.
            if (open == 1)
            {
                UI.uiBack.gameObject.SetActive(layersBefore.back);
                UI.uiMiddle.gameObject.SetActive(layersBefore.middle);
                GlobalValue._2DParent.gameObject.SetActive(layersBefore.plan2D);
            }
        }

        private static (bool back, bool middle, bool plan2D) layersBefore = (true, true, true);

        /// <summary>
        /// The plan's camera. It looks straight down; until the Player's scene sets that up (helper
        /// 19a's part), this test turns it.
        /// </summary>
        private static Camera Layout
        {
            get
            {
                Camera camera = CameraControl.Instance.GetCamera(CameraView.LayoutView);
                if (camera.transform.forward.y > -0.99f) camera.transform.localRotation = Quaternion.Euler(90, 0, 0);
                return camera;
            }
        }

        private static void MouseTo(float x, float y)
        {
            InputHost.MousePosition = Layout.WorldToScreenPoint(new Vector3(x, 0f, y));
            PlayerLoopHost.RunFrame();
        }

        private static void ClickAt(float x, float y, KeyCode button = KeyCode.Mouse0)
        {
            MouseTo(x, y);
            InputHost.PressOnce(button);
            PlayerLoopHost.RunFrames(2);
        }

        /// <summary>DrawView's rectangle tool: a click on one corner, a click on the opposite one, a right click to stop.</summary>
        internal static void DrawRoom(float x0, float y0, float x1, float y1)
        {
            Click(UIType.DrawView, "Draw/Rect");
            ClickAt(x0, y0);
            MouseTo(x1, y1);
            ClickAt(x1, y1);
            ClickAt(x1, y1, KeyCode.Mouse1);
            Assert.Equal(DrawState.none, LineDraw.State);
        }

        /// <summary>
        /// DrawView's wall tool: a click at each end, then right clicks until the tool stops (or,
        /// not stopped, the tool goes on drawing from the second end).
        /// </summary>
        internal static void DrawLine(float x0, float y0, float x1, float y1, bool stop = true)
        {
            Click(UIType.DrawView, "Draw/Line");
            ClickAt(x0, y0);
            MouseTo(x1, y1);
            ClickAt(x1, y1);
            if (!stop) return;
            for (int i = 0; i < 2 && LineDraw.State != DrawState.none; i++) ClickAt(x1, y1, KeyCode.Mouse1);
            Assert.Equal(DrawState.none, LineDraw.State);
        }

        /// <summary>
        /// What LineDraw does when the mouse is let go after a wall or corner drag.
        /// </summary>
        private static void EndDrag()
        {
            var dc = Singleton<DataController>.Instance;
            Assert.False(dc.InvalidDrag());
            Singleton<DataGenerator>.Instance.MoveUpdate();
            Singleton<VertexManager>.Instance.DrawDownVertexSet();
            Singleton<DataGenerator>.Instance.UpdateAllVertexList();
            dc.UpdateArea();
            dc.MoveInfoClear();
        }

        private static void Type(string keys)
        {
            foreach (char c in keys)
            {
                InputHost.PressOnce(c == '\n' ? KeyCode.Return : (KeyCode)c);
                PlayerLoopHost.RunFrames(2);
            }
        }

        private static float RoomArea(Lanvafen.MelvoVio.Models.Room room) => Singleton<RoomManager>.Instance.rooms[Id][room.Id].Area;

        /// <summary>
        /// A saved plan opened again from the home screen's recent designs (the personal bar's
        /// home button, no plan open): a shown tile holding its name.
        /// </summary>
        internal static void Reopen(string id)
        {
            ((NewPurePersonalView)UI.GetController(UIType.NewPurePersonalView).View).LognBtn.button.onClick.Invoke();
            Transform grid = Find(UIType.NewRichHomeView, "Background/RecentDesignPanel/MyDesign/DesignGrid");
            SingleMyDesignView tile = null;
            Assert.True(ProgramFixture.Frames(() => (tile = grid.GetComponentsInChildren<SingleMyDesignView>(true).FirstOrDefault(t => t.housePlanInfo?.Id == id)) != null));
            Assert.True(tile.gameObject.activeInHierarchy && tile.TipTxt.text.text == tile.housePlanInfo.Name);
            UIClickListener.Get(tile.gameObject).OnClick();
            Assert.True(ProgramFixture.Frames(() => Singleton<MainModel>.Instance.planInfos.Count > 0 && Id == id));
        }

        /// <summary>
        /// MiniView's 3D button, then the house the Load3DData event builds, with its rooms and
        /// outdoor space decorated (which marks them not first), and nothing thrown on the way.
        /// </summary>
        internal static HomePlan Go3D()
        {
            int exceptions = PlayerLoopHost.Exceptions.Count;
            Press(UIType.MiniView, "GoDecorate");
            HomePlan home = null;
            Assert.True(ProgramFixture.Frames(() => (home = Common.CurPlan) != null && home.planid == Id && home.housetype.walls.Count > 0, 200));
            Assert.True(ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == CameraView.BirdView, 100));
            Assert.True(ProgramFixture.Frames(() => home.roomsmanager.Rooms.Count > 1 && home.roomsmanager.Rooms.TrueForAll(r => !r.Isfirst), 100));
            Assert.Equal(string.Empty, string.Join("\n", PlayerLoopHost.Exceptions.Skip(exceptions)));
            return home;
        }

        /// <summary>
        /// The first 3D view takes in the house's plan, the middle of its walls' ends in the middle
        /// of the bird view's picture, and the mini map is centred there too.
        /// </summary>
        private static void Framed()
        {
            var ends = WallEnds.SelectMany(e => new[] { e.Item1, e.Item2 }).ToList();
            var mid = new Vector2((ends.Min(p => p.x) + ends.Max(p => p.x)) / 2, (ends.Min(p => p.y) + ends.Max(p => p.y)) / 2);
            Camera bird = CameraControl.Instance.GetCamera(CameraView.BirdView);
            Assert.True(Vector2.Distance(new Vector2(0.5f, 0.5f), bird.WorldToViewportPoint(new Vector3(mid.x, 0, mid.y))) < 0.01f);
            foreach (var end in ends)
            {
                Vector3 seen = bird.WorldToViewportPoint(new Vector3(end.x, 0, end.y));
                Assert.True(seen.x > 0 && seen.x < 1 && seen.y > 0 && seen.y < 1 && seen.z > 0, end + " seen at " + seen);
            }
            Assert.True(Close(mid, CameraControl.Instance.NavViewCamera.transform.localPosition));
        }

        /// <summary>
        /// A left click in 3D on a point of the scene, as seen by the view's camera: the pointer is
        /// moved there first (so the camera takes no drag), then pressed and let go.
        /// </summary>
        internal static void ClickIn3D(Vector3 world)
        {
            InputHost.MousePosition = Camera.main.WorldToScreenPoint(world);
            PlayerLoopHost.RunFrames(2);
            InputHost.PressOnce(KeyCode.Mouse0);
            PlayerLoopHost.RunFrames(4);
        }

        /// <summary>
        /// The bird view turned 59° down (from its 30°, to look straight down), or back up: a drag
        /// with the wheel button held.
        /// </summary>
        internal static void LookDown(bool down = true)
        {
            InputHost.SetKey(KeyCode.Mouse2, true);
            for (int i = 0; i < 10; i++)
            {
                InputHost.MousePosition += new Vector3(0, down ? -29.5f : 29.5f, 0);
                PlayerLoopHost.RunFrame();
            }
            InputHost.SetKey(KeyCode.Mouse2, false);
            ProgramFixture.Frames(() => false, 30);
        }

        [Fact]
        public void AClosedRectangleMakesOneRoomAndAWallThatClosesNothingAddsNone()
        {
            NewPlan(program);
            try
            {
                DrawRoom(0, 0, 4, 3);
                Assert.Equal(4, Plan.Walls.Count);
                var room = Assert.Single(Plan.Rooms);
                Assert.Equal(4, room.Walls.Count);
                Assert.Equal(3.76f * 2.76f, RoomArea(room), 3);
                Assert.Equal(3.76f * 2.76f, HousePlanHelper.InnerArea(), 3);

                // A wall from a corner out into the open closes nothing.
                DrawLine(4, 3, 6, 3);
                Assert.Equal(5, Plan.Walls.Count);
                Assert.Equal(room.Id, Assert.Single(Plan.Rooms).Id);

                // A wall across the room closes two rooms of half the width.
                DrawLine(2, 0, 2, 3);
                Assert.Equal(2, Plan.Rooms.Count);
                Assert.All(Plan.Rooms, r => Assert.Equal(1.76f * 2.76f, RoomArea(r), 3));
                Assert.Contains(Plan.Walls, w => Close(At(w.StartId), new Vector2(4, 3)) && Close(At(w.EndId), new Vector2(6, 3)));
            }
            finally
            {
                ClosePlan();
            }
        }

        [Fact]
        public void TheRoomAndADoorFollowAMovedWallAndAMovedCorner()
        {
            NewPlan(program);
            try
            {
                DrawRoom(0, 0, 4, 3);
                var dc = Singleton<DataController>.Instance;
                MouseTo(3, 0.1f);
                Click(UIType.DrawView, "Widget/Door");
                ClickAt(3, 0.1f);
                Doorway door = Assert.Single(Plan.Doorways);
                Assert.True(Close((Vector2)door.Position, new Vector2(3, 0)));

                // The right wall dragged 1 m out (the drag's part along the wall is dropped), as
                // LineDraw drags it.
                Wall right = Plan.Walls.Find(w => Close(At(w.StartId), new Vector2(4, 0)) && Close(At(w.EndId), new Vector2(4, 3)));
                List<Vertex> moved = dc.PrepareEdgeMove(dc.WallsParent.Find(right.Id).gameObject);
                dc.EdgeMove(new Vector2(1f, 0.3f));
                dc.DragWallAction(moved, new Vector2(1f, 0.3f));
                EndDrag();
                Assert.Equal(4.76f * 2.76f, RoomArea(Assert.Single(Plan.Rooms)), 3);
                Assert.True(Close((Vector2)door.Position, new Vector2(3, 0)));

                // The bottom right corner dragged from (5, 0) to (5, -1): the door's wall slants and
                // the door stays on it; inside, the room is a trapezium 4.76 wide.
                Vertex corner = Plan.Vertexs.Find(v => Close(v.Data, new Vector2(5, 0)));
                dc.PrepareVertexMoveSelf(corner.Id);
                dc.VertexMove(corner.Id, new Vector2(5, -1));
                dc.EdgeMoveChangeDoorway();
                dc.DragVertexAction(new List<Vertex> { corner });
                EndDrag();
                float shift = 0.12f * Mathf.Sqrt(26f) / 5f;
                float leftHeight = 2.88f - (shift - 0.12f / 5f), rightHeight = 2.88f + (4.88f / 5f - shift);
                Assert.Equal(4.76f * (leftHeight + rightHeight) / 2f, RoomArea(Assert.Single(Plan.Rooms)), 3);
                door = Assert.Single(Plan.Doorways);
                Wall wall = Plan.Walls.Find(w => w.Id == door.WallId);
                Assert.True(Close(At(wall.StartId), new Vector2(0, 0)) && Close(At(wall.EndId), new Vector2(5, -1)));
                Vector2 p = door.Position;
                Assert.Equal(0f, p.x + 5f * p.y, 2);
                Assert.InRange(p.x, 0.45f, 4.55f);
            }
            finally
            {
                ClosePlan();
            }
        }

        /// <summary>
        /// DrawView's room library: the pointer on a room's icon (where the UI camera shows it), a
        /// click, the pointer moved out over the plan (the room is made there and follows it) and
        /// a click that lays it.
        /// </summary>
        private static void DropRoom(string icon, float x, float y)
        {
            Transform item = Find(UIType.DrawView, "Widget/" + icon);
            InputHost.MousePosition = RectTransformUtility.WorldToScreenPoint(UI.uiCamera, item.position);
            PlayerLoopHost.RunFrame();
            Click(item);
            MouseTo(x, y);
            ClickAt(x, y);
        }

        [Fact]
        public void ANewPlanGetsTwoRoomsByClicksAndAWallOfATypedLength()
        {
            NewPlan(program);
            try
            {
                DrawRoom(0, 0, 4, 3);
                DrawRoom(5, 0, 8, 3);
                Assert.Equal(8, Plan.Walls.Count);
                Assert.Equal(new[] { 2.76f * 2.76f, 3.76f * 2.76f }, Plan.Rooms.Select(RoomArea).OrderBy(a => a), new Near());

                // The wall tool: a click to start, the mouse pointing the way, a length of 2.5 m
                // typed in the unit shown and Enter; a right click ends the line, a second one the
                // tool.
                Click(UIType.DrawView, "Draw/Line");
                ClickAt(0, 5);
                MouseTo(3, 5);
                Type((2.5f * ConfigHelper.Unit.Factor).ToString(System.Globalization.CultureInfo.InvariantCulture) + "\n");
                ClickAt(3, 5, KeyCode.Mouse1);
                ClickAt(3, 5, KeyCode.Mouse1);
                Assert.Equal(DrawState.none, LineDraw.State);
                Assert.Contains(WallEnds, w => Close(w.Item1, new Vector2(0, 5)) && Close(w.Item2, new Vector2(2.5f, 5)));
                Assert.Equal(2, Plan.Rooms.Count);

                // Two rooms of the room library laid beside them, each with its four walls, and
                // kept by a save and a reopen.
                DropRoom("Top", -3.5f, 2.2f);
                DropRoom("Left", -3.5f, -2.5f);
                Func<string[]> laid = () => Plan.Rooms.Where(r => Plan.Walls.Count(w => r.VertexIds.Contains(w.StartId) && r.VertexIds.Contains(w.EndId)) == 4).Select(r => r.Name).ToArray();
                Assert.Equal(new[] { "未命名", "未命名", "餐厅", "主卧" }, laid());
                var wallEnds = WallEnds;
                int saves = program.Calls("SaveHousePlan");
                Press(UIType.ToolsView, "DownTools/Save");
                Answer(true, "Library rooms");
                Assert.True(ProgramFixture.Frames(() => program.Calls("SaveHousePlan") > saves));
                string id = Id;
                ClosePlan();
                Reopen(id);
                Assert.Equal(new[] { "未命名", "未命名", "餐厅", "主卧" }, laid());
                Assert.Equal(wallEnds, WallEnds);
            }
            finally
            {
                ClosePlan();
            }
        }

        [Fact]
        public void DoorAndWindowFloorHeightUndoRedoAndThe3DHouse()
        {
            NewPlan(program);
            try
            {
                DrawRoom(0, 0, 4, 3);
                // Undo and redo of ToolsView take the drawn room back and repeat it.
                Press(UIType.ToolsView, "DownTools/Undo");
                Assert.Equal((0, 0), (Plan.Walls.Count, Plan.Rooms.Count));
                Press(UIType.ToolsView, "DownTools/Redo");
                Assert.Equal((4, 1), (Plan.Walls.Count, Plan.Rooms.Count));

                // A door and a window: their icon clicked, then dropped by a click on a wall.
                foreach (var (icon, x, y) in new[] { ("Widget/Door", 2f, 0f), ("Widget/Window", 0f, 1.5f) })
                {
                    MouseTo(x, y);
                    Click(UIType.DrawView, icon);
                    ClickAt(x, y);
                }
                Assert.Equal(2, Plan.Doorways.Count);

                // The floor height typed in ToolsView and confirmed.
                InputField height = Find(UIType.ToolsView, "DrawLayout/Height").GetComponent<InputField>();
                height.text = "3.1";
                height.EndEdit();
                Answer(true);
                Assert.Equal(3.1f, HousePlanHelper.FloorHeight);
                // The trace-picture panel, opened by its toggle: a picture uploaded and measured
                // (1 m between the scale's marks), then its transparency set by the arrows that
                // show over the slider: a drag to the right steps it up, one to the left down.
                int faults = PlayerLoopHost.Exceptions.Count;
                Toggle trace = Find(UIType.ToolsView, "DrawLayout/CopyDraw").GetComponent<Toggle>();
                trace.isOn = true;
                PlayerLoopHost.RunFrames(10);
                FileBrowser.NextPath = System.IO.Path.Combine(program.WorkingFolder, "trace.png");
                System.IO.File.WriteAllBytes(FileBrowser.NextPath, new Texture2D(4, 2).EncodeToPNG());
                Press(UIType.ToolsView, "DrawLayout/CopyDrawPanel/Upload");
                Assert.True(ProgramFixture.Frames(() => UI.LoadedUI(UIType.PlottingTableScaleView), 100));
                var scale = (PlottingTableScaleView)UI.GetController(UIType.PlottingTableScaleView).View;
                scale.PhsicalLengthInputField.text = (1f * ConfigHelper.Unit.Factor).ToString(System.Globalization.CultureInfo.InvariantCulture);
                scale.SureButton.onClick.Invoke();
                Assert.True(ProgramFixture.Frames(() => !string.IsNullOrEmpty(HousePlanHelper.PlanInfo.Picture)));
                Material picture = GlobalValue.BgPlane.GetComponent<MeshRenderer>().material;
                Transform arrows = Find(UIType.ToolsView, "DrawLayout/CopyDrawPanel/Transparency/DoubleArrow");
                UIClickListener mask = UIClickListener.Get(Find(UIType.ToolsView, "DrawLayout/CopyDrawPanel/Transparency/DoubleArrowMask").gameObject);
                var pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
                mask.OnPointerEnter(pointer);
                Assert.True(arrows.gameObject.activeSelf);
                var alphas = new List<float>();
                foreach (float x in new[] { 200f, 210f, 220f, 210f })
                {
                    InputHost.MousePosition = new Vector3(x, 40f, 0f);
                    mask.OnDrag(pointer);
                    alphas.Add(picture.color.a);
                }
                Assert.Equal(new[] { 1f, 0.1f, 0.2f, 0.1f }, alphas, new Near());
                mask.OnEndDrag(pointer);
                mask.OnPointerExit(pointer);
                Assert.False(arrows.gameObject.activeSelf);
                Press(UIType.ToolsView, "DrawLayout/CopyDrawPanel/Display");
                trace.isOn = false;
                Assert.Empty(PlayerLoopHost.Exceptions.Skip(faults));

                HomePlan home = Go3D();
                Transform house = home.housetype.HouseObj.transform;
                string roomId = Assert.Single(Plan.Rooms, r => r.Name != RoomManager.OutdoorName).Id;
                Assert.Equal(4, home.housetype.walls.Count);
                Assert.Equal(2, home.housetype.walls.Sum(w => w.doors.Count));
                // Each opening is cut into both sides of its wall's face.
                var faces = Singleton<WallManager>.Instance.wallSurfaces[Id].Values;
                Assert.Equal((2, 2), (faces.Sum(f => f.polygon_bk.Count), faces.Sum(f => f.polygon_fr.Count)));
                Assert.Equal(3.1f, HouseType.Height);
                Transform floor = house.Find("Floor/floor_" + roomId), ceiling = house.Find("Ceiling/ceiling_" + roomId);
                foreach (Transform t in new[] { floor, ceiling })
                {
                    Bounds b = t.GetComponent<MeshFilter>().sharedMesh.bounds;
                    Assert.Equal((3.76f, 2.76f), (b.size.x, b.size.z), new Near());
                }
                Assert.Equal(3.1f, ceiling.position.y);
            }
            finally
            {
                ClosePlan();
            }
        }

        /// <summary>A click on the plan, then the frame in which the panel it opened starts.</summary>
        private static Transform PanelAt(float x, float y)
        {
            ClickAt(x, y);
            PlayerLoopHost.RunFrame();
            Assert.NotNull(ViewHelper.View);
            return ((MonoBehaviour)ViewHelper.View).transform;
        }

        /// <summary>A length in metres typed into a panel's field, in the unit shown.</summary>
        private static void TypeLength(Transform panel, string path, float metres)
        {
            InputField field = panel.Find(path).GetComponent<InputField>();
            field.text = (metres * ConfigHelper.Unit.Factor).ToString(System.Globalization.CultureInfo.InvariantCulture);
            field.EndEdit();
        }

        [Fact]
        public void AClickOnAWallOpensItsPanelWhereItsTypeAndHeightAreSet()
        {
            NewPlan(program);
            try
            {
                DrawRoom(0, 0, 4, 3);
                DrawLine(1, 6, 3.5f, 6);
                Wall free = Plan.Walls.Single(w => Close(At(w.StartId), new Vector2(1, 6)));
                Wall right = Plan.Walls.Single(w => Close(At(w.StartId), new Vector2(4, 0)) && Close(At(w.EndId), new Vector2(4, 3)));
                var walls = Singleton<WallManager>.Instance.walls[Id];

                // A free wall made load-bearing on its panel.
                Transform panel = PanelAt(2.25f, 6);
                Assert.True(walls[free.Id].selected);
                panel.Find("Type/BearingWall").GetComponent<Toggle>().isOn = true;
                Assert.Equal((int)WallType.WallMain, free.Type);

                // A wall of the room made a low wall 1.5 m high, which the 3D house builds so.
                panel = PanelAt(4, 1.5f);
                Assert.True(walls[right.Id].selected && !walls[free.Id].selected);
                panel.Find("Type/LowWall").GetComponent<Toggle>().isOn = true;
                TypeLength(panel, "Height/Input", 1.5f);
                Assert.Equal(((int)WallType.WallShort, 1.5f), (right.Type, right.Height));
                HomePlan home = Go3D();
                Assert.Equal(1.5f, home.housetype.walls.Single(w => w.wpm.id == right.WallFaceId).wallheight);
                // The room's cornice runs along its other walls, not over the low wall.
                GameObject cornice = home.roomsmanager.Rooms.Single(r => r.roomtype != RoomsType.DefaultSpace).decorateplan.decorateitems
                    .Single(i => LayerMask.LayerToName(i.itemlayer) == "DJ" && i.itemgameobj).itemgameobj;
                foreach (var (from, to, over) in new[] { (new Vector3(2, 0, 1.5f), Vector3.right, false), (new Vector3(2, 0, 1.5f), Vector3.back, true) })
                {
                    bool met = Physics.Raycast(new Ray(from + Vector3.up * (HouseType.Height - 0.05f), to), out RaycastHit hit, 10f);
                    Assert.Equal(over, met && hit.transform.IsChildOf(cornice.transform));
                }
            }
            finally
            {
                ClosePlan();
            }
        }

        [Fact]
        public void AColumnsPanelSetsItsLengthAndWidthAndABeamsTurnsIt()
        {
            NewPlan(program);
            try
            {
                DrawRoom(0, 0, 4, 3);
                // A column and a beam: their icon clicked, then put down by a click in the room.
                foreach (var (icon, x, y) in new[] { ("Widget/Column", 1f, 1f), ("Widget/Beam", 2.5f, 2f) })
                {
                    MouseTo(x, y);
                    Click(UIType.DrawView, icon);
                    ClickAt(x, y);
                }
                var parts = Singleton<StructuralPartManager>.Instance.parts[Id];
                Func<StructuralPart, Vector3> size = p => parts[p.Id].Obj.GetComponent<MeshFilter>().sharedMesh.bounds.size;
                StructuralPart column = Plan.StructuralParts.Single(p => p.Type == 1), beam = Plan.StructuralParts.Single(p => p.Type == 3);

                Transform panel = PanelAt(1, 1);
                Assert.Equal("柱子", panel.Find("Title/Text").GetComponent<Text>().text);
                TypeLength(panel, "Length/Input", 0.6f);
                TypeLength(panel, "Width/Input", 0.5f);
                Assert.Equal((0.6f, 0.5f), (size(column).x, size(column).z), new Near());

                // The beam, 2 m along x, lies along z once turned.
                panel = PanelAt(2.5f, 2);
                Assert.Equal((2f, 0.24f), (size(beam).x, size(beam).z), new Near());
                panel.Find("Title/Rotate").GetComponent<Button>().onClick.Invoke();
                Assert.Equal(90f, beam.Angle);
                Assert.Equal((0.24f, 2f), (size(beam).x, size(beam).z), new Near());
                // Both are built in 3D and finished there, the column standing as high as the storey.
                Go3D();
                Assert.Equal((0.6f, HouseType.Height), (size(column).x, size(column).y), new Near());
            }
            finally
            {
                ClosePlan();
            }
        }

        [Fact]
        public void TheOutsideSizeLineMeasuresAWallAlongItsOuterFace()
        {
            NewPlan(program);
            Dropdown sizeLine = Find(UIType.ToolsView, "DrawLayout/SizeLine").GetComponent<Dropdown>();
            try
            {
                DrawRoom(0, 0, 4, 3);
                Func<string> dimension = () =>
                {
                    WallController wall = Singleton<WallManager>.Instance.walls[Id].Values.Single(w => w.selected);
                    Transform chicun = wall.Obj.transform.Find(GlobalValue.chicun);
                    return chicun.gameObject.activeSelf ? chicun.GetComponent<TextMesh>().text : null;
                };
                string Length(float metres) => (metres * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format) + ConfigHelper.Unit.Unit;

                PanelAt(4, 1.5f);
                Assert.Equal(Length(3f), dimension());
                // The outside line runs to the outer corners, half a wall further at each end; the
                // selected wall shows it at once, and a tools bar made again keeps the setting.
                sizeLine.value = (int)SizeLineType.OutsideLine;
                Assert.Equal(SizeLineType.OutsideLine, ConfigHelper.SizeLineType);
                Assert.Equal(Length(3.24f), dimension());
                UI.DestroyUI(UIType.ToolsView);
                UI.ShowUI(UIType.ToolsView);
                sizeLine = Find(UIType.ToolsView, "DrawLayout/SizeLine").GetComponent<Dropdown>();
                Assert.Equal((int)SizeLineType.OutsideLine, sizeLine.value);
                sizeLine.value = (int)SizeLineType.None;
                Assert.Null(dimension());
            }
            finally
            {
                sizeLine.value = (int)SizeLineType.CenterLine;
                ClosePlan();
            }
        }

        /// <summary>Answers the dialog once it has come up: the text typed into its input, then its first or second button.</summary>
        internal static void Answer(bool first, string typed = null)
        {
            var box = MessageBoxView.Instance;
            Assert.True(ProgramFixture.Frames(() => box.gameObject.activeSelf && box.GetComponent<CanvasGroup>().alpha == 1f, 100));
            if (typed != null) box.input.TextContent = typed;
            (first ? box.trueAct : box.falseAct).button.onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => !box.gameObject.activeSelf, 100));
        }

        [Fact]
        public void APlanSavedClosedReopenedSavedAsAndExportedKeepsItsWalls()
        {
            NewPlan(program);
            DrawRoom(0, 0, 4, 3);
            var wallEnds = WallEnds;
            var box = MessageBoxView.Instance;

            // Saved under a typed name (ToolsView's Save asks for it), from 3D, so the outdoor
            // space the 3D house adds is saved with it.
            Go3D();
            Framed();
            int saves = program.Calls("SaveHousePlan");
            Press(UIType.ToolsView, "DownTools/Save");
            Answer(true, "Flat one");
            Assert.True(ProgramFixture.Frames(() => program.Calls("SaveHousePlan") > saves));
            HousePlanInfo info = HousePlanHelper.PlanInfo;
            Assert.Equal("Flat one", OpenTab.text.text);

            // Closed, and opened again from the home screen's recent designs.
            ClosePlan();
            Reopen(info.Id);
            Assert.Single(Singleton<MainModel>.Instance.planInfos);
            Assert.Equal("Flat one", OpenTab.text.text);
            Assert.Equal(wallEnds, WallEnds);
            Assert.Equal(4, Singleton<WallManager>.Instance.walls[Id].Count);
            Go3D();
            Framed();

            // My designs, from the home bar, will not delete the plan that is open; the design
            // button goes back to the plan, the list staying behind it, hidden.
            var errors = new List<string>();
            Action<int, string> onError = (c, e) => errors.Add(e);
            HTTPEvents.OnErrorEvent += onError;
            var personal = (NewPurePersonalView)UI.GetController(UIType.NewPurePersonalView).View;
            Singleton<PersonalModel>.Instance.isFirstRequestDesignList = true;
            personal.myDesignBtn.button.onClick.Invoke();
            var my = (NewMyDesignView)UI.GetController(UIType.NewMyDesignView).View;
            Func<NewSingleDesignView> row = () => my.supScrollView.content.GetComponentsInChildren<NewSingleDesignView>().FirstOrDefault(r => r.info.Id == info.Id);
            Assert.True(ProgramFixture.Frames(() => row() != null));
            PlayerLoopHost.RunFrame();
            Click(row().transform.Find("CopyAndDelete/Delete"));
            Assert.Equal(new[] { InfoStr.Plan_Has_Open_To_Delete }, errors);
            personal.startDesginBtn.button.onClick.Invoke();
            Assert.False(UI.IsHideUI(UIType.DecorateView));

            // The effect page, from the 3D tools' capture panel, opens on its effect tab alone;
            // the plan information tab opens with one click, and a name saved there renames the
            // plan and its tab, nothing thrown while the hidden list is read again; the tools
            // bar's Save that follows keeps that name, and the style and tag chosen there, on the
            // server, asking for none.
            int exceptions = PlayerLoopHost.Exceptions.Count;
            Press(UIType.ToolsView, "UpTools/Menus/Capture");
            Press(UIType.RenderOutputView, "Effect");
            var effect = (PlanEffectView)UI.GetController(UIType.PlanEffectView).View;
            Assert.True(ProgramFixture.Frames(() => effect.effectPicturePanel.gameObject.activeSelf));
            effect.planInfoTg.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            Assert.True(effect.planInfoPanel.gameObject.activeSelf);
            effect.editBtn.onClick.Invoke();
            effect.inputField.text = "Flat three";
            ChooseStyleAndTag(effect, "现代", "朝南");
            effect.saveBtn.onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => Singleton<PersonalModel>.Instance.designList.Any(p => p.Id == info.Id && p.Name == "Flat three")));
            PlayerLoopHost.RunFrames(3);
            Assert.Equal(string.Empty, string.Join("\n", PlayerLoopHost.Exceptions.Skip(exceptions)));
            UI.HideUI(UIType.PlanEffectView);
            SavedUnderTheNameOnItsTab("Flat three", "现代", "朝南");
            Click(personal.tabpages[Tabpage.PlanList].transform.Find("Close"));
            Assert.False(UI.LoadedUI(UIType.NewMyDesignView));

            // Changed (a wall drawn beside the house, in the plan view), then Ctrl+Shift+S: the
            // Save As box opens and the stored plan is left as saved; the box is cancelled and
            // the wall taken back.
            Press(UIType.MiniView, "GoDraw");
            Assert.True(ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == CameraView.LayoutView && !CameraControl.Instance.easingCamera.gameObject.activeSelf, 100));
            DrawLine(6, 0, 7, 0);
            Assert.Equal(5, Singleton<WallManager>.Instance.walls[Id].Count);
            string storedFlag = (string)program.Server.Store.FindPlan(info.Id).Data["Flag"];
            saves = program.Calls("SaveHousePlan");
            InputHost.SetKey(KeyCode.LeftControl, true);
            InputHost.SetKey(KeyCode.LeftShift, true);
            InputHost.PressOnce(KeyCode.S);
            PlayerLoopHost.RunFrames(2);
            InputHost.SetKey(KeyCode.LeftShift, false);
            InputHost.SetKey(KeyCode.LeftControl, false);
            Assert.True(ProgramFixture.Frames(() => box.gameObject.activeSelf, 100));
            Assert.Equal("Flat three" + LanguageHelper.Lang("副本"), box.input.TextContent);
            Assert.False(ProgramFixture.Frames(() => program.Calls("SaveHousePlan") > saves, 60));
            Assert.Equal(storedFlag, (string)program.Server.Store.FindPlan(info.Id).Data["Flag"]);
            Answer(false);
            Assert.Equal(info.Id, Id);
            Press(UIType.ToolsView, "DownTools/Undo");
            Assert.Equal(4, Singleton<WallManager>.Instance.walls[Id].Count);
            Go3D();

            // Saved as a copy under a new id, then shown in 3D under it.
            Press(UIType.ToolsView, "DownTools/SaveAs");
            Answer(true, "Flat two");
            Assert.NotEqual(info.Id, Id);
            Assert.Equal("Flat two", OpenTab.text.text);
            Assert.Equal(4, Singleton<WallManager>.Instance.walls[Id].Count);
            Assert.False(Singleton<WallManager>.Instance.walls.ContainsKey(info.Id));
            // The effect page, opened again over the copy, shows the copy, and a name saved there
            // renames the copy, not the plan it was opened over before; its style and a second tag
            // are kept beside the tag the copy took from it.
            Press(UIType.ToolsView, "UpTools/Menus/Capture");
            Press(UIType.RenderOutputView, "Effect");
            effect.planInfoTg.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            Assert.Equal("Flat two", effect.inputField.text);
            effect.editBtn.onClick.Invoke();
            effect.inputField.text = "Flat four";
            ChooseStyleAndTag(effect, "中式", "临湖");
            effect.saveBtn.onClick.Invoke();
            string copyId = Id;
            Assert.True(ProgramFixture.Frames(() => Singleton<PersonalModel>.Instance.designList.Any(p => p.Id == copyId && p.Name == "Flat four")));
            Assert.Contains(Singleton<PersonalModel>.Instance.designList, p => p.Id == info.Id && p.Name == "Flat three");
            UI.HideUI(UIType.PlanEffectView);
            SavedUnderTheNameOnItsTab("Flat four", "中式", "朝南", "临湖");
            // The saved plan, opened beside its copy by my designs' own button, is built in 3D.
            personal.myDesignBtn.button.onClick.Invoke();
            my = (NewMyDesignView)UI.GetController(UIType.NewMyDesignView).View;
            Assert.True(ProgramFixture.Frames(() => row() != null));
            PlayerLoopHost.RunFrame();
            Click(row().transform.Find("StartDesign"));
            Assert.True(ProgramFixture.Frames(() => Singleton<MainModel>.Instance.planInfos.Count == 2 && Id == info.Id));
            Go3D();
            ClosePlan();
            Press(UIType.MiniView, "GoDraw");
            Assert.True(ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == CameraView.LayoutView && !CameraControl.Instance.easingCamera.gameObject.activeSelf, 100));
            HomePlan home = Go3D();
            Assert.Equal(4, home.housetype.walls.Count);
            HousePlanInfo copy = HousePlanHelper.PlanInfo;
            // The copy's information screen, from the 3D tools: a description typed there is
            // saved with the plan on the server.
            Press(UIType.ToolsView, "UpTools/Menus/Switch");
            Assert.Equal(copy.Id, ((EditPlanView)UI.GetController(UIType.EditPlanView).View).housePlanInfo.Id);
            InputField description = Find(UIType.EditPlanView, "Description").GetComponent<InputField>();
            description.text = "南北通透";
            description.EndEdit();
            Assert.True(ProgramFixture.Frames(() =>
            {
                List<HousePlanInfo> plans = null;
                Lanvafen.MelvoVio.APIHelper.GetHousePlans(0, (list, s) => plans = list ?? new List<HousePlanInfo>());
                ProgramFixture.Frames(() => plans != null);
                return plans.Any(p => p.Id == copy.Id && p.Description == "南北通透");
            }));
            Click(UIType.EditPlanView, "Close");
            Assert.True(ProgramFixture.Frames(() => !UI.LoadedUI(UIType.EditPlanView) || UI.IsHideUI(UIType.EditPlanView), 100));
            ClosePlan();

            // Exported with a password (the design list's export), and opened by Driver's /o with
            // the password asked: a wrong one is refused, the right one opens the plan.
            string path = System.IO.Path.Combine(program.WorkingFolder, "plan.m3d");
            Singleton<MyDesignModel>.Instance.ExportPlan(info, path, "open sesame");
            Assert.True(ProgramFixture.Frames(() => System.IO.File.Exists(path)));
            Assert.DoesNotContain("Walls", System.IO.File.ReadAllText(path));
            errors.Clear();
            var read = typeof(Driver).GetMethod("ReadHousePlanFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            try
            {
                foreach (string typed in new[] { "wrong", "open sesame" })
                {
                    read.Invoke(UnityEngine.Object.FindObjectOfType<Driver>(), new object[] { path });
                    Answer(true, typed);
                    Assert.Equal(new[] { InfoStr.Pwd_Diff }, errors);
                }
                Assert.True(ProgramFixture.Frames(() => Singleton<MainModel>.Instance.planInfos.Count == 1));
                Assert.NotEqual(info.Id, Id);
                Assert.Equal(wallEnds, WallEnds);
                Assert.Equal(4, Singleton<WallManager>.Instance.walls[Id].Count);
                Go3D();
            }
            finally
            {
                HTTPEvents.OnErrorEvent -= onError;
                ClosePlan();
            }
        }

        /// <summary>
        /// On the effect page being edited, a style chosen on its style button's panel, and a tag made
        /// on its tag button's panel (the panel's create button and input) and chosen there, each
        /// panel closed by its OK.
        /// </summary>
        private static void ChooseStyleAndTag(PlanEffectView effect, string style, string tag)
        {
            TagManagerPanel panel = effect.tagManagerPanel;
            Func<string, GameObject> toggle = label => panel.content.GetComponentsInChildren<Toggle>().FirstOrDefault(t => t.transform.Find("Label").GetComponent<Text>().text == label)?.gameObject;
            effect.styleModBtn.onClick.Invoke();
            Paving.PavingTests.Click(toggle(style));
            panel.sureBtn.onClick.Invoke();
            effect.tagModBtn.onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => Singleton<TagManager>.Instance.tagsDict.ContainsKey(1)));
            panel.createBtn.onClick.Invoke();
            panel.inputField.text = tag;
            panel.inputField.EndEdit();
            Assert.True(ProgramFixture.Frames(() => toggle(tag) != null));
            Paving.PavingTests.Click(toggle(tag));
            panel.sureBtn.onClick.Invoke();
        }

        /// <summary>
        /// The open plan's tab shows the name, and the tools bar's Save keeps it, the style and the
        /// tags (their ids joined by '_') on the server without asking for a name.
        /// </summary>
        private void SavedUnderTheNameOnItsTab(string name, string style, params string[] tags)
        {
            Assert.Equal(name, OpenTab.text.text);
            int saves = program.Calls("SaveHousePlan");
            Press(UIType.ToolsView, "DownTools/Save");
            Assert.True(ProgramFixture.Frames(() => program.Calls("SaveHousePlan") > saves, 100));
            var stored = program.Server.Store.FindPlan(Id).Info;
            Assert.Equal(name, (string)stored["Name"]);
            Assert.Equal(ConfigHelper.Category.Styles.Single(s => s.Name == style).Id, (int)stored["StyleId"]);
            Assert.Equal(string.Join("_", tags.Select(t => Singleton<TagManager>.Instance.tagsDict[1].Single(i => i.Name == t).Id)), (string)stored["Tag"]);
        }

        private class Near : IEqualityComparer<(float, float)>, IEqualityComparer<float>
        {
            public bool Equals((float, float) a, (float, float) b) => Equals(a.Item1, b.Item1) && Equals(a.Item2, b.Item2);
            public int GetHashCode((float, float) a) => 0;
            public bool Equals(float a, float b) => Mathf.Abs(a - b) < 1e-3f;
            public int GetHashCode(float a) => 0;
        }
    }
}
