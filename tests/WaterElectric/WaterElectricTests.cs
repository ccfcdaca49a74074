using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests.WaterElectric
{
    /// <summary>
    /// The water-and-electricity tool on a plan drawn as the editor does it: two rooms of 3 m by
    /// 4 m side by side (DataGenerator), a door hole in the wall between them (DoorwayManager), and
    /// fittings added as plan goods. The routing then runs as WaterAndElectricityController runs it
    /// for the "standard" layout, or through the tool's screen (WaterAndElectricityView) and its buttons.
    /// </summary>
    [Collection("Program")]
    public class WaterElectricTests
    {
        private const float Eps = 1e-3f;
        private string west, east, doorId;

        public WaterElectricTests(ProgramFixture program)
        {
            // The tool's screen works on the open plan's 3D house: when no plan is open, one is
            // opened with a room away from the house these tests lay out, and shown in 3D.
            if (Common.CurPlan == null)
            {
                Lanvafen.Tests.HousePlans.HousePlanTests.NewPlan(program);
                Lanvafen.Tests.HousePlans.HousePlanTests.DrawRoom(10, 10, 12, 12);
                Lanvafen.Tests.HousePlans.HousePlanTests.Go3D();
            }
            HousePlanHelper.Create();
            DataController.Instance.CheckInit(HousePlanHelper.PlanInfo.Id);
            DataGenerator draw = Singleton<DataGenerator>.Instance;
            Vector2[] ring = { new Vector2(0, 0), new Vector2(3, 0), new Vector2(6, 0), new Vector2(6, 4), new Vector2(3, 4), new Vector2(0, 4) };
            for (int i = 0; i < ring.Length; i++) draw.AddWall(new MyVector2<Vector2>(ring[i], ring[(i + 1) % ring.Length]));
            draw.AddWall(new MyVector2<Vector2>(new Vector2(3, 0), new Vector2(3, 4)));
            draw.Generate();
            doorId = "door-" + Guid.NewGuid().ToString("N");
            DoorwayManager.Instance.CreateDoorway(doorId, DoorwayType.门洞, new Vector2(3, 2));
            HousePlan plan = HousePlanHelper.Plan;
            west = plan.Rooms.Find(r => r.VertexIds.All(v => ((Vector2)plan.GetVertexData(v)).x < 3.01f)).Id;
            east = plan.Rooms.Find(r => r.Id != west).Id;
        }

        private static Goods Add(HydropowerAssetType type, string room, float x, float y, float z)
        {
            var goods = new Goods
            {
                Id = GUIDUtility.GUID, RoomId = room, ModelConfig = type.ToString(),
                Position = new IVector3(x, y, z), Size = new IVector3(0.2f, 0.2f, 0.2f)
            };
            HousePlanHelper.AddDecorateItem(goods);
            return goods;
        }

        /// <summary>
        /// Init, the checks, and the "standard" layout of wires and pipes, as the controller runs them.
        /// </summary>
        private static ModelWaterAndElectrics Standard(bool pipes = false)
        {
            ModelWaterAndElectrics tool = ISingleton<ModelWaterAndElectrics>.Instance;
            tool.Init();
            Assert.Equal(string.Empty, tool.IsRegularForWaterAndElectric(false));
            tool.LoadWiresForStandradFixed(0f, 0.3f, 0.5f, 0.05f, HousePlanHelper.Plan.FloorHeight, false, true);
            if (pipes) tool.ConnectWaterModelsByPipe(0f, false, 0.1f);
            return tool;
        }

        private static HydropowerAsset Asset(Goods goods) =>
            HydropowerHelper.Rooms.SelectMany(r => r.AllAssets).Single(a => a.Id == goods.Id);

        private static Vector3 Top(Goods goods) => FindPathForWaterAndElectric.GetMidPosUpOrDown(Asset(goods).Target.transform, true);

        private static Vector3 Bottom(Goods goods) => FindPathForWaterAndElectric.GetMidPosUpOrDown(Asset(goods).Target.transform, false);

        private static List<WireItem> Wires(string goodsId) =>
            GameObject.Find("PipesAndWires").GetComponentsInChildren<WireItem>(true).Where(w => w && w.modleId == goodsId).ToList();

        internal static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < Eps;

        /// <summary>
        /// The straight pieces of a fitting's wire or pipe followed end to end from (next to)
        /// start; they must make one unbroken line.
        /// </summary>
        private static List<Vector3> Line(string goodsId, Vector3 start)
        {
            List<WireItem> pieces = Wires(goodsId).Where(w => w.isStraight && !Near(w.StartVertex, w.EndVertex)).ToList();
            // Wires leaving a box are spread over its top, so the line begins at the piece end
            // nearest the given point.
            Vector3 first = pieces.SelectMany(w => new[] { w.StartVertex, w.EndVertex }).OrderBy(p => Vector3.Distance(p, start)).First();
            Assert.True(Vector3.Distance(first, start) < 0.15f, first + " " + start);
            var points = new List<Vector3> { first };
            for (WireItem next; (next = pieces.Find(w => Near(w.StartVertex, points.Last()) || Near(w.EndVertex, points.Last()))) != null;)
            {
                pieces.Remove(next);
                points.Add(Near(next.StartVertex, points.Last()) ? next.EndVertex : next.StartVertex);
            }
            Assert.True(pieces.Count == 0, string.Join(" ", points) + " | left " + string.Join(" ", pieces.Select(w => w.StartVertex + "-" + w.EndVertex)));
            return points;
        }

        /// <summary>
        /// Distance on the floor plan from the point to the nearest wall face of its room.
        /// </summary>
        private static float OffWall(Vector3 p, string roomId) =>
            HydropowerHelper.idRoomDict[roomId].Walls.Min(w => w.DistanceTo(p));

        /// <summary>
        /// Every piece of the line runs along one axis (the walls run along x and z).
        /// </summary>
        private static void AssertSquare(List<Vector3> line)
        {
            for (int i = 1; i < line.Count; i++)
            {
                Vector3 d = line[i] - line[i - 1];
                Assert.True(new[] { d.x, d.y, d.z }.Count(c => Mathf.Abs(c) > Eps) == 1, line[i - 1] + " -> " + line[i]);
            }
        }

        [Fact]
        public void SocketInTheBoxRoomIsWiredAlongTheWalls()
        {
            Goods box = Add(HydropowerAssetType.StrongElectricBox, west, 1f, 1.6f, 0.2f);
            Goods socket = Add(HydropowerAssetType.SmallPowerSocket, west, 0.2f, 0.3f, 3f);
            Standard();

            List<Vector3> line = Line(socket.Id, Top(box));
            // Up from the box to the ceiling, along the walls, down into the top of the socket.
            Assert.True(Near(Top(socket), line.Last()), string.Join(" ", line));
            float ceiling = HousePlanHelper.Plan.FloorHeight;
            List<Vector3> bends = line.Skip(2).Take(line.Count - 4).ToList();
            Assert.Equal(3, bends.Count);
            Assert.All(bends, p => Assert.Equal(ceiling, p.y, 3));
            // The small-power circuit keeps 5 cm nearer the wall than the strong wires (0.5 m).
            Assert.All(bends, p => Assert.Equal(0.45f, OffWall(p, west), 3));
            AssertSquare(line);
        }

        [Fact]
        public void SocketInTheNextRoomIsWiredThroughTheDoorHole()
        {
            Goods box = Add(HydropowerAssetType.StrongElectricBox, west, 1f, 1.6f, 0.2f);
            Goods socket = Add(HydropowerAssetType.SmallPowerSocket, east, 5.8f, 0.3f, 2f);
            Standard();

            // The door is a hole in the face of each room, leading to the other room.
            HydropowerDoorHole[] holes = HydropowerHelper.Rooms.SelectMany(r => r.Walls).SelectMany(w => w.DoorHoles).Where(d => d.Id == doorId).ToArray();
            Assert.Equal(2, holes.Length);
            HydropowerDoorHole fromWest = holes.Single(d => d.AttachedWall.RoomId == west);
            HydropowerDoorHole fromEast = holes.Single(d => d.AttachedWall.RoomId == east);
            Assert.Equal((east, west), (fromWest.NextRoomId, fromEast.NextRoomId));

            List<Vector3> line = Line(socket.Id, Top(box));
            Assert.True(Near(Top(socket), line.Last()), string.Join(" ", line));
            // Down to the opening in the west face, through the wall, up out of the east face.
            Func<Vector3, HydropowerDoorHole, bool> inHole = (p, hole) => p.y <= hole.Height + Eps
                && Vector2.Distance(Helper.Vec3ToVec2(p), Helper.Vec3ToVec2(hole.Position)) < hole.Width / 2;
            int through = line.FindIndex(p => inHole(p, fromWest));
            Assert.True(through > 0 && inHole(line[through + 1], fromEast), string.Join(" ", line));
            Assert.Equal((line[through].y, line[through].z), (line[through + 1].y, line[through + 1].z));
            Assert.All(line.Take(through + 1), p => Assert.True(p.x <= fromWest.Position.x + Eps));
            Assert.All(line.Skip(through + 1), p => Assert.True(p.x >= fromEast.Position.x - Eps));
        }

        [Fact]
        public void LampsAreWiredToTheirSwitchOverTheCeilingAndALinkIsRemoved()
        {
            Goods box = Add(HydropowerAssetType.StrongElectricBox, west, 1f, 1.6f, 0.2f);
            Goods sw = Add(HydropowerAssetType.SwitchPanel, west, 2.8f, 1.3f, 3f);
            Goods lamp1 = Add(HydropowerAssetType.Lamp, west, 1.5f, 2.7f, 2f);
            Goods lamp2 = Add(HydropowerAssetType.Lamp, east, 4.5f, 2.7f, 2f);
            HydropowerHelper.HydropowerConfig.LampIdSwithsId = new List<LampSwiths>
            {
                new LampSwiths { LampId = lamp1.Id, SwithsId = new List<string> { sw.Id } },
                new LampSwiths { LampId = lamp2.Id, SwithsId = new List<string> { sw.Id } },
            };
            // The plan is shown in the bird view (a new plan starts blank); the tool's screen as the
            // decorating menu opens it; line alignment, then "standard".
            CameraControl.Instance.SetCameraView(CameraView.BlankView);
            CameraControl.Instance.SwitchCameraView(CameraView.BirdView);
            UIManager ui = Singleton<UIManager>.Instance;
            ui.ShowUI(UIType.WaterAndElectricityView);
            var view = (WaterAndElectricityView)ui.GetController(UIType.WaterAndElectricityView).View;
            try
            {
                view.LineAlignmentBtn.onClick.Invoke();
                Assert.True(view.LineAlignmentPanel.gameObject.activeSelf);
                view.StandardToggle.isOn = true;

                float ceiling = HousePlanHelper.Plan.FloorHeight;
                Vector3 fromSwitch = ISingleton<ModelWaterAndElectrics>.Instance.GetSwithPos(Asset(sw));
                Assert.True(Vector2.Distance(Helper.Vec3ToVec2(fromSwitch), Helper.Vec3ToVec2(Top(sw))) < 0.05f);
                foreach (Goods lamp in new[] { lamp1, lamp2 })
                {
                    List<Vector3> line = Line(lamp.Id, fromSwitch);
                    Assert.Equal(3, line.Count);
                    Assert.True(Near(Helper.Vec2ToVec3(Helper.Vec3ToVec2(fromSwitch), ceiling), line[1]));
                    Assert.True(Near(new Vector3(lamp.Position.X, ceiling, lamp.Position.Z), line[2]));
                }

                // Lamp linking shows the links; the first lamp's link, once selected, goes with Delete.
                view.LampConnectionBtn.onClick.Invoke();
                LampConnection links = ISingleton<LampConnection>.Instance;
                string key = lamp1.Id + "-0";
                Assert.NotEmpty(GameObject.Find("LineParent").GetComponentsInChildren<Transform>().Where(t => t.name == key));
                links.SelectedObjId.Enqueue(key);
                InputHost.PressOnce(KeyCode.Delete);
                PlayerLoopHost.RunFrame();
                PlayerLoopHost.RunFrame();
                Assert.Empty(links.LampIdSwithIds.Single(l => l.LampId == lamp1.Id).SwithsId);
                Assert.Equal(new[] { sw.Id }, links.LampIdSwithIds.Single(l => l.LampId == lamp2.Id).SwithsId);
                Assert.Empty(GameObject.Find("LineParent").GetComponentsInChildren<Transform>().Where(t => t.name == key));
            }
            finally
            {
                // Back (which also refreshes the plan screens' tool bars) is left to the plan's own tests.
                ISingleton<ModelWaterAndElectrics>.Instance.ClearAll();
                ISingleton<LampConnection>.Instance.ClearSwithsAndLines();
                ui.DestroyUI(UIType.WaterAndElectricityView);
                EventDispatcher.TriggerEvent(MyEventType.WaterElectricityTool, false);
            }
        }

        [Fact]
        public void ColdAndHotWaterArePipedToTheBasin()
        {
            Add(HydropowerAssetType.StrongElectricBox, west, 1f, 1.6f, 0.2f);
            Add(HydropowerAssetType.SmallPowerSocket, west, 0.2f, 0.3f, 3f);
            Goods intake = Add(HydropowerAssetType.WaterIntake, east, 3.5f, 0.3f, 0.2f);
            Add(HydropowerAssetType.Heater, east, 5.0f, 1.5f, 3.8f);
            Goods heaterOut = Add(HydropowerAssetType.HotWaterPort, east, 5.3f, 1.0f, 3.8f);
            Goods cold = Add(HydropowerAssetType.ColdWaterPort, east, 5.8f, 0.5f, 2.5f);
            Goods hot = Add(HydropowerAssetType.HotWaterPort, east, 5.8f, 0.5f, 2.8f);
            Standard(pipes: true);

            // Cold: from the intake down to the floor, on the wall faces, up into the cold port.
            List<Vector3> coldLine = Line(cold.Id, Bottom(intake));
            Assert.True(Near(Bottom(cold), coldLine.Last()), string.Join(" ", coldLine));
            Assert.All(coldLine.Skip(1).Take(coldLine.Count - 2), p => Assert.Equal(0f, p.y, 3));
            Assert.All(coldLine.Skip(2).Take(coldLine.Count - 4), p => Assert.Equal(0f, OffWall(p, east), 3));
            AssertSquare(coldLine);

            // Hot: from the heater's outlet at 10 cm, 5 cm off the wall faces, into the hot port.
            List<Vector3> hotLine = Line(hot.Id, Bottom(heaterOut));
            Assert.True(Near(Bottom(hot), hotLine.Last()), string.Join(" ", hotLine));
            Assert.All(hotLine.Skip(1).Take(hotLine.Count - 2), p => Assert.Equal(0.1f, p.y, 3));
            Assert.All(hotLine.Skip(2).Take(hotLine.Count - 4), p => Assert.Equal(FindPathForWaterAndElectric.HotPipeDistanceToWall, OffWall(p, east), 3));
            AssertSquare(hotLine);
            Assert.Empty(Wires(heaterOut.Id));
        }

        [Fact]
        public void DraggedWireTakesItsSocketsAlongAndADeletedSocketLosesItsWire()
        {
            Goods box = Add(HydropowerAssetType.StrongElectricBox, west, 1f, 1.6f, 0.2f);
            Goods first = Add(HydropowerAssetType.SmallPowerSocket, west, 0.2f, 0.3f, 1.5f);
            Goods second = Add(HydropowerAssetType.SmallPowerSocket, west, 0.2f, 0.3f, 3f);
            ModelWaterAndElectrics tool = Standard();
            PlayerLoopHost.RunFrame(); // pieces of earlier layouts go at the end of the frame
            float ceiling = HousePlanHelper.Plan.FloorHeight;
            // The first socket's wire runs along the west wall up to z = 1.5, where the second
            // socket's wire goes on in line with it.
            WireItem dragged = Wires(first.Id).Single(w => w.isStraight && w.StartVertex.y == ceiling && w.EndVertex.y == ceiling
                && Mathf.Abs(w.EndVertex.z - 1.5f) < Eps && Mathf.Abs(w.StartVertex.x - w.EndVertex.x) < Eps);
            WireItem bound = Wires(second.Id).Single(w => w.isStraight && Near(w.StartVertex, dragged.EndVertex));
            float x0 = dragged.StartVertex.x, z0 = dragged.StartVertex.z;
            // A camera looking straight down at the plan is the main camera while the wire is dragged.
            var others = new List<Camera>();
            for (Camera c; (c = Camera.main) != null; others.Add(c)) c.enabled = false;
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            try
            {
                camera.tag = "MainCamera";
                camera.orthographic = true;
                camera.transform.position = new Vector3(1.5f, 4.5f, 2f);
                camera.transform.eulerAngles = new Vector3(90f, 0f, 0f);
                InputHost.MousePosition = camera.WorldToScreenPoint(dragged.transform.position);
                tool.IsSelectedWire();
                Assert.Same(dragged, tool.item);
                // Two steps of the drag into the room: 0.2 m, then 0.4 m.
                foreach (float x in new[] { x0 + 0.2f, x0 + 0.4f })
                {
                    InputHost.MousePosition = camera.WorldToScreenPoint(new Vector3(x, dragged.transform.position.y, dragged.transform.position.z));
                    tool.MoveWire();
                }
                tool.StopWire();
            }
            finally
            {
                UnityEngine.Object.Destroy(camera.gameObject);
                others.ForEach(c => c.enabled = true);
            }

            Assert.True(Near(new Vector3(x0 + 0.4f, ceiling, z0), dragged.StartVertex) && Near(new Vector3(x0 + 0.4f, ceiling, 1.5f), dragged.EndVertex));
            // The second socket's wire starts where the dragged one now ends and keeps its length.
            Assert.True(Near(dragged.EndVertex, bound.StartVertex), bound.StartVertex + " " + bound.EndVertex);
            Assert.True(Near(new Vector3(x0 + 0.4f, ceiling, 3f), bound.EndVertex));
            List<Vector3> line = Line(second.Id, bound.StartVertex);
            Assert.True(Near(Top(second), line.Last()), string.Join(" ", line));
            // The edit is kept with the plan for both sockets.
            Assert.True(HydropowerHelper.HydropowerConfig.IsChangedWire);
            Assert.Contains(HydropowerHelper.HydropowerConfig.ModelVectors, v => v.ModelId == first.Id);
            Assert.Contains(HydropowerHelper.HydropowerConfig.ModelVectors, v => v.ModelId == second.Id);

            // The second socket is deleted: after a new Init its wire is gone, the first keeps one.
            HousePlanHelper.DeleteDecorateItem(second.Id);
            Standard();
            PlayerLoopHost.RunFrame();
            Assert.Empty(Wires(second.Id));
            Assert.True(Near(Top(first), Line(first.Id, Top(box)).Last()));
        }

        [Fact]
        public void AMovedWeakSocketKeepsItsEditedRouteWhenTheWiresGoToTheFloor()
        {
            Add(HydropowerAssetType.StrongElectricBox, west, 1f, 1.6f, 0.2f);
            Add(HydropowerAssetType.WeakElectricBox, west, 2f, 0.5f, 0.2f);
            Add(HydropowerAssetType.WeakElectricSocket, west, 0.2f, 0.3f, 3f);
            Goods socket = Add(HydropowerAssetType.WeakElectricSocket, east, 5.8f, 0.3f, 2f);
            ModelWaterAndElectrics tool = Standard();
            // Its route through the door hole was edited (kept with the plan, as a dragged wire's is)...
            var kept = new[] { (0.2f, 3f), (0.4f, 3f), (0.4f, 3.6f), (2.6f, 3.6f), (2.6f, 2.1f), (3.4f, 2.1f), (3.4f, 3.6f), (5.6f, 3.6f), (5.6f, 2f), (5.8f, 2f) }
                .Select(p => new IVector3(p.Item1, 0f, p.Item2)).ToList();
            HydropowerHelper.HydropowerConfig.IsChangedWire = true;
            HydropowerHelper.HydropowerConfig.ModelVectors = new List<ModelWireVectors> { new ModelWireVectors(socket.Id, kept) };
            // ...then the socket is moved into the west room, and the wires are laid on the floor
            // (from the standard layout, as the Floor toggle does).
            HousePlanHelper.DeleteDecorateItem(socket.Id);
            HousePlanHelper.AddDecorateItem(new Goods { Id = socket.Id, RoomId = west, ModelConfig = socket.ModelConfig, Position = new IVector3(0.2f, 0.3f, 1.5f), Size = socket.Size });
            HydropowerHelper.HydropowerConfig.IsChangedLineAlignment = 0;
            HydropowerHelper.HydropowerConfig.WireAndPipeDirection = 2;
            tool.Init();
            Assert.Equal(string.Empty, tool.IsRegularForWaterAndElectric(true));
            tool.LoadWiresForSameDirectionForFixed(0f, 0.3f, 0.5f, 0.05f, HousePlanHelper.Plan.FloorHeight, true, false);
            Assert.Equal(kept.Select(v => (Vector3)v), HydropowerHelper.HydropowerConfig.ModelVectors.Single().ModelVectors.Select(v => (Vector3)v));
            Assert.NotEmpty(Wires(socket.Id));
        }

        /// <summary>
        /// The wires were last laid in the layout from (0 standard, 1 ceiling, 2 floor); the tool's
        /// screen is opened and the toggle of the layout to (Standard, Ceiling, Floor) turned on, as
        /// a user does; check runs while the screen is open.
        /// </summary>
        private static void Relay(int from, int to, Action check)
        {
            HydropowerHelper.HydropowerConfig.WireAndPipeDirection = from;
            CameraControl.Instance.SetCameraView(CameraView.BlankView);
            CameraControl.Instance.SwitchCameraView(CameraView.BirdView);
            UIManager ui = Singleton<UIManager>.Instance;
            ui.ShowUI(UIType.WaterAndElectricityView);
            var view = (WaterAndElectricityView)ui.GetController(UIType.WaterAndElectricityView).View;
            try
            {
                view.LineAlignmentBtn.onClick.Invoke();
                new[] { view.StandardToggle, view.CeilingToggle, view.FloorToggle }[to].isOn = true;
                check();
            }
            finally
            {
                ISingleton<ModelWaterAndElectrics>.Instance.ClearAll();
                ui.DestroyUI(UIType.WaterAndElectricityView);
                EventDispatcher.TriggerEvent(MyEventType.WaterElectricityTool, false);
            }
        }

        [Theory]
        [InlineData(HydropowerAssetType.WeakElectricSocket, 2)] // from the floor: a socket stays on the floor
        [InlineData(HydropowerAssetType.HighPowerSocket, 1)] // from the ceiling: the other fittings stay there
        public void AMovedFittingKeepsItsEditedRouteWhenTheWiresGoBackToStandard(HydropowerAssetType type, int from)
        {
            Add(HydropowerAssetType.StrongElectricBox, west, 1f, 1.6f, 0.2f);
            Add(HydropowerAssetType.WeakElectricBox, west, 2f, 0.5f, 0.2f);
            Goods fitting = Add(type, east, 5.8f, 0.3f, 2f);
            // Its route through the door hole was edited in that layout, then it was moved into the west room.
            float y = type == HydropowerAssetType.WeakElectricSocket ? 0f : HousePlanHelper.Plan.FloorHeight;
            var kept = new[] { (0.2f, 3f), (0.4f, 3f), (0.4f, 3.6f), (2.6f, 3.6f), (2.6f, 2.1f), (3.4f, 2.1f), (3.4f, 3.6f), (5.6f, 3.6f), (5.6f, 2f), (5.8f, 2f) }
                .Select(p => new IVector3(p.Item1, y, p.Item2)).ToList();
            HydropowerHelper.HydropowerConfig.IsChangedWire = true;
            HydropowerHelper.HydropowerConfig.ModelVectors = new List<ModelWireVectors> { new ModelWireVectors(fitting.Id, kept) };
            HousePlanHelper.DeleteDecorateItem(fitting.Id);
            HousePlanHelper.AddDecorateItem(new Goods { Id = fitting.Id, RoomId = west, ModelConfig = fitting.ModelConfig, Position = new IVector3(0.2f, 0.3f, 1.5f), Size = fitting.Size });
            Relay(from, 0, () =>
            {
                Assert.Equal(kept.Select(v => (Vector3)v), HydropowerHelper.HydropowerConfig.ModelVectors.Single().ModelVectors.Select(v => (Vector3)v));
                Assert.NotEmpty(Wires(fitting.Id));
            });
        }

        [Theory]
        [InlineData(HydropowerAssetType.HighPowerSocket, 0, 2, false)] // over the door's lintel, then down to the floor
        [InlineData(HydropowerAssetType.HighPowerSocket, 2, 0, false)] // along the floor, then up over the lintel
        [InlineData(HydropowerAssetType.WeakElectricSocket, 2, 1, true)] // along the floor in one room, then up from the other
        public void ARouteKeptInOneLayoutIsLaidAgainInAnother(HydropowerAssetType type, int from, int to, bool moved)
        {
            Add(HydropowerAssetType.StrongElectricBox, west, 1f, 1.6f, 0.2f);
            Add(HydropowerAssetType.WeakElectricBox, west, 2f, 0.5f, 0.2f);
            // High on the east room's wall, or low in the west room (and then moved into the east one).
            Goods fitting = moved ? Add(type, west, 0.2f, 0.3f, 1.5f) : Add(type, east, 5.8f, 2.3f, 1f);
            // A weak socket is wired after the strong fittings, so its wires show the layout went through.
            Goods last = moved ? fitting : Add(HydropowerAssetType.WeakElectricSocket, west, 0.2f, 0.3f, 3f);
            // The route as laid in the first layout is kept, as a dragged wire's is.
            Relay(from, from, () =>
            {
                PlayerLoopHost.RunFrame(); // the pieces laid on opening the screen go at the end of the frame
                Vector3 start = Wires(fitting.Id).Where(w => w.isStraight).OrderBy(w => w.WireId).First().StartVertex;
                HydropowerHelper.HydropowerConfig.ModelVectors = new List<ModelWireVectors> { new ModelWireVectors(fitting.Id, Line(fitting.Id, start).Select(p => new IVector3(p)).ToList()) };
            });
            HydropowerHelper.HydropowerConfig.IsChangedWire = true;
            if (moved)
            {
                HousePlanHelper.DeleteDecorateItem(fitting.Id);
                HousePlanHelper.AddDecorateItem(new Goods { Id = fitting.Id, RoomId = east, ModelConfig = fitting.ModelConfig, Position = new IVector3(5.8f, 0.3f, 2f), Size = fitting.Size });
            }
            Relay(from, to, () =>
            {
                Assert.NotEmpty(Wires(fitting.Id));
                Assert.NotEmpty(Wires(last.Id));
            });
        }
    }
}

