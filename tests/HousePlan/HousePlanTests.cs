using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;
using PlanRoom = Lanvafen.MelvoVio.Models.Room;

namespace Lanvafen.Tests.HousePlans
{
    /// <summary>
    /// The house plan editor as the program runs it: a new plan set up as GlobalFunc.OpenPlan
    /// does, walls added the way LineDraw ends a drawn line (DataGenerator.AddWall, then
    /// Generate), drags ended the way LineDraw ends them. Walls are 0.24 m wide, so a room drawn
    /// 4 x 3 on the wall centres has 3.76 x 2.76 m inside.
    /// </summary>
    [Collection("Program")]
    public class HousePlanTests
    {
        private readonly ProgramFixture program;

        public HousePlanTests(ProgramFixture program)
        {
            this.program = program;
        }

        private static Lanvafen.MelvoVio.Models.HousePlan Plan => HousePlanHelper.Plan;
        private static string Id => HousePlanHelper.PlanInfo.Id;
        private static Vector2 At(string vertexId) => Plan.GetVertexData(vertexId);
        private static int Walls2D => Singleton<WallManager>.Instance.walls[Id].Count;

        /// <summary>
        /// A new plan, set up as GlobalFunc.OpenPlan() and MainController.AddPlan do before they
        /// turn to screens (whose prefabs are not written): the plan, its 2D data, its 3D plan
        /// (CreatePlan), its tab, and its selection (the drawing state and the event that
        /// MainModel.SelectPlan sends; its camera fitting needs the navigation view, which the
        /// scene has not).
        /// </summary>
        internal static void NewPlan()
        {
            HousePlanHelper.Create();
            Singleton<DataController>.Instance.CheckInit(Id);
            EventDispatcher.TriggerEvent<string>(MyEventType.CreatePlan, Id);
            Singleton<MainModel>.Instance.AddPlan(HousePlanHelper.PlanInfo);
            Singleton<DataGenerator>.Instance.UpdateAllVertexList();
            EventDispatcher.TriggerEvent(MyEventType.SelectPlan, Id);
        }

        /// <summary>
        /// Draws the polyline as LineDraw does: one AddWall per segment, Generate when it ends.
        /// </summary>
        private static void Draw(params float[] xy)
        {
            for (int i = 0; i + 3 < xy.Length; i += 2)
            {
                Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(new Vector2(xy[i], xy[i + 1]), new Vector2(xy[i + 2], xy[i + 3])));
            }
            Singleton<DataGenerator>.Instance.Generate();
        }

        private static void DrawRoom() => Draw(0, 0, 4, 0, 4, 3, 0, 3, 0, 0);

        private static float RoomArea(PlanRoom room) => Singleton<RoomManager>.Instance.rooms[Id][room.Id].Area;

        /// <summary>
        /// What LineDraw does when the mouse is let go after a wall or corner drag.
        /// </summary>
        private static void EndDrag()
        {
            var dc = Singleton<DataController>.Instance;
            Assert.False(dc.EffectiveDrag());
            Singleton<DataGenerator>.Instance.MoveUpdate();
            Singleton<VertexManager>.Instance.DrawDownVertexSet();
            Singleton<DataGenerator>.Instance.UpdateAllVertexList();
            dc.UpdateArea();
            dc.MoveInfoClear();
        }

        /// <summary>
        /// Goes to 3D as MiniController.GoDecorate does (bar its camera switch, which needs the
        /// navigation view) and waits for the house that the Load3DData event builds.
        /// </summary>
        private static HomePlan Build3D()
        {
            (Singleton<UIManager>.Instance.GetController(UIType.MiniView) as MiniController).ChangeToDecorate();
            Singleton<UIManager>.Instance.HideUI(UIType.DrawView);
            EventDispatcher.TriggerEvent(MyEventType.Load3DData);
            HomePlan home = null;
            Assert.True(ProgramFixture.Frames(() => (home = Common.CurPlan) != null && home.planid == Id && home.housetype.walls.Count > 0, 100));
            return home;
        }

