using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using Lanvafen.Tests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Settings
{
    /// <summary>
    /// Settings, languages, updates and the paid-feature locks, through the screens their prefabs
    /// make.
    /// </summary>
    [Collection("Program")]
    public class SettingsTests
    {
        private readonly ProgramFixture program;
        private static UIManager UI => Singleton<UIManager>.Instance;

        public SettingsTests(ProgramFixture program)
        {
            this.program = program;
        }

        private static T View<T>(UIType type) where T : ViewPresenter => (T)UI.GetController(type).View;

        /// <summary>Picks a language in the language screen (opened as the personal page's button does) and confirms it.</summary>
        private static MultiLanguageView ChooseLanguage(string code, bool confirm = true)
        {
            UI.ShowUI(UIType.MultiLanguageView);
            var view = View<MultiLanguageView>(UIType.MultiLanguageView);
            view.content.Find(code).GetComponent<Toggle>().isOn = true;
            if (confirm) view.sureBtn.onClick.Invoke();
            return view;
        }

        /// <summary>
        /// Language, quality, unit and size lines are kept encrypted in the local configuration, and
        /// a second start of the program on that folder reads them back and applies them.
        /// </summary>
        [Fact]
        public void SettingsAreStoredEncryptedAndReadBackByASecondStart()
        {
            ChooseLanguage("English");
            Assert.False(UI.LoadedUI(UIType.MultiLanguageView));
            // As the picture settings' quality toggle and the tool bar's unit and size-line lists set them.
            EnvironmentHelper.SetQuality(Quality.Medium);
            ConfigHelper.Unit = ConfigHelper.UnitOptions.Find(u => u.Unit == "cm");
            ConfigHelper.SizeLineType = SizeLineType.OutsideLine;
            try
            {
                string stored = File.ReadAllText(MJPath.PersistentDataFilePath + Md5Hash.GetMd5Hash("localconfig"));
                Assert.DoesNotContain("English", stored);
                Assert.DoesNotContain("Quality", stored);

                var second = SecondStart(program.WorkingFolder, program.Server.BaseUrl);
                Assert.Equal(("English", "Medium", "cm", "OutsideLine", "Beautiful"), second);
            }
            finally
            {
                ChooseLanguage("Chinese");
                EnvironmentHelper.SetQuality(Quality.High);
                ConfigHelper.Unit = ConfigHelper.UnitOptions.First();
                ConfigHelper.SizeLineType = SizeLineType.CenterLine;
            }
        }

        /// <summary>
        /// A second start of the program in this process: the engine stand-in, the program and the
        /// Player's scene loaded afresh (their own statics), on its own loop thread, over the same
        /// working folder and storage key. Answers the language, quality, unit and size lines it
        /// started with, and the name of the quality level it applied.
        /// </summary>
        private static (string, string, string, string, string) SecondStart(string workingFolder, string address)
        {
            (string, string, string, string, string) result = default;
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    var context = new FreshStart();
                    Assembly engine = context.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
                    Assembly game = context.LoadFromAssemblyName(new AssemblyName("Lanvafen"));
                    Assembly player = context.LoadFromAssemblyName(new AssemblyName("LanvafenPlayer"));
                    Type host = engine.GetType("UnityEngine.PlayerLoopHost");
                    host.GetMethod("Initialize").Invoke(null, new object[] { workingFolder, Path.Combine(ProgramFixture.RepoRoot(), "001_Lanvafen", "Resources") });
                    object scene = Activator.CreateInstance(player.GetType("LanvafenPlayer.Scene"), game);
                    scene.GetType().GetMethod("Build").Invoke(scene, new object[] { address, "test-storage-key" });
                    for (int i = 0; i < 5; i++) host.GetMethod("RunFrame").Invoke(null, null);
                    const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                    Type config = game.GetType("ConfigHelper");
                    object language = game.GetType("LanguageManager").GetProperty("Instance", all).GetValue(null);
                    object unit = config.GetProperty("Unit", all).GetValue(null);
                    Type quality = engine.GetType("UnityEngine.QualitySettings");
                    int antiAliasing = (int)quality.GetProperty("antiAliasing").GetValue(null);
                    result = (language.GetType().GetProperty("Lauguage").GetValue(language).ToString(),
                        game.GetType("EnvironmentHelper").GetProperty("Quality", all).GetValue(null).ToString(),
                        (string)unit.GetType().GetField("Unit")?.GetValue(unit) ?? (string)unit.GetType().GetProperty("Unit").GetValue(unit),
                        config.GetProperty("SizeLineType", all).GetValue(null).ToString(),
                        antiAliasing == 4 ? "Beautiful" : antiAliasing == 8 ? "Fantastic" : "level with anti-aliasing " + antiAliasing);
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)));
            if (failure != null) throw new Exception("second start failed", failure);
            return result;
        }

        /// <summary>Loads the engine stand-in, the program, its plug-in stand-ins and the Player anew; the rest is shared.</summary>
        private sealed class FreshStart : AssemblyLoadContext
        {
            private static readonly string[] Own = { "UnityEngine", "Lanvafen", "Plugins", "LanvafenPlayer" };

            protected override Assembly Load(AssemblyName name)
            {
                return Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
            }
        }

        /// <summary>
        /// Languages: English chosen in the language screen translates it; its correction link opens
        /// the translation editor, where a text is edited and previewed, exported, changed again and
        /// the export imported back.
        /// </summary>
        [Fact]
        public void LanguageIsSwitchedAndATranslationEditedExportedAndImported()
        {
            string package = Path.Combine(program.WorkingFolder, "English.lang");
            var languages = ChooseLanguage("English", confirm: false);
            try
            {
                Text link = languages.lineTxt.GetComponent<Text>();
                Assert.Equal(("Wrong translation? Correct it here", true), (link.text, link.gameObject.activeSelf));

                UIClickListener.Get(languages.lineTxt.gameObject).OnClick();
                var editor = View<LanguageEntryView>(UIType.LanguageEntryView);
                Assert.Equal("MultiLanguageView", editor.viewNameContent.GetChild(0).name);
                TextItem Row() => editor.viewInfoContent.Cast<Transform>().Select(t => t.GetComponent<TextItem>()).Single(r => r.sourceText.text == "翻译有误？点此纠正");
                Assert.Equal("Wrong translation? Correct it here", Row().valueInput.text);

                Row().valueInput.SubmitText("Spotted a mistranslation? Fix it here");
                editor.preBtn.onClick.Invoke();
                Assert.Equal("Spotted a mistranslation? Fix it here", link.text);

                FileBrowser.NextPath = package;
                editor.exportBtn.onClick.Invoke();
                Assert.True(File.Exists(package));

                Row().valueInput.SubmitText("changed after the export");
                FileBrowser.NextPath = package;
                editor.importBtn.onClick.Invoke();
                Assert.Equal("Spotted a mistranslation? Fix it here", Row().valueInput.text);
                // The lists were emptied and built again, their row templates kept beside them.
                Assert.Equal((1, 3), (editor.viewNameContent.childCount, editor.viewInfoContent.childCount));
                Assert.True(editor.viewNameItem && editor.textItem);
                editor.close.onClick.Invoke();
                Assert.False(UI.LoadedUI(UIType.LanguageEntryView));
            }
            finally
            {
                ChooseLanguage("Chinese");
            }
        }

        /// <summary>
        /// Updates: with an update in the server's data folder, the start's configuration names the
        /// newer version and the check offers it; the update screen downloads the package, its
        /// restart button starts the updater, which lays the package over the install folder and
        /// starts the Player again, and that start shows the release notes.
        /// </summary>
        [Fact]
        public void AnUpdateIsOfferedDownloadedInstalledAndItsReleaseNotesShownByTheRestart()
        {
            string serverData = ServeUpdate("server-data", "1.0.1");
            File.WriteAllText(Path.Combine(serverData, "update", "notes.txt"), "修复了已知问题");
            // The launcher of the updater as the Player lays it out, restarting the Player on this folder.
            LanvafenPlayer.Program.LayOutAutoUpdate(new[] { typeof(LanvafenPlayer.Program).Assembly.Location, "/s", program.Server.BaseUrl,
                "--key", "test-storage-key", "--data", program.WorkingFolder, "--frames", "60" });
            string updaterLog = Path.Combine(Application.dataPath, "Managed", "AutoUpdate.log");
            string dataFolder = program.Server.Store.DataFolder;
            program.Server.Store.DataFolder = serverData;
            try
            {
                // What a start does (Driver.Start): sync the configuration, and check when it names a newer version.
                WebConfigHelper.Sync();
                Assert.True(ProgramFixture.Frames(() => WebConfigHelper.Config.LatestVersion == "1.0.1"));
                Lanvafen.MelvoVio.APIHelper.CheckForUpdates(Application.platform.ToString(), Application.version, 0, SystemInfo.operatingSystem, (result, status) =>
                {
                    if (status == HTTPStatus.OK && !string.IsNullOrEmpty(result.Address))
                    {
                        UI.ShowUI(UIType.CheckForUpdateView, null, result);
                    }
                });
                Assert.True(ProgramFixture.Frames(() => UI.LoadedUI(UIType.CheckForUpdateView)));
                var view = View<CheckForUpdateView>(UIType.CheckForUpdateView);
                Assert.Equal("修复了已知问题", view.content.GetComponent<Text>().text);
                Assert.True(ProgramFixture.Frames(() => view.restartBtn.gameObject.activeInHierarchy));

                view.restartBtn.onClick.Invoke();
                Assert.Equal("1.0.1", ConfigHelper.GetConfigValue("UpdateVersion", string.Empty));
                Assert.True(SpinWait.SpinUntil(() => File.Exists(updaterLog) && File.ReadAllText(updaterLog).Contains("screens open:"), TimeSpan.FromSeconds(60)));
                string log = File.ReadAllText(updaterLog);
                Assert.Equal("1.0.1", File.ReadAllText(Path.Combine(Application.dataPath, "version.txt")));
                Assert.Contains("ReleaseNotesView", log.Split('\n').Single(l => l.StartsWith("screens open:")));
                Assert.DoesNotContain("exception:", log);
            }
            finally
            {
                program.Server.Store.DataFolder = dataFolder;
                GlobalFunc.allowQuitting = false;
                UI.DestroyUI(UIType.CheckForUpdateView);
                // Back to the configuration of a server without the update.
                WebConfigHelper.Sync();
                ProgramFixture.Frames(() => WebConfigHelper.Config.Flag == program.Server.Store.ConfigFlag);
            }
        }

        /// <summary>
        /// A start (its own Player) installed as 1.1.10, on a server offering 1.2.0, compares the
        /// versions part by part and opens the update screen.
        /// </summary>
        [Fact]
        public void AStartOffersAnUpdateNewerInItsMinorPartThanAnInstalledLongerVersion()
        {
            string serverData = ServeUpdate("server-data-minor", "1.2.0");
            string data = Path.Combine(program.WorkingFolder, "player-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(data, "Data"));
            File.WriteAllText(Path.Combine(data, "Data", "version.txt"), "1.1.10");
            var info = new System.Diagnostics.ProcessStartInfo("dotnet")
            {
                WorkingDirectory = ProgramFixture.RepoRoot(),
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "LanvafenPlayer.dll"), "/s", program.Server.BaseUrl, "--frames", "120", "--data", data, "--key", "test-storage-key" })
            {
                info.ArgumentList.Add(arg);
            }
            string dataFolder = program.Server.Store.DataFolder;
            program.Server.Store.DataFolder = serverData;
            try
            {
                using (var player = System.Diagnostics.Process.Start(info))
                {
                    string output = player.StandardOutput.ReadToEnd();
                    Assert.True(player.WaitForExit(60000));
                    Assert.DoesNotContain("exception:", output);
                    Assert.Contains("CheckForUpdateView", output.Split('\n').Single(l => l.StartsWith("screens open:")));
                }
            }
            finally
            {
                program.Server.Store.DataFolder = dataFolder;
            }
        }

        /// <summary>A server data folder (under the working folder) whose update/ offers the version,
        /// with a package that carries it in Data/version.txt.</summary>
        private string ServeUpdate(string folder, string version)
        {
            string serverData = Path.Combine(program.WorkingFolder, folder);
            string update = Path.Combine(serverData, "update");
            Directory.CreateDirectory(update);
            File.WriteAllText(Path.Combine(update, "version.txt"), version);
            using (var zip = ZipFile.Open(Path.Combine(update, "package.zip"), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("Data/version.txt").Open()))
            {
                writer.Write(version);
            }
            return serverData;
        }

        /// <summary>
        /// Paid features: on a free workspace the plan tool bar's VR and electric entries are greyed
        /// and disabled, and hovering one shows a tip whose button opens the purchase; once the test
        /// has made the workspace paid, a new tool bar has them enabled and without tips.
        /// </summary>
        [Fact]
        public void PaidFeaturesAreLockedOnAFreeWorkspaceAndOpenOnAPaidOne()
        {
            string phone = program.SignInNew();
            // A new user: the tips are read again for them (as on a switch of user), then the account's workspace.
            GuideTipsBoxManager.UpdateBySwitchUser();
            HTTPStatus? fetched = null;
            UserHelper.GetUserInfo(s => fetched = s);
            Assert.True(ProgramFixture.Frames(() => fetched != null));

            // The 3D tool bar of a new plan with a room (ToolsView registers the purchase actions in its Start).
            Transform Open()
            {
                Lanvafen.Tests.HousePlans.HousePlanTests.NewPlan(program);
                Lanvafen.Tests.HousePlans.HousePlanTests.DrawRoom(0, 0, 4, 3);
                Lanvafen.Tests.HousePlans.HousePlanTests.Go3D();
                return UI.GetController(UIType.ToolsView).View.transform;
            }
            // Closed with its plan; destroyed so that the next plan builds a new one.
            void Close()
            {
                Lanvafen.Tests.HousePlans.HousePlanTests.ClosePlan();
                UI.DestroyUI(UIType.ToolsView);
            }
            try
            {
                Transform tools = Open();
                foreach (var (entry, feature) in new[] { ("VR", "VR漫游"), ("Electric", "水电") })
                {
                    Button button = tools.Find("UpTools/Menus/" + entry).GetComponent<Button>();
                    Assert.Equal((false, new Color(100 / 255f, 100 / 255f, 100 / 255f)), (button.interactable, button.GetComponent<Image>().color));
                    UIClickListener.Get(button.gameObject).OnPointerEnter(null);
                    GameObject tip = GuideTipsBoxManager.curGuideTipsView[entry.ToLowerInvariant()];
                    // The workspace's own tip text.
                    Assert.Equal("免费版空间不含" + feature + "，购买后可用", tip.transform.Find("TipsContent").GetComponent<Text>().text);
                    Button buy = tip.transform.Find("Action/KnowBtn").GetComponent<Button>();
                    Assert.Equal("立即购买", buy.GetComponentInChildren<Text>().text);
                    buy.onClick.Invoke();
                    Assert.Equal(UIType.QrCodeView, UI.currentUI);
                    UI.DestroyUI(UIType.QrCodeView);
                }
                Close();

                lock (program.Server.Store)
                {
                    program.Server.Store.FindLogin(phone).Workspaces.ForEach(w => w.Paid = true);
                }
                fetched = null;
                UserHelper.GetUserInfo(s => fetched = s);
                Assert.True(ProgramFixture.Frames(() => fetched != null));
                tools = Open();
                foreach (string entry in new[] { "VR", "Electric" })
                {
                    Button button = tools.Find("UpTools/Menus/" + entry).GetComponent<Button>();
                    Assert.Equal((true, false), (button.interactable, (bool)button.GetComponent<FeaturePermissionBehaviour>()));
                    UIClickListener.Get(button.gameObject).OnPointerEnter(null);
                    Assert.False(GuideTipsBoxManager.curGuideTipsView.ContainsKey(entry.ToLowerInvariant()));
                }
            }
            finally
            {
                if (Singleton<MainModel>.Instance.planInfos.Count > 0) Close();
                GuideTipsBoxManager.UpdateBySwitchUser();
            }
        }
    }
}