namespace Lanvafen.Tests.WaterElectric
{
    using Lanvafen.Tests.HousePlans;
    using UnityEngine.UI;

    /// <summary>
    /// The water-and-electricity mode as a user reaches it: a paid workspace, a new plan of an
    /// 8 m x 4 m rectangle parted by a wall at x = 4 in 3D, the tool bar's Electric entry; fittings
    /// dragged from the mode's own library (public goods of the 开关插座 category, whose bundles
    /// load as the program loads every model) onto the walls; each room has its default ceiling lamp.
    /// </summary>
    [Collection("Program")]
    public class WaterElectricModeTests : IDisposable
    {
        private readonly ProgramFixture program;
        private readonly string phone;
        private readonly int exceptions;

        public WaterElectricModeTests(ProgramFixture program)
        {
            this.program = program;
            phone = program.SignInNew();
            Paid(true);
            // Plans left open are closed, and the tool bar is made again for the paid workspace
            // (as SettingsTests does).
            while (Singleton<MainModel>.Instance.planInfos.Count > 0) HousePlanTests.ClosePlan();
            UI.DestroyUI(UIType.ToolsView);
            HousePlanTests.NewPlan(program);
            HousePlanTests.DrawRoom(0, 0, 8, 4);
            HousePlanTests.DrawLine(4, 0, 4, 4);
            HousePlanTests.Go3D();
            exceptions = PlayerLoopHost.Exceptions.Count;
        }