        [Fact]
        public void AClosedRectangleMakesOneRoomAndAWallThatClosesNothingAddsNone()
        {
            NewPlan();
            DrawRoom();
            Assert.Equal(4, Plan.Walls.Count);
            PlanRoom room = Assert.Single(Plan.Rooms);
            Assert.Equal(4, room.Walls.Count);
            Assert.Equal(3.76f * 2.76f, RoomArea(room), 3);
            Assert.Equal(3.76f * 2.76f, HousePlanHelper.InnerArea(), 3);

            // A wall from a corner out into the open closes nothing.
            Draw(4, 3, 6, 3);
            Assert.Equal(5, Plan.Walls.Count);
            Assert.Equal(room.Id, Assert.Single(Plan.Rooms).Id);

            // A wall across the room closes two rooms of half the width.
            Draw(2, 0, 2, 3);
            Assert.Equal(2, Plan.Rooms.Count);
            Assert.All(Plan.Rooms, r => Assert.Equal(1.76f * 2.76f, RoomArea(r), 3));
            Assert.Contains(Plan.Walls, w => At(w.StartId) == new Vector2(4, 3) && At(w.EndId) == new Vector2(6, 3));
        }

        [Fact]
        public void TheRoomAndADoorFollowAMovedWallAndAMovedCorner()
        {
            NewPlan();
            DrawRoom();
            var dc = Singleton<DataController>.Instance;
            // A door dropped near the bottom wall, as LineDraw.GetPrefabHouse places one.
            Singleton<DoorwayManager>.Instance.CreateDoorway("door", DoorwayType.单开门, new Vector2(3f, 0.1f));
            Doorway door = Assert.Single(Plan.Doorways);
            Assert.Equal(new Vector2(3, 0), (Vector2)door.Position);

            // The right wall dragged 1 m out (the drag's part along the wall is dropped).
            Wall right = Plan.Walls.Find(w => At(w.StartId).x == 4 && At(w.EndId).x == 4);
            List<Vertex> moved = dc.PrepareEdgeMove(dc.WallsParent.Find(right.Id).gameObject);
            dc.EdgeMove(new Vector2(1f, 0.3f));
            dc.DragWallAction(moved, new Vector2(1f, 0.3f));
            EndDrag();
            Assert.Equal(4.76f * 2.76f, RoomArea(Assert.Single(Plan.Rooms)), 3);
            Assert.Equal(new Vector2(3, 0), (Vector2)door.Position);

            // The bottom right corner dragged from (5, 0) to (5, -1): the door's wall slants and
            // the door stays on it; inside, the room is a trapezium 4.76 wide.
            Vertex corner = Plan.Vertexs.Find(v => (Vector2)v.Data == new Vector2(5, 0));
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
            Assert.Equal((new Vector2(0, 0), new Vector2(5, -1)), (At(wall.StartId), At(wall.EndId)));
            Vector2 p = door.Position;
            Assert.Equal(0f, p.x + 5f * p.y, 2);
            Assert.InRange(p.x, 0.45f, 4.55f);
        }

        [Fact]
        public void TheHouseIsBuiltIn3DWithWallsFloorAndCeilingAtTheFloorHeight()
        {
            NewPlan();
            HousePlanHelper.FloorHeight = 3.1f;
            DrawRoom();
            Singleton<DoorwayManager>.Instance.CreateDoorway("door3d", DoorwayType.单开门, new Vector2(2f, 0.1f));
            HomePlan home = Build3D();
            Transform house = home.housetype.HouseObj.transform;
            // Besides the room, 3D keeps an outdoor room (the ground around the house).
            string roomId = Assert.Single(Plan.Rooms, r => r.Name != RoomManager.OutdoorName).Id;

            Assert.Equal(4, home.housetype.walls.Count);
            Assert.Equal(1, home.housetype.walls.Sum(w => w.doors.Count));
            Assert.Equal(3.1f, HouseType.Height);
            // Every inner wall face stands from the floor to the floor height.
            Assert.Equal(4, Singleton<WallManager>.Instance.wallSurfaces[Id].Count);
            Assert.All(Singleton<WallManager>.Instance.wallSurfaces[Id].Values, f =>
            {
                Bounds b = f.Obj.transform.Find("bk").GetComponent<MeshFilter>().sharedMesh.bounds;
                Assert.Equal((0f, 3.1f), (b.min.y, b.max.y));
            });
            // The floor and ceiling of the room cover its inside, at 0 and at the floor height.
            Transform floor = house.Find("Floor/floor_" + roomId), ceiling = house.Find("Ceiling/ceiling_" + roomId);
            foreach (Transform t in new[] { floor, ceiling })
            {
                Bounds b = t.GetComponent<MeshFilter>().sharedMesh.bounds;
                Assert.Equal((3.76f, 2.76f), (b.size.x, b.size.z), new Near());
            }
            Assert.Equal(0f, floor.position.y);
            Assert.Equal(3.1f, ceiling.position.y);
        }

