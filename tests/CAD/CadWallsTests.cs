using System.Linq;
using CAD;
using Lanvafen.Tests;
using Lanvafen.Tests.HousePlans;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CAD
{
    /// <summary>
    /// The CAD preview screen as the program shows it (its prefab built here and hosted at the
    /// path UIManager loads): open a DXF, pick its wall layer, and turn it into the open plan's walls.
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
        public void WallLayerBecomesPlanWallsCentredBetweenParallelLines()
        {
            GameObject prefab = Prefab();
            var bar = new GameObject("CAD/Image", typeof(RectTransform), typeof(Image));
            Resources.HostAsset("NewUI/Prefabs/CADPreview", prefab);
            Resources.HostAsset("CAD/Image", bar);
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

                view.getWallDataButton.onClick.Invoke();

                // The preview shows the two walls: vertical pair x = 0 / 240, horizontal pair y = 0 / 240.
                Assert.Equal(2, view.transform.Find("CADPanel").childCount);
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
            }
            finally
            {
                (ui.GetController(UIType.CADPreview) as CADPreviewController).CloseView();
                HousePlanTests.ClosePlan();
                Resources.HostAsset("NewUI/Prefabs/CADPreview", null);
                Resources.HostAsset("CAD/Image", null);
                Object.DestroyImmediate(prefab);
                Object.DestroyImmediate(bar);
            }
        }

        /// <summary>The children CADPreview.WhenAwake finds, and the panel the walls are drawn on.</summary>
        private static GameObject Prefab()
        {
            var go = new GameObject("CADPreview", typeof(RectTransform));
            Views.Child<RectTransform>(go.transform, "CADPanel");
            var tools = Views.Child<RectTransform>(go.transform, "ToolPanel");
            foreach (var name in new[] { "OpenDXFButton", "ConvertEncodingButton", "ImportLayerDataButton", "CloseButton", "GetWallDataButton" })
            {
                Views.Child<Button>(tools, name);
            }
            Views.Child<ScrollRect>(Views.Child<Button>(tools, "LayerButton").transform, "ScrollView");
            var dropdown = Views.Child<Dropdown>(tools, "Dropdown");
            dropdown.captionText = Views.Child<Text>(dropdown.transform, "Label");
            go.AddComponent<CADPreview>();
            return go;
        }
    }
}