        public void Dispose()
        {
            if (UI.LoadedUI(UIType.WaterAndElectricityView)) View.BackBtn.onClick.Invoke();
            while (Singleton<MainModel>.Instance.planInfos.Count > 0) HousePlanTests.ClosePlan();
            UI.DestroyUI(UIType.ToolsView);
            Paid(false);
        }

        private static UIManager UI => Singleton<UIManager>.Instance;
        private static WaterAndElectricityView View => (WaterAndElectricityView)UI.GetController(UIType.WaterAndElectricityView).View;

        private void Paid(bool paid)
        {
            lock (program.Server.Store) program.Server.Store.FindLogin(phone).Workspaces.ForEach(w => w.Paid = paid);
            HTTPStatus? read = null;
            UserHelper.GetUserInfo(s => read = s);
            Assert.True(ProgramFixture.Frames(() => read != null));
        }

        /// <summary>
        /// A public good of the switches and sockets category, hung on walls, whose model file is an
        /// .obj box of its size (20 x 20 cm, 5 cm thick); its name is the kind's with a mark of its
        /// own, answered.
        /// </summary>
        private string Fitting(string kind)
        {
            string name = kind + Guid.NewGuid().ToString("N").Substring(0, 4);
            var asset = new LanvafenServer.Asset { Guid = Guid.NewGuid().ToString("N"), Number = 1, Owner = "library", Modified = DateTime.Now };
            asset.Fields["accesslevel"] = 2;
            asset.Fields["size"] = "(20, 20, 5)";
            asset.Fields["angle"] = "(0, 0, 0)";
            asset.Fields["attributes"] = string.Empty;
            asset.Fields["category"] = WebConfigHelper.Category.Categorys.First(c => c.Name == "开关插座").Id;
            asset.Fields["library"] = WebConfigHelper.GetLibraryTypeId(LibraryType.Goods);
            asset.Fields["attachlayer"] = WebConfigHelper.Category.Attributes.First(a => a.Alias == "AttachLayer").Options.First(o => o.Alias == "QM").Id;
            var style = new LanvafenServer.AssetStyle { Guid = Guid.NewGuid().ToString("N"), AssetGuid = asset.Guid, Flag = "1", Modified = DateTime.Now };
            style.Fields["name"] = name;
            style.Fields["type"] = WebConfigHelper.Category.Attributes.First(a => a.Alias == "CombinationCategory").Options.First(o => o.Alias == "Model").Id;
            style.Fields["attributes"] = string.Empty;
            style.Fields["brandid"] = 0;
            asset.Styles.Add(style);
            lock (program.Server.Store)
            {
                string link = program.Server.Store.SaveFile(System.Text.Encoding.UTF8.GetBytes("v -0.1 0 -0.1\nv 0.1 0.05 0.1\n"), string.Empty, "bundles");
                asset.Fields["fileguid"] = link.Substring(link.LastIndexOf('/') + 1);
                program.Server.Store.Assets.Add(asset);
            }
            return name;
        }