        /// <summary>
        /// A 3D step as a moved item records it: each frame of a drag sends a command from the
        /// same start, and the item is handed the value to restore on undo and redo.
        /// </summary>
        private class MoveItem : Command
        {
            private readonly List<string> log;
            public MoveItem(List<string> log, Vector3 from, Vector3 to) : base(ObjBehaviour.Trans, null, "room", "sofa", from, to) { this.log = log; }
            public override void ExecuteCommand() => log.Add("do " + redoparam);
            public override void UnExecuteCommand() => log.Add("undo " + undoparam + " " + CommandManager.undoredo);
            public override void ReExecuteCommand() => log.Add("redo " + redoparam + " " + CommandManager.undoredo);
        }

        [Fact]
        public void UndoAndRedoTakeBackAndRepeatADrawingStepAndADecoratingStep()
        {
            NewPlan();
            DrawRoom();
            Draw(4, 3, 6, 3);
            try
            {
                // Ctrl+Z and Ctrl+Y of the layout view (ToolsView's keys call these).
                CameraControl.Instance.CurrentView = CameraView.LayoutView;
                MenuBarBehaviour.UnDo();
                Assert.Equal((4, 1, 4), (Plan.Walls.Count, Plan.Rooms.Count, Walls2D));
                MenuBarBehaviour.ReDo();
                Assert.Equal((5, 1, 5), (Plan.Walls.Count, Plan.Rooms.Count, Walls2D));
                // The four lines of the rectangle went in as one drawing, and go out as one.
                MenuBarBehaviour.UnDo();
                MenuBarBehaviour.UnDo();
                Assert.Equal((0, 0, 0), (Plan.Walls.Count, Plan.Rooms.Count, Walls2D));
                MenuBarBehaviour.ReDo();
                Assert.Equal((4, 1, 4), (Plan.Walls.Count, Plan.Rooms.Count, Walls2D));
                Assert.Equal(3.76f * 2.76f, HousePlanHelper.InnerArea(), 3);

                // In 3D the keys go through Main and HotKeyManager to the plan's CommandManager:
                // a two-frame drag is one step, undone to its start and redone to its end.
                HomePlan home = Build3D();
                var log = new List<string>();
                home.commandmanager.ExeBehavious(new MoveItem(log, Vector3.zero, new Vector3(1, 0, 0)));
                home.commandmanager.ExeBehavious(new MoveItem(log, Vector3.zero, new Vector3(2, 0, 0)));
                CameraControl.Instance.CurrentView = CameraView.BirdView;
                InputHost.SetKey(KeyCode.LeftControl, true);
                foreach (var key in new[] { KeyCode.Z, KeyCode.Z, KeyCode.Y })
                {
                    InputHost.PressOnce(key);
                    PlayerLoopHost.RunFrames(2);
                }
                Assert.Equal(new[] { "do (1.0, 0.0, 0.0)", "do (2.0, 0.0, 0.0)", "undo (0.0, 0.0, 0.0) 1", "redo (2.0, 0.0, 0.0) 2" }, log);
                Assert.Equal((1, 0, 0), (home.commandmanager.HistoryCount, home.commandmanager.ForwardCount, CommandManager.undoredo));
            }
            finally
            {
                InputHost.SetKey(KeyCode.LeftControl, false);
                CameraControl.Instance.CurrentView = CameraView.None;
            }
        }

