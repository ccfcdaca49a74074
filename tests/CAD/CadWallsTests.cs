using System.Linq;
using CAD;
using Lanvafen.HouseBox.Models;
using Lanvafen.Tests;
using Lanvafen.Tests.HousePlans;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CAD
{
    /// <summary>
    /// The CAD preview screen as the program shows it (from its prefab, as the type picker's CAD
    /// button opens it): open a DXF, see its layers drawn and listed, pick its wall layer, and turn
    /// it into the open plan's walls; a layer holding a closed outline opens the custom outline tool,
    /// whose Save puts it round the plan's room as a ceiling shape.
    /// </summary>
    [Collection("Program")]
    public class CadWallsTests
    {
        private readonly ProgramFixture program;

        public CadWallsTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void DxfLayersArePreviewedAndTheWallLayerBecomesPlanWalls()
        {
            UIManager ui = Singleton<UIManager>.Instance;
            try
            {
                HousePlanTests.NewPlan(program);
                float drawWidth = DrawHelper.Width;
                ui.ShowUI(UIType.CADPreview);
                var view = (CADPreview)ui.GetController(UIType.CADPreview).View;
                FileBrowser.NextPath = CadImportTests.Data("plan.dxf");
                view.openDXFFileButton.onClick.Invoke();
                Assert.Equal("WALL", view.dropdown.captionText.text);

                // Each layer is drawn under CADPanel and gets a toggle that shows or hides it.
                Transform panel = view.transform.Find("CADPanel");
                Assert.Equal(new[] { "WALL", "FURN" }, Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).name));
                Toggle[] toggles = view.scrollrect.content.GetComponentsInChildren<Toggle>();
                Assert.Equal(new[] { "WALL", "FURN" }, toggles.Select(t => t.GetComponentInChildren<Text>().text));
                toggles[1].isOn = false;
                Assert.False(panel.Find("FURN").gameObject.activeSelf);

                // Cancelling the open dialog keeps the drawing and its layers (the wall import below reads it).
                FileBrowser.NextPath = null;
                view.openDXFFileButton.onClick.Invoke();
                Assert.Equal(new[] { "WALL", "FURN" }, Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).name));
                Assert.Equal("WALL", view.dropdown.captionText.text);

                // A layer without walls (FURN: one line) adds nothing.
                view.dropdown.value = 1;
                view.getWallDataButton.onClick.Invoke();
                Assert.Equal((2, 0), (panel.childCount, HousePlanHelper.Plan.Walls.Count));
                view.dropdown.value = 0;
                view.getWallDataButton.onClick.Invoke();

                // The preview shows the two walls beside the layers: vertical pair x = 0 / 240, horizontal pair y = 0 / 240.
                Assert.Equal(4, panel.childCount);
                // In the plan (metres) they are centred at 0.12 and cut where they cross.
                var plan = HousePlanHelper.Plan;
                var walls = plan.Walls.Select(w => (plan.GetVertexData(w.StartId), plan.GetVertexData(w.EndId), w.Width)).ToList();
                Assert.Equal(4, walls.Count);
                Assert.All(walls, w => Assert.Equal(0.24f, w.Width, 4));
                foreach (var (a, b) in new[] { (new Vector2(0.12f, 0), new Vector2(0.12f, 0.12f)), (new Vector2(0.12f, 0.12f), new Vector2(0.12f, 3)),
                    (new Vector2(0, 0.12f), new Vector2(0.12f, 0.12f)), (new Vector2(0.12f, 0.12f), new Vector2(4, 0.12f)) })
                {
                    Assert.Contains(walls, w => (Vector2.Distance(w.Item1, a) < 1e-4f && Vector2.Distance(w.Item2, b) < 1e-4f)
                        || (Vector2.Distance(w.Item1, b) < 1e-4f && Vector2.Distance(w.Item2, a) < 1e-4f));
                }
                Assert.Equal(drawWidth, DrawHelper.Width);

                // A layer whose closed outline is four lines (no arcs), 600 x 400, opens the custom outline tool with it, scaled to 1000 across.
                // With no ceiling being edited, it goes round the plan's room (drawn beside the walls) on its ceiling's shape.
                HousePlanTests.DrawRoom(6, 0, 10, 3);
                string ceiling = "ceiling_" + HousePlanHelper.Plan.Rooms.Single().Id;
                FileBrowser.NextPath = CadImportTests.Data("outline.dxf");
                view.openDXFFileButton.onClick.Invoke();
                view.importLayerDataButton.onClick.Invoke();
                var outline = (CustonDrawLineView)ui.GetController(UIType.CustonDrawLineView).View;
                Transform canvas = outline.canvas.transform;
                Assert.Equal(new[] { "1000", "667", "1000", "667" }, Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild)
                    .Where(t => t.name == "BezerCurve").Select(t => t.Find("LengthInput").GetComponent<InputField>().text));
                outline.saveButton.onClick.Invoke();
                // Three lines and a half round of 200 (18 chords, met at its start), 600 across: the lines follow the arc's end.
                FileBrowser.NextPath = CadImportTests.Data("rounded.dxf");
                view.openDXFFileButton.onClick.Invoke();
                view.importLayerDataButton.onClick.Invoke();
                outline = (CustonDrawLineView)ui.GetController(UIType.CustonDrawLineView).View;
                Assert.Equal(21, outline.canvas.transform.Cast<Transform>().Count(t => t.name == "BezerCurve"));
                outline.saveButton.onClick.Invoke();
                // A layer of arcs alone, a ring of 200 as two half rounds (18 chords each), is an outline too (closed unsaved here).
                FileBrowser.NextPath = CadImportTests.Data("round.dxf");
                view.openDXFFileButton.onClick.Invoke();
                view.importLayerDataButton.onClick.Invoke();
                outline = (CustonDrawLineView)ui.GetController(UIType.CustonDrawLineView).View;
                Assert.Equal(36, outline.canvas.transform.Cast<Transform>().Count(t => t.name == "BezerCurve"));
                outline.closeButton.onClick.Invoke();

                // Both saved (the tool closes) stand round the room's four corners on its ceiling's shape, which the saved plan holds.
                Assert.False(ui.LoadedUI(UIType.CustonDrawLineView));
                BuiderModelController shape = BuiderModelManager.Instance.models.Values.Single(m => m.attachId == ceiling);
                Assert.Equal(new[] { 4, 4 }, shape.polys.Values.Select(p => ((LoftingTempletCuston)p.poly).Track.Count));
                // Each lies inside the room, each vertex at most the outline's width (1 m) in from the nearest inner face (x 6.12..9.88, z 0.12..2.88),
                // with a vertex at each inner corner and at each mitred corner 1 m in.
                foreach (LowPolyController loft in shape.polys.Values)
                {
                    var points = loft.model.GetComponentsInChildren<MeshFilter>().Where(f => f.sharedMesh != null)
                        .SelectMany(f => f.sharedMesh.vertices.Select(v => f.transform.TransformPoint(v))).Select(v => new Vector2(v.x, v.z)).ToList();
                    Assert.All(points, v => Assert.InRange(new[] { v.x - 6.12f, 9.88f - v.x, v.y - 0.12f, 2.88f - v.y }.Min(), -1e-4f, 1.0001f));
                    foreach (Vector2 corner in new[] { new Vector2(6.12f, 0.12f), new Vector2(9.88f, 0.12f), new Vector2(9.88f, 2.88f), new Vector2(6.12f, 2.88f),
                        new Vector2(7.12f, 1.12f), new Vector2(8.88f, 1.12f), new Vector2(8.88f, 1.88f), new Vector2(7.12f, 1.88f) })
                    {
                        Assert.Contains(points, v => Vector2.Distance(v, corner) < 1e-3f);
                    }
                }
                view.closeViewButton.onClick.Invoke();
                HousePlanTests.Go3D();
                ui.GetController(UIType.ToolsView).View.transform.Find("DownTools/Save").GetComponent<Button>().onClick.Invoke();
                HousePlanTests.Answer(true, "CAD ceiling");
                Assert.True(ProgramFixture.Frames(() => program.Server.Store.FindPlan(HousePlanHelper.PlanInfo.Id)?.Data?["Decors"]?
                    .Any(d => (string)d["Id"] == shape.model.name && (string)d["AttachId"] == ceiling) == true));
            }
            finally
            {
                if (ui.LoadedUI(UIType.CADPreview)) ((CADPreview)ui.GetController(UIType.CADPreview).View).closeViewButton.onClick.Invoke();
                HousePlanTests.ClosePlan();
            }
        }

        [Fact]
        public void EveryWallWidthOfTheLayerGivesItsWalls()
        {
            UIManager ui = Singleton<UIManager>.Instance;
            try
            {
                HousePlanTests.NewPlan(program);
                ui.ShowUI(UIType.CADPreview);
                var view = (CADPreview)ui.GetController(UIType.CADPreview).View;
                // Lines x = 0 / 240 (y 1000..3000), then y = 0 / 370 / 490 (x 0..4000): widths 240, 370 and 120 in that order, a smaller one after two larger.
                FileBrowser.NextPath = CadImportTests.Data("widths.dxf");
                view.openDXFFileButton.onClick.Invoke();
                view.getWallDataButton.onClick.Invoke();
                // One wall for each pair, beside the layer in the preview and in the plan (metres), each along its pair's middle.
                Assert.Equal(1 + 3, view.transform.Find("CADPanel").childCount);
                var plan = HousePlanHelper.Plan;
                var walls = plan.Walls.Select(w => (plan.GetVertexData(w.StartId), plan.GetVertexData(w.EndId))).ToList();
                Assert.Equal(3, walls.Count);
                foreach (var (a, b) in new[] { (new Vector2(0.12f, 1), new Vector2(0.12f, 3)), (new Vector2(0, 0.185f), new Vector2(4, 0.185f)),
                    (new Vector2(0, 0.43f), new Vector2(4, 0.43f)) })
                {
                    Assert.Contains(walls, w => (Vector2.Distance(w.Item1, a) < 1e-4f && Vector2.Distance(w.Item2, b) < 1e-4f)
                        || (Vector2.Distance(w.Item1, b) < 1e-4f && Vector2.Distance(w.Item2, a) < 1e-4f));
                }
            }
            finally
            {
                if (ui.LoadedUI(UIType.CADPreview)) ((CADPreview)ui.GetController(UIType.CADPreview).View).closeViewButton.onClick.Invoke();
                HousePlanTests.ClosePlan();
            }
        }
    }
}
