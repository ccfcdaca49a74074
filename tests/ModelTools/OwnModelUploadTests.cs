/*
 * Drives own-model uploads through the program's screens while signed in. The first test passes
 * two files through my goods, the upload list, the model editor and the style screen. It then
 * searches the goods library for both and places the taller one in a new 3D room plan to check its
 * size. The second test imports two files through ModelToolsTests.UploadButton and presses the
 * size step's button for each, checking that each becomes an asset of its own width. Both tests
 * compare exception counts taken at the start, and close screens, plans and the middle layer in
 * finally blocks.
 */
using System.IO;
using System.Linq;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lanvafen.Tests.ModelTools
{
    /// <summary>
    /// Own .obj models: uploaded from my goods (the home screen's model library, its add button,
    /// the upload list's edit) or imported on the upload screen, through the model editor, its size
    /// step and the style screen.
    /// </summary>
    [Collection("Program")]
    public class OwnModelUploadTests
    {
        private readonly ProgramFixture program;

        public OwnModelUploadTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// Casts the controller's current View, so it throws when the screen shown is of another
        /// type.
        /// </summary>
        private static T Shown<T>(UIType type) where T : ViewPresenter => (T)Singleton<UIManager>.Instance.GetController(type).View;

        /// <summary>A new folder holding a flat .obj of the given width (m), depth 0.4 and height (0.45; y is up).</summary>
        private string Obj(string name, string width, string height = "0.45")
        {
            // Signs in first, so callers can upload the file right away.
            program.SignedIn();
            string folder = Path.Combine(program.WorkingFolder, "own-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string obj = Path.Combine(folder, name + ".obj");
            // Width and height are pasted into the vertex lines as written, so they must be valid
            // numbers in the file's text. The folder path in the first line makes each file's
            // contents differ.
            File.WriteAllText(obj, "# " + folder + "\no " + name + "\nv 0 0 0\nv " + width + " 0 0\nv " + width + " 0 0.4\nv 0 " + height + " 0\nf 1 2 3\nf 1 2 4\n");
            return obj;
        }

        [Fact]
        public void TwoObjsUploadedFromMyGoodsAreEditedStyledAndFoundInTheGoodsLibrary()
        {
            program.SignedIn();
            // Reads the user's info only when no workspace is known yet, and waits for its status.
            if (UserHelper.Workspace == null)
            {
                HTTPStatus? read = null;
                UserHelper.GetUserInfo(s => read = s);
                Assert.True(ProgramFixture.Frames(() => read.HasValue));
            }
            UIManager ui = Singleton<UIManager>.Instance;
            int exceptions = PlayerLoopHost.Exceptions.Count;
            // Shows the home screen only if it is not already loaded, so an open one is reused.
            if (!ui.LoadedUI(UIType.NewPurePersonalView)) ui.ShowUI(UIType.NewPurePersonalView);
            var home = Shown<NewPurePersonalView>(UIType.NewPurePersonalView);
            home.modelBtn.button.onClick.Invoke();
            // A name prefix plus 6 hex digits makes the library search match only this run's
            // goods. tall ends up holding the second, 1.8 m style's Id.
            string name = "凳" + System.Guid.NewGuid().ToString("N").Substring(0, 6), tall = null;
            try
            {
                foreach (string n in new[] { "1", "2" })
                {
                    // My goods' add button, then the upload list's "upload model" with the file.
                    Assert.True(ProgramFixture.Frames(() => ui.LoadedUI(UIType.MyGoodView)));
                    ModelToolsTests.Press(Shown<MyGoodView>(UIType.MyGoodView).transform.Find("ScrollViewBg/AddGoodBtn"));
                    var upload = Shown<UploadResourceView>(UIType.UploadResourceView);
                    // The second stands 1.8 m tall.
                    FileBrowser.NextPath = Obj("stool" + n, "0.4", n == "1" ? "0.45" : "1.8");
                    ModelToolsTests.Press(upload._uploadModel.transform);
                    ResourceItem item = UploadResourceModel.Instance.ResourceItemList.Last();
                    ResourceItemView row = upload.itemViews.Last();
                    // Waits for the row's status and button text to reach the checked values; only
                    // then is the button pressed to open the editor.
                    Assert.True(ProgramFixture.Frames(() => row.inHandle.text == "正常" && row.operationBtn.GetComponentInChildren<Text>().text == "编辑"));

                    // Its edit opens the model editor on the new asset.
                    ModelToolsTests.Press(row.operationBtn.transform);
                    // Also waits until the editor's detail belongs to this upload, not to the
                    // previous pass's asset.
                    Assert.True(ProgramFixture.Frames(() => ui.LoadedUI(UIType.ModelEditView) && UploadModelManager.Instance.personalAssetDetail.Id == item.guid));

                    // The style named and given its picture (the capture panel's local upload), then submitted.
                    var styles = Shown<ModelStyleEditView>(UIType.ModelStyleEditView);
                    styles.grid.GetComponentInChildren<ModelStyleItem>().styleNameInput.SubmitText(name + n);
                    string picture = Path.ChangeExtension(item.path, ".png");
                    // A 4 × 4 PNG beside the .obj serves as the style's picture.
                    File.WriteAllBytes(picture, new Texture2D(4, 4).EncodeToPNG());
                    styles.addRenderingBtn.onClick.Invoke();
                    // The frame lets the capture panel appear before its local upload button is
                    // pressed.
                    PlayerLoopHost.RunFrame();
                    FileBrowser.NextPath = picture;
                    styles.renderPanel.localUploadBtn.onClick.Invoke();
                    styles.submitAndExit.onClick.Invoke();
                    MaterialList style = ModelEditModel.Instance.materialDto.Styles[ModelEditModel.Instance.idStyle];
                    // Waits for the server Id and the editor to close together, so the next pass
                    // starts from my goods.
                    Assert.True(ProgramFixture.Frames(() => !string.IsNullOrEmpty(style.Id) && !ui.LoadedUI(UIType.ModelEditView)));
                    tall = style.Id;
                }

                // Both are goods of the library, found by their names.
                ui.ShowUI(UIType.MaterialLibraryView, null, new object[] { "soft" });
                var library = Shown<MaterialLibraryView>(UIType.MaterialLibraryView);
                library.searchInfoBox.searchInput.SubmitText(name);
                // The sorted names must equal exactly the two uploaded, so any other match fails.
                Assert.True(ProgramFixture.Frames(() => library.supScrollView.content.Cast<Transform>()
                    .Select(c => c.Find("Name").GetComponent<Text>().text).OrderBy(t => t).SequenceEqual(new[] { name + "1", name + "2" })));
                library.closeBtn.button.onClick.Invoke();

                // The tall one, dragged from the library into a room, stands there 1.8 m tall, the size
                // its asset is given (cm: length, width, height).
                Lanvafen.Tests.HousePlans.HousePlanTests.NewPlan(program);
                Lanvafen.Tests.HousePlans.HousePlanTests.DrawRoom(0, 0, 4, 3);
                Lanvafen.Tests.HousePlans.HousePlanTests.Go3D();
                Room room = Common.CurPlan.roomsmanager.Rooms.First(r => r.roomtype != RoomsType.DefaultSpace);
                // Dragged with the 1.8 m style's Id, the second model is placed through its
                // library card.
                DecorateItem placed = Lanvafen.Tests.Decorating.DecoratingTests.DragInto(room, Lanvafen.Tests.Decorating.DecoratingTests.LibraryCard(name + "2"), tall);
                Bounds stands = CombineMeshes.GetBounds(placed.itemgameobj);
                // The object's width 0.4, height 1.8 and depth 0.4 match within 1e-3, and its
                // bottom sits at y = 0.
                Assert.True((new Vector3(0.4f, 1.8f, 0.4f) - stands.size).magnitude < 1e-3f, stands.size.ToString("F3"));
                Assert.Equal(0f, stands.min.y, 3);
                // In centimetres, with height last: 0.4 m → 40, 0.4 m → 40, 1.8 m → 180.
                Assert.Equal(new Vector3(40, 40, 180), placed.itemsize);
                // Joining the new exceptions means a failure lists them all.
                Assert.Equal(string.Empty, string.Join("\n", PlayerLoopHost.Exceptions.Skip(exceptions)));
            }
            finally
            {
                while (Singleton<MainModel>.Instance.planInfos.Count > 0) Lanvafen.Tests.HousePlans.HousePlanTests.ClosePlan();
                ui.DestroyUI(UIType.MaterialLibraryView);
                ui.DestroyUI(UIType.UploadResourceView);
                // The model library tab closed by its close button.
                if (home.tabpages.ContainsKey(Tabpage.ModelLibrary)) ModelToolsTests.Press(home.tabpages[Tabpage.ModelLibrary].transform.Find("Close"));
            }
        }

        /// <summary>
        /// Two models imported on the upload screen one after the other: the size step's "go edit"
        /// makes each an asset of its own, of its own size, though nothing was changed there.
        /// </summary>
        [Fact]
        public void EachModelImportedOnTheUploadScreenIsAddedByItsSizeStep()
        {
            UIManager ui = Singleton<UIManager>.Instance;
            // Saved so the finally block restores the middle layer that UploadButton switches on.
            bool middleShown = ui.uiMiddle.gameObject.activeSelf;
            int exceptions = PlayerLoopHost.Exceptions.Count;
            string last = null;
            try
            {
                foreach (string width in new[] { "0.4", "1.2" })
                {
                    string obj = Obj("desk", width);
                    Transform upload = ModelToolsTests.UploadButton();
                    FileBrowser.NextPath = obj;
                    ModelToolsTests.Press(upload);
                    Assert.True(ProgramFixture.Frames(() => ui.GetController(UIType.ModelEditView).View != null));
                    PersonalAssetDetail asset = UploadModelManager.Instance.personalAssetDetail;
                    Assert.True(ProgramFixture.Frames(() => !string.IsNullOrEmpty(asset.File?.Guid)));

                    Shown<ModelEditView>(UIType.ModelEditView).adjustSizeBtn.onClick.Invoke();
                    Transform size = Shown<AdjustOrientationView>(UIType.AdjustOrientationView).transform.Find("AdjustSizePanel");
                    // Five frames let the size panel settle before the count is taken and its
                    // button pressed.
                    ProgramFixture.Frames(() => false, 5);
                    int added = program.Calls("AddAsset");
                    ModelToolsTests.Press(size.Find("bg/goEditBtn"));
                    Assert.True(ProgramFixture.Frames(() => !string.IsNullOrEmpty(asset.Id)));
                    Assert.Equal(added + 1, program.Calls("AddAsset"));
                    Assert.NotEqual(last, asset.Id);
                    // Size is parsed and x read in centimetres: 0.4 m gives 40 and 1.2 m gives
                    // 120, to one decimal place.
                    Assert.Equal(float.Parse(width) * 100, ((Vector3)IVector3.Parse(asset.Size)).x, 1);
                    last = asset.Id;
                    // Closing the screens each pass lets the next UploadButton open them afresh.
                    foreach (UIType screen in new[] { UIType.MatEditView, UIType.MatSettingView, UIType.ModelStyleEditView, UIType.ModelEditView, UIType.UploadModelView })
                    {
                        ui.DestroyUI(screen);
                    }
                }
                Assert.Equal(string.Empty, string.Join("\n", PlayerLoopHost.Exceptions.Skip(exceptions)));
            }
            finally
            {
                // Repeats the clean-up in case a pass failed before its own clean-up ran.
                foreach (UIType screen in new[] { UIType.MatEditView, UIType.MatSettingView, UIType.ModelStyleEditView, UIType.ModelEditView, UIType.UploadModelView })
                {
                    ui.DestroyUI(screen);
                }
                ui.uiMiddle.gameObject.SetActive(middleShown);
            }
        }
    }
}