        /// <summary>The 3D tool bar's Electric entry; answers the mode's library once the named tiles are in.</summary>
        private static WaterElectricityLibraryView Enter(params string[] tiles)
        {
            Button electric = UI.GetController(UIType.ToolsView).View.transform.Find("UpTools/Menus/Electric").GetComponent<Button>();
            Assert.True(electric.interactable);
            electric.onClick.Invoke();
            var library = (WaterElectricityLibraryView)UI.GetController(UIType.WaterElectricityLibraryView).View;
            Func<string[]> names = () => library.supScrollView.content.GetComponentsInChildren<WaterElectricityItem>().Select(t => t.transform.Find("Name").GetComponent<Text>().text).ToArray();
            Assert.True(ProgramFixture.Frames(() => tiles.All(names().Contains)), string.Join(",", names()));
            return library;
        }

        /// <summary>The fittings the water-and-electricity tool finds on the rooms' walls.</summary>
        private static int OnWalls() => HydropowerHelper.Rooms.Sum(r => r.WallAssets.Values.Sum(a => a.Count));

        /// <summary>
        /// Drags the library's tile named so out over the point of the scene and lets it go there,
        /// as DecoratingTests drags a card.
        /// </summary>
        private static void Drop(WaterElectricityLibraryView library, string name, Vector3 at)
        {
            var tile = library.supScrollView.content.GetComponentsInChildren<WaterElectricityItem>().Single(t => t.transform.Find("Name").GetComponent<Text>().text == name);
            int onWalls = OnWalls();
            Vector3 over = Camera.main.WorldToScreenPoint(at);
            InputHost.MousePosition = over + new Vector3(-200, 0, 0);
            UnityEngine.EventSystems.EventSystem.current.pointerOverGameObject = true;
            ProgramFixture.Frames(() => false, 2);
            var press = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = InputHost.MousePosition, delta = new Vector2(30, 0), pointerPress = tile.gameObject, pointerDrag = tile.gameObject };
            InputHost.SetKey(KeyCode.Mouse0, true);
            tile.OnPointerDown(press);
            ProgramFixture.Frames(() => false, 1);
            UnityEngine.EventSystems.EventSystem.current.pointerOverGameObject = false;
            InputHost.MousePosition = press.position = over;
            tile.OnDrag(press);
            Assert.True(ProgramFixture.Frames(() => (DecorateManager.newobj as GameObject)?.GetComponent<TemItemComponent>() != null, 100));
            ProgramFixture.Frames(() => false, 2);
            InputHost.SetKey(KeyCode.Mouse0, false);
            tile.OnEndDrag(press);
            Assert.True(ProgramFixture.Frames(() => OnWalls() == onWalls + 1, 100));
        }

