/*
 * Exercises the model tools inside the running program shared by the "Program" collection. Shape
 * and loft tests first create a model with CreatModel, because Drop and AddLofting register their
 * results on the current model. They then rebuild or load the shapes, check mesh bounds, and
 * destroy the model at the end. Server-facing tests sign in through the fixture and wait for
 * callbacks with ProgramFixture.Frames. They compare the fixture's per-name call counts and
 * PlayerLoopHost's exception count with values taken before the action. Press and UploadButton are
 * internal so the other upload tests can drive the same screens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanvafen.HouseBox.Models;
using ProBuilder2.Common;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests.ModelTools
{
    /// <summary>
    /// The model tools: shapes built with the ProBuilder stand-in, lofted mouldings, editing a
    /// shape, a style's colours saved to the server stand-in, and a user's own model uploaded.
    /// </summary>
    [Collection("Program")]
    public class ModelToolsTests
    {
        /// <summary>
        /// Shared by every test in the collection; it gives sign-in, the working folder and counts
        /// of server calls by name.
        /// </summary>
        private readonly ProgramFixture program;

        public ModelToolsTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// Reads the shared mesh's bounds, which are in the mesh's own space, so the object's
        /// position, rotation and scale never show in the result.
        /// </summary>
        private static Vector3 MeshSize(pb_Object pb)
        {
            return pb.GetComponent<MeshFilter>().sharedMesh.bounds.size;
        }

        /// <summary>
        /// Checks each axis on its own against an absolute tolerance, not the distance between the
        /// vectors, and puts both vectors in the failure message.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual, float tolerance, string what)
        {
            Assert.True(Mathf.Abs(expected.x - actual.x) <= tolerance && Mathf.Abs(expected.y - actual.y) <= tolerance
                && Mathf.Abs(expected.z - actual.z) <= tolerance, what + ": expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// What the model editor does when a shape is dropped from the catalogue
        /// (BuiderModelManager.CreatePro): the shape at default sizes, registered on the model.
        /// </summary>
        private static pb_Object Drop(CodeGeoEnum id)
        {
            // The creator fills poly through its ref parameter, and AddPoly then pairs that record
            // with the built object.
            LowPoly poly = null;
            string guid = GUIDUtility.GUID;
            pb_Object pb;
            switch (id)
            {
                case CodeGeoEnum.ProCube: pb = GeometryCreater.CreatCube(guid, Vector3.zero, (int)id, ref poly); break;
                case CodeGeoEnum.ProStair: pb = GeometryCreater.CreatStair(guid, Vector3.zero, (int)id, ref poly); break;
                case CodeGeoEnum.ProPrism: pb = GeometryCreater.CreatPrism(guid, Vector3.zero, (int)id, ref poly); break;
                case CodeGeoEnum.ProCylinder: pb = GeometryCreater.CreatCylinder(guid, Vector3.zero, (int)id, ref poly); break;
                case CodeGeoEnum.ProPipe: pb = GeometryCreater.CreatPipe(guid, Vector3.zero, (int)id, ref poly); break;
                case CodeGeoEnum.ProCone: pb = GeometryCreater.CreatCone(guid, Vector3.zero, (int)id, ref poly); break;
                case CodeGeoEnum.ProArch: pb = GeometryCreater.CreatArch(guid, Vector3.zero, (int)id, ref poly); break;
                case CodeGeoEnum.ProIcosphere: pb = GeometryCreater.CreatIcosphere(guid, Vector3.zero, (int)id, ref poly); break;
                // Every value not listed above, ProTorus included, builds a torus, so each enum
                // value yields some shape.
                default: pb = GeometryCreater.CreatTorus(guid, Vector3.zero, (int)id, ref poly); break;
            }
            // Registers on the current model, so a model must exist first; every caller here runs
            // CreatModel before dropping.
            BuiderModelManager.Instance.AddPoly(poly, pb);
            return pb;
        }

        [Fact]
        public void EachPrimitiveTakesTheSizesGiven()
        {
            var manager = BuiderModelManager.Instance;
            manager.CreatModel("model-tools-primitives", Vector3.zero);
            var built = new Dictionary<CodeGeoEnum, LowPolyController>();
            // Walks every enum value, so a new value gets a shape through the default branch and
            // must also be reachable by its pb.name key below.
            foreach (CodeGeoEnum id in Enum.GetValues(typeof(CodeGeoEnum)))
            {
                pb_Object pb = Drop(id);
                built[id] = manager.currentModel.polys[pb.name];
            }

            // Sizes are set on the poly record and take effect only when the controller rebuilds
            // from it. Here Length goes to x, Height to y and Width to z, giving (2, 1.5, 3).
            var cube = (ProCube)built[CodeGeoEnum.ProCube].poly;
            cube.Length = 2; cube.Width = 3; cube.Height = 1.5f;
            built[CodeGeoEnum.ProCube].CreatCube(cube);
            Near(new Vector3(2, 1.5f, 3), MeshSize(built[CodeGeoEnum.ProCube].model), 1e-3f, "cube");

            var stair = (ProStair)built[CodeGeoEnum.ProStair].poly;
            // With Angle 0 the expected bounds put Width on x, Height on y and Radius on z.
            stair.Width = 1.2f; stair.Height = 2.4f; stair.Radius = 3f; stair.Steps = 12; stair.Angle = 0;
            built[CodeGeoEnum.ProStair].CreatStair(stair);
            Near(new Vector3(1.2f, 2.4f, 3f), MeshSize(built[CodeGeoEnum.ProStair].model), 1e-3f, "stair");

            var prism = (ProPrism)built[CodeGeoEnum.ProPrism].poly;
            // Length goes to x, Height to y and Width to z, giving (2, 1, 0.5).
            prism.Length = 2; prism.Width = 0.5f; prism.Height = 1;
            built[CodeGeoEnum.ProPrism].CreatPrism(prism);
            Near(new Vector3(2, 1, 0.5f), MeshSize(built[CodeGeoEnum.ProPrism].model), 1e-3f, "prism");

            var cylinder = (ProCylinder)built[CodeGeoEnum.ProCylinder].poly;
            // The outline must reach the full diameter, 2 × 0.4 = 0.8, on both x and z within
            // 1e-3.
            cylinder.Radius = 0.4f; cylinder.Height = 2; cylinder.Subdiv = 16;
            built[CodeGeoEnum.ProCylinder].CreatCylinder(cylinder);
            Near(new Vector3(0.8f, 2, 0.8f), MeshSize(built[CodeGeoEnum.ProCylinder].model), 1e-3f, "cylinder");

            var pipe = (ProPipe)built[CodeGeoEnum.ProPipe].poly;
            // Radius 0.6 is the outer size here, since the expected span is 1.2 and Thickness does
            // not widen it.
            pipe.Radius = 0.6f; pipe.Height = 1.5f; pipe.Thickness = 0.1f; pipe.Subdiv = 16;
            built[CodeGeoEnum.ProPipe].CreatPipe(pipe);
            Near(new Vector3(1.2f, 1.5f, 1.2f), MeshSize(built[CodeGeoEnum.ProPipe].model), 1e-3f, "pipe");

            var cone = (ProCone)built[CodeGeoEnum.ProCone].poly;
            cone.Radius = 0.5f; cone.Height = 1.8f; cone.Subdiv = 16;
            built[CodeGeoEnum.ProCone].CreatCone(cone);
            Near(new Vector3(1, 1.8f, 1), MeshSize(built[CodeGeoEnum.ProCone].model), 1e-3f, "cone");

            var arch = (ProArch)built[CodeGeoEnum.ProArch].poly;
            // A 180° arch of radius 1.5 spans 3 across x and rises 1.5. Thickness 0.25 is the
            // depth along z, and Width does not appear in the bounds.
            arch.Angle = 180; arch.Radius = 1.5f; arch.Width = 0.3f; arch.Thickness = 0.25f; arch.Subdiv = 12;
            built[CodeGeoEnum.ProArch].CreatArch(arch);
            Near(new Vector3(3, 1.5f, 0.25f), MeshSize(built[CodeGeoEnum.ProArch].model), 1e-3f, "arch");

            var torus = (ProTorus)built[CodeGeoEnum.ProTorus].poly;
            // Full circles give x and z = 2 × (Radius + Thickness) = 2 × 1.2 = 2.4, and y = 2 ×
            // Thickness = 0.4.
            torus.InRows = 16; torus.InColumns = 12; torus.Radius = 1; torus.Thickness = 0.2f;
            torus.InHorizontalCircumference = 360; torus.InVerticalCircumference = 360; torus.InSmooth = true;
            built[CodeGeoEnum.ProTorus].CreatTorus(torus);
            Near(new Vector3(2.4f, 0.4f, 2.4f), MeshSize(built[CodeGeoEnum.ProTorus].model), 1e-3f, "torus");
            // A half tube (its vertices crowd towards the top) still stands on its base, centred.
            torus.InVerticalCircumference = 180;
            // The 180° tube is 0.2 tall; standing on y = 0, its centre is at 0.1, with x and z
            // still at 0.
            built[CodeGeoEnum.ProTorus].CreatTorus(torus);
            Bounds half = built[CodeGeoEnum.ProTorus].model.GetComponent<MeshFilter>().sharedMesh.bounds;
            Near(new Vector3(0, 0.1f, 0), half.center, 1e-3f, "half torus centre");
            // The left pivot puts the origin on the left face (-x), the right one on the right face.
            GameObject cubeObj = built[CodeGeoEnum.ProCube].model.gameObject;
            ObjPivot.SetObjPivotOnLeftCenter(cubeObj);
            Near(new Vector3(0, -0.75f, -1.5f), cubeObj.GetComponent<MeshFilter>().mesh.bounds.min, 1e-3f, "left pivot");
            ObjPivot.SetObjPivotOnRightCenter(cubeObj);
            Near(new Vector3(0, 0.75f, 1.5f), cubeObj.GetComponent<MeshFilter>().mesh.bounds.max, 1e-3f, "right pivot");

            // A subdivided icosahedron only comes near its sphere.
            var sphere = (ProIcosphere)built[CodeGeoEnum.ProIcosphere].poly;
            // Radius 0.75 aims at 1.5 on each axis, and the looser 0.1 tolerance allows for the
            // facets.
            sphere.Radius = 0.75f; sphere.Subdiv = 3;
            built[CodeGeoEnum.ProIcosphere].CreatIcosphere(sphere);
            Near(new Vector3(1.5f, 1.5f, 1.5f), MeshSize(built[CodeGeoEnum.ProIcosphere].model), 0.1f, "icosphere");
            // The model, made with no plan open, goes with the test, so no later plan finds it in its way.
            UnityEngine.Object.Destroy(manager.currentModel.model);
        }

        [Fact]
        public void LoftedProfileFollowsTheTrack()
        {
            // A fresh model for this test; the loft, light and one-point cases all register on it
            // and are destroyed with it at the end.
            var manager = BuiderModelManager.Instance;
            manager.CreatModel("model-tools-loft", Vector3.zero);
            // A 4 × 3 rectangle, anticlockwise from the origin, used both as the saved template's
            // mesh and as the rect loft's track.
            var track = new List<Lanvafen.HouseBox.Models.IVector2> { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3), new Vector2(0, 3) };

            // A template saved as a plain record comes back, as a saved style opens (LoadModel), with its sizes for the sweep.
            var saved = new LowPoly
            {
                Id = GUIDUtility.GUID, Type = (int)PolygonType.LoftingTemplet1, Details = new List<float> { 0.3f, 0.1f, 0.2f, 0.05f },
                Position = Vector3.zero, Rotation = Vector3.zero, Scale = Vector3.one,
                PolyMesh = new PolyMesh { Vertices = track.Select(v => (Lanvafen.HouseBox.Models.IVector3)new Vector3(v.X, v.Y, 0)).ToList() },
            };
            // A null style config is passed, so no interaction elements apply. Details are read in
            // order: Details[0] becomes OnceLength (0.3) and Details[3] becomes SecondHeight
            // (0.05). The four mesh vertices come back as four track points.
            manager.currentModel.LoadModel(new List<LowPoly> { saved }, null, GlobalValue.layerToGoods);
            var templet = Assert.IsType<LoftingTemplet1>(manager.currentModel.polys[saved.Id].poly);
            Assert.Equal(0.3f, templet.OnceLength);
            Assert.Equal(0.05f, templet.SecondHeight);
            Assert.Equal(4, templet.Track.Count);
            // A template whose lower blocks stand out beyond the ones above, opened with its lights on, has a
            // light at each track point along each of its two recesses (profile edges 2 and 4).
            var lit = new LowPoly
            {
                Id = GUIDUtility.GUID, Type = (int)PolygonType.LoftingTemplet3, Details = new List<float> { 0.1f, 0.2f, 0.3f, 0.05f, 0.05f, 0.05f },
                Position = Vector3.zero, Rotation = Vector3.zero, Scale = Vector3.one,
                PolyMesh = new PolyMesh { Vertices = track.Select(v => (Lanvafen.HouseBox.Models.IVector3)new Vector3(v.X, v.Y, 0)).ToList() },
            };
            // The element reaches the template through Node, which is the poly's Id; the Cookie
            // string is passed as it stands.
            var lightOn = new InteractionElement { Node = lit.Id, Light = new LightElement { Cookie = "1" } };
            manager.currentModel.LoadModel(new List<LowPoly> { lit }, new StyleConfig { InteractionElements = new List<InteractionElement> { lightOn } }, GlobalValue.layerToGoods);
            LowPolyController lamps = manager.currentModel.polys[lit.Id];
            // Children 2 and 4 of the built model hold the lights. Each has one AreaLight per
            // track point, which is 4 on this track.
            Assert.Equal(new[] { 2, 4 }, lamps.lightIndex);
            Assert.All(lamps.lightIndex, e => Assert.Equal(4, lamps.model.transform.GetChild(e).GetComponentsInChildren<AreaLight>().Length));
            LowPoly rect = MakeRect(track);
            manager.AddLofting(rect);

            // Only the rect and the saved template are measured; the lit template is checked
            // above.
            foreach (string id in new[] { rect.Id, saved.Id })
            {
                // Empty or missing meshes are dropped, and the first remaining mesh seeds the
                // bounds, so the origin is not pulled in by an empty start.
                var meshes = manager.currentModel.polys[id].model.GetComponentsInChildren<MeshFilter>().Select(f => f.sharedMesh).Where(m => m != null && m.vertexCount > 0).ToList();
                Assert.NotEmpty(meshes);
                Bounds b = meshes[0].bounds;
                foreach (Mesh m in meshes) b.Encapsulate(m.bounds);
                // The sweep runs round the 4 x 3 track, widened by the profile, hanging below the
                // floor height by at most the profile's height.
                Assert.InRange(b.size.x, 4f, 4.7f);
                Assert.InRange(b.size.z, 3f, 3.7f);
                Assert.True(b.max.y <= HousePlanHelper.FloorHeight + 1e-3f && b.size.y <= 0.31f, "height " + b.size.y);
            }

            // A track of one point gives no surface.
            var single = MakeRect(new List<Lanvafen.HouseBox.Models.IVector2> { new Vector2(1, 1) });
            // A one-point track is still accepted by AddLofting and registered under its Id; only
            // its surface is empty.
            manager.AddLofting(single);
            float area = 0;
            foreach (var f in manager.currentModel.polys[single.Id].model.GetComponentsInChildren<MeshFilter>())
            {
                if (f.sharedMesh == null) continue;
                Vector3[] v = f.sharedMesh.vertices;
                int[] t = f.sharedMesh.triangles;
                // Sums each triangle's area as half the cross product's length; the i + 2 guard
                // skips a trailing partial triple.
                for (int i = 0; i + 2 < t.Length; i += 3) area += Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).magnitude / 2;
            }
            // Compared to 4 decimal places, so float noise in degenerate triangles still passes.
            Assert.Equal(0f, area, 4);
            UnityEngine.Object.Destroy(manager.currentModel.model);
        }

        private static LowPoly MakeRect(List<Lanvafen.HouseBox.Models.IVector2> track)
        {
            LowPoly poly = null;
            // LoftingPoly fills poly by ref with a LoftingRect for this code; the casts below rely
            // on that type.
            GeometryCreater.LoftingPoly((int)PolyGeoEnum.LoftingRect, track, ref poly);
            // A fresh Id for each call, so several lofts can be registered on one model without
            // clashing keys.
            poly.Id = GUIDUtility.GUID;
            ((LoftingRect)poly).OnceLength = 0.2f;
            ((LoftingRect)poly).OnceHeight = 0.1f;
            return poly;
        }

        [Fact]
        public void SelectedShapeMovesTurnsAndScales()
        {
            var manager = BuiderModelManager.Instance;
            manager.CreatModel("model-tools-edit", Vector3.zero);
            pb_Object pb = Drop(CodeGeoEnum.ProCube);
            var box = DrawBoundBoxOfSelectedModel.Instance;
            // The selection box is a singleton, so it is set up here and destroyed at the end of
            // the test.
            box.Init(0.05f);

            // The reported centre is (1, 0.5, 2). The move sets x and z, while y 0.5 comes from
            // the dropped cube's own bounds, half a unit above its origin.
            manager.AxisMoveObj(pb, new Vector3(1, 0, 2));
            Vector3 center = box.ReBuildBoundBox(new List<GameObject> { pb.gameObject });
            Near(new Vector3(1, 0.5f, 2), center, 1e-3f, "moved centre");

            // Turns about the shape's own position, so the centre stays where the move put it.
            manager.AxisRotateObj(pb, pb.transform.position, new Vector3(0, 90, 0));
            Assert.Equal(90f, pb.transform.eulerAngles.y, 2);

            // Scaling local x by 2 after the 90° turn shows up along world z. The 1-unit cube
            // measures (1, 1, 2) in world bounds.
            manager.AxisScaleObj(pb, new Vector3(2, 1, 1));
            Near(new Vector3(1, 1, 2), CombineMeshes.GetBounds(pb.gameObject).size, 1e-3f, "scaled size (turned)");
            // The bound box's corners follow the edited shape.
            center = box.ReBuildBoundBox(new List<GameObject> { pb.gameObject });
            // Vertices 0 and 7 are taken as opposite corners, so their difference is the box's
            // full size.
            Vector3[] corners = box.GetBoundBox.GetComponent<MeshFilter>().mesh.vertices;
            Assert.Equal(8, corners.Length);
            Near(new Vector3(1, 1, 2), corners[7] - corners[0], 1e-3f, "box diagonal");
            box.DestroyBoundBox();
            UnityEngine.Object.Destroy(manager.currentModel.model);
        }

        private static GameObject ColouredCube(string materialName)
        {
            // The cube is a child of the returned root, and its material is found later by the
            // name given here. White is the colour that undo must restore.
            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = materialName, color = Color.white };
            var root = new GameObject("UploadedModel");
            // Passing false keeps the cube's local placement, so it sits at the root's origin.
            go.transform.SetParent(root.transform, false);
            return root;
        }

        [Fact]
        public void StyleColourChangesUndoAndSave()
        {
            program.SignedIn();
            RecordId asset = null;
            // The callback sets asset; the Frames call below fails the test if it never arrives.
            Lanvafen.HouseBox.APIHelper.AddAsset(string.Empty, 1, string.Empty, 0, string.Empty, "(100, 100, 100)", "(0, 0, 0)", string.Empty, 0, 0, string.Empty, 0, (r, s) => asset = r);
            Assert.True(ProgramFixture.Frames(() => asset != null));

            var upload = UploadModelManager.Instance;
            // Clears what an earlier upload left. The model, the asset Id and the editor state are
            // then set in this order before the style is built on them.
            upload.CleanObj();
            upload.model = ColouredCube("Wood");
            upload.personalAssetDetail.Id = asset.Guid;
            var edit = ModelEditModel.Instance;
            // InitInfo and ClearInfo reset the editor and its undo history, so the steps below are
            // the only ones recorded.
            edit.InitInfo();
            ModelRedoHelper.ClearInfo();
            edit.personalGoodsDetail = upload.personalAssetDetail;
            // An empty Styles dictionary makes AddStyle create the first style, whose key becomes
            // idStyle.
            edit.materialDto = new MaterialDto { Styles = new Dictionary<string, MaterialList>() };
            edit.AddStyle();
            edit.AddMoldMatList();
            // Records the model's starting materials under the asset's Guid before the style's
            // material list is built from the same transform.
            upload.GetInitialMat(asset.Guid, upload.model.transform);
            edit.AddMaterialList(edit.moldMatList[edit.idStyle], upload.model.transform);
            // Selects by material name, so it must match the name set in ColouredCube.
            edit.SetCurSelectMat("Wood");

            ModelEditHelper.SetMatBase(edit.selected, Color.red);
            // Copies the edited material into the style before AddStep records it. The red base
            // colour then reads back with R = 1.
            edit.GetMaterial(edit.idStyle, false);
            ModelRedoHelper.AddStep();
            MaterialList style = edit.materialDto.Styles[edit.idStyle];
            Assert.Equal(1f, style.Materials.Single(m => m.Name == "Wood").BaseColor.R, 3);

            // Undo as the style view does it (the first undo also leaves the step just recorded),
            // on the style's own history; ModelRedoHelper.StepRollBack adds the plan view's
            // clean-up, which needs the plan's walls and vertices in the scene.
            UndoRedo history = ModelRedoHelper.redoDict[edit.idStyle];
            history.StepRollback(1);
            history.StepRollback(1);
            Assert.Equal(Color.white, edit.selected.color);
            // Two steps forward through ModelRedoHelper bring back the red that the two rollbacks
            // removed.
            ModelRedoHelper.StepForward();
            ModelRedoHelper.StepForward();
            Assert.Equal(Color.red, edit.selected.color);

            style.Name = "Red wood";
            // Refreshes the style's materials after the rename, before it is sent.
            edit.GetMaterial(edit.idStyle, false);
            bool saved = false;
            // An empty queue is passed; the callback sets saved once the server answers, and the
            // style then carries its server Id.
            edit.AddStyle(style, new Queue<MaterialDtoModel>(), () => saved = true);
            Assert.True(ProgramFixture.Frames(() => saved));
            Assert.False(string.IsNullOrEmpty(style.Id));

            PersonalAssetDetail detail = null;
            // Reads the asset back from the server to see that the saved style is listed with a
            // non-empty Config.
            Lanvafen.HouseBox.APIHelper.GetPersonalAssetDetail(asset.Guid, (r, s) => detail = r);
            Assert.True(ProgramFixture.Frames(() => detail != null));
            Assert.Contains(detail.Styles, s => s.Id == style.Id && !string.IsNullOrEmpty(s.Config));
        }

        /// <summary>Signs in and answers a new folder for the user's own files (its name makes each file new to the server).</summary>
        private string NewFolder()
        {
            program.SignedIn();
            // The "N" format gives 32 hex digits with no dashes, so the folder name is unique
            // within the working folder.
            string folder = Path.Combine(program.WorkingFolder, "own-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void OwnObjModelIsUploadedFromTheUploadScreenAndListed()
        {
            // The exception count is taken before the screens run, so any exception logged during
            // the upload fails the check at the end.
            int exceptions = PlayerLoopHost.Exceptions.Count;
            string folder = NewFolder();
            string obj = Path.Combine(folder, "chair.obj");
            // The first line writes the folder path into the file, so each run's contents differ.
            // The model has five vertices and two faces using the Fabric material from chair.mtl.
            File.WriteAllText(obj, "# " + folder + "\nmtllib chair.mtl\no seat\nv 0 0 0\nv 0.5 0 0\nv 0.5 0 0.4\nv 0 0 0.4\nv 0 0.45 0\nusemtl Fabric\nf 1 2 3 4\nf 1 2 5\n");
            File.WriteAllText(Path.Combine(folder, "chair.mtl"), "newmtl Fabric\nKd 0.2 0.4 0.6\n");
            // Counts before the pick; the upload must add exactly one of each.
            int uploads = program.Calls("UploadAssetFile"), adds = program.Calls("AddAsset");

            // The upload screen as the asset library's upload button opens it; "upload model" picks the file.
            UIManager ui = Singleton<UIManager>.Instance;
            ui.ShowUI(UIType.UploadResourceView);
            var view = (UploadResourceView)ui.GetController(UIType.UploadResourceView).View;
            try
            {
                // The next file pick returns this path instead of asking the user.
                FileBrowser.NextPath = obj;
                view._uploadModel.GetComponent<UIClickListener>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
                // The new file's row is the last one in the list, and it keeps the picked path.
                ResourceItem item = UploadResourceModel.Instance.ResourceItemList.Last();
                Assert.Equal(obj, item.path);
                Assert.Contains("chair", view.itemViews.Last().fileNameAndSize.text);
                // The file is new to the server: it is uploaded (with its .mtl) and added as an asset.
                Assert.True(ProgramFixture.Frames(() => !string.IsNullOrEmpty(item.guid)));
                // Both counts are compared in one tuple, so an extra or missing call of either
                // kind fails the test.
                Assert.Equal((uploads + 1, adds + 1), (program.Calls("UploadAssetFile"), program.Calls("AddAsset")));
                // The server has nothing to convert: the status asked next says processed ("正常").
                Assert.True(ProgramFixture.Frames(() => item.status == 5 && item.inHandle == "正常"));

                PersonalAssets mine = null;
                Lanvafen.HouseBox.APIHelper.GetPersonalAssets(0, 1, 20, string.Empty, 0, -1, 0, (r, s) => mine = r);
                Assert.True(ProgramFixture.Frames(() => mine != null));
                Assert.Contains(mine.Items, a => a.Id == item.guid);
                // Placed inside try, so the check runs before the screen is destroyed.
                Assert.Equal(exceptions, PlayerLoopHost.Exceptions.Count);
            }
            finally
            {
                // The upload screen is destroyed even when an assertion fails, so later tests find
                // it closed.
                ui.DestroyUI(UIType.UploadResourceView);
            }

            // A format the import can't read is refused where the model is loaded for editing.
            string max = Path.Combine(folder, "chair.max");
            File.WriteAllText(max, "not a model");
            // GetModel answers null for this file rather than throwing.
            Assert.Null(LoadModel.GetModel(max));
        }

        /// <summary>A click: each of the object's click handlers gets it, as the event system sends it.</summary>
        internal static void Press(Transform button)
        {
            // Only handlers on the object itself are called, not on its children or parents, each
            // with fresh event data.
            foreach (var handler in button.GetComponents<UnityEngine.EventSystems.IPointerClickHandler>())
            {
                handler.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            }
        }

        /// <summary>
        /// The upload screen as the model library tab shows it, with a category and then its first
        /// kind that is not a texture chosen; answers its "upload" button.
        /// </summary>
        internal static Transform UploadButton()
        {
            UIManager ui = Singleton<UIManager>.Instance;
            // The screen lives in the model library tab, which shows the middle layer (a plan's
            // design tab hides it).
            ui.uiMiddle.gameObject.SetActive(true);
            ui.ShowUI(UIType.UploadModelView);
            Transform view = ui.GetController(UIType.UploadModelView).View.transform;
            // One frame runs after the screen is shown, before its category and kind grids are
            // read.
            PlayerLoopHost.RunFrame();
            Transform categories = view.Find("classification/FirstLevelsBg/Grid");
            Transform kinds = view.Find("classification/SecondLevelsBg/Grid");
            Transform kind = null;
            // Categories are pressed in order until one shows an active kind that is not a
            // texture, so the first such kind is used.
            for (int i = 0; i < categories.childCount && kind == null; i++)
            {
                Press(categories.GetChild(i));
                kind = Enumerable.Range(0, kinds.childCount).Select(kinds.GetChild)
                    .FirstOrDefault(k => k.gameObject.activeSelf && k.GetComponent<ClassifyItem>().type != ResType.Texture);
            }
            // On failure the message reports how many categories and kinds were found.
            Assert.True(kind != null, categories.childCount + " categories, " + kinds.childCount + " kinds");
            Press(kind);
            // Callers set FileBrowser.NextPath before pressing this button.
            return view.Find("moveObj/UploadBtn");
        }

        [Fact]
        public void ObjImportedOnTheUploadScreenOpensTheEditorOnItsDetailAndMaxIsRefused()
        {
            string folder = NewFolder();
            string obj = Path.Combine(folder, "stool.obj");
            File.WriteAllText(obj, "# " + folder + "\no seat\nv 0 0 0\nv 0.4 0 0\nv 0.4 0 0.4\nv 0 0.45 0\nf 1 2 3\nf 1 2 4\n");
            string max = Path.Combine(folder, "stool.max");
            File.WriteAllText(max, "not a model");
            // Counted before both picks; only the .obj may add an upload.
            int uploads = program.Calls("UploadAssetFile");

            UIManager ui = Singleton<UIManager>.Instance;
            GameObject middle = ui.uiMiddle.gameObject;
            // Saved so the finally block puts the middle layer back as it was.
            bool middleShown = middle.activeSelf;
            try
            {
                Transform upload = UploadButton();

                FileBrowser.NextPath = max;
                Press(upload);
                // The condition never holds, so all 80 frames run, giving the refused file time to
                // open an editor if it were going to.
                ProgramFixture.Frames(() => false, 80);
                Assert.Null(ui.GetController(UIType.ModelEditView).View);

                FileBrowser.NextPath = obj;
                Press(upload);
                Assert.True(ProgramFixture.Frames(() => ui.GetController(UIType.ModelEditView).View != null));
                // The editor works on the new model's detail, which the upload then fills with its file.
                Assert.Same(UploadModelManager.Instance.personalAssetDetail, AssetEditorHelper.AssetDetail);
                Assert.True(ProgramFixture.Frames(() => !string.IsNullOrEmpty(UploadModelManager.Instance.personalAssetDetail.File?.Guid)));
                // Exactly one upload across both picks shows the .max file sent nothing.
                Assert.Equal(uploads + 1, program.Calls("UploadAssetFile"));
            }
            finally
            {
                // The editor opened on its style and material panels.
                foreach (UIType screen in new[] { UIType.MatEditView, UIType.MatSettingView, UIType.ModelStyleEditView, UIType.ModelEditView, UIType.UploadModelView })
                {
                    // Destroys every screen the editor may have opened, so the next test starts
                    // without them.
                    ui.DestroyUI(screen);
                }
                middle.SetActive(middleShown);
            }
        }
    }
}
