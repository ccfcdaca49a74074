using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using CAD;
using DXFConvert;
using Loader;
using Xunit;

namespace Tests.CAD
{
    public class CadImportTests
    {
        /// <summary>A file under tests/CAD/data, beside this source file.</summary>
        private static string Data(string name, [CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), "data", name);
        }

        private static DXFStructure Read(string name)
        {
            using (var file = new DiskFile(Data(name), System.Text.Encoding.UTF8))
            {
                var dxf = new DXFStructure(file);
                dxf.Load();
                return dxf;
            }
        }

        [Fact]
        public void LoadDxfGivesLayersAndCoordinatesAsWritten()
        {
            Manager.Instance.Destroy();
            Manager.Instance.LoadDXF(Data("plan.dxf"));
            Assert.Equal(new[] { "WALL", "FURN" }, Manager.Instance.GetLayersName);

            DXFStructure dxf = Read("plan.dxf");
            LINE first = dxf.ENTITIES.LINEList[0];
            Assert.Equal(new[] { 0.0, 0.0, 4000.0, 0.0 }, new[] { first.C10, first.C20, first.C11, first.C21 });
            ARC arc = dxf.ENTITIES.ARCList.Single();
            Assert.Equal(new[] { 1000.0, 1000.0, 250.0, 0.0, 90.0 }, new[] { arc.C10, arc.C20, arc.C40, arc.C50, arc.C51 });
            CIRCLE circle = dxf.ENTITIES.CIRCLEList.Single();
            Assert.Equal(new[] { 2000.0, 1500.0, 300.0 }, new[] { circle.C10, circle.C20, circle.C40 });
            LWPOLYLINE poly = dxf.ENTITIES.LWPOLYLINEList.Single();
            Assert.Equal(new[] { 100.0, 200.0, 300.0, 400.0, 500.0, 200.0 }, poly.P2D.SelectMany(p => new[] { p.X, p.Y }));
            TEXT text = dxf.ENTITIES.TEXTList.Single();
            Assert.Equal(("Sofa", 700.0, 900.0, 120.0), (text.C1, text.C10, text.C20, text.C40));
        }

        [Fact]
        public void MalformedFilesFailAsDiskFileSays()
        {
            // A file cut after a code: the last pair has no value, which reads as 0; the rest loads.
            DXFStructure cut = Read("truncated.dxf");
            Assert.Equal(2, cut.ENTITIES.LINEList.Count);
            Assert.Equal(4000.0, cut.ENTITIES.LINEList[0].C11);
            Assert.Equal((10.0, 20.0, 0.0), (cut.ENTITIES.LINEList[1].C10, cut.ENTITIES.LINEList[1].C20, cut.ENTITIES.LINEList[1].C11));

            // A code that is not a number throws, and the caller can catch it.
            Manager.Instance.Destroy();
            Assert.Throws<FormatException>(() => Manager.Instance.LoadDXF(Data("badcode.dxf")));
        }

        [Fact]
        public void PreviewSplitsEntitiesByLayer()
        {
            // Manager.DrawCAD builds one LayerUI per named layer and fills it from LayerData; the
            // panels themselves are prefabs (CAD/Panel, CAD/Image), so this checks the layer split.
            Manager.Instance.Destroy();
            Manager.Instance.LoadDXF(Data("plan.dxf"));
            DXFStructure dxf = Read("plan.dxf");
            var counts = Manager.Instance.GetLayersName.Select(name =>
            {
                var layer = new LayerData();
                layer.Load(name, dxf);
                return (name, layer.LINEList.Count, layer.ARCList.Count, layer.CIRCLEList.Count);
            });
            Assert.Equal(new[] { ("WALL", 4, 0, 0), ("FURN", 1, 1, 1) }, counts);
        }

        [Fact]
        public void WallLayerBecomesWallsCentredBetweenParallelLines()
        {
            Manager.Instance.Destroy();
            Manager.Instance.LoadDXF(Data("plan.dxf"));

            var walls = Manager.Instance.GetWallDataInLayer("WALL");

            // Vertical pair x = 0 / 240 and horizontal pair y = 0 / 240, both 240 apart.
            Assert.Equal(2, walls.Count);
            Assert.All(walls, w => Assert.Equal(240f, w.width));
            Assert.Equal((120f, 0f, 120f, 3000f), (walls[0].startPos.x, walls[0].startPos.y, walls[0].endPos.x, walls[0].endPos.y));
            Assert.Equal((0f, 120f, 4000f, 120f), (walls[1].startPos.x, walls[1].startPos.y, walls[1].endPos.x, walls[1].endPos.y));
        }
    }
}