        /// <summary>
        /// A strong electric box, a switch, a water intake and two cold water ports on the west room's
        /// back wall, a third cold port on the east room's right wall, as a user drops them there from
        /// the library. (The walls the camera sees from behind take no drop.)
        /// </summary>
        private string[] BoxSwitchAndWater()
        {
            string[] fittings = { Fitting("强电箱"), Fitting("开关"), Fitting("进水"), Fitting("冷水"), Fitting("冷水"), Fitting("冷水") };
            WaterElectricityLibraryView library = Enter(fittings);
            Drop(library, fittings[0], new Vector3(3.6f, 1.6f, 3.88f));
            Drop(library, fittings[1], new Vector3(2.8f, 1.3f, 3.88f));
            Drop(library, fittings[2], new Vector3(2.3f, 0.3f, 3.88f));
            Drop(library, fittings[3], new Vector3(1.7f, 0.5f, 3.88f));
            Drop(library, fittings[4], new Vector3(3.2f, 0.5f, 3.88f));
            Drop(library, fittings[5], new Vector3(7.88f, 0.5f, 2.0f));
            return fittings;
        }

        /// <summary>
        /// Saved by the mode's own save button under a typed name, the mode left, the plan closed;
        /// then opened again from recent designs, in 3D, and the mode entered.
        /// </summary>
        private void SaveAndReopen(string[] fittings)
        {
            View.SaveBtn.onClick.Invoke();
            HousePlanTests.Answer(true, "Wired flat");
            HousePlanInfo info = HousePlanHelper.PlanInfo;
            Assert.True(ProgramFixture.Frames(() => program.Server.Store.Plans.Any(p => p.Id == info.Id)));
            View.BackBtn.onClick.Invoke();
            HousePlanTests.ClosePlan();
            HousePlanTests.Reopen(info.Id);
            HousePlanTests.Go3D();
            Assert.True(ProgramFixture.Frames(() => OnWalls() == fittings.Length, 300));
            Enter(fittings);
        }

