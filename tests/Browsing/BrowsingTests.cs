using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Tests;
using Lanvafen.Tests.HousePlans;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Browsing
{
    /// <summary>
    /// Browsing screens opened from their prefabs as the program opens them, driven through their
    /// own buttons against the server stand-in.
    /// </summary>
    [Collection("Program")]
    public class BrowsingTests : IDisposable
    {
        private readonly ProgramFixture program;

        public BrowsingTests(ProgramFixture program)
        {
            this.program = program;
        }

        private static UIManager UI => Singleton<UIManager>.Instance;

        private static T Open<T>(UIType type, params object[] args) where T : ViewPresenter
        {
            UI.ShowUI(type, null, args);
            return Assert.IsType<T>(UI.GetController(type).View);
        }

        /// <summary>
        /// Saves a plan as the plan editor does (private: nothing in the program makes a plan public).
        /// </summary>
        private static HousePlanInfo SavePlan(string name, int styleId = 0, float area = 0, params string[] rooms)
        {
            HousePlanInfo saved = null;
            var info = new HousePlanInfo { Name = name, StyleId = styleId, InnerArea = area };
            var plan = new HousePlan { Rooms = rooms.Select(r => new Lanvafen.MelvoVio.Models.Room { Name = r }).ToList() };
            Lanvafen.MelvoVio.APIHelper.SaveHousePlan(info, plan, null, (r, s) => saved = r);
            Assert.True(ProgramFixture.Frames(() => saved != null));
            return saved;
        }

        private string BackOfficeFile(string name) => Path.Combine(program.Server.Store.DataFolder, name);

        /// <summary>The back office makes the saved plans public works.</summary>
        private void PublicWorks(params HousePlanInfo[] works) => File.WriteAllLines(BackOfficeFile("works.txt"), works.Select(w => w.Id));

        /// <summary>The back office's estate in the city, a layout (A户型, B户型 ...) made from each saved plan given.</summary>
        private void Estate(string name, int city, params HousePlanInfo[] layouts)
        {
            var estate = new Newtonsoft.Json.Linq.JObject { ["Id"] = 1, ["Name"] = name, ["CityId"] = city, ["Layouts"] = new Newtonsoft.Json.Linq.JArray(
                layouts.Select((p, i) => new Newtonsoft.Json.Linq.JObject { ["Id"] = i + 1, ["Name"] = (char)('A' + i) + "户型", ["PlanId"] = p.Id })) };
            File.WriteAllText(BackOfficeFile("estates.json"), new Newtonsoft.Json.Linq.JArray(estate).ToString());
        }

        public void Dispose()
        {
            File.Delete(BackOfficeFile("works.txt"));
            File.Delete(BackOfficeFile("estates.json"));
        }

        private static void Click(Transform t)
        {
            UIClickListener.Get(t.gameObject).OnClick();
        }

        private static int StyleId(string name)
        {
            return WebConfigHelper.DecorStyles.Find(s => s.Name == name).Id;
        }

        /// <summary>
        /// Estate search: the search screen, with a city picked from its list and part of the name
        /// typed, suggests the estate; the full name opens it with its layouts and design works.
        /// </summary>
        [Fact]
        public void EstateSearchByCityAndNameListsTheEstateItsLayoutsAndWorks()
        {
            program.SignInNew();
            string estate = "滨江花园" + new System.Random().Next(1000, 9999);
            HousePlanInfo plan = SavePlan("江景三居", StyleId("现代"), 90);
            Estate(estate, 110100, plan);
            PublicWorks(plan);

            var search = Open<SearchView>(UIType.SearchView);
            Transform list = search.city.transform.Find("List");
            Click(list.Find("Chars/CharsGrid/B"));
            Click(list.Find("Citys/CitysGrid").Cast<Transform>().First(t => t.Find("Label").GetComponent<Text>().text == "北京"));
            Assert.Equal("北京", search.city.TextContent);

            search.search.inputField.text = estate.Substring(2);
            Transform labels = search.search.transform.Find("Labels");
            Assert.True(ProgramFixture.Frames(() => labels.gameObject.activeSelf && labels.GetComponentsInChildren<Text>().Any(t => t.text == estate)));
            Click(labels.GetComponentsInChildren<Text>().First(t => t.text == estate).transform.parent);

            var estates = Assert.IsType<EstatesView>(UI.GetController(UIType.EstatesView).View);
            Assert.Equal(estate, estates.estateName.text);
            Transform layouts = estates.transform.Find("Content/Grid/Layout/ScrollView/Grid");
            ProgramFixture.Frames(() => layouts.childCount == 1);
            Assert.Equal(1, layouts.childCount);
            Assert.Equal("A户型", layouts.GetChild(0).GetComponent<LayoutItem>().label.text);
            Assert.True(ProgramFixture.Frames(() => estates.GetComponentsInChildren<HouseItemView>().Any(c => c.nameText.text == "江景三居")));
            UI.DestroyUI(UIType.EstatesView);

            // Enter on the full name opens the estate once: its layout is listed once.
            search.search.inputField.text = estate;
            search.search.inputField.EndEdit();
            estates = Assert.IsType<EstatesView>(UI.GetController(UIType.EstatesView).View);
            Assert.True(ProgramFixture.Frames(() => estates.GetComponentsInChildren<HouseItemView>().Any(c => c.nameText.text == "江景三居")));
            Transform listed = estates.transform.Find("Content/Grid/Layout/ScrollView/Grid");
            ProgramFixture.Frames(() => listed.childCount > 1, 20);
            Assert.Equal(1, listed.childCount);
            UI.DestroyUI(UIType.EstatesView);
            UI.DestroyUI(UIType.SearchView);
        }

        /// <summary>
        /// Estate search on the newer screen: a city picked and part of the name typed list the
        /// estate; picking it lists its layouts; a layout's works are searched by keyword, and its
        /// add button starts a design from its plan.
        /// </summary>
        [Fact]
        public void NewEstateSearchListsLayoutsWhoseWorksAreSearchedByKeyword()
        {
            program.SignInNew();
            string estate = "云栖小镇" + new System.Random().Next(1000, 9999);
            // Layout A's plan: a room drawn in a new plan, saved under its name from the tools bar.
            HousePlanTests.NewPlan(program);
            HousePlanTests.DrawRoom(0, 0, 4, 3);
            int saves = program.Calls("SaveHousePlan");
            UI.GetController(UIType.ToolsView).View.transform.Find("DownTools/Save").GetComponent<Button>().onClick.Invoke();
            HousePlanTests.Answer(true, "云景三居");
            Assert.True(ProgramFixture.Frames(() => program.Calls("SaveHousePlan") > saves));
            HousePlanInfo cloud = HousePlanHelper.PlanInfo;
            HousePlanTests.ClosePlan();
            HousePlanInfo hill = SavePlan("山景两居", StyleId("现代"), 70);
            Estate(estate, 310100, cloud, hill);
            PublicWorks(cloud, hill);

            var estates = Open<NewEstatesView>(UIType.NewEstatesView);
            Func<string[]> hot = () => estates.floorItem.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<Text>().text).ToArray();
            Transform list = estates.selectAreaBtn.transform.Find("List");
            Click(list.Find("Chars/CharsGrid/S"));
            Click(list.Find("Citys/CitysGrid").Cast<Transform>().First(t => t.Find("Label").GetComponent<Text>().text == "上海"));
            // The city's estates are listed as hot ones, in place of the city last picked.
            Assert.True(ProgramFixture.Frames(() => hot().SequenceEqual(new[] { estate })));
            estates.inputField.text = estate.Substring(2);
            EstateItemInfo found = null;
            Assert.True(ProgramFixture.Frames(() => (found = estates.estateItems.FirstOrDefault(i => i.gameObject.activeSelf && i.transform.Find("Name").GetComponent<Text>().text == estate)) != null));
            Click(found.transform);
            LayoutItemView[] layouts = null;
            Assert.True(ProgramFixture.Frames(() => (layouts = estates.supScrollView.content.GetComponentsInChildren<LayoutItemView>()).Length == 2));
            Assert.Equal(new[] { "A户型", "B户型" }, layouts.Select(l => l.layoutName.text).OrderBy(n => n));
            LayoutItemView layout = layouts.First(l => l.layoutName.text == "A户型");

            layout.info.button.onClick.Invoke();
            var works = Assert.IsType<NewLayoutWorksView>(UI.GetController(UIType.NewLayoutWorksView).View);
            ShowsWorks(works.supScrollView, "云景三居");
            works.searchInputField.text = "山景";
            works.searchBtn.onClick.Invoke();
            ShowsWorks(works.supScrollView);
            UI.DestroyUI(UIType.NewLayoutWorksView);

            layout.addBtn.onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => Singleton<MainModel>.Instance.planInfos.Any(p => p.Id == cloud.Id)));
            Assert.Equal(cloud.Id, HousePlanHelper.PlanInfo.Id);
            Assert.Equal("A户型", HousePlanHelper.PlanInfo.HouseLayoutName);
            Assert.Null(UI.GetController(UIType.NewEstatesView).View);
            HousePlanTests.ClosePlan();
        }

        /// <summary>
        /// Find-design: the design search lists the public works matching the typed keyword, then
        /// narrows them by the style and area picked from its boxes; the older search page opened
        /// from the search screen lists the works with the keyword it was given.
        /// </summary>
        [Fact]
        public void FindDesignByKeywordStyleAndAreaListsTheMatchingWorks()
        {
            program.SignInNew();
            string word = "湖景" + new System.Random().Next(1000, 9999);
            // The private plan is no work, though its name holds the word.
            SavePlan(word + "私有", StyleId("中式"), 120);
            PublicWorks(SavePlan(word + "现代", StyleId("现代"), 90), SavePlan(word + "中式", StyleId("中式"), 120), SavePlan("别的方案", StyleId("现代"), 90));

            var find = Open<NewFindDesignView>(UIType.NewFindDesignView);
            // The keyword is searched before the first list (every work) is in.
            find.searchInputField.text = word;
            find.searchBtn.onClick.Invoke();
            ShowsWorks(find.supScrollView, word + "中式", word + "现代");
            Pick(find.styleDropBox, "中式");
            ShowsWorks(find.supScrollView, word + "中式");
            Pick(find.areaDropBox, "80-100㎡");
            ShowsWorks(find.supScrollView);
            Pick(find.styleDropBox, "全部");
            ShowsWorks(find.supScrollView, word + "现代");
            // The first range narrows too (it is not "all").
            Pick(find.areaDropBox, "50-80㎡");
            ShowsWorks(find.supScrollView);
            UI.DestroyUI(UIType.NewFindDesignView);

            int exceptions = PlayerLoopHost.Exceptions.Count;
            var searchView = Open<SearchView>(UIType.SearchView);
            searchView.search.inputField.text = word + "中";
            searchView.find.button.onClick.Invoke();
            var old = Assert.IsType<FindDesignView>(UI.GetController(UIType.FindDesignView).View);
            Assert.Equal(word + "中", old.search.TextContent);
            ShowsWorks(old.supScrollView, word + "中式");
            UI.DestroyUI(UIType.FindDesignView);
            UI.DestroyUI(UIType.SearchView);
            // The estate suggestions for the typed text come back after the screen closed.
            ProgramFixture.Frames(() => false, 10);
            Assert.Equal(string.Empty, string.Join("\n", PlayerLoopHost.Exceptions.Skip(exceptions)));
        }

        /// <summary>
        /// Find-design by house type and room: one bedroom (none, then the one-bedroom work made
        /// public after), two bedrooms, then a study among the rooms.
        /// </summary>
        [Fact]
        public void FindDesignByHouseTypeAndRoomListsThePlansHoldingThem()
        {
            program.SignInNew();
            string word = "房型" + new System.Random().Next(1000, 9999);
            var works = new List<HousePlanInfo> { SavePlan(word + "两居书房", StyleId("现代"), 90, "主卧", "次卧", "书房", "客厅"),
                SavePlan(word + "两居", StyleId("现代"), 80, "主卧", "次卧", "客厅"),
                SavePlan(word + "三居", StyleId("现代"), 120, "主卧", "次卧", "次卧", "书房") };
            PublicWorks(works.ToArray());

            var find = Open<NewFindDesignView>(UIType.NewFindDesignView);
            Assert.True(ProgramFixture.Frames(() => find.supScrollView.content.GetComponentsInChildren<NewWorksView>().Length > 0));
            find.searchInputField.text = word;
            Pick(find.houseTypeDropBox, "一居室");
            ShowsWorks(find.supScrollView);
            Pick(find.houseTypeDropBox, "二居室");
            ShowsWorks(find.supScrollView, word + "两居", word + "两居书房");
            Pick(find.roomDropBox, "书房");
            ShowsWorks(find.supScrollView, word + "两居书房");
            works.Add(SavePlan(word + "一居", StyleId("现代"), 50, "卧室", "客厅"));
            PublicWorks(works.ToArray());
            Pick(find.roomDropBox, "全部");
            Pick(find.houseTypeDropBox, "一居室");
            ShowsWorks(find.supScrollView, word + "一居");
            UI.DestroyUI(UIType.NewFindDesignView);
        }

        /// <summary>
        /// A layout's works list shows each work's picture: filling one row keeps the others'.
        /// </summary>
        [Fact]
        public void LayoutWorksShowEveryPicture()
        {
            program.SignInNew();
            byte[] thumb = new Texture2D(4, 4).EncodeToPNG();
            HousePlanInfo[] saved = new HousePlanInfo[2];
            for (int i = 0; i < 2; i++)
            {
                int n = i;
                var info = new HousePlanInfo { Name = "湖景" + n, EstateId = 1, HouseLayoutId = 1 };
                Lanvafen.MelvoVio.APIHelper.SaveHousePlan(info, new HousePlan(), thumb, (r, s) => saved[n] = r);
                Assert.True(ProgramFixture.Frames(() => saved[n] != null));
            }
            Estate("湖畔花园", 310100, saved[0]);
            PublicWorks(saved);
            Singleton<NewLayoutWorksModel>.Instance.searchName = string.Empty;
            Singleton<NewLayoutWorksModel>.Instance.selectId = -1;
            var works = Open<NewLayoutWorksView>(UIType.NewLayoutWorksView, new HouseLayout { Id = 1 }, 1);
            ShowsWorks(works.supScrollView, "湖景0", "湖景1");
            Func<bool> pictures = () => works.supScrollView.content.GetComponentsInChildren<NewWorksView>().All(w => w.picture.texture && w.picture.texture.width == 4);
            Assert.True(ProgramFixture.Frames(pictures));
            UI.DestroyUI(UIType.NewLayoutWorksView);
        }

        /// <summary>
        /// Waits until the list shows just the works named (in name order) and checks it does.
        /// </summary>
        private static void ShowsWorks(SupScrollView list, params string[] names)
        {
            Func<string[]> shown = () => list.content.GetComponentsInChildren<NewWorksView>().Select(w => w.workName.text).OrderBy(n => n).ToArray();
            ProgramFixture.Frames(() => shown().SequenceEqual(names));
            Assert.Equal(names, shown());
        }

        private static void Pick(DropBox box, string name)
        {
            box.transform.Find("MainToggle").GetComponent<Toggle>().isOn = true;
            Click(box.transform.Find("List").Cast<Transform>().First(t => t.gameObject.activeSelf && t.GetComponentInChildren<Text>().text == name));
        }

        /// <summary>
        /// My designs of a user just signed in; the list is read afresh, as after a sign-out.
        /// </summary>
        private static NewMyDesignView MyDesigns(int count)
        {
            Singleton<PersonalModel>.Instance.isFirstRequestDesignList = true;
            var my = Open<NewMyDesignView>(UIType.NewMyDesignView);
            Assert.True(ProgramFixture.Frames(() => Rows(my).Length == count));
            // The rows bind their buttons in Start, on the next frame.
            PlayerLoopHost.RunFrame();
            return my;
        }

        private static Transform[] Rows(NewMyDesignView my)
        {
            return my.supScrollView.content.GetComponentsInChildren<NewSingleDesignView>().Select(v => v.transform).ToArray();
        }

        private static Transform Row(NewMyDesignView my, string name)
        {
            return Rows(my).First(r => r.GetComponent<NewSingleDesignView>().info.Name == name);
        }

        private static List<HousePlanInfo> Plans(int type)
        {
            List<HousePlanInfo> plans = null;
            Lanvafen.MelvoVio.APIHelper.GetHousePlans(type, (r, s) => plans = r);
            Assert.True(ProgramFixture.Frames(() => plans != null));
            return plans;
        }

        /// <summary>
        /// Recycle bin: plans deleted from my designs are listed in the bin opened from its button;
        /// one is restored to my plans, the other deleted for good.
        /// </summary>
        [Fact]
        public void RecycleBinRestoresOnePlanAndDeletesTheOtherForGood()
        {
            program.SignInNew();
            SavePlan("回收甲");
            SavePlan("回收乙");
            var my = MyDesigns(2);
            // The second row goes; the first stays as it is.
            Transform first = Rows(my)[0];
            Click(Rows(my)[1].Find("CopyAndDelete/Delete"));
            Assert.True(ProgramFixture.Frames(() => Rows(my).Length == 1));
            Assert.Same(first, Rows(my)[0]);
            Click(first.Find("CopyAndDelete/Delete"));
            Assert.True(ProgramFixture.Frames(() => Rows(my).Length == 0));

            Click(my.recycleBin.transform);
            var bin = Assert.IsType<NewRecycleBinView>(UI.GetController(UIType.NewRecycleBinView).View);
            Func<Transform[]> items = () => bin.supScrollView.content.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            Func<string, Transform> item = name => items().First(t => t.Find("Name").GetComponent<Text>().text == name);
            Assert.True(ProgramFixture.Frames(() => items().Length == 2));
            Click(item("回收甲").Find("Recover"));
            Assert.True(ProgramFixture.Frames(() => items().Length == 1));
            Click(item("回收乙").Find("Delete"));
            Assert.True(ProgramFixture.Frames(() => items().Length == 0));

            Assert.Equal(new[] { "回收甲" }, Plans(0).Select(p => p.Name));
            Assert.Empty(Plans(1));
            Assert.True(ProgramFixture.Frames(() => Singleton<PersonalModel>.Instance.designList.Any(p => p.Name == "回收甲")));
            UI.DestroyUI(UIType.NewRecycleBinView);
            UI.DestroyUI(UIType.NewMyDesignView);
        }

        /// <summary>
        /// Construction drawing: the drawing button of a plan in my designs saves the drawing the
        /// server holds for it as a .dwg file; a plan without one saves nothing.
        /// </summary>
        [Fact]
        public void DrawingHeldForAPlanIsSavedAsDwg()
        {
            program.SignInNew();
            HousePlanInfo held = SavePlan("有图方案");
            SavePlan("无图方案");
            string drawings = Path.Combine(program.Server.Store.DataFolder, "drawings");
            Directory.CreateDirectory(drawings);
            byte[] drawing = System.Text.Encoding.ASCII.GetBytes("AC1027 drawing");
            File.WriteAllBytes(Path.Combine(drawings, held.Id + ".dwg"), drawing);
            string folder = Path.Combine(program.WorkingFolder, "export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var my = MyDesigns(2);
                FileBrowser.NextPath = folder;
                int refused = program.Calls("DownloadWorkingDrawing") + 1;
                Click(Row(my, "无图方案").Find("Drawing"));
                Assert.True(ProgramFixture.Frames(() => program.Calls("DownloadWorkingDrawing") == refused));
                FileBrowser.NextPath = folder;
                Click(Row(my, "有图方案").Find("Drawing"));
                string saved = Path.Combine(folder, "有图方案.dwg");
                Assert.True(ProgramFixture.Frames(() => File.Exists(saved)));
                Assert.Equal(drawing, File.ReadAllBytes(saved));
                Assert.Single(Directory.GetFiles(folder));
            }
            finally
            {
                FileBrowser.NextPath = null;
                File.Delete(Path.Combine(drawings, held.Id + ".dwg"));
                UI.DestroyUI(UIType.NewMyDesignView);
            }
        }

        /// <summary>
        /// Galleries: a picture of a public plan, opened from the gallery list, is downloaded by
        /// its download button to the file picked, as the picture shown.
        /// </summary>
        [Fact]
        public void GalleryPictureIsDownloadedToAFile()
        {
            program.SignInNew();
            HousePlanInfo plan = SavePlan("画廊方案", StyleId("北欧"), 60);
            PublicWorks(plan);
            var picture = new Texture2D(8, 4);
            picture.SetPixels(Enumerable.Repeat(Color.red, 32).ToArray());
            string name = "客厅效果" + new System.Random().Next(1000, 9999);
            EffectPicture uploaded = null;
            Lanvafen.MelvoVio.APIHelper.UploadEffectPicture(string.Empty, name, picture.EncodeToPNG(), "南向客厅", plan.Id, "0,0,0", "0,0,0", 0, -1, "8*4", (r, s) => uploaded = r);
            Assert.True(ProgramFixture.Frames(() => uploaded != null));

            var gallery = Open<PictureGallerysView>(UIType.PictureGallerysView);
            PictureGallerysItem item = null;
            Assert.True(ProgramFixture.Frames(() => (item = gallery.supScrollView.content.GetComponentsInChildren<PictureGallerysItem>().FirstOrDefault(i => i.effectPicture?.Name == name)) != null
                && item.GetComponentInChildren<RawImage>().texture?.width == 8));
            Click(item.transform);
            var shown = Assert.IsType<PictureGallerysItemView>(UI.GetController(UIType.PictureGallerysItemView).View);
            Assert.True(ProgramFixture.Frames(() => shown.picture.RawImageTexture?.width == 8));
            Assert.Equal("南向客厅", shown.descript.TextContent);

            string file = Path.Combine(program.WorkingFolder, name + ".jpg");
            FileBrowser.NextPath = file;
            shown.download.button.onClick.Invoke();
            var written = new Texture2D(2, 2);
            Assert.True(written.LoadImage(File.ReadAllBytes(file)));
            Assert.Equal((8, 4), (written.width, written.height));
            Assert.True(written.GetPixel(3, 2).r > 0.9f);
            shown.close.button.onClick.Invoke();
            UI.DestroyUI(UIType.PictureGallerysView);
        }

        /// <summary>
        /// Design info: the work's style is named from the category config's styles; the first
        /// picture of its gallery is shown.
        /// </summary>
        [Fact]
        public void DesignInfoNamesTheStyleOfTheWork()
        {
            program.SignInNew();
            string name = "北欧两居" + new System.Random().Next(1000, 9999);
            HousePlanInfo plan = SavePlan(name, StyleId("北欧"), 70);
            PublicWorks(plan);
            EffectPicture picture = null;
            Lanvafen.MelvoVio.APIHelper.UploadEffectPicture(string.Empty, "效果", new Texture2D(8, 4).EncodeToPNG(), string.Empty, plan.Id, "0,0,0", "0,0,0", 0, -1, "8*4", (r, s) => picture = r);
            Assert.True(ProgramFixture.Frames(() => picture != null));
            DesignWorks works = null;
            Lanvafen.MelvoVio.APIHelper.GetDesignWorks(0, 0, keyword: name, onComplete: (r, s) => works = r);
            Assert.True(ProgramFixture.Frames(() => works != null));
            DesignWork work = Assert.Single(works.Items);

            var info = Open<DesignInfoView>(UIType.DesignInfoView, new DesignWorkInfo { Id = work.Id, Name = work.Name, Gallerys = new List<EffectPicture> { picture } });
            Assert.True(ProgramFixture.Frames(() => info.style.text.Contains("北欧")));
            // Its first picture is shown, from the server's picture path.
            Assert.True(ProgramFixture.Frames(() => info.picture.RawImageTexture?.width == 8));
            Assert.Equal(name, info.infoName.text);
            UI.DestroyUI(UIType.DesignInfoView);
        }

        /// <summary>
        /// Comments: a rating given by its stars without any text is sent and accepted.
        /// </summary>
        [Fact]
        public void RatingWithoutTextIsAccepted()
        {
            program.SignInNew();
            string guid = Guid.NewGuid().ToString("N");
            var comment = Open<CommentView>(UIType.CommentView, new Lanvafen.HouseBox.Models.AssetItem { Id = guid, Name = "北欧沙发" }, true);
            comment.fourStar.isOn = true;
            comment.submitBtn.onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => UI.GetController(UIType.CommentView).View == null));
            var stored = program.Server.Store.Comments.Single(c => (string)c["Guid"] == guid);
            Assert.Equal(4, (int)stored["Rating"]);
            Assert.Equal(string.Empty, (string)stored["Content"]);
        }

        /// <summary>
        /// The other browsing screens open from their prefabs as their callers open them, with no
        /// error logged.
        /// </summary>
        [Fact]
        public void OtherBrowsingScreensOpenFromTheirPrefabs()
        {
            program.SignInNew();
            var errors = new List<string>();
            Application.LogCallback log = (m, st, t) => { if (t == LogType.Error || t == LogType.Exception) errors.Add(m); };
            Application.logMessageReceived += log;
            try
            {
                HousePlanInfo plan = SavePlan("效果图方案");
                EffectPicture uploaded = null;
                var picture = new Texture2D(4, 4);
                Lanvafen.MelvoVio.APIHelper.UploadEffectPicture(string.Empty, "卧室效果", picture.EncodeToPNG(), string.Empty, plan.Id, "0,0,0", "0,0,0", 0, -1, "4*4", (r, s) => uploaded = r);
                Assert.True(ProgramFixture.Frames(() => uploaded != null));

                var my = MyDesigns(1);
                Click(my.transform.Find("TopContent/TagManager"));
                var tags = Assert.IsType<NewTagView>(UI.GetController(UIType.NewTagView).View);
                Assert.True(ProgramFixture.Frames(() => Singleton<TagManager>.Instance.tagsDict.ContainsKey(1)));
                Click(tags.addBtn.transform);
                string tag = "风格" + new System.Random().Next(1000, 9999);
                tags.addInput.text = tag;
                tags.addInput.EndEdit();
                Assert.True(ProgramFixture.Frames(() => tags.content.GetComponentsInChildren<TagItemView>().Any(t => t.textName().text == tag)));
                UI.DestroyUI(UIType.NewTagView);
                Click(Row(my, "效果图方案").Find("Pic"));
                Assert.True(ProgramFixture.Frames(() => UI.GetController(UIType.PhotoEditorView).View != null));
                ProgramFixture.Frames(() => false, 3);
                UI.DestroyUI(UIType.PhotoEditorView);
                UI.DestroyUI(UIType.NewMyDesignView);
                Assert.Equal("效果图方案", Open<DesignEditorView>(UIType.DesignEditorView).planName.TextContent);
                var older = Open<MyDesignView>(UIType.MyDesignView);
                Assert.Equal("效果图方案", older.grid.GetComponentInChildren<SingleDesignView>().nameText.text);
                Open<SampleRoomView>(UIType.SampleRoomView);

                Open<MyGoodView>(UIType.MyGoodView);
                Open<TagManagerView>(UIType.TagManagerView);
                Open<WebView>(UIType.Web, "http://127.0.0.1/", "帮助");
                ProgramFixture.Frames(() => false, 3);
                Assert.Empty(errors);
            }
            finally
            {
                Application.logMessageReceived -= log;
                foreach (var type in new[] { UIType.MyGoodView, UIType.TagManagerView, UIType.Web, UIType.NewTagView, UIType.PhotoEditorView, UIType.NewMyDesignView,
                    UIType.DesignEditorView, UIType.MyDesignView, UIType.SampleRoomView })
                    UI.DestroyUI(type);
            }
        }

        /// <summary>
        /// Photo editor: a description typed for a picture of the plan is kept by the server, for the
        /// next picture too when it is given the same words.
        /// </summary>
        [Fact]
        public void PhotoEditorDescriptionsAreKeptByTheServer()
        {
            program.SignInNew();
            HousePlanInfo plan = SavePlan("描述方案");
            foreach (int width in new[] { 4, 6 })
            {
                EffectPicture uploaded = null;
                Lanvafen.MelvoVio.APIHelper.UploadEffectPicture(string.Empty, "效果" + width, new Texture2D(width, 4).EncodeToPNG(), string.Empty, plan.Id, "0,0,0", "0,0,0", 0, -1, "4*4", (r, s) => uploaded = r);
                Assert.True(ProgramFixture.Frames(() => uploaded != null));
            }
            Func<string> described = () =>
            {
                lock (program.Server.Store)
                    return (string)program.Server.Store.Plans.Single(p => p.Id == plan.Id).Pictures.Single(p => (int)p["Id"] == Singleton<PhotoEditorModel>.Instance.curPic.Id)["Description"];
            };
            try
            {
                Click(Row(MyDesigns(1), "描述方案").Find("Pic"));
                Assert.True(ProgramFixture.Frames(() => UI.GetController(UIType.PhotoEditorView).View != null && Singleton<PhotoEditorModel>.Instance.curPic != null));
                var editor = (PhotoEditorView)UI.GetController(UIType.PhotoEditorView).View;
                string first = Singleton<PhotoEditorModel>.Instance.curPic.Name;
                editor.descript.SubmitText("朝南采光好");
                Assert.True(ProgramFixture.Frames(() => described() == "朝南采光好"));
                editor.turnEffectPicRight.onClick.Invoke();
                Assert.True(ProgramFixture.Frames(() => Singleton<PhotoEditorModel>.Instance.curPic.Name != first));
                editor.descript.SubmitText("朝南采光好");
                Assert.True(ProgramFixture.Frames(() => described() == "朝南采光好"));
                // A flat picture's update button closes the editor.
                editor.updateBtn.onClick.Invoke();
                Assert.True(ProgramFixture.Frames(() => UI.GetController(UIType.PhotoEditorView).View == null));
            }
            finally
            {
                UI.DestroyUI(UIType.PhotoEditorView);
                UI.DestroyUI(UIType.NewMyDesignView);
            }
        }

        /// <summary>
        /// Terms: the register screen's service contract link shows the terms the server holds.
        /// </summary>
        [Fact]
        public void TermsShowTheContentTheServerHolds()
        {
            var view = Open<ServerContentView>(UIType.ServerContentView);
            Assert.True(ProgramFixture.Frames(() => view.title.TextContent == "服务条款"));
            Assert.Contains("服务条款", view.textContent.TextContent);
            view.upBtn.button.onClick.Invoke();
            UI.DestroyUI(UIType.ServerContentView);
        }
    }
}