        [Fact]
        public void ASavedOrExportedPlanOpensAgainWithTheSameWallsAndRooms()
        {
            program.SignedIn();
            NewPlan();
            DrawRoom();
            Singleton<DoorwayManager>.Instance.CreateDoorway("saved-door", DoorwayType.单开门, new Vector2(3f, 0.1f));
            HousePlanInfo info = HousePlanHelper.PlanInfo;
            var wallEnds = Plan.Walls.Select(w => (At(w.StartId), At(w.EndId))).ToList();
            bool? saved = null;
            HousePlanHelper.Submit(ok => saved = ok);
            Assert.True(ProgramFixture.Frames(() => saved.HasValue));
            Assert.True(saved.Value);

            // Opened from the server (MyDesignModel.OpenPlan) with the local copy gone.
            StorageHelper.Delete("houseplan" + info.Id);
            HousePlanHelper.Create();
            bool synced = false;
            HousePlanHelper.Sync(info, () => synced = true);
            Assert.True(ProgramFixture.Frames(() => synced));
            Assert.Equal(info.Id, Id);
            Assert.Equal(wallEnds, Plan.Walls.Select(w => (At(w.StartId), At(w.EndId))));
            Assert.Single(Plan.Rooms);
            Assert.Equal("saved-door", Assert.Single(Plan.Doorways).Id);

            // Exported with a password (the design list's export): the file is encrypted, and
            // opened as Driver's /o opens it (a new id) it draws the same walls and room.
            string path = System.IO.Path.Combine(program.WorkingFolder, "plan.m3d");
            Singleton<MyDesignModel>.Instance.ExportPlan(info, path, "open sesame");
            Assert.True(ProgramFixture.Frames(() => System.IO.File.Exists(path)));
            Assert.DoesNotContain("Walls", System.IO.File.ReadAllText(path));
            var file = StorageHelper.ReadBinary<HousePlanFile>(path);
            file.Plan.Id = file.Info.Id = Guid.NewGuid().ToString();
            HousePlanHelper.Create(file.Info, file.Plan);
            Singleton<DataController>.Instance.CheckInit(Id);
            HousePlanHelper.Load2DData();
            Assert.Equal(wallEnds, Plan.Walls.Select(w => (At(w.StartId), At(w.EndId))));
            Assert.Equal((4, 1, 1), (Walls2D, Plan.Rooms.Count, Plan.Doorways.Count));
            Assert.Equal(3.76f * 2.76f, HousePlanHelper.InnerArea(), 3);

            // Driver's /o asks for the file's password: a wrong one is refused, the right one
            // goes on to open it (which then needs the personal screen, not built here).
            var box = MessageBoxView.Instance;
            var errors = new List<string>();
            Action<int, string> onError = (c, e) => errors.Add(e);
            HTTPEvents.OnErrorEvent += onError;
            var read = typeof(Driver).GetMethod("ReadHousePlanFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            try
            {
                foreach (string typed in new[] { "wrong", "open sesame" })
                {
                    read.Invoke(UnityEngine.Object.FindObjectOfType<Driver>(), new object[] { path });
                    Assert.True(ProgramFixture.Frames(() => box.GetComponent<CanvasGroup>().alpha == 1f, 100));
                    box.input.TextContent = typed;
                    try { box.trueAct.button.onClick.Invoke(); }
                    catch (NullReferenceException) when (typed != "wrong") { }
                    Assert.Equal(new[] { InfoStr.Pwd_Diff }, errors);
                    if (typed == "wrong") Assert.True(ProgramFixture.Frames(() => !box.gameObject.activeSelf, 100));
                }
            }
            finally
            {
                HTTPEvents.OnErrorEvent -= onError;
            }
        }

        private class Near : IEqualityComparer<(float, float)>
        {
            public bool Equals((float, float) a, (float, float) b) => Mathf.Abs(a.Item1 - b.Item1) < 1e-3f && Mathf.Abs(a.Item2 - b.Item2) < 1e-3f;
            public int GetHashCode((float, float) a) => 0;
        }
    }
}
