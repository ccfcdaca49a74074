using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Lanvafen.Tests;
using UnityEngine;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// The program's start: the one ProgramFixture ran in this process, and whole starts of the
    /// Player (the host of the scene) as separate processes against the same server stand-in.
    /// </summary>
    [Collection("Program")]
    public class StartTests
    {
        private readonly ProgramFixture program;

        public StartTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// Driver.Awake registered every screen, synced the configuration and stored it encrypted
        /// with the scene's key; Driver.Start, nobody being signed in, opened the background and
        /// login screens from their prefabs. A stored file read with another key is dropped.
        /// </summary>
        [Fact]
        public void StartRegistersEveryScreenAndStoresTheSyncUnderTheSceneKey()
        {
            Assert.DoesNotContain(PlayerLoopHost.MissingResources, r => r.StartsWith("NewUI/Prefabs/BgView ") || r.StartsWith("NewUI/Prefabs/HomeLoginView "));
            var ui = Singleton<UIManager>.Instance;
            Assert.Equal(138, Enum.GetValues(typeof(UIType)).Cast<UIType>().Count(t => ui.GetController(t) != null));
            Assert.NotNull(ui.GetController(UIType.BgView));
            Assert.NotNull(MessageBoxView.Instance);

            string flag = WebConfigHelper.Config.Flag;
            Assert.False(string.IsNullOrEmpty(flag));
            string file = MJPath.PersistentDataFilePath + Md5Hash.GetMd5Hash("webconfig");
            string stored = File.ReadAllText(file);
            Assert.DoesNotContain(flag, stored);
            Assert.Contains(flag, XXTEA.NetDecrypt(stored, "test-storage-key"));
            Assert.Equal(flag, StorageHelper.Read<Lanvafen.HouseBox.Models.Config>("webconfig").Flag);
            Assert.NotNull(StorageHelper.Read<System.Collections.Generic.List<Lanvafen.HouseBox.Models.City>>("hotcities", true));

            string key = StorageHelper.Key;
            try
            {
                StorageHelper.Key = "another-key";
                Assert.True(string.IsNullOrEmpty(StorageHelper.Read<Lanvafen.HouseBox.Models.Config>("webconfig").Flag));
                Assert.False(File.Exists(file));
            }
            finally
            {
                StorageHelper.Key = key;
                StorageHelper.Save(WebConfigHelper.Config, "webconfig");
            }
        }

        /// <summary>
        /// The start's screens and the shared dialogs, opened as the program opens them, answer
        /// their own buttons: the login screen's tabs switch between the password and the code
        /// groups, carrying the number over; the message box hands what was typed in it to the
        /// caller's OK and closes; the prompt box runs the chosen button's callback and closes.
        /// </summary>
        [Fact]
        public void StartScreensAndDialogsOpenAndAnswerTheirButtons()
        {
            int exceptions = PlayerLoopHost.Exceptions.Count;
            var ui = Singleton<UIManager>.Instance;
            ui.ShowUI(UIType.BgView);
            ui.ShowUI(UIType.HomeLoginView);
            Assert.True(ui.GetController(UIType.BgView).View.gameObject.activeInHierarchy);
            var login = (LoginView)ui.GetController(UIType.HomeLoginView).View;
            Assert.True(ProgramFixture.Frames(() => login.state == ViewPresenter.UIState.Show));
            GameObject account = login.transform.Find("AccountLoginGroup").gameObject, code = login.transform.Find("CheckLoginGroup").gameObject;
            login.accountInput.TextContent = "13700000001";
            login.checkLogin.OnClick();
            Assert.Equal((false, true, "13700000001"), (account.activeSelf, code.activeSelf, login.phoneInput.TextContent));
            login.accountLogin.OnClick();
            Assert.Equal((true, false), (account.activeSelf, code.activeSelf));
            login.accountInput.TextContent = string.Empty;
            login.phoneInput.TextContent = string.Empty;

            string typed = null;
            MessageBoxView.DisplayWithInput(MessageInfoStr.PlanName, "plan", MessageInfoStr.Sure, MessageInfoStr.Cancel, string.Empty, () => typed = MessageBoxView.Instance.input.TextContent);
            MessageBoxView box = MessageBoxView.Instance;
            Assert.True(ProgramFixture.Frames(() => box.GetComponent<CanvasGroup>().alpha == 1f));
            Assert.False(box.cancelAct.transform.parent.gameObject.activeSelf);
            box.input.inputField.text = "my plan";
            box.trueAct.button.onClick.Invoke();
            Assert.Equal("my plan", typed);
            Assert.True(ProgramFixture.Frames(() => !box.gameObject.activeSelf));

            bool next = false, ok = false;
            PromptBoxView prompt = PromptBoxView.Instance;
            prompt.DisPlayHaveBtn(PromptType.warn, Vector2.zero, "text", "ok", "next", string.Empty, () => ok = true, () => next = true, null);
            Assert.True(ProgramFixture.Frames(() => prompt.GetComponent<CanvasGroup>().alpha == 1f));
            prompt.nextAct.button.onClick.Invoke();
            Assert.Equal((true, false), (next, ok));
            Assert.True(ProgramFixture.Frames(() => !prompt.gameObject.activeSelf));
            Assert.Equal(exceptions, PlayerLoopHost.Exceptions.Count);
        }

        /// <summary>
        /// Logging out as the personal menu does (its message box, confirmed) drops the token and
        /// brings back the start's screens; the login screen signs the account in again through its
        /// own fields and button and goes away with the background.
        /// </summary>
        [Fact]
        public void LogOutThroughTheDialogThenSignInOnTheLoginScreen()
        {
            int exceptions = PlayerLoopHost.Exceptions.Count;
            string phone = program.SignInNew();
            var ui = Singleton<UIManager>.Instance;
            // NewPurePersonalController.CanceBtnClick with no plan open.
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Cancellation_Of_Number, MessageInfoStr.Sure, MessageInfoStr.Cancel, string.Empty, () =>
            {
                Lanvafen.MelvoVio.APIHelper.Logout();
                UserHelper.Logout();
                GlobalFunc.LoginOutCallback();
            }, null, null);
            MessageBoxView box = MessageBoxView.Instance;
            Assert.True(ProgramFixture.Frames(() => box.GetComponent<CanvasGroup>().alpha == 1f));
            box.trueAct.button.onClick.Invoke();
            Assert.True(string.IsNullOrEmpty(Lanvafen.MelvoVio.APIHelper.AccessToken));
            var login = (LoginView)ui.GetController(UIType.HomeLoginView).View;
            Assert.True(ProgramFixture.Frames(() => login.state == ViewPresenter.UIState.Show && !box.gameObject.activeSelf));
            Assert.True(ui.GetController(UIType.BgView).View.gameObject.activeInHierarchy);

            login.accountInput.inputField.text = phone;
            login.passwordInput.inputField.text = "secret12";
            login.login.button.onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => UserHelper.User != null && UserHelper.User.Phone == phone && ui.GetController(UIType.HomeLoginView).View == null));
            Assert.Null(ui.GetController(UIType.BgView).View);
            Assert.False(string.IsNullOrEmpty(Lanvafen.MelvoVio.APIHelper.AccessToken));
            Assert.Equal(exceptions, PlayerLoopHost.Exceptions.Count);
        }

        /// <summary>
        /// The login screen's code tab: the send button asks the server for a code to the typed
        /// phone and counts down, disabled; the code typed with the phone signs the account in.
        /// </summary>
        [Fact]
        public void SignInWithACodeSentToThePhone()
        {
            int exceptions = PlayerLoopHost.Exceptions.Count;
            string phone = program.SignInNew();
            // Logging out as the personal screens do.
            Lanvafen.MelvoVio.APIHelper.Logout();
            UserHelper.Logout();
            GlobalFunc.LoginOutCallback();
            var ui = Singleton<UIManager>.Instance;
            var login = (LoginView)ui.GetController(UIType.HomeLoginView).View;
            Assert.True(ProgramFixture.Frames(() => login.state == ViewPresenter.UIState.Show));
            login.checkLogin.OnClick();
            login.phoneInput.inputField.text = phone;
            string before = program.LastCode(phone);
            login.sendCode.button.onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => !login.sendCode.Interactable));
            Assert.NotEqual(before, program.LastCode(phone));
            Assert.EndsWith("s后重新发送", login.sendCode.TextContent);
            login.codeInput.inputField.text = program.LastCode(phone);
            login.login.button.onClick.Invoke();
            Assert.True(ProgramFixture.Frames(() => UserHelper.User != null && UserHelper.User.Phone == phone && ui.GetController(UIType.HomeLoginView).View == null));
            Assert.Equal(exceptions, PlayerLoopHost.Exceptions.Count);
        }

        /// <summary>
        /// The plan views look straight down on the plan, the plan's y up the screen: a click
        /// read as the drawing tools read it (LineDraw: ScreenToWorldPoint, then x and z) is the
        /// plan point under the pointer. The bottom view looks up from below the floor.
        /// </summary>
        [Fact]
        public void PlanViewsReadAClickAsThePlanPointUnderIt()
        {
            var plan = new Vector2(3, 2);
            foreach (CameraView view in new[] { CameraView.LayoutView, CameraView.TopView })
            {
                Camera camera = CameraControl.Instance.GetCamera(view);
                // The mouse position has no depth.
                Vector3 click = camera.WorldToScreenPoint(new Vector3(plan.x, 0, plan.y));
                click.z = 0;
                Assert.True((Helper.Vec3ToVec2(camera.ScreenToWorldPoint(click)) - plan).magnitude < 1e-4f, view + " reads " + camera.ScreenToWorldPoint(click));
                Vector3 above = camera.WorldToScreenPoint(new Vector3(plan.x, 0, plan.y + 1));
                Assert.True(above.y > click.y && Mathf.Abs(above.x - click.x) < 1e-3f, view + ": plan y runs along " + (above - click));
            }
            Transform bottom = CameraControl.Instance.GetCamera(CameraView.BottomView).transform;
            Assert.True(bottom.position.y < 0 && Vector3.Dot(bottom.forward, Vector3.up) > 0.999f);
        }

        /// <summary>
        /// Leaving a plan keeps where each view stood, and coming back to it (MainModel.SelectPlan)
        /// puts them back: the walking view's rig at its place and yaw, its camera at its pitch
        /// (20° down).
        /// </summary>
        [Fact]
        public void ViewsLeftByAPlanArePutBackWhenItIsSelectedAgain()
        {
            CameraControl cc = CameraControl.Instance;
            var roaming = (RoamingViewBehaviour)cc.GetCameraBehaviour(CameraView.RoamingView);
            Transform eye = cc.GetCamera(CameraView.RoamingView).transform;
            roaming.SetStartingPoint(new Vector3(2, 0, 3), new Vector2(-20, 90));
            var left = cc.CameraParameters;
            roaming.SetStartingPoint(new Vector3(-5, 0, 1), new Vector2(10, 0));
            cc.CameraParameters = left;
            Assert.Equal(new Vector3(2, 0, 3), roaming.transform.position);
            Assert.Equal(90f, roaming.transform.eulerAngles.y, 3);
            Assert.Equal(20f, eye.localEulerAngles.x, 3);
            Assert.NotSame(roaming.transform, eye);
        }

        /// <summary>Runs the Player once (its own process) on a data folder and answers what it printed.</summary>
        private string StartPlayer(string data, string key)
        {
            var info = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = ProgramFixture.RepoRoot(),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "LanvafenPlayer.dll"), "/s", program.Server.BaseUrl, "--frames", "120", "--data", data, "--key", key })
            {
                info.ArgumentList.Add(arg);
            }
            using (Process p = Process.Start(info))
            {
                var error = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
                return output + error.Result;
            }
        }

        /// <summary>
        /// The start from the scene: the first start downloads the configuration, categories and
        /// hot cities and writes them encrypted under its data folder; a second start on that folder
        /// reads them back and asks the server for the configuration only. Both open the login screen
        /// from its prefab.
        /// </summary>
        [Fact]
        public void SecondStartReadsBackWhatTheFirstStored()
        {
            string data = Path.Combine(program.WorkingFolder, "player-" + Guid.NewGuid().ToString("N"));
            int configs = program.Calls("GetConfig"), categories = program.Calls("GetCategoryConfig"), cities = program.Calls("GetHotCities");

            string first = StartPlayer(data, "scene-key");
            Assert.DoesNotContain("exception:", first);
            Assert.DoesNotContain("resource not present: NewUI/Prefabs/", first);
            Assert.Equal((configs + 1, categories + 1, cities + 1), (program.Calls("GetConfig"), program.Calls("GetCategoryConfig"), program.Calls("GetHotCities")));
            string stored = File.ReadAllText(Path.Combine(data, "persistent", Md5Hash.GetMd5Hash("categoryconfig")));
            Assert.DoesNotContain("TopSort", stored);
            Assert.Contains("TopSort", XXTEA.NetDecrypt(stored, "scene-key"));

            string second = StartPlayer(data, "scene-key");
            Assert.DoesNotContain("exception:", second);
            Assert.DoesNotContain("resource not present: NewUI/Prefabs/", second);
            Assert.Equal((configs + 2, categories + 1, cities + 1), (program.Calls("GetConfig"), program.Calls("GetCategoryConfig"), program.Calls("GetHotCities")));
        }
    }
}
