using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio.Models;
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
    public class PavingTests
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

        /// <summary>
        /// Draws a closed outline (or any set of segments) on a new floor surface and answers the
        /// areas made from it, in order.
        /// </summary>
        private static List<PavingArea> Draw(params Vector2[][] polylines)
        {
            PavingGenerator.State = AreaState.floor;
            PavingGenerator.Instance.AttachId = "floor_" + Guid.NewGuid().ToString("N");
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
    }
}
