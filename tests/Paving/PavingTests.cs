using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Tests.HousePlans;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests.Paving
{
    /// <summary>
    /// Floor paving as the editor does it: an outline drawn on a floor (PavingGenerator.AddSide,
    /// GenerateRectArea) becomes a PavingArea with its controller, mesh, edges and handles; a
    /// paving way lays the bricks. The bricks are drawn by the paving shader from the area's
    /// material: _ScaleX/_ScaleY are the area's extent in metres and _Long/_Wide the pattern
    /// repeats per metre, so the tests count bricks from those.
    /// </summary>
    [Collection("Program")]
    public class PavingTests : IDisposable
    {
        private readonly ProgramFixture program;

        public PavingTests(ProgramFixture program)
        {
            this.program = program;
            if (HousePlanHelper.PlanInfo == null)
            {
                HousePlanHelper.Create();
            }
            DataController.Instance.CheckInit(HousePlanHelper.PlanInfo.Id);
            // The floor's own material, which the first area on a surface takes over.
            PavingAreaManager.Instance.matFirst = new Material(Shader.Find("Standard"));
        }

        /// <summary>The made-up surfaces Draw paved; their areas leave the scene when the test is done.</summary>
        private static readonly List<string> drawnOn = new List<string>();

        public void Dispose()
        {
            if (drawnOn.Count == 0) return;
            var areas = PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id];
            foreach (PavingArea area in HousePlanHelper.Plan.PavingAreas.Where(a => drawnOn.Contains(a.AttachId) && areas.ContainsKey(a.Id)).ToList())
            {
                PavingAreaManager.Instance.DeletePaving(area);
            }
            drawnOn.Clear();
        }

        /// <summary>
        /// Draws a closed outline (or any set of segments) on a new floor surface and answers the
        /// areas made from it, in order.
        /// </summary>
        private static List<PavingArea> Draw(params Vector2[][] polylines)
        {
            PavingGenerator.State = AreaState.floor;
            PavingGenerator.Instance.AttachId = "floor_" + Guid.NewGuid().ToString("N");
            drawnOn.Add(PavingGenerator.Instance.AttachId);
            foreach (var line in polylines)
            {
                for (int i = 0; i + 1 < line.Length; i++)
                {
                    PavingGenerator.Instance.AddSide(new MyVector2<Vector2>(line[i], line[i + 1]));
                }
            }
            PavingGenerator.Instance.GenerateRectArea();
            return HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == PavingGenerator.Instance.AttachId);
        }

        private static Vector2[] Ring(params float[] xy)
        {
            var pts = new List<Vector2>();
            for (int i = 0; i < xy.Length; i += 2) pts.Add(new Vector2(xy[i], xy[i + 1]));
            pts.Add(pts[0]);
            return pts.ToArray();
        }

        private static PavingAreaController Controller(PavingArea area)
        {
            return PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id][area.Id];
        }

        /// <summary>
        /// Lays one brick size with the given way on the area, as the paving panel does.
        /// </summary>
        private static void Pave(PavingAreaController c, string way, float brickX, float brickY)
        {
            var tex = new Texture2D(2, 2);
            c.Paving(way, new List<Texture> { tex },
                new List<BrickItem> { new BrickItem { Id = 1, Name = "tile", Size = new IVector3(brickX, brickY, 1), StyleId = "s1" } },
                new Vector2(brickX, brickY), new List<Vector2> { new Vector2(0f, 0.5f) }, new List<Texture> { null });
        }

        /// <summary>
        /// Triangles of the area's mesh on the plan (x, y): the mesh is kept in tile units and
        /// scaled by tileValue.
        /// </summary>
        private static List<Vector2[]> Triangles(PavingAreaController c)
        {
            Mesh mesh = c.Obj.GetComponent<MeshFilter>().sharedMesh;
            Vector3[] v = mesh.vertices;
            int[] t = mesh.triangles;
            var result = new List<Vector2[]>();
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                result.Add(new[] { t[i], t[i + 1], t[i + 2] }
                    .Select(k => new Vector2(v[k].x * c.tileValue.x, v[k].z * c.tileValue.y)).ToArray());
            }
            return result;
        }

        private static float Area(Vector2[] p)
        {
            float s = 0;
            for (int i = 0; i < p.Length; i++) s += p[i].x * p[(i + 1) % p.Length].y - p[(i + 1) % p.Length].x * p[i].y;
            return Mathf.Abs(s) * 0.5f;
        }

        private static Vector2[] Outline(PavingArea a) => a.Vertexs.Select(v => (Vector2)v.Data).ToArray();

        [Fact]
        public void RectangularFloorLaysWholeAndCutBricksThatFillTheOutline()
        {
            List<PavingArea> areas = Draw(Ring(0, 0, 4, 0, 4, 3, 0, 3));
            PavingArea area = Assert.Single(areas);
            PavingAreaController c = Controller(area);
            Assert.Equal(4, area.Vertexs.Count);
            Assert.All(c.wallArray, l => Assert.True(l.GetLineLength() == 4 || l.GetLineLength() == 3));

            Pave(c, "StackBond", 60, 60);
            c.SeamSize(0.2f);
            Material m = c.Obj.GetComponent<Renderer>().sharedMaterial;
            Assert.Equal("StackBond", area.PavingWay);
            Assert.Equal(0.2f, m.GetFloat("_SeamSize"));

            // 4 m by 3 m of 60 cm bricks: 6 whole columns and one cut column 40 cm wide, 5 rows.
            float across = m.GetFloat("_ScaleX") * m.GetFloat("_Long");
            float down = m.GetFloat("_ScaleY") * m.GetFloat("_Wide");
            int wholeColumns = Mathf.FloorToInt(across + 1e-4f), rows = Mathf.FloorToInt(down + 1e-4f);
            Assert.Equal((6, 5), (wholeColumns, rows));
            Assert.Equal(30, wholeColumns * rows);
            float cutWidth = m.GetFloat("_ScaleX") - wholeColumns / m.GetFloat("_Long");
            Assert.Equal(0.4f, cutWidth, 3);
            Assert.Equal(5, rows * (cutWidth > 1e-3f ? 1 : 0));

            // The mesh the bricks are drawn on covers the outline exactly.
            Assert.Equal(12f, Triangles(c).Sum(Area), 3);
        }

        [Fact]
        public void LShapedFloorAtAnAngleKeepsEveryBrickInsideTheOutline()
        {
            Vector2[] l = Ring(0, 0, 4, 0, 4, 2, 2, 2, 2, 4, 0, 4);
            PavingArea area = Assert.Single(Draw(l));
            PavingAreaController c = Controller(area);
            Pave(c, "StackBond", 60, 30);
            c.Angle(30);
            Assert.Equal(30f, area.Angle);
            Assert.Equal(30f, c.Obj.GetComponent<Renderer>().sharedMaterial.GetFloat("_Angle"));

            // Bricks are drawn on the area's mesh only, so none can fall outside when every
            // triangle lies inside the L and together they cover it.
            Vector2[] outline = Outline(area);
            Assert.Equal(6, outline.Length);
            List<Vector2[]> tris = Triangles(c);
            Assert.All(tris, t => Assert.True(MyMathf.PointInPolygon((t[0] + t[1] + t[2]) / 3f, outline)));
            Assert.Equal(12f, tris.Sum(Area), 3);
        }

        [Fact]
        public void PavingWayAndSeamChangesChangeTheLayout()
        {
            PavingArea area = Assert.Single(Draw(Ring(0, 0, 3, 0, 3, 3, 0, 3)));
            PavingAreaController c = Controller(area);
            Pave(c, "StackBond", 60, 30);
            Material m = c.Obj.GetComponent<Renderer>().sharedMaterial;
            Assert.Equal((100f / 60, 100f / 30), (m.GetFloat("_Long"), m.GetFloat("_Wide")));

            // Stretcher bond repeats every two courses, each shifted by half a brick.
            c.PavingWay("StretcherBond");
            m = c.Obj.GetComponent<Renderer>().sharedMaterial;
            Assert.Equal("StretcherBond", area.PavingWay);
            Assert.Equal("Paving/StretcherBond", m.shader.name);
            Assert.Equal((100f / 60, 50f / 30), (m.GetFloat("_Long"), m.GetFloat("_Wide")));

            c.SeamSize(0.3f);
            c.SeamColor(Color.red);
            Assert.Equal(0.3f, area.SeamSize);
            Assert.Equal(Color.red, (Color)area.SeamColor);
            Assert.Equal(0.3f, m.GetFloat("_SeamSize"));
            Assert.Equal(Color.red, m.GetColor("_SeamColor"));
        }

        [Fact]
        public void ALineAcrossSplitsTheAreaAndAStrayLineChangesNothing()
        {
            // The outline with a line from (2,0) to (2,3): two areas of 2 x 3.
            List<PavingArea> split = Draw(
                new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(4, 0), new Vector2(4, 3), new Vector2(2, 3), new Vector2(0, 3), new Vector2(0, 0) },
                new[] { new Vector2(2, 0), new Vector2(2, 3) });
            Assert.Equal(2, split.Count);
            Assert.All(split, a => Assert.Equal(6f, Area(Outline(a)), 3));
            Assert.Equal(12f, split.Sum(a => Area(Outline(a))), 3);
            Assert.All(split, a => Assert.Equal(a.Lines.Count, LineSegManager.Instance.lineSegs[HousePlanHelper.PlanInfo.Id].Keys.Count(k => a.Lines.Exists(x => x.Id == k))));

            // The same outline with a line that misses it: one area, the outline alone.
            List<PavingArea> missed = Draw(Ring(0, 0, 4, 0, 4, 3, 0, 3), new[] { new Vector2(5, 0), new Vector2(5, 3) });
            PavingArea whole = Assert.Single(missed);
            Assert.Equal(12f, Area(Outline(whole)), 3);
            Assert.DoesNotContain(Outline(whole), p => p.x > 4);
        }

        [Fact]
        public void PavingIsSavedWithThePlanAndComesBackWhenReopened()
        {
            program.SignedIn();
            PavingArea area = Assert.Single(Draw(Ring(0, 0, 5, 0, 5, 2, 0, 2)));
            string attachId = area.AttachId;
            PavingAreaController c = Controller(area);
            Pave(c, "HerringBone", 60, 15);
            c.SeamSize(0.25f);
            c.SeamColor(Color.blue);
            string[] vertexIds = area.Vertexs.Select(v => v.Id).ToArray();

            bool? saved = null;
            HousePlanHelper.Submit(ok => saved = ok);
            Assert.True(ProgramFixture.Frames(() => saved.HasValue));
            Assert.True(saved.Value);

            // Close: the paving leaves the scene. Reopen: the plan comes from the server again and
            // the paving on the floor is shown from it.
            PavingAreaManager.Instance.DeletePaving(area);
            Assert.False(PavingAreaManager.Instance.areas[HousePlanHelper.PlanInfo.Id].ContainsKey(area.Id));
            HousePlan fetched = null;
            Lanvafen.MelvoVio.APIHelper.GetHousePlan(HousePlanHelper.PlanInfo.Id, string.Empty, 0, (p, s) => fetched = p);
            Assert.True(ProgramFixture.Frames(() => fetched != null));
            HousePlanHelper.Create(HousePlanHelper.PlanInfo, fetched);
            HousePlanHelper.LoadPavingArea(attachId);

            PavingArea back = Assert.Single(HousePlanHelper.Plan.PavingAreas, a => a.Id == area.Id);
            Assert.Equal(("HerringBone", 0.25f, Color.blue), (back.PavingWay, back.SeamSize, (Color)back.SeamColor));
            Assert.Equal((60f, 15f), (back.CellSize.X, back.CellSize.Y));
            Assert.Equal(vertexIds, back.Vertexs.Select(v => v.Id).ToArray());
            Assert.Equal(10f, Area(Outline(back)), 3);
            PavingAreaController reopened = Controller(back);
            Assert.Equal(4, reopened.wallArray.Length);
            Assert.True(PavingVertexManager.Instance.pavingVertexs[HousePlanHelper.PlanInfo.Id].ContainsKey(vertexIds[0]));
        }

        /// <summary>
        /// A tile of the paving library (the back office's: an 80 x 40 cm tile of the 瓷砖 category
        /// whose texture file, a 3 x 2 image, is its style's file and whose config names it as the
        /// main texture), offered for the herringbone and stack bond patterns.
        /// </summary>
        private string LibraryTile(Texture2D image, LibraryType library = LibraryType.Paving, string name = "米白砖")
        {
            Func<string, string, int> option = (attribute, alias) => WebConfigHelper.Category.Attributes.First(a => a.Alias == attribute).Options.First(o => o.Alias == alias).Id;
            var store = program.Server.Store;
            string link = store.SaveFile(image.EncodeToPNG(), null, "asset");
            string file = link.Substring(link.LastIndexOf('/') + 1);
            var asset = new LanvafenServer.Asset { Guid = Guid.NewGuid().ToString("N"), Number = store.NextId(), Owner = "library", Modified = DateTime.Now };
            asset.Fields["accesslevel"] = 2;
            asset.Fields["category"] = WebConfigHelper.GetCategoryByAlias("CZ").Id;
            asset.Fields["library"] = WebConfigHelper.GetLibraryTypeId(library);
            asset.Fields["attachlayer"] = WebConfigHelper.GetAttachLayerId(AttachLayer.DM);
            asset.Fields["attributes"] = string.Empty;
            var style = new LanvafenServer.AssetStyle { Guid = Guid.NewGuid().ToString("N"), AssetGuid = asset.Guid, Flag = "1", Modified = DateTime.Now };
            style.Fields["name"] = name;
            style.Fields["size"] = "(80, 40, 1)";
            style.Fields["thumb"] = store.SaveFile(image.EncodeToPNG(), "png");
            style.Fields["type"] = option("CombinationCategory", "Texture");
            style.Fields["attributes"] = option("PavingWay", "HerringBone") + "_" + option("PavingWay", "StackBond");
            style.Files.Add(file);
            style.Config = LitJson.JsonMapper.ToJson(new Lanvafen.HouseBox.Models.StyleConfig
            {
                Materials = new List<Lanvafen.HouseBox.Models.MaterialConfig>
                {
                    new Lanvafen.HouseBox.Models.MaterialConfig
                    {
                        ShaderName = "Standard", MainTex = file, Alpha = 1, Glossiness = 0.3f, BaseColor = new IColor(Color.white), EmissionColor = new IColor(Color.black),
                        MainTilling = Vector2.one, MainOffset = Vector2.zero, DetailTilling = Vector2.one, DetailOffset = Vector2.zero,
                    },
                },
            });
            asset.Styles.Add(style);
            store.Assets.Add(asset);
            return style.Guid;
        }

        /// <summary>
        /// A click on a UI object: each of its click handlers gets it, as the event system sends it.
        /// </summary>
        internal static void Click(GameObject target)
        {
            foreach (var handler in target.GetComponents<UnityEngine.EventSystems.IPointerClickHandler>())
            {
                handler.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            }
        }

        /// <summary>One left click at a point of the screen, the pointer moved there first (so the view takes no drag).</summary>
        private static void ClickAt(Vector3 screen)
        {
            InputHost.MousePosition = new Vector3(screen.x, screen.y, 0);
            ProgramFixture.Frames(() => false, 1);
            InputHost.SetKey(KeyCode.Mouse0, true);
            ProgramFixture.Frames(() => false, 1);
            InputHost.SetKey(KeyCode.Mouse0, false);
            ProgramFixture.Frames(() => false, 2);
        }

        /// <summary>
        /// The paving tools' pattern button lists the library's tiles offered for it; a click on
        /// the first one listed picks it up and a click at the screen point lays it on the area.
        /// </summary>
        private static void DropTile(Transform tools, string way, Vector3 screen, PavingArea area)
        {
            Transform list = tools.Find("ContentBackGroud/ToolArea/ThreePanel/ThreeArea/SupScrollView/Viewport/Content");
            var before = list.Cast<Transform>().ToList();
            tools.Find("ContentBackGroud/ToolArea/MainArea/FloorArea/" + way).GetComponent<ToggleButton>().OnClick();
            Func<PavingItemView> listed = () => list.Cast<Transform>().Where(c => c.gameObject.activeSelf && !before.Any(o => ReferenceEquals(o, c)))
                .Select(c => c.GetComponent<PavingItemView>()).FirstOrDefault();
            Assert.True(ProgramFixture.Frames(() => listed() != null));
            InputHost.MousePosition = screen;
            listed().OnPointerUp(null);
            ProgramFixture.Frames(() => false, 3);
            ClickAt(screen);
            Assert.True(ProgramFixture.Frames(() => area.PavingWay == way && area.Bricks.Count == 1));
        }

        /// <summary>
        /// The paving tools' rectangle button pressed once, a click at each corner (points of the
        /// surface's areas, as the view shows them), two opposite ones a rectangle, and the button
        /// pressed again to end the mode (a right click when asked); answers the areas made, in order.
        /// </summary>
        internal static PavingArea[] DrawRect(Transform tools, bool rightClick, params Vector3[] corners)
        {
            return DrawWith(tools, "DrawRect", rightClick, corners);
        }

        /// <summary>As DrawRect, with the named draw button of the paving tools.</summary>
        private static PavingArea[] DrawWith(Transform tools, string buttonName, bool rightClick, params Vector3[] corners)
        {
            var before = HousePlanHelper.Plan.PavingAreas.ToList();
            ToggleButton button = tools.Find("ContentBackGroud/ToolArea/MainArea/DivideArea/" + buttonName).GetComponent<ToggleButton>();
            button.OnClick();
            foreach (Vector3 corner in corners) ClickAt(Camera.main.WorldToScreenPoint(corner));
            if (rightClick) InputHost.PressOnce(KeyCode.Mouse1);
            else button.OnClick();
            ProgramFixture.Frames(() => false, 2);
            Assert.False(button.isActive);
            return HousePlanHelper.Plan.PavingAreas.Except(before).ToArray();
        }

        [Fact]
        public void AFloorIsPavedWithALibraryTileInTheChosenPattern()
        {
            var image = new Texture2D(3, 2);
            image.SetPixels32(Enumerable.Repeat(new Color32(200, 180, 150, 255), 6).ToArray());
            image.SetPixel(2, 1, Color.red);
            // Plans that earlier tests left open are closed by their tabs first, so that the 3D
            // view frames this plan's house alone.
            while (Singleton<MainModel>.Instance.planInfos.Count > 0) HousePlanTests.ClosePlan();
            HousePlanTests.NewPlan(program);
            try
            {
                string tile = LibraryTile(image);
                var grey = new Texture2D(2, 2);
                grey.SetPixels32(Enumerable.Repeat(new Color32(90, 90, 90, 255), 4).ToArray());
                string other = LibraryTile(grey, LibraryType.Goods, "灰砖");
                HousePlanTests.DrawRoom(0, 0, 4, 3);
                HousePlanTests.Go3D();
                PlayerLoopHost.Exceptions.Clear();

                // A click on the floor (the bird view turned to look down; away from the lamp)
                // opens its menu, whose paving button opens the paving tools on the floor.
                string floorName = "floor_" + Common.CurPlan.roomsmanager.Rooms.First(r => r.roomtype != RoomsType.DefaultSpace).roomname;
                HousePlanTests.LookDown();
                HousePlanTests.ClickIn3D(new Vector3(3, 0, 1));
                HousePlanTests.LookDown(false);
                Singleton<UIManager>.Instance.GetController(UIType.MenuDecorateView).View.transform.Find("buttons/Paving").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Assert.True(ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == CameraView.PavingView));
                Transform tools = Singleton<UIManager>.Instance.GetController(UIType.JoinToolView).View.transform;
                PavingArea area = Assert.Single(HousePlanHelper.Plan.PavingAreas, a => a.AttachId == floorName);
                Assert.Empty(area.Bricks);
                tools.Find("ContentBackGroud/ToolArea/MainArea/MainToggle/Floor").GetComponent<ToggleButton>().OnClick();

                // A pattern lists the library's tiles offered for it; a click on one picks it up and the
                // next click on the floor (the middle of the view) lays it.
                Action<string> pave = way => DropTile(tools, way, new Vector3(Screen.width / 2f, Screen.height / 2f, 0), area);
                pave("HerringBone");
                Material laid = Controller(area).Obj.GetComponent<Renderer>().sharedMaterial;
                Assert.Equal("Paving/HerringBone", laid.shader.name);
                Brick brick = area.Bricks[0];
                Assert.Equal((tile, 80f, 40f), (brick.StyleId, brick.Size.X, brick.Size.Y));
                Assert.Equal((80f, 40f), (area.CellSize.X, area.CellSize.Y));
                // The bricks show the tile's own texture, from its file.
                var texture = (Texture2D)laid.GetTexture("_MainTex");
                Assert.Equal((3, 2, Color.red), (texture.width, texture.height, texture.GetPixel(2, 1)));

                // Another pattern with the same tile changes the way the bricks are laid.
                pave("StackBond");
                laid = Controller(area).Obj.GetComponent<Renderer>().sharedMaterial;
                Assert.Equal("Paving/StackBond", laid.shader.name);
                Assert.Equal((100f / 80, 100f / 40), (laid.GetFloat("_Long"), laid.GetFloat("_Wide")));
                Assert.Equal(tile, area.Bricks[0].StyleId);
                Assert.Empty(PlayerLoopHost.Exceptions);

                // The tiles button lists the goods library's tiles (瓷砖) instead of a pattern's.
                tools.Find("ContentBackGroud/ToolArea/MainArea/FloorArea/CZ").GetComponent<ToggleButton>().OnClick();
                Assert.True(ProgramFixture.Frames(() => JoinToolModel.Instance.PavingDict.Count == 1 && JoinToolModel.Instance.PavingDict[0].Id == other));

                // A click beside the floor closes the area's panel, a click on the floor selects the
                // area and opens it, listing the laid tile.
                ClickAt(new Vector3(1, 1, 0));
                Assert.Null(ViewHelper.View);
                ClickAt(Camera.main.WorldToScreenPoint(new Vector3(2, 0, 1.5f)));
                var panel = Assert.IsType<PavingAreaView>(ViewHelper.View).transform;
                Assert.True(Controller(area).selected);
                Transform item = panel.Find("StyleArea/ScrollView/Viewport/Content/0");
                Assert.Equal("米白砖", item.Find("NameText").GetComponent<UnityEngine.UI.Text>().text);

                // The tile's length (in mm) lays shorter bricks; the rotate button turns them by 45°.
                Click(item.gameObject);
                var length = item.Find("ValueView/Length").GetComponentInChildren<UnityEngine.UI.InputField>();
                Assert.Equal("800", length.text);
                length.SubmitText("500");
                Assert.Equal((50f, 40f), (area.CellSize.X, area.CellSize.Y));
                Assert.Equal((100f / 50, 100f / 40), (laid.GetFloat("_Long"), laid.GetFloat("_Wide")));
                panel.Find("SecondToggle/Rotaback").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Assert.Equal((45f, 45f), (area.Angle, laid.GetFloat("_Angle")));
                // The seam tab's width field widens the seams.
                Click(panel.Find("SecondToggle/Seamback").gameObject);
                Assert.Equal((true, false), (panel.Find("SeamArea").gameObject.activeSelf, panel.Find("StyleArea").gameObject.activeSelf));
                panel.Find("SeamArea/Seam").GetComponentInChildren<UnityEngine.UI.InputField>().SubmitText("0.3");
                Assert.Equal((0.3f, 0.3f), (area.SeamSize, laid.GetFloat("_SeamSize")));
                Click(panel.Find("SecondToggle/Styleback").gameObject);

                // The goods picker, opened with no arguments, lists nothing and still closes.
                Singleton<UIManager>.Instance.ShowUI(UIType.JoinGoodsView);
                Singleton<UIManager>.Instance.DestroyUI(UIType.JoinGoodsView);
                Assert.Null(Singleton<UIManager>.Instance.GetController(UIType.JoinGoodsView).View);

                // The tile's switch button lists the goods library's tiles; a click on one lays it
                // in place of the first.
                Click(item.Find("0|CZ").gameObject);
                Assert.True(ProgramFixture.Frames(() => Singleton<UIManager>.Instance.LoadedUI(UIType.JoinGoodsView)));
                Transform goods = Singleton<UIManager>.Instance.GetController(UIType.JoinGoodsView).View.transform;
                Func<Transform> listedGoods = () => goods.Find("ThreeArea/SupScrollView/Viewport/Content").Cast<Transform>().FirstOrDefault(c => c.gameObject.activeSelf && c.Find("Name").GetComponent<UnityEngine.UI.Text>().text == "灰砖");
                Assert.True(ProgramFixture.Frames(() => listedGoods() != null));
                // A brand's name typed in its search box lists that brand's tiles: none, for a new
                // brand; an empty search lists them all again.
                string brandName = "品牌" + Guid.NewGuid().ToString("N").Substring(0, 6);
                lock (program.Server.Store) { program.Server.Store.Brands.Add(new Newtonsoft.Json.Linq.JObject { ["Id"] = program.Server.Store.NextId(), ["Name"] = brandName, ["Logo"] = string.Empty, ["Sorts"] = new Newtonsoft.Json.Linq.JArray() }); program.Server.Store.CategoryChanged(); }
                WebConfigHelper.Sync();
                Assert.True(ProgramFixture.Frames(() => WebConfigHelper.Category.Brands.Any(b => b.Name == brandName)));
                var goodsView = (JoinGoodsView)Singleton<UIManager>.Instance.GetController(UIType.JoinGoodsView).View;
                goodsView.searchInfoBox.searchInput.SubmitText(brandName);
                Assert.True(ProgramFixture.Frames(() => goodsView.noText.gameObject.activeSelf));
                goodsView.searchInfoBox.searchInput.SubmitText(string.Empty);
                Assert.True(ProgramFixture.Frames(() => !goodsView.noText.gameObject.activeSelf && listedGoods() != null));
                Click(listedGoods().gameObject);
                Assert.True(ProgramFixture.Frames(() => area.Bricks[0].StyleId == other));
                Assert.Equal(("灰砖", 2), (item.Find("NameText").GetComponent<UnityEngine.UI.Text>().text, laid.GetTexture("_MainTex").width));
                // A pattern button lays them as herringbone again.
                Click(panel.Find("AlignArea/PavingType/HerringBone").gameObject);
                laid = Controller(area).Obj.GetComponent<Renderer>().sharedMaterial;
                Assert.Equal(("HerringBone", "Paving/HerringBone"), (area.PavingWay, laid.shader.name));

                // The save button keeps the design, under the name typed, in the paving library's
                // tile-pattern category with the pattern as its paving way.
                panel.Find("StyleArea/Save_Button").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                var box = MessageBoxView.Instance;
                Assert.True(ProgramFixture.Frames(() => box.gameObject.activeSelf && box.GetComponent<CanvasGroup>().alpha == 1f));
                box.input.inputField.text = "人字灰砖";
                box.trueAct.button.onClick.Invoke();
                LanvafenServer.Asset design = null;
                Assert.True(ProgramFixture.Frames(() => (design = program.Server.Store.Assets.FirstOrDefault(a => a.Styles.Any(st => (string)st.Fields["name"] == "人字灰砖"))) != null));
                LanvafenServer.AssetStyle saved = design.Styles[0];
                Assert.Equal((WebConfigHelper.GetCategoryByAlias("CZPH").Id, WebConfigHelper.GetLibraryTypeId(LibraryType.Paving)), ((int)design.Fields["category"], (int)design.Fields["library"]));
                Assert.Equal(WebConfigHelper.GetOptionIdByAlias("HerringBone").ToString(), (string)saved.Fields["attributes"]);
                Assert.Contains(other, string.Join("_", saved.Members));
                Assert.Empty(PlayerLoopHost.Exceptions);

                tools.Find("Title/Close").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Assert.True(ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == CameraView.BirdView && !CameraControl.Instance.easingCamera.gameObject.activeSelf));
                Assert.Null(ViewHelper.View);
                Assert.False(Controller(area).selected);
                Assert.False(Singleton<UIManager>.Instance.LoadedUI(UIType.JoinGoodsView));

                // The paved floor, clicked again in the bird view, opens its menu.
                Assert.False(Singleton<UIManager>.Instance.LoadedUI(UIType.MenuDecorateView));
                HousePlanTests.LookDown();
                HousePlanTests.ClickIn3D(new Vector3(3, 0, 1));
                HousePlanTests.LookDown(false);
                Assert.True(Singleton<UIManager>.Instance.LoadedUI(UIType.MenuDecorateView));
                Assert.Equal(floorName, ((MenuDecorateView)Singleton<UIManager>.Instance.GetController(UIType.MenuDecorateView).View).detail.Target.name);
            }
            finally
            {
                HousePlanTests.ClosePlan();
            }
        }

        [Fact]
        public void ACircleDrawnOnAFloorIsMadeAroundTheFirstClick()
        {
            while (Singleton<MainModel>.Instance.planInfos.Count > 0) HousePlanTests.ClosePlan();
            HousePlanTests.NewPlan(program);
            try
            {
                HousePlanTests.DrawRoom(0, 0, 4, 3);
                HousePlanTests.Go3D();
                HousePlanTests.LookDown();
                HousePlanTests.ClickIn3D(new Vector3(3, 0, 1));
                HousePlanTests.LookDown(false);
                Singleton<UIManager>.Instance.GetController(UIType.MenuDecorateView).View.transform.Find("buttons/Paving").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Assert.True(ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == CameraView.PavingView && !CameraControl.Instance.easingCamera.gameObject.activeSelf));
                Transform tools = Singleton<UIManager>.Instance.GetController(UIType.JoinToolView).View.transform;
                PavingArea baseArea = Assert.Single(HousePlanHelper.Plan.PavingAreas, a => a.AttachId == PavingGenerator.Instance.AttachId);
                PlayerLoopHost.Exceptions.Clear();

                // The circle button, a click at the centre and one on the rim 0.8 m to its right.
                Vector3 centre = Controller(baseArea).Obj.GetComponent<Renderer>().bounds.min + new Vector3(1.5f, 0, 1.5f);
                PavingArea circle = Assert.Single(DrawWith(tools, "DrawCircle", false, centre, centre + new Vector3(0.8f, 0, 0)));
                Assert.Empty(PlayerLoopHost.Exceptions);
                LineSeg rim = Assert.Single(circle.Lines);
                Assert.True(rim.Rad != 0);
                Assert.True(Vector2.Distance((Vector2)rim.Center, new Vector2(centre.x, centre.z)) < 0.01f, "centre " + (Vector2)rim.Center);
                Assert.All(circle.Vertexs, v => Assert.Equal(0.8f, Vector2.Distance((Vector2)v.Data, new Vector2(centre.x, centre.z)), 2));
                // Its mesh fills the disc.
                Assert.Equal(Mathf.PI * 0.64f, Triangles(Controller(circle)).Sum(Area), 1);
            }
            finally
            {
                // The tools are closed before the plan is.
                if (Singleton<UIManager>.Instance.LoadedUI(UIType.JoinToolView))
                {
                    Singleton<UIManager>.Instance.GetController(UIType.JoinToolView).View.transform.Find("Title/Close").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == CameraView.BirdView && !CameraControl.Instance.easingCamera.gameObject.activeSelf);
                }
                HousePlanTests.ClosePlan();
            }
        }

        [Fact]
        public void AreasDrawnOnAFloorAndAWallAreClickedAndPavedWhereThePavingViewShowsThem()
        {
            while (Singleton<MainModel>.Instance.planInfos.Count > 0) HousePlanTests.ClosePlan();
            HousePlanTests.NewPlan(program);
            string tile = LibraryTile(new Texture2D(2, 2));
            try
            {
                // Two rooms, so that the plan's middle, where the layout view looks, is not the floor's.
                HousePlanTests.DrawRoom(0, 0, 4, 3);
                HousePlanTests.DrawRoom(5, 0, 8, 3);
                HousePlanTests.Go3D();
                UIManager ui = Singleton<UIManager>.Instance;
                string floorName = "floor_" + Common.CurPlan.roomsmanager.Rooms.First(r => r.roomtype != RoomsType.DefaultSpace).roomname;
                // The far wall's face, then the floor (clicked with the bird view turned down).
                foreach (Action surface in new Action[] { () => HousePlanTests.ClickIn3D(new Vector3(2, 1.5f, 2.88f)),
                    () => { HousePlanTests.LookDown(); HousePlanTests.ClickIn3D(new Vector3(3, 0, 1)); HousePlanTests.LookDown(false); } })
                {
                    surface();
                    ui.GetController(UIType.MenuDecorateView).View.transform.Find("buttons/Paving").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    Assert.True(ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == CameraView.PavingView && !CameraControl.Instance.easingCamera.gameObject.activeSelf));
                    Transform tools = ui.GetController(UIType.JoinToolView).View.transform;
                    PavingArea baseArea = Assert.Single(HousePlanHelper.Plan.PavingAreas, a => a.AttachId == PavingGenerator.Instance.AttachId);
                    // The surface's base area lies flat (a wall's unfolded beside it), all of it on screen.
                    Bounds seen = Controller(baseArea).Obj.GetComponent<Renderer>().bounds;
                    foreach (Vector3 corner in new[] { seen.min, seen.max })
                    {
                        Vector3 viewport = Camera.main.WorldToViewportPoint(corner);
                        Assert.True(viewport.x > 0 && viewport.x < 1 && viewport.y > 0 && viewport.y < 1 && viewport.z > 0, corner + " seen at " + viewport);
                    }

                    // Two rectangles drawn by clicks after one press of the button (the mode ended by
                    // the button on the floor, by a right click on the wall) are made between the
                    // points clicked; a click on each opens its panel, and a tile dropped on it paves it.
                    string[] ways = { "HerringBone", "StackBond" };
                    Vector3[] corners = new[] { 0, 1 }.SelectMany(i => new[] { seen.min + new Vector3(0.5f + 2 * i, 0, 0.5f), seen.min + new Vector3(1.5f + 2 * i, 0, 1.5f + 0.3f * i) }).ToArray();
                    PavingArea[] made = DrawRect(tools, baseArea.AttachId != floorName, corners);
                    Assert.Equal(2, made.Length);
                    for (int i = 0; i < 2; i++)
                    {
                        Vector3 from = corners[2 * i], to = corners[2 * i + 1];
                        PavingArea drawn = made[i];
                        Vector2[] outline = Outline(drawn);
                        Assert.All(new[] { from, to }, c => Assert.Contains(outline, p => Vector2.Distance(p, new Vector2(c.x, c.z)) < 1e-3f));
                        Assert.Equal((to.x - from.x) * (to.z - from.z), Area(outline), 3);
                        Vector3 middle = Camera.main.WorldToScreenPoint((from + to) / 2);
                        ClickAt(middle);
                        Assert.IsType<PavingAreaView>(ViewHelper.View);
                        Assert.True(Controller(drawn).selected);
                        tools.Find("ContentBackGroud/ToolArea/MainArea/MainToggle/Floor").GetComponent<ToggleButton>().OnClick();
                        DropTile(tools, ways[i], middle, drawn);
                        tools.Find("ContentBackGroud/ToolArea/MainArea/MainToggle/Divide").GetComponent<ToggleButton>().OnClick();
                    }
                    Assert.Empty(baseArea.Bricks);
                    Assert.Equal(ways, HousePlanHelper.Plan.PavingAreas.Where(a => a.AttachId == baseArea.AttachId && a != baseArea).Select(a => a.PavingWay));
                    tools.Find("Title/Close").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    Assert.True(ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == CameraView.BirdView && !CameraControl.Instance.easingCamera.gameObject.activeSelf));
                    if (baseArea.AttachId == floorName)
                    {
                        // The floor, clicked at a drawn area's corner, opens its menu.
                        HousePlanTests.LookDown(); HousePlanTests.ClickIn3D(corners[0]); HousePlanTests.LookDown(false);
                        Assert.True(ui.LoadedUI(UIType.MenuDecorateView));
                        Assert.Equal(floorName, ((MenuDecorateView)ui.GetController(UIType.MenuDecorateView).View).detail.Target.name);
                    }
                }

                // Out of the tools the wall's areas stand in the plane of its inner face; the tools
                // opened on it again lay them flat where they were drawn, on screen.
                string wall = HousePlanHelper.Plan.PavingAreas.First(a => a.AttachId != floorName).AttachId;
                Func<List<PavingArea>> wallAreas = () => HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == wall);
                Func<PavingArea, Bounds> bounds = a => Controller(a).Obj.GetComponent<Renderer>().bounds;
                Action<int> standing = n =>
                {
                    Assert.Equal(n, wallAreas().Count);
                    Assert.All(wallAreas(), a => Assert.True(bounds(a).size.z < 0.005f && Mathf.Abs(bounds(a).min.z - 2.88f) < 0.005f
                        && bounds(a).min.y > -0.005f && bounds(a).max.y < 2.905f && bounds(a).min.x > -0.005f && bounds(a).max.x < 4.005f, "standing " + bounds(a)));
                };
                Func<Vector3, bool> onScreen = c => { Vector3 v = Camera.main.WorldToViewportPoint(c); return v.x > 0 && v.x < 1 && v.y > 0 && v.y < 1 && v.z > 0; };
                Func<Transform> openOnWall = () =>
                {
                    HousePlanTests.ClickIn3D(new Vector3(2, 1.5f, 2.88f));
                    ui.GetController(UIType.MenuDecorateView).View.transform.Find("buttons/Paving").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    Assert.True(ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == CameraView.PavingView && !CameraControl.Instance.easingCamera.gameObject.activeSelf));
                    Assert.All(wallAreas(), a => Assert.True(bounds(a).size.y < 0.005f && onScreen(bounds(a).min) && onScreen(bounds(a).max) && Vector2.Distance(new Vector2(bounds(a).min.x,
                        bounds(a).min.z), new Vector2(Outline(a).Min(p => p.x), Outline(a).Min(p => p.y))) < 0.005f, "flat " + bounds(a)));
                    return ui.GetController(UIType.JoinToolView).View.transform;
                };
                Action<Transform> close = t =>
                {
                    t.Find("Title/Close").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    Assert.True(ProgramFixture.Frames(() => CameraControl.Instance.CurrentView == CameraView.BirdView && !CameraControl.Instance.easingCamera.gameObject.activeSelf));
                };
                standing(3);
                // A third rectangle drawn and paved there stands with the others after Close.
                Transform again = openOnWall();
                Vector3 start = bounds(wallAreas()[0]).min + new Vector3(0.5f, 0, 2f), end = start + new Vector3(1, 0, 0.7f);
                PavingArea third = Assert.Single(DrawRect(again, true, start, end));
                again.Find("ContentBackGroud/ToolArea/MainArea/MainToggle/Floor").GetComponent<ToggleButton>().OnClick();
                DropTile(again, "StackBond", Camera.main.WorldToScreenPoint((start + end) / 2), third);
                close(again);
                standing(4);

                // So after the tools bar's Save and the plan reopened from the server.
                int saves = program.Calls("SaveHousePlan");
                ui.GetController(UIType.ToolsView).View.transform.Find("DownTools/Save").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                HousePlanTests.Answer(true, "Paved wall");
                Assert.True(ProgramFixture.Frames(() => program.Calls("SaveHousePlan") > saves));
                string plan = HousePlanHelper.PlanInfo.Id;
                HousePlanTests.ClosePlan();
                HousePlanTests.Reopen(plan);
                HousePlanTests.Go3D();
                Assert.True(ProgramFixture.Frames(() => Main.CurState == ViewState.VOverlook && wallAreas().All(a => PavingAreaManager.Instance.areas[plan].ContainsKey(a.Id))));
                standing(4);
                close(openOnWall());
            }
            finally
            {
                // The tile leaves the library, which the other paving test lists.
                lock (program.Server.Store) program.Server.Store.Assets.RemoveAll(a => a.Styles.Any(st => st.Guid == tile));
                HousePlanTests.ClosePlan();
            }
        }
    }
}