        /// <summary>
        /// Lamp linking from the mode's button, in top view: each room's default ceiling lamp, then
        /// the switch in that room, if it has one, each clicked on its icon. Answers the pairs linked
        /// (lamp, switch).
        /// </summary>
        private static List<(string, string)> LinkLamps()
        {
            View.LampConnectionBtn.onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == CameraView.TopView && !CameraControl.Instance.easingCamera.gameObject.activeSelf));
            LampConnection links = ISingleton<LampConnection>.Instance;
            Transform[] icons = GameObject.Find("SwithAndLampParent").GetComponentsInChildren<LampAndSwithItem>().Select(i => i.transform).ToArray();
            var pairs = new List<(string, string)>();
            foreach (Transform lamp in icons.Where(t => links.IsLampOrSwith(t.name, HydropowerAssetType.Lamp)).ToArray())
            {
                Transform swith = icons.SingleOrDefault(t => links.IsLampOrSwith(t.name, HydropowerAssetType.SwitchPanel) && t.position.x < 4 == lamp.position.x < 4);
                if (swith == null) continue;
                Click(lamp.position);
                Click(swith.position);
                pairs.Add((lamp.name, swith.name));
                Assert.Contains(GameObject.Find("LineParent").GetComponentsInChildren<Transform>(), t => t.name == lamp.name + "-0");
            }
            return pairs;
        }

        /// <summary>A left click on the point of the scene.</summary>
        private static void Click(Vector3 at)
        {
            InputHost.MousePosition = Camera.main.WorldToScreenPoint(at);
            ProgramFixture.Frames(() => false, 2);
            InputHost.PressOnce(KeyCode.Mouse0);
            ProgramFixture.Frames(() => false, 2);
        }

        private void NothingThrown() => Assert.Equal(string.Empty, string.Join("\n", PlayerLoopHost.Exceptions.Skip(exceptions)));

        [Fact]
        public void TheLibrarysTilesAreBuiltAndDropAFittingOnTheWall()
        {
            string box = Fitting("强电箱");
            WaterElectricityLibraryView library = Enter(box);
            NothingThrown();
            // The tile's star, not lit for a good that is no favourite, makes it one.
            Transform star = library.supScrollView.content.GetComponentsInChildren<WaterElectricityItem>().Single(t => t.transform.Find("Name").GetComponent<Text>().text == box).transform.Find("CollectBtn");
            Assert.Equal(Color.white, star.Find("Image").GetComponent<Image>().color);
            int favourites = program.Calls("FavoriteAsset");
            star.GetComponent<Button>().onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => program.Calls("FavoriteAsset") == favourites + 1));
            Drop(library, box, new Vector3(3.88f, 1.6f, 2f));
            HydropowerAsset placed = HydropowerHelper.Rooms.SelectMany(r => r.WallAssets.Values.SelectMany(a => a)).Single();
            Assert.Equal(HydropowerAssetType.StrongElectricBox, placed.Type);
            NothingThrown();
        }

        [Fact]
        public void EachRoomsLampIsLinkedToItsSwitchByClicksOnTheirIconsInTopViewAndKeptWhenReopened()
        {
            // A switch on each room's back wall, where the wall's face is the room outline's edge along x.
            string[] fittings = { Fitting("开关"), Fitting("开关") };
            WaterElectricityLibraryView library = Enter(fittings);
            Drop(library, fittings[0], new Vector3(2.3f, 1.3f, 3.88f));
            Drop(library, fittings[1], new Vector3(6.3f, 1.3f, 3.88f));
            List<(string, string)> pairs = LinkLamps();
            Func<(string, string)[]> linked = () => HydropowerHelper.HydropowerConfig.LampIdSwithsId.Select(l => (l.LampId, Assert.Single(l.SwithsId))).ToArray();
            Assert.Equal(2, pairs.Count);
            Assert.Equal(pairs, linked());
            // The west lamp is linked to the east switch too; its first line (to its own switch) is
            // clicked and deleted, it is linked to its own switch again, then its first line (now
            // the east switch's) is deleted. It is left with its own switch, drawn as its first line.
            Func<string, Vector3> icon = id => GameObject.Find("SwithAndLampParent").GetComponentsInChildren<LampAndSwithItem>().Single(i => i.name == id).transform.position;
            (string lamp, string own) = pairs.Single(p => icon(p.Item1).x < 4);
            string other = pairs.Single(p => p.Item1 != lamp).Item2;
            Func<LineItem[]> lines = () => GameObject.Find("LineParent").GetComponentsInChildren<LineItem>().Where(l => l.name.StartsWith(lamp)).ToArray();
            Action deleteFirst = () =>
            {
                LineItem[] dashes = lines().Where(l => l.name == lamp + "-0").ToArray();
                Click(dashes[dashes.Length / 2].transform.position);
                InputHost.PressOnce(KeyCode.Delete);
                ProgramFixture.Frames(() => false, 2);
            };
            Click(icon(lamp));
            Click(icon(other));
            deleteFirst();
            Assert.Equal(new[] { other }, HydropowerHelper.HydropowerConfig.LampIdSwithsId.Single(l => l.LampId == lamp).SwithsId);
            Click(icon(lamp));
            Click(icon(own));
            NothingThrown();
            deleteFirst();
            Assert.Equal(pairs, linked());
            Assert.NotEmpty(lines());
            Assert.All(lines(), l => Assert.Equal(lamp + "-0", l.name));
            SaveAndReopen(fittings);
            Assert.Equal(pairs, linked());
            NothingThrown();
        }

        [Fact]
        public void AutoConnectionPipesEachColdPortAndItsRoutesComeBackWhenTheSavedPlanIsReopened()
        {
            string[] fittings = BoxSwitchAndWater();
            Func<WireItem[]> pieces = () => GameObject.Find("PipesAndWires").GetComponentsInChildren<WireItem>();
            Func<string[]> routes = () => pieces().Select(w => w.name + " " + w.modleId + ":" + w.StartVertex.ToString("F3") + w.EndVertex.ToString("F3")).OrderBy(r => r).ToArray();
            // The west room's lamp is linked to its switch, then auto connection is pressed.
            (string lamp, string swith) = Assert.Single(LinkLamps());
            View.AutoConnectionBtn.onClick.Invoke();
            string[] laid = routes();
            // Each cold port has a pipe up into it, leaving the intake's or another port's pipe at a T-piece.
            HydropowerAsset[] ports = HydropowerHelper.Rooms.SelectMany(r => r.AllAssets).Where(a => a.Type == HydropowerAssetType.ColdWaterPort).ToArray();
            Assert.Equal(3, ports.Length);
            Func<Vector3, Vector3, bool> near = WaterElectricTests.Near;
            foreach (HydropowerAsset port in ports)
            {
                WireItem[] pipe = pieces().Where(w => w.modleId == port.Id).ToArray();
                Assert.Contains(pipe, w => w.isStraight && near(w.EndVertex, port.Target.transform.position));
                Vector3 tee = Assert.Single(pipe, w => w.name == "Pipe_TShaped(Clone)").StartVertex;
                Assert.Contains(pipe, w => w.isStraight && near(w.StartVertex, tee) && !near(w.EndVertex, tee));
                Assert.Contains(pieces(), w => w.modleId != port.Id && w.isStraight && (near(w.StartVertex, tee) || near(w.EndVertex, tee)));
            }
            // The lamp link's wire, from the switch over the ceiling to the lamp.
            Assert.Contains(pieces(), w => w.modleId == lamp && w.isStraight);
            NothingThrown();
            // Saved and opened again: the same routes are laid, the lamp link's wire with them.
            SaveAndReopen(fittings);
            Assert.Equal(laid, routes());
            Assert.Contains(HydropowerHelper.HydropowerConfig.LampIdSwithsId, l => l.LampId == lamp && l.SwithsId.SequenceEqual(new[] { swith }));
            NothingThrown();
        }

        [Fact]
        public void AutoConnectionWithAHeaterAndAHotPortButNoColdWaterAsksForTheHeater()
        {
            // A strong electric box, a switch, a water heater and a hot water port on the west room's
            // back wall; no cold port and no water intake.
            string[] fittings = { Fitting("强电箱"), Fitting("开关"), Fitting("热水器"), Fitting("热水") };
            WaterElectricityLibraryView library = Enter(fittings);
            Drop(library, fittings[0], new Vector3(3.6f, 1.6f, 3.88f));
            Drop(library, fittings[1], new Vector3(2.8f, 1.3f, 3.88f));
            Drop(library, fittings[2], new Vector3(1.0f, 1.5f, 3.88f));
            Drop(library, fittings[3], new Vector3(1.7f, 0.5f, 3.88f));
            View.AutoConnectionBtn.onClick.Invoke();
            // Nothing is laid; the tips bar asks for a heater by the water outlets.
            Transform tips = UnityEngine.Object.FindObjectOfType<InfoTipsView>().transform;
            Assert.Equal(LanguageHelper.GetInfoString(InfoStr.Add_Heater), tips.GetChild(tips.childCount - 1).GetComponentInChildren<Text>().text);
            Assert.Empty(GameObject.Find("PipesAndWires").GetComponentsInChildren<WireItem>());
            NothingThrown();
        }
    }
}
