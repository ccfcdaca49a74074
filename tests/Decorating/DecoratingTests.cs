using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

namespace Lanvafen.Tests.Decorating
{
    /// <summary>
    /// Decorating a room from the editor's 3D view: camera views, goods, surfaces, lighting,
    /// pictures and VR. Each test starts from a new plan with one 4 m x 3 m room drawn in 2D and
    /// the 3D house built from it, as the editor does when it goes to decorating.
    /// </summary>
    [Collection("Program")]
    public class DecoratingTests
    {
        private readonly ProgramFixture program;
        private static string housePlanId;

        public DecoratingTests(ProgramFixture program)
        {
            this.program = program;
            House();
        }

        private static CameraControl Cameras => CameraControl.Instance;

        /// <summary>
        /// A new plan, one room drawn wall by wall, then the 3D house built and shown in bird view
        /// (the steps of GlobalFunc.OpenPlan, the drawing tools and MiniController.GoDecorate).
        /// </summary>
        private static void House()
        {
            if (housePlanId != null && HousePlanHelper.PlanInfo?.Id == housePlanId && Common.CurPlan?.planid == housePlanId)
            {
                return;
            }
            // The design tab, as "start design" opens it (closing the last plan leaves it).
            if (TabpageManager.currentTabpage != Tabpage.PlanDesign) TabpageManager.Create(Tabpage.PlanDesign, null);
            // GlobalFunc.OpenPlan without its screens (their prefabs are not written).
            HousePlanHelper.Create();
            Singleton<DataController>.Instance.CheckInit(HousePlanHelper.PlanInfo.Id);
            EventDispatcher.TriggerEvent<string>(MyEventType.CreatePlan, HousePlanHelper.PlanInfo.Id);
            Cameras.SetCameraView(CameraView.LayoutView);
            FieldInfo state = typeof(LineDraw).GetField("state", BindingFlags.NonPublic | BindingFlags.Static);
            state.SetValue(null, DrawState.drawline);
            var corners = new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3), new Vector2(0, 3) };
            for (int i = 0; i < 4; i++)
            {
                Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(corners[i], corners[(i + 1) % 4]));
            }
            Singleton<DataGenerator>.Instance.Generate();
            state.SetValue(null, DrawState.none);

            // The decorating menu and the sun-position view, as opening a plan shows them.
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateView);
            Singleton<UIManager>.Instance.ShowUI(UIType.SetSunView);
            ((MiniController)Singleton<UIManager>.Instance.GetController(UIType.MiniView)).ChangeToDecorate();
            string id = HousePlanHelper.PlanInfo.Id;
            EventDispatcher.TriggerEvent<string>(MyEventType.SelectPlan, id);
            EventDispatcher.TriggerEvent(MyEventType.Load3DData);
            Assert.True(ProgramFixture.Frames(() => Common.CurPlan?.planid == id && Common.CurPlan.roomsmanager.Rooms.Count > 0));
            ProgramFixture.Frames(() => false, 20);
            Vector3 center = Vector3.zero, wander = Vector3.zero, room = Vector3.zero, size = Vector3.zero;
            MiniModel.Calcule(ref center, ref wander, ref room, ref size);
            Cameras.CorrectCamera(center, wander, room, size);
            Cameras.SwitchCameraView(CameraView.BirdView);
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == CameraView.BirdView));
            housePlanId = id;
        }

        private static Room LivingRoom => Common.CurPlan.roomsmanager.Rooms.First(r => r.roomtype != RoomsType.DefaultSpace);

        private static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
        {
            Assert.True((expected - actual).magnitude < tolerance, "expected " + expected.ToString("F3") + ", got " + actual.ToString("F3"));
        }

        private static void SwitchTo(CameraView view)
        {
            Cameras.SwitchCameraView(view);
            Assert.True(ProgramFixture.Frames(() => Cameras.CurrentView == view && !Cameras.easingCamera.gameObject.activeSelf));
        }

        [Fact]
        public void CameraViewsMoveTheCameraAndTheViewState()
        {
            var cc = Cameras;
            var steps = new (CameraView view, ViewState state, bool orthographic)[]
            {
                (CameraView.TopView, ViewState.VTopView, true),
                (CameraView.BottomView, ViewState.VBottomView, true),
                (CameraView.RoamingView, ViewState.VFspView, false),
                (CameraView.BirdView, ViewState.VOverlook, false),
                (CameraView.LayoutView, ViewState.VLayoutView, true),
                (CameraView.BirdView, ViewState.VOverlook, false),
            };
            // The views are fitted to the house as going to decorating does (MiniController.GoDecorate).
            Vector3 center = Vector3.zero, wander = Vector3.zero, room = Vector3.zero, size = Vector3.zero;
            MiniModel.Calcule(ref center, ref wander, ref room, ref size);
            cc.CorrectCamera(center, wander, room, size);
            foreach (var step in steps)
            {
                CameraView last = cc.CurrentView;
                SwitchTo(step.view);
                Camera camera = cc.GetCamera(step.view);
                Assert.Equal(last, cc.LastView);
                Assert.Equal(step.state, Main.CurState);
                Assert.True(camera.gameObject.activeInHierarchy);
                Assert.False(cc.GetCamera(last).gameObject.activeInHierarchy);
                Assert.True(step.orthographic == camera.orthographic, step.view + " orthographic: " + camera.orthographic);
                // The easing camera ends where the new camera stands, with its projection.
                Assert.Equal(camera.transform.position, cc.easingCamera.transform.position);
                Assert.Equal(camera.projectionMatrix, cc.easingCamera.projectionMatrix);
                Assert.Equal(step.view != CameraView.LayoutView, cc.IsDecorViewport);
            }
            // Top and bottom views stand over the middle of the house; the bottom view picks
            // ceilings only.
            Assert.Equal((center.x, center.z), (cc.GetCamera(CameraView.TopView).transform.position.x, cc.GetCamera(CameraView.TopView).transform.position.z));
            SwitchTo(CameraView.BottomView);
            Assert.Equal(1 << 14, PickerManager.LayerMask);

            // Close-up view puts the sun out and picks what its camera draws. Leaving it refreshes
            // the tools bar, a screen whose prefab is not written, so the view is put back by hand.
            SwitchTo(CameraView.GoodsView);
            Light sun = GameObject.Find(HouseType.House + "/Lights/Sun").GetComponentInChildren<Light>();
            Assert.Equal(0f, sun.intensity);
            Assert.Equal(cc.GetCamera(CameraView.GoodsView).cullingMask, PickerManager.LayerMask);
            cc.transform.Find(CameraView.GoodsView.ToString()).gameObject.SetActive(false);
            cc.CurrentView = CameraView.TopView;
            cc.SetCameraView(CameraView.BirdView);
            EventDispatcher.TriggerEvent(MyEventType.ChangeSunIntensity);

            // The mobile view locks the state: the camera still switches, the state does not.
            Main.CurState = ViewState.VMobileView;
            SwitchTo(CameraView.RoamingView);
            Assert.Equal(ViewState.VMobileView, Main.CurState);
            Main.CurState = ViewState.VFspView;
            SwitchTo(CameraView.BirdView);
            Assert.Equal(ViewState.VOverlook, Main.CurState);
        }

        /// <summary>
        /// A goods item from the library (floor furniture, layer 10) and the model its bundle
        /// would give: bundles can't load here, so the model is built as the loader hands it over
        /// (inactive, in DecorateManager.newobj) - a 2 m x 0.8 m x 0.9 m box, the collider on its root.
        /// </summary>
        private static GoodsItem Goods(int id, string name, int sortId)
        {
            var model = new GameObject(name);
            var body = new GameObject("body");
            body.transform.SetParent(model.transform, false);
            body.transform.localPosition = new Vector3(0, 0.4f, 0);
            body.transform.localScale = new Vector3(2f, 0.8f, 0.9f);
            body.AddComponent<MeshFilter>().sharedMesh = CubeMesh();
            body.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            var box = model.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 0.4f, 0);
            box.size = new Vector3(2f, 0.8f, 0.9f);
            model.SetActive(false);
            DecorateManager.newobj = model;
            return new GoodsItem
            {
                Id = id, Name = name, Layer = LayerMask.LayerToName(10), ResType = 19, Bundle = name, StyleId = "style-" + name,
                SortId = sortId, Size = (IVector3)new Vector3(200, 80, 90), Parts = new List<GoodsItem>(),
            };
        }

        private static Mesh CubeMesh()
        {
            var mesh = new Mesh();
            var v = new List<Vector3>();
            for (int i = 0; i < 8; i++) v.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
            mesh.vertices = v.ToArray();
            mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
            mesh.RecalculateBounds();
            return mesh;
        }

        /// <summary>
        /// Drops the goods where the pointer is (the middle of the screen), from a camera looking
        /// down on the room, as dragging from the library does once the model is loaded.
        /// </summary>
        private static DecorateItem Place(GoodsItem goods, Vector3 at)
        {
            Camera camera = Camera.main;
            camera.transform.position = at + Vector3.up * 2.5f;
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            var creator = new ItemCreator();
            Assert.Equal("sucess", creator.BeginDecorateItem(goods, camera.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0))));
            ProgramFixture.Frames(() => false, 5);
            return creator.newitem;
        }

        [Fact]
        public void FurnitureIsPlacedMovedTurnedDeletedRestoredAndReplaced()
        {
            SwitchTo(CameraView.BirdView);
            DecorateManager dm = Common.DM;
            DecorateItem sofa = Place(Goods(9001, "sofa", 501), new Vector3(2, 0, 1.5f));
            Assert.Same(sofa, dm.FindAItem(sofa.itemid));
            Assert.Equal(LivingRoom.roomname, sofa.itemroomname);
            GameObject obj = sofa.itemgameobj;
            Assert.True(obj.activeInHierarchy);
            Near(new Vector3(2, 0, 1.5f), obj.transform.position);
            var component = obj.GetComponent<BaseItemComponent>();

            // Move to a given point (as alignment does: the target in Givenpos), then turn by 90°.
            typeof(BaseItemComponent).Assembly.GetType("WELDAREX.Extand.GameobjectTransBehavious")
                .GetField("Givenpos", BindingFlags.Public | BindingFlags.Static).SetValue(null, new Vector3(2, 0, 1));
            component.Behavice2Command(ObjBehaviour.Trans, "Given");
            ProgramFixture.Frames(() => false, 5);
            Near(new Vector3(2, 0, 1), obj.transform.position);
            component.Behavice2Command(ObjBehaviour.Rotate, 90f);
            ProgramFixture.Frames(() => false, 60);
            Assert.Equal(90f, obj.transform.eulerAngles.y, 1);

            // Delete, then undo the delete: the same object comes back where it was.
            component.Behavice2Command(ObjBehaviour.Remove, 0);
            ProgramFixture.Frames(() => false, 5);
            Assert.Null(dm.FindAItem(sofa.itemid));
            Assert.False(obj.activeInHierarchy);
            EventDispatcher.TriggerEvent(MyEventType.Undo);
            ProgramFixture.Frames(() => false, 5);
            Assert.Same(sofa, dm.FindAItem(sofa.itemid));
            Assert.True(obj.activeInHierarchy);
            Near(new Vector3(2, 0, 1), obj.transform.position);

            // Replace with another sofa of the same category: the replacement screen raises
            // ReplaceGoodItem for the picked item; the new one takes its place.
            // The release that ended the drop is not a click; the next click picks the sofa.
            InputManager.Instance.PickObject(obj);
            Assert.Null(GameobjectManager.Furniture);
            InputManager.Instance.PickObject(obj);
            Assert.Same(sofa, GameobjectManager.Furniture.decitem);
            GoodsItem other = Goods(9002, "sofa2", 501);
            EventDispatcher.TriggerEvent(MyEventType.ReplaceGoodItem, other);
            ProgramFixture.Frames(() => false, 5);
            DecorateItem replaced = LivingRoom.decorateplan.decorateitems.Single(i => i.itemgoodsid == "9002");
            Assert.Null(dm.FindAItem(sofa.itemid));
            Assert.Equal(LivingRoom.roomname, replaced.itemroomname);
            Near(new Vector3(2, 0, 1), replaced.itemgameobj.transform.position);
        }

        [Fact]
        public void OneKeyDecorationLaysASampleRoomsGoodsInTheRoom()
        {
            SwitchTo(CameraView.BirdView);
            Room room = LivingRoom;
            DecorateItem placed = Place(Goods(9003, "armchair", 502), new Vector3(3, 0, 2));
            Vector3 at = placed.itemgameobj.transform.position;

            // The sample: this plan as saved, its living room holding the armchair alone.
            HousePlan sample = Helper.Clone(HousePlanHelper.Plan);
            sample.DecorateList.RemoveAll(g => g.GoodsId != "9003");
            Goods(9003, "armchair", 502); // the model the loader hands over for the armchair laid again
            QuickDecorateData.CopyRoomDecorate(room.roomname, room.roomname, sample);
            // The room is cleared, the sample's goods laid, then the one-key pass that keeps doors
            // free (AKeyDecorate) runs and the room leaves one-key mode.
            Assert.True(ProgramFixture.Frames(() => room.decorateplan.decorateitems.Count == 1 && room.decorateplan.decorateitems[0] != placed
                && room.decorateplan.decorateitems[0].itemgameobj && !room.decorateplan.AKeyDecorate, 600));
            DecorateItem chair = room.decorateplan.decorateitems[0];
            Assert.Equal("9003", chair.itemgoodsid);
            Assert.False(placed.itemgameobj);
            Assert.Equal(new[] { "9003" }, HousePlanHelper.DecorateList(room.roomname).Select(g => g.GoodsId));
            // Placed again from its place relative to the room (kept to the wall it stands by).
            Near(at, chair.itemgameobj.transform.position, 0.1f);
        }

        [Fact]
        public void LightsSunAmbientAndQuality()
        {
            // A point light added where the pointer is, on the floor of the room below the camera.
            Camera camera = Camera.main;
            camera.transform.position = new Vector3(2, 2.5f, 1.5f);
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            InputHost.MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            var lights = ISingleton<LightManager>.Instance.PlanLights[housePlanId];
            int before = lights.Values.Sum(l => l.Count);
            // The point light's prefab is not written: its model arrives as the loader hands one
            // over (DecorateManager.newobj), a light in a child as the prefab holds it.
            var bulb = new GameObject("point");
            new GameObject("Point Light").AddComponent<Light>().transform.SetParent(bulb.transform, false);
            bulb.AddComponent<SphereCollider>().radius = 0.1f;
            bulb.SetActive(false);
            DecorateManager.newobj = bulb;
            EventDispatcher.TriggerEvent<int>(MyEventType.CreateLighting, 0);
            ProgramFixture.Frames(() => false, 10);
            Assert.Equal(before + 1, lights.Values.Sum(l => l.Count));
            Assert.True(lights.ContainsKey(LivingRoom.roomname));

            // The sun: the position set in the sun view turns it (along +x: yaw 270; from -x: 90).
            HousePlanHelper.Plan.SunLight = null;
            Singleton<UIManager>.Instance.ShowUI(UIType.SetSunView);
            Transform sun = GameObject.Find(HouseType.House + "/Lights/Sun").transform;
            Assert.Equal(new Vector2(1, 0), (Vector2)HousePlanHelper.Plan.SunLight.Position);
            Assert.Equal(270f, sun.GetComponentInChildren<Light>().transform.eulerAngles.y, 2);
            var view = (SetSunView)Singleton<UIManager>.Instance.GetController(UIType.SetSunView).View;
            view.SetPos(new Vector2(Mathf.Cos(Mathf.PI), Mathf.Sin(Mathf.PI)));
            Assert.Equal(90f, sun.GetComponentInChildren<Light>().transform.eulerAngles.y, 2);

            // Ambient brightness goes from Main's event to LightManager.SetAmbient.
            EventDispatcher.TriggerEvent<float>(MyEventType.ChangeAmbientBrightness, 0.35f);
            Assert.Equal(Color.white * 0.35f, RenderSettings.ambientLight);

            // Quality: low turns ambient occlusion and reflections off, high back on, and the
            // choice is kept in the configuration. Bird, top and bottom views lock it low; the
            // other views bring the saved choice back.
            SwitchTo(CameraView.RoamingView);
            EnvironmentHelper.Profile.TryGetSettings(out AmbientOcclusion ao);
            EnvironmentHelper.Profile.TryGetSettings(out ScreenSpaceReflections ssr);
            EnvironmentHelper.SetQuality(Quality.Low);
            Assert.Equal((Quality.Low, false, false, "Low"), (EnvironmentHelper.Quality, ao.active, ssr.active, ConfigHelper.GetConfigValue("Quality", "High")));
            EnvironmentHelper.SetQuality(Quality.High);
            Assert.Equal((Quality.High, true, true, "High"), (EnvironmentHelper.Quality, ao.active, ssr.active, ConfigHelper.GetConfigValue("Quality", "High")));
            SwitchTo(CameraView.BirdView);
            EnvironmentHelper.SetQuality(Quality.Medium);
            Assert.Equal((Quality.Low, false, false, "Medium"), (EnvironmentHelper.Quality, ao.active, ssr.active, ConfigHelper.GetConfigValue("Quality", "High")));
            SwitchTo(CameraView.RoamingView);
            Assert.Equal((Quality.Medium, true, false), (EnvironmentHelper.Quality, ao.active, ssr.active));
            EnvironmentHelper.SetQuality(Quality.High);
            SwitchTo(CameraView.BirdView);
        }

        [Fact]
        public void VRWithoutAHeadsetDoesNothing()
        {
            var cc = Cameras;
            SwitchTo(CameraView.BirdView);
            InputManager.Instance.PickObjectClear();
            PlayerLoopHost.Exceptions.Clear();
            Assert.True(string.IsNullOrEmpty(UnityEngine.XR.XRSettings.loadedDeviceName));

            // Alt+V asks for the VR view: with no headset loaded the view and state stay.
            InputHost.SetKey(KeyCode.LeftAlt, true);
            InputHost.PressOnce(KeyCode.V);
            ProgramFixture.Frames(() => false, 5);
            InputHost.SetKey(KeyCode.LeftAlt, false);
            cc.SwitchCameraView(CameraView.VRView);
            ProgramFixture.Frames(() => false, 5);
            Assert.Equal((CameraView.BirdView, ViewState.VOverlook, false), (cc.CurrentView, Main.CurState, Application.runInBackground));

            // The controllers' picking, with no tracked device behind them, picks nothing.
            VRPicker picker;
            using (PlayerLoopHost.LoadingScene())
            {
                var rig = new GameObject("VRPicker");
                var left = new GameObject("Controller (left)");
                var right = new GameObject("Controller (right)");
                left.transform.SetParent(rig.transform, false);
                right.transform.SetParent(rig.transform, false);
                left.AddComponent<SteamVR_TrackedObject>();
                picker = rig.AddComponent<VRPicker>();
                picker.leftController = left.AddComponent<SteamVR_TrackedController>();
                picker.rightController = right.AddComponent<SteamVR_TrackedController>();
                picker.RightTrackdeObjec = right.AddComponent<SteamVR_TrackedObject>();
                picker.leftLaser = left.AddComponent<SteamVR_LaserPointer>();
                picker.menuMap = new GameObject("menuMap");
                picker.leftMenuMap = new GameObject("leftMenuMap");
                picker.rightHint = new GameObject("rightHint");
                picker.leftHint = new GameObject("leftHint");
            }
            GameObject picked = PickerManager.HitObj;
            ProgramFixture.Frames(() => false, 30);
            Assert.Equal(picked, PickerManager.HitObj);
            Assert.Null(GameobjectManager.Curpickedobj);
            Assert.Equal(CameraView.BirdView, cc.CurrentView);
            Assert.Empty(PlayerLoopHost.Exceptions);
            UnityEngine.Object.Destroy(picker.gameObject);
            ProgramFixture.Frames(() => false, 2);
        }

        [Fact]
        public void ScreenshotAndPanoramaAreUploaded()
        {
            program.SignedIn();
            bool? saved = null;
            HousePlanHelper.Submit(ok => saved = ok);
            Assert.True(ProgramFixture.Frames(() => saved.HasValue) && saved.Value);
            var plan = program.Server.Store.Plans.Single(p => p.Id == HousePlanHelper.Plan.Id);

            // A screenshot of the asked size (blank: nothing renders), uploaded as an effect picture.
            Texture2D shot = MenuBarBehaviour.CaptureCamera(Camera.main, new Rect(0, 0, 1280, 720));
            Assert.Equal((1280, 720), (shot.width, shot.height));
            EffectPicture uploaded = null;
            Singleton<PlanEffectModel>.Instance.UploadPicture(shot.EncodeToJPG(90), "客厅", null, (old, p) => uploaded = p);
            Assert.True(ProgramFixture.Frames(() => uploaded != null));
            var picture = plan.Pictures.Single(p => (int)p["Id"] == uploaded.Id);
            Assert.Equal("HD", (string)picture["Size"]);
            Assert.Equal((1280, 720), Stored((string)picture["Picture"]));

            // A panorama: six faces a quarter of 3072 around, shown on the preview sky box and
            // uploaded with a 1920 x 1080 preview.
            Texture2D[] faces = TextureHelper.PanoramaCapture(PanoramaLayoutType.SixSided, PanoramaSizeType._3K);
            Assert.Equal(6, faces.Length);
            Assert.All(faces, f => Assert.Equal((768, 768), (f.width, f.height)));
            var preview = new GameObject("PanoramaManager").AddComponent<PanoramaManager>();
            preview.cubeFacelMaterial = new Material(Shader.Find("Skybox/6 Sided"));
            preview.StartSixPicutre(faces[0], faces[1], faces[2], faces[3], faces[4], faces[5]);
            Material sky = preview.GetComponent<Skybox>().material;
            Assert.Same(faces[0], sky.GetTexture("_LeftTex"));
            Assert.Same(faces[4], sky.GetTexture("_FrontTex"));

            int count = plan.Pictures.Count;
            MenuBarBehaviour.UploadPanoramaPicture(faces, 0, 1, "3K");
            // The server answers once the picture is complete (its link is set last).
            Assert.True(ProgramFixture.Frames(() => plan.Pictures.Count == count + 1 && plan.Pictures.Last()["Link"] != null));
            var pano = plan.Pictures.Last();
            Assert.Equal(("3K", 1, 6), ((string)pano["Size"], (int)pano["PanoType"], ((Newtonsoft.Json.Linq.JArray)pano["PanoImgs"]).Count));
            Assert.Equal((768, 768), Stored((string)pano["PanoImgs"][0]));
            Assert.Equal((1920, 1080), Stored((string)pano["Thumb"]));
            UnityEngine.Object.Destroy(preview.gameObject);
        }

        /// <summary>
        /// A finish in the library: an asset with one style, public, of the texture type.
        /// The server stand-in holds no art, so loading its bundle fails and the program uses its
        /// own fallback material for surface finishes.
        /// </summary>
        private string LibraryFinish(string name)
        {
            var asset = new LanvafenServer.Asset { Guid = Guid.NewGuid().ToString("N"), Number = 1, Owner = "library", Modified = DateTime.Now };
            asset.Fields["accesslevel"] = 2;
            asset.Fields["size"] = "(60, 60, 1)";
            asset.Fields["angle"] = "(0, 0, 0)";
            asset.Fields["attributes"] = string.Empty;
            asset.Fields["category"] = 0;
            asset.Fields["attachlayer"] = 0;
            var style = new LanvafenServer.AssetStyle { Guid = Guid.NewGuid().ToString("N"), AssetGuid = asset.Guid, Flag = "1", Modified = DateTime.Now };
            style.Fields["name"] = name;
            style.Fields["type"] = WebConfigHelper.Category.Attributes.First(a => a.Alias == "CombinationCategory").Options.First(o => o.Alias == "Texture").Id;
            style.Fields["attributes"] = string.Empty;
            asset.Styles.Add(style);
            program.Server.Store.Assets.Add(asset);
            bool synced = false;
            AssetHelper.SyncAssetDetail(new Lanvafen.HouseBox.Models.AssetItem { Id = style.Guid, Flag = style.Flag }, d => synced = true);
            Assert.True(ProgramFixture.Frames(() => synced));
            return style.Guid;
        }

        /// <summary>
        /// Drops a finish from the library along the ray, as dragging it onto a surface does, and
        /// answers the surface item made.
        /// </summary>
        private static TextureItem Finish(string styleId, int layer, Ray ray)
        {
            var goods = new GoodsItem
            {
                Id = 9100 + layer, Name = "finish", Layer = LayerMask.LayerToName(layer), ResType = 1, Bundle = "finish", StyleId = styleId,
                SortId = 300 + layer, Size = (IVector3)new Vector3(60, 60, 1), Parts = new List<GoodsItem>(),
            };
            var creator = new ItemCreator();
            Assert.Equal("sucess", creator.BeginDecorateItem(goods, ray));
            Assert.True(ProgramFixture.Frames(() => (creator.newitem as TextureItem)?.itemmat != null));
            return (TextureItem)creator.newitem;
        }

        [Fact]
        public void FinishOnTheFloorAndItsMaterial()
        {
            program.SignedIn();
            SwitchTo(CameraView.BirdView);
            string tile = LibraryFinish("tile");

            // The floor, seen from above.
            TextureItem floor = Finish(tile, 10, new Ray(new Vector3(2, 2.5f, 1.5f), Vector3.down));
            Assert.Equal("FloortileItem", floor.GetType().Name);
            Assert.Equal("floor_" + LivingRoom.roomname, floor.itemframobj.name);
            Assert.Same(floor.itemmat, floor.itemframobj.GetComponent<Renderer>().sharedMaterial);

            // The material's settings change what is drawn and what is saved.
            var model = new IMaterial();
            var control = new MaterialControl(floor.itemmat, model);
            control.Metallic(0.4f);
            control.Smoothness(0.7f);
            Assert.Equal((0.4f, 0.7f), (floor.itemmat.GetFloat("_Metallic"), floor.itemmat.GetFloat("_Glossiness")));
            Assert.Equal((0.4f, 0.7f), (model.Metallic, model.Smoothness));
        }

        [Fact]
        public void FinishOnAWallFace()
        {
            program.SignedIn();
            SwitchTo(CameraView.BirdView);
            string paint = LibraryFinish("paint");
            // The layout view empties the wall faces; going (back) to decorating rebuilds them
            // (MiniController.GoDecorate).
            ((MiniController)Singleton<UIManager>.Instance.GetController(UIType.MiniView)).ChangeToDecorate();

            // The east wall's inner face (a face under PlanRoot's WallsSurfaces), seen from the room.
            TextureItem wall = Finish(paint, 12, new Ray(new Vector3(2, 1.2f, 1.5f), Vector3.right));
            Assert.Equal("WallpaperItem", wall.GetType().Name);
            // The item stands for the wall (under the house's Walls); the room's face of it that
            // was hit, under WallsSurfaces, draws the finish.
            Assert.Equal(("Walls", "BK"), (wall.itemgameobj.transform.parent.name, wall.itemwf));
            GameObject face = LivingRoom.WallFaces.Single(f => f.wallid == wall.itemframe).faceobj;
            Assert.Equal((12, "bk"), (face.layer, face.name));
            Assert.True(DecorateManager.IsWallFace(face));
            Assert.Same(wall.itemmat, face.GetComponent<Renderer>().sharedMaterial);
            Assert.Equal(4f, face.GetComponent<Renderer>().bounds.center.x, 0.2f);

            // The plan's saved model records the finish on that wall face.
            Goods saved = HousePlanHelper.Plan.DecorateList.Single(g => g.Id == wall.itemid);
            Assert.Equal((paint, 12, wall.itemframe, wall.itemwf), (saved.StyleId, saved.Layer, saved.AttachId, saved.Param.Split(';')[0]));
        }

        private (int, int) Stored(string link)
        {
            var file = program.Server.Store.Files[link.Substring(link.LastIndexOf('/') + 1)];
            var texture = new Texture2D(2, 2);
            Assert.True(texture.LoadImage(file.Data));
            Assert.All(texture.GetPixels32(), c => Assert.True(c.r < 8 && c.g < 8 && c.b < 8));
            return (texture.width, texture.height);
        }
    }
}
