/*
 * Tests DXF import on two paths: through the shared Manager.Instance, which loads a file and
 * builds UI, and through a DXFStructure read straight from disk to check raw entity values. Test
 * files are found relative to this source file, so the working directory does not matter. Tests
 * that use Manager.Instance call Destroy on it before loading, because the instance carries over
 * between tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using CAD;
using DXFConvert;
using Loader;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CAD
{
    public class CadImportTests
    {
        /// <summary>A file under tests/CAD/data, beside this source file.</summary>
        internal static string Data(string name, [CallerFilePath] string here = "")
        {
            // CallerFilePath fills here with this source file's path at compile time, so
            // Data("plan.dxf") becomes tests/CAD/data/plan.dxf beside it; this needs the source
            // tree on disk when the tests run.
            return Path.Combine(Path.GetDirectoryName(here), "data", name);
        }

        private static DXFStructure Read(string name)
        {
            // The using block disposes the DiskFile once Load returns, so the returned structure
            // is read after its file is closed.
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
            // DXF group codes 10/20 are the start x/y and 11/21 the end x/y, so this line runs
            // from (0,0) to (4000,0).
            Assert.Equal(new[] { 0.0, 0.0, 4000.0, 0.0 }, new[] { first.C10, first.C20, first.C11, first.C21 });
            ARC arc = dxf.ENTITIES.ARCList.Single();
            // Code 40 is the radius and 50/51 the start and end angles in degrees: a quarter arc
            // from 0 to 90.
            Assert.Equal(new[] { 1000.0, 1000.0, 250.0, 0.0, 90.0 }, new[] { arc.C10, arc.C20, arc.C40, arc.C50, arc.C51 });
            CIRCLE circle = dxf.ENTITIES.CIRCLEList.Single();
            Assert.Equal(new[] { 2000.0, 1500.0, 300.0 }, new[] { circle.C10, circle.C20, circle.C40 });
            LWPOLYLINE poly = dxf.ENTITIES.LWPOLYLINEList.Single();
            // The three vertices (100,200), (300,400) and (500,200) are flattened into x,y pairs
            // so they compare as one sequence.
            Assert.Equal(new[] { 100.0, 200.0, 300.0, 400.0, 500.0, 200.0 }, poly.P2D.SelectMany(p => new[] { p.X, p.Y }));
            TEXT text = dxf.ENTITIES.TEXTList.Single();
            // For TEXT, code 1 is the string, 10/20 the insertion point and 40 the height.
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
            // The FormatException comes out of LoadDXF itself, so the caller gets it and can catch
            // it.
            Assert.Throws<FormatException>(() => Manager.Instance.LoadDXF(Data("badcode.dxf")));
            // The file is closed again: it can be opened unshared.
            File.Open(Data("badcode.dxf"), FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
        }

        [Fact]
        public void DrawCadBuildsOneCentredLayerPanelPerLayer()
        {
            var canvas = new GameObject("CADCanvas", typeof(RectTransform));
            try
            {
                Manager.Instance.Destroy();
                Manager.Instance.LoadDXF(Data("plan.dxf"));
                Manager.Instance.DrawCAD(canvas.transform);

                var layers = Manager.Instance.UILayers;
                Assert.Equal(new[] { "WALL", "FURN" }, layers.Select(l => l.obj.name));
                Assert.All(layers, l => Assert.Same(canvas.transform, l.obj.transform.parent));
                // Each tuple counts lines, arcs, circles, polylines and texts per layer: WALL
                // holds four lines, FURN one of each kind.
                Assert.Equal(new[] { (4, 0, 0, 0, 0), (1, 1, 1, 1, 1) }, layers.Select(l =>
                    (l.LineUIList.Count, l.ArcUIList.Count, l.CircleUIList.Count, l.LWPolyLineUIList.Count, l.TextUIList.Count)));

                // Lines keep the file's coordinates; the bar sits at the midpoint, as long as the line.
                LineUI wall = layers[0].LineUIList[0];
                Assert.Equal((new Vector3(0, 0, 0), new Vector3(4000, 0, 0)), (wall.startPoint, wall.endPoint));
                var bar = wall.obj.GetComponent<RectTransform>();
                Assert.Same(layers[0].obj.transform, bar.parent);
                // The size is (10, 4000): 10 wide and as long as the line, which is the distance
                // from (0,0) to (4000,0).
                Assert.Equal((new Vector2(2000, 0), new Vector2(10, 4000)), (bar.anchoredPosition, bar.sizeDelta));
                Assert.Equal(Color.white, wall.obj.GetComponent<Image>().color);
                Assert.Equal(new Vector3(1500, 800, 0), layers[1].LineUIList[0].endPoint);

                // Arc (1000,1000) r 250, 0..90 degrees: 9 segments; circle (2000,1500) r 300: 36 segments.
                ArcUI arc = layers[1].ArcUIList[0];
                // Nine segments over 90 degrees are 10 degrees each, which gives ten points:
                // points[0] at 0 degrees is (1000+250, 1000) and points[9] at 90 degrees is (1000,
                // 1000+250).
                Assert.Equal(9, arc.obj.transform.childCount);
                Assert.True(Vector3.Distance(new Vector3(1250, 1000, 0), arc.points[0]) < 0.01f);
                Assert.True(Vector3.Distance(new Vector3(1000, 1250, 0), arc.points[9]) < 0.01f);
                CircleUI circle = layers[1].CircleUIList[0];
                Assert.Equal((36, new Vector3(2000, 1500, 0), 300f), (circle.obj.transform.childCount, circle.center, circle.radius));
                // Every circle point must lie within 0.01 of radius 300 from the centre.
                Assert.All(circle.points, p => Assert.True(System.Math.Abs(Vector2.Distance(p, new Vector2(2000, 1500)) - 300) < 0.01f));
                Assert.Equal(Color.green, circle.obj.GetComponentsInChildren<Image>()[0].color);

                // Line endpoints span x 0..4000, y 0..3000: every layer moves by -(2000, 1500).
                Assert.All(layers, l => Assert.Equal(new Vector2(-2000, -1500), l.obj.GetComponent<RectTransform>().anchoredPosition));
            }
            finally
            {
                // This cleanup sits in finally so that a failed assertion still leaves no loaded
                // state or canvas for later tests. DestroyImmediate removes the canvas at once
                // rather than at the end of a frame.
                Manager.Instance.Destroy();
                UnityEngine.Object.DestroyImmediate(canvas);
            }
        }
    }
}
