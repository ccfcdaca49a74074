using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.Tests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Account
{
    /// <summary>
    /// Account, personal and home jobs, from the program ProgramFixture started, through the screens
    /// that their prefabs make and those screens' own buttons.
    /// </summary>
    [Collection("Program")]
    public class AccountTests
    {
        private readonly ProgramFixture program;

        public AccountTests(ProgramFixture program)
        {
            this.program = program;
        }

        private static UIManager UI => Singleton<UIManager>.Instance;

        /// <summary>Runs frames until the condition holds; else fails with what the frames threw.</summary>
        private static void Until(Func<bool> condition)
        {
            int before = PlayerLoopHost.Exceptions.Count;
            Assert.True(ProgramFixture.Frames(condition), string.Join("\n", PlayerLoopHost.Exceptions.Skip(before).Select(e => e.ToString())) + "\nmissing: " + string.Join(", ", PlayerLoopHost.MissingResources));
        }

        private static T Shown<T>(UIType type) where T : ViewPresenter
        {
            var view = UI.GetController(type).View as T;
            Assert.NotNull(view);
            return view;
        }

        /// <summary>Refusals and failures the program reports, while the action runs and until that many came.</summary>
        private static List<string> Errors(Action action, int count = 0)
        {
            var errors = new List<string>();
            Action<int, string> onError = (code, msg) => errors.Add(msg);
            Action<bool, string> onEndWaiting = (failed, msg) => { if (failed) errors.Add(msg); };
            HTTPEvents.OnErrorEvent += onError;
            HTTPEvents.OnEndWaitingEvent += onEndWaiting;
            try
            {
                action();
                Until(() => errors.Count >= count);
            }
            finally
            {
                HTTPEvents.OnErrorEvent -= onError;
                HTTPEvents.OnEndWaitingEvent -= onEndWaiting;
            }
            return errors;
        }

        /// <summary>Closes the home screens a test opened, so the next one starts signed out.</summary>
        private static void LeaveHome()
        {
            foreach (var type in new[] { UIType.NewRichHomeView, UIType.NewPurePersonalView, UIType.SignInView })
            {
                UI.DestroyUI(type);
            }
            UserHelper.Logout();
            PlayerLoopHost.RunFrames(1);
        }

        /// <summary>
        /// Register from the login screen: a short password and a wrong code are refused; the right
        /// code registers, signs in and the home screens replace the login screen. After English is
        /// picked through the personal page's language button, its log-out dialog and the login
        /// screen's refusals (its own, and the server's of a wrong password and a wrong code) read
        /// in English.
        /// </summary>
        [Fact]
        public void RegisterRefusesAWrongCodeThenLandsOnHome()
        {
            UserHelper.Logout();
            try
            {
                // As the start shows it, then what its register link does (hide, show register).
                UI.ShowUI(UIType.HomeLoginView);
                UI.ShowUI(UIType.HomeRegisterView, null, UIDepth.Forward);
                var view = Shown<HomeRegisterView>(UIType.HomeRegisterView);
                string phone = "139" + new System.Random().Next(10000000, 99999999);
                view.phoneInput.TextContent = phone;
                view.sendCode.button.onClick.Invoke();
                Assert.True(ProgramFixture.Frames(() => program.LastCode(phone) != null));
                view.agree.toggle.isOn = true;
                view.passwordInput.TextContent = "12345";
                view.checkCodeInput.TextContent = "000000";
                view.register.button.onClick.Invoke();
                Assert.Equal("密码长度为6-16位", Tip());
                view.passwordInput.TextContent = "secret12";
                Assert.True(view.register.Interactable);

                string code = program.LastCode(phone);
                var errors = Errors(() =>
                {
                    int registers = program.Calls("Register");
                    view.checkCodeInput.TextContent = code == "000000" ? "111111" : "000000";
                    view.register.button.onClick.Invoke();
                    Until(() => program.Calls("Register") == registers + 1);
                    PlayerLoopHost.RunFrames(5);
                }, 1);
                Assert.Equal(new[] { "验证码错误" }, errors);
                Assert.True(string.IsNullOrEmpty(Lanvafen.MelvoVio.APIHelper.AccessToken));

                view.checkCodeInput.TextContent = code;
                view.register.button.onClick.Invoke();
                Until(() => UI.LoadedUI(UIType.NewRichHomeView) && UI.LoadedUI(UIType.NewPurePersonalView));
                Assert.Equal(phone, UserHelper.User.Phone);
                Assert.False(UI.LoadedUI(UIType.HomeRegisterView));
                Assert.Equal(phone, Shown<NewRichHomeView>(UIType.NewRichHomeView).username.text);

                var personal = Shown<NewPurePersonalView>(UIType.NewPurePersonalView);
                personal.languageBtn.button.onClick.Invoke();
                var languages = Shown<MultiLanguageView>(UIType.MultiLanguageView);
                languages.content.Find("English").GetComponent<Toggle>().isOn = true;
                languages.sureBtn.onClick.Invoke();
                personal.cancelBtn.button.onClick.Invoke();
                var box = MessageBoxView.Instance;
                Until(() => box.GetComponent<CanvasGroup>().alpha == 1f);
                Assert.Equal(("Tip", "Sign out of this account?", "OK"), (box.title.TextContent, box.context.TextContent, box.trueAct.TextContent));
                box.trueAct.button.onClick.Invoke();
                var login = Shown<LoginView>(UIType.HomeLoginView);
                login.accountInput.TextContent = phone;
                login.login.button.onClick.Invoke();
                Assert.Equal("Enter the phone number and password", Tip());
                // A wrong password, refused by the server, is told in English too.
                login.passwordInput.TextContent = "wrong123";
                login.login.button.onClick.Invoke();
                Text waiting = UnityEngine.Object.FindObjectOfType<InfoTipsView>().transform.Find("Waiting/Text").GetComponent<Text>();
                Until(() => waiting.text == "Wrong password");
                // So is a wrong code, on the screen's login by code.
                UIClickListener.Get(login.checkLogin.gameObject).OnClick();
                Until(() => !login.accountInput.transform.parent.gameObject.activeSelf);
                login.phoneInput.TextContent = phone;
                Func<int> codes = () => program.ServerLog.ToString().Split('\n').Count(l => l.Trim().StartsWith("authcode " + phone + " "));
                int codesBefore = codes();
                login.sendCode.button.onClick.Invoke();
                Until(() => codes() == codesBefore + 1);
                login.codeInput.TextContent = program.LastCode(phone) == "000000" ? "111111" : "000000";
                login.login.button.onClick.Invoke();
                Until(() => waiting.text == "Wrong verification code");
            }
            finally
            {
                // Left on its code tab, counting down: the next login screen starts afresh.
                UI.DestroyUI(UIType.HomeLoginView);
                LeaveHome();
                UI.ShowUI(UIType.MultiLanguageView);
                var languages = Shown<MultiLanguageView>(UIType.MultiLanguageView);
                languages.content.Find("Chinese").GetComponent<Toggle>().isOn = true;
                languages.sureBtn.onClick.Invoke();
            }
        }

        /// <summary>The text of the newest bar the tips overlay shows.</summary>
        private static string Tip()
        {
            Transform tips = UnityEngine.Object.FindObjectOfType<InfoTipsView>().transform;
            return tips.GetChild(tips.childCount - 1).GetComponentInChildren<Text>().text;
        }

        /// <summary>A fresh account signed in with its info read, as the register screen leaves it.</summary>
        private string SignedInNew()
        {
            string phone = program.SignInNew();
            HTTPStatus? read = null;
            UserHelper.GetUserInfo(s => read = s);
            Until(() => read != null);
            return phone;
        }

        /// <summary>
        /// Picks the picture file as the file dialog's answer to pressing pick, then finishes the
        /// crop tool it opens (CropToolView's own screen) as its confirm button does.
        /// </summary>
        private static void PickPicture(string file, Button pick)
        {
            var crop = (CropToolController)UI.GetController(UIType.CropToolView);
            crop.OnCompleted = null;
            FileBrowser.NextPath = file;
            pick.onClick.Invoke();
            Until(() => crop.OnCompleted != null);
            Action<Texture2D> completed = crop.OnCompleted;
            UI.DestroyUI(UIType.CropToolView);
            completed(new Texture2D(512, 512));
        }

        /// <summary>Presses a send-code button and answers the new code the server sent to account.</summary>
        private string NewCode(string account, GameObject sendButton)
        {
            Func<int> sent = () => program.ServerLog.ToString().Split('\n').Count(l => l.Trim().StartsWith("authcode " + account + " "));
            int before = sent();
            UIClickListener.Get(sendButton).OnClick();
            Until(() => sent() == before + 1);
            return program.LastCode(account);
        }

        /// <summary>
        /// Presses an account screen's change button, verifies the account (shown as account) with a
        /// code sent to it, and answers the change screen that the verification opens.
        /// </summary>
        private T Verified<T>(Button change, string account, UIType next) where T : ViewPresenter
        {
            change.onClick.Invoke();
            var verify = Shown<SetVerifyView>(UIType.SetVerifyView);
            Assert.Equal(account, verify.verifyInput.TextContent);
            verify.codeInput.TextContent = NewCode(account, verify.newGetCode.gameObject);
            verify.submitBtn.button.onClick.Invoke();
            Until(() => UI.LoadedUI(next));
            return Shown<T>(next);
        }

        /// <summary>The signed-in account as the server stand-in holds it.</summary>
        private LanvafenServer.Account ServerAccount(string login)
        {
            lock (program.Server.Store) return program.Server.Store.FindLogin(login);
        }

        /// <summary>What the QR code on a texture says, read back with ZXing.</summary>
        private static string ReadQr(Texture2D texture)
        {
            Color32[] pixels = texture.GetPixels32();
            int w = texture.width, h = texture.height;
            var bytes = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // Texture rows run bottom-up.
                    Color32 c = pixels[(h - 1 - y) * w + x];
                    int i = (y * w + x) * 4;
                    bytes[i] = c.r; bytes[i + 1] = c.g; bytes[i + 2] = c.b; bytes[i + 3] = c.a;
                }
            }
            var source = new ZXing.RGBLuminanceSource(bytes, w, h, ZXing.RGBLuminanceSource.BitmapFormat.RGBA32);
            // A generated code with a one-module margin, read as a pure code: otherwise the finder
            // search misses about one link in two hundred.
            var pure = new System.Collections.Generic.Dictionary<ZXing.DecodeHintType, object> { { ZXing.DecodeHintType.PURE_BARCODE, true } };
            return new ZXing.QrCode.QRCodeReader().decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(source)), pure).Text;
        }

        /// <summary>
        /// Profile: from the account screen, the nickname, the avatar (a picture file chosen), the
        /// phone and e-mail (each after verifying the account with a code, then a code to the new
        /// address) and the password are changed and stored on the server.
        /// </summary>
        [Fact]
        public void ProfileEditsAreStoredOnTheServer()
        {
            string phone = SignedInNew();
            string picture = System.IO.Path.Combine(program.WorkingFolder, "avatar.png");
            var tex = new Texture2D(4, 4);
            System.IO.File.WriteAllBytes(picture, tex.EncodeToPNG());
            try
            {
                // The personal bar's account settings.
                UI.ShowUI(UIType.NewPurePersonalView);
                var bar = Shown<NewPurePersonalView>(UIType.NewPurePersonalView);
                bar.settingBtn.button.onClick.Invoke();
                var info = Shown<MyInfoView>(UIType.MyInfoView);
                Assert.Equal(phone, info.phoneNum.text);

                info.nameInputField.SubmitText("小王");
                Until(() => ServerAccount(phone).Name == "小王");

                // The new avatar (the 512 x 512 crop) shows at once here and on the personal bar.
                PickPicture(picture, info.setAvatar);
                Until(() => ServerAccount(phone).Avatar.Length > 0);
                Until(() => info.rawImage.texture?.width == 512 && bar.avator.texture?.width == 512);

                // Phone: verify the account, then the new phone with its own code.
                string newPhone = "136" + new System.Random().Next(10000000, 99999999);
                var setPhone = Verified<SetPhoneView>(info.setPhoneBtn, phone, UIType.SetPhoneView);
                setPhone.phoneInput.TextContent = newPhone;
                setPhone.codeInput.TextContent = NewCode(newPhone, setPhone.newGetCode.gameObject);
                setPhone.submitBtn.button.onClick.Invoke();
                Until(() => ServerAccount(newPhone) != null && !UI.LoadedUI(UIType.SetPhoneView));
                Assert.Equal(newPhone, info.phoneNum.text);

                // E-mail: the account has none, so it is verified through the phone.
                string email = "w" + new System.Random().Next(100000, 999999) + "@example.com";
                var setEmail = Verified<SetEmailView>(info.bindEml, newPhone, UIType.SetEmailView);
                setEmail.emailInput.TextContent = email;
                setEmail.codeInput.TextContent = NewCode(email, setEmail.newGetCode.gameObject);
                setEmail.submitBtn.button.onClick.Invoke();
                Until(() => ServerAccount(email) != null);

                // Password: verify, then the code received and the new one typed twice.
                var setPassword = Verified<SetPasswordView>(info.setPwd, newPhone, UIType.SetPasswordView);
                setPassword.codeInput.TextContent = program.LastCode(newPhone);
                setPassword.passwordInput.TextContent = "newpass99";
                setPassword.configPasswordInput.TextContent = "newpass99";
                setPassword.submitBtn.button.onClick.Invoke();
                Until(() => !UI.LoadedUI(UIType.SetPasswordView));

                UserHelper.Logout();
                HTTPStatus? login = null;
                UserHelper.Login(email, "newpass99", string.Empty, s => login = s);
                Until(() => login != null);
                Assert.Equal(HTTPStatus.OK, login);
                Assert.Equal("小王", UserHelper.User?.Name ?? ServerAccount(email).Name);
            }
            finally
            {
                UI.DestroyUI(UIType.MyInfoView);
                UI.DestroyUI(UIType.NewPurePersonalView);
                UserHelper.Logout();
            }
        }

        /// <summary>
        /// Login on the page login screen (as the old personal page opens it): by password, then,
        /// after logging out, by a code sent to the phone; each lands on the home screens.
        /// </summary>
        [Fact]
        public void LoginByPasswordAndByCode()
        {
            string phone = program.SignInNew();
            UserHelper.Logout();
            try
            {
                UI.ShowUI(UIType.NormalLoginView, null, UIDepth.LastDepth);
                var view = Shown<NormalLoginView>(UIType.NormalLoginView);
                view.accountInput.TextContent = phone;
                view.passwordInput.TextContent = "secret12";
                view.login.button.onClick.Invoke();
                Until(() => UI.LoadedUI(UIType.NewRichHomeView) && UserHelper.User?.Phone == phone);
                Assert.Null(UI.GetController(UIType.NormalLoginView).View);
                LeaveHome();

                UI.ShowUI(UIType.NormalLoginView, null, UIDepth.LastDepth);
                view = Shown<NormalLoginView>(UIType.NormalLoginView);
                UIClickListener.Get(view.checkLogin.gameObject).OnClick();
                Until(() => !view.accountInput.transform.parent.gameObject.activeSelf);
                view.phoneInput.TextContent = phone;
                Func<int> sent = () => program.ServerLog.ToString().Split('\n').Count(l => l.Trim().StartsWith("authcode " + phone + " "));
                int before = sent();
                view.sendCode.button.onClick.Invoke();
                Until(() => sent() == before + 1);
                view.codeInput.TextContent = program.LastCode(phone);
                view.login.button.onClick.Invoke();
                Until(() => UI.LoadedUI(UIType.NewRichHomeView) && UserHelper.AuthLevel != AccessLevel.None);
                Assert.Equal(phone, UserHelper.User.Phone);
            }
            finally
            {
                UI.DestroyUI(UIType.NormalLoginView);
                LeaveHome();
            }
        }

        /// <summary>
        /// Logout: when the server answers a signed-in request as unauthorised (a token it no
        /// longer knows), the program closes the design tab, signs out and shows the login screen
        /// in place of the home screens.
        /// </summary>
        [Fact]
        public void UnauthorisedReplyLogsOutToTheLoginScreen()
        {
            SignedInNew();
            // Closing the design tab switches the design layers off; they are put back after, as
            // the other tests found them.
            GameObject back = UI.uiBack.gameObject, middle = UI.uiMiddle.gameObject, plan2D = GlobalValue._2DParent.gameObject;
            var shown = (back.activeSelf, middle.activeSelf, plan2D.activeSelf);
            Tabpage tab = TabpageManager.currentTabpage;
            try
            {
                // As a successful login shows them.
                UI.ShowUI(UIType.NewRichHomeView);
                UI.ShowUI(UIType.NewPurePersonalView);
                Lanvafen.MelvoVio.APIHelper.AccessToken += "x";
                HTTPStatus? status = null;
                Lanvafen.MelvoVio.APIHelper.GetTags(0, (tags, s) => status = s);
                Until(() => UI.currentUI == UIType.HomeLoginView);
                Assert.Equal(HTTPStatus.Error, status);
                Assert.Equal(AccessLevel.None, UserHelper.AuthLevel);
                Assert.Null(UI.GetController(UIType.NewPurePersonalView).View);
                Assert.Null(UI.GetController(UIType.NewRichHomeView).View);
                // The login screen has its background.
                Assert.True(UI.GetController(UIType.BgView).View.gameObject.activeInHierarchy);
            }
            finally
            {
                LeaveHome();
                back.SetActive(shown.Item1);
                middle.SetActive(shown.Item2);
                plan2D.SetActive(shown.Item3);
                TabpageManager.currentTabpage = tab;
            }
        }

        /// <summary>
        /// Daily sign-in: the points screen signs in once, adding the day's score to the balance
        /// and a line to the history; opened again the same day, it can't sign in a second time.
        /// </summary>
        [Fact]
        public void SignInAddsScoreOnceADay()
        {
            string phone = SignedInNew();
            try
            {
                // As a successful login shows it.
                UI.ShowUI(UIType.SignInView);
                var view = Shown<SignInView>(UIType.SignInView);
                Until(() => view.totalNumTxt.text == "0");
                Assert.True(view.signInBtn.interactable);
                Assert.Equal("+5", view.todayNumTxt.text);
                view.signInBtn.onClick.Invoke();
                Until(() => !view.signInBtn.interactable);
                Assert.Equal(5, ServerAccount(phone).Scores);
                Assert.Equal("5", view.coinNum.text);
                Assert.Equal("1", view.totalNumTxt.text);
                view.closeBtn.onClick.Invoke();

                UI.ShowUI(UIType.SignInView);
                view = Shown<SignInView>(UIType.SignInView);
                Until(() => view.totalNumTxt.text == "1");
                Assert.False(view.signInBtn.interactable);
                var errors = Errors(() =>
                {
                    view.signInBtn.onClick.Invoke();
                    Until(() => program.ServerLog.ToString().Contains("ApplyScoreTask -> 1"));
                });
                Assert.Equal(5, ServerAccount(phone).Scores);

                Lanvafen.HouseBox.Models.ScoreDetails details = null;
                Lanvafen.HouseBox.APIHelper.GetScoreDetails(1, 10, (d, s) => details = d);
                Until(() => details != null);
                Assert.Equal(new[] { 5 }, details.Items.Select(i => i.Amount));
            }
            finally
            {
                UI.DestroyUI(UIType.SignInView);
                UserHelper.Logout();
            }
        }

        /// <summary>
        /// Recharge: the bag's recharge button shows a QR code of the recharge link; that link
        /// answers that nothing is paid, and confirming payment leaves the free workspace.
        /// </summary>
        [Fact]
        public void RechargeQrCodeLinkAnswersUnpaid()
        {
            SignedInNew();
            try
            {
                // As the personal menu's bag entry does.
                UI.ShowUI(UIType.MyBagView);
                Shown<MyBagView>(UIType.MyBagView).rechargeBtn.onClick.Invoke();
                var qr = Shown<QrCodeView>(UIType.QrCodeView);
                string link = ReadQr((Texture2D)qr.qrCode.texture);
                Assert.StartsWith(program.Server.BaseUrl + "pay/auth?", link);
                Assert.Contains("target=" + program.Server.BaseUrl + "pay/recharge", link);
                using (var http = new System.Net.Http.HttpClient())
                {
                    Assert.Contains("未支付", http.GetStringAsync(link).Result);
                }
                int switches = program.Calls("SwitchWorkspace");
                qr.paymentBtn.onClick.Invoke();
                Until(() => program.Calls("SwitchWorkspace") == switches + 1);
                PlayerLoopHost.RunFrames(5);
                Assert.Equal("免费版", UserHelper.Workspace.Package);
            }
            finally
            {
                UI.DestroyUI(UIType.QrCodeView);
                UserHelper.Logout();
            }
        }

        /// <summary>
        /// Company page: the account's company workspace (given to it on the server here, with a
        /// splash logo uploaded) opens from the account screen's admin entry; "launch preview"
        /// shows the launch screen with that logo, and its close button closes it; the page's own
        /// close goes back to the home screen, or, over my designs of an open plan, to the plan,
        /// my designs, the gallery and the goods library showing again after.
        /// </summary>
        [Fact]
        public void LaunchPreviewShowsTheCompanysSplashLogo()
        {
            string phone = SignedInNew();
            var tex = new Texture2D(6, 3);
            Lanvafen.MelvoVio.Models.WebFileAddress address = null;
            Lanvafen.MelvoVio.APIHelper.UploadFile(tex.EncodeToPNG(), ".png", (a, s) => address = a);
            Until(() => address != null);
            string companyId = Guid.NewGuid().ToString("N");
            var company = new LanvafenServer.Workspace { Id = Guid.NewGuid().ToString("N"), Name = "设计公司", Type = 1, CompanyId = companyId, Created = DateTime.Now };
            lock (program.Server.Store)
            {
                program.Server.Store.Companies[companyId] = new Newtonsoft.Json.Linq.JObject { ["Id"] = companyId, ["Name"] = "设计公司", ["SplashLogo"] = address.Link };
                ServerAccount(phone).Workspaces.Add(company);
                ServerAccount(phone).WorkspaceId = company.Id;
            }
            HTTPStatus? read = null;
            UserHelper.GetUserInfo(s => read = s);
            Until(() => read != null);
            try
            {
                // As a successful login shows them; the account entry of the home screen.
                UI.ShowUI(UIType.NewRichHomeView);
                UI.ShowUI(UIType.NewPurePersonalView);
                Shown<NewRichHomeView>(UIType.NewRichHomeView).accountSetBtn.onClick.Invoke();
                Shown<MyInfoView>(UIType.MyInfoView).enterpriseAdmin.onClick.Invoke();
                var page = Shown<CompanyView>(UIType.CompanyView);
                Until(() => page.lunchLogoRaw.texture != null && page.lunchLogoRaw.texture.width == 6);

                page.launchPlay.onClick.Invoke();
                var launch = Shown<launchView>(UIType.LaunchView);
                Assert.Same(page.lunchLogoRaw.texture, launch.Housebox.texture);
                launch.close.OnClick();
                Assert.False(UI.LoadedUI(UIType.LaunchView));

                // The page's close, with no plan open, goes back to the home screen.
                UIClickListener.Get(page.close.gameObject).OnClick();
                Assert.False(page.gameObject.activeSelf);
                Assert.Equal(UIType.NewRichHomeView, UI.currentUI);
                Assert.True(Shown<NewRichHomeView>(UIType.NewRichHomeView).gameObject.activeInHierarchy);

                // With a plan open, under my designs (which lists a plan saved before), the page
                // opened from the personal bar's account settings closes back to the plan, with
                // the plan's tool and decorate bars; my designs then lists the plans again.
                Lanvafen.MelvoVio.Models.HousePlanInfo saved = null;
                var empty = new Lanvafen.MelvoVio.Models.HousePlan { Rooms = new List<Lanvafen.MelvoVio.Models.Room>() };
                Lanvafen.MelvoVio.APIHelper.SaveHousePlan(new Lanvafen.MelvoVio.Models.HousePlanInfo { Name = "江景一居" }, empty, null, (r, s) => saved = r);
                Until(() => saved != null);
                Lanvafen.Tests.HousePlans.HousePlanTests.NewPlan(program);
                var bar = Shown<NewPurePersonalView>(UIType.NewPurePersonalView);
                Func<bool> listed = () => UI.GetController(UIType.NewMyDesignView).View is NewMyDesignView my && my.gameObject.activeInHierarchy
                    && my.supScrollView.content.GetComponentsInChildren<NewSingleDesignView>().Any(r => r.info.Id == saved.Id);
                Singleton<PersonalModel>.Instance.isFirstRequestDesignList = true;
                bar.modelBtn.button.onClick.Invoke();
                bar.imageBtn.button.onClick.Invoke();
                bar.myDesignBtn.button.onClick.Invoke();
                Until(listed);
                bar.settingBtn.button.onClick.Invoke();
                Shown<MyInfoView>(UIType.MyInfoView).enterpriseAdmin.onClick.Invoke();
                UIClickListener.Get(Shown<CompanyView>(UIType.CompanyView).close.gameObject).OnClick();
                Assert.False(UI.LoadedUI(UIType.CompanyView) || UI.LoadedUI(UIType.MyInfoView));
                Assert.True(Shown<ToolsView>(UIType.ToolsView).gameObject.activeInHierarchy && Shown<DecorateView>(UIType.DecorateView).gameObject.activeInHierarchy);
                bar.myDesignBtn.button.onClick.Invoke();
                Until(listed);
                // So do the gallery, which asks for its galleries again, and the goods library.
                int galleries = program.Calls("GetGallerys");
                bar.imageBtn.button.onClick.Invoke();
                Until(() => program.Calls("GetGallerys") > galleries && UI.GetController(UIType.PictureGallerysView).View is PictureGallerysView g && g.gameObject.activeInHierarchy);
                bar.modelBtn.button.onClick.Invoke();
                Assert.True(UI.GetController(UIType.MyGoodView).View is MyGoodView goods && goods.gameObject.activeInHierarchy);
                foreach (var tab in new[] { Tabpage.ModelLibrary, Tabpage.Gallery })
                    UIClickListener.Get(bar.tabpages[tab].transform.Find("Close").gameObject).OnClick();
                UIClickListener.Get(bar.tabpages[Tabpage.PlanList].transform.Find("Close").gameObject).OnClick();
                Lanvafen.Tests.HousePlans.HousePlanTests.ClosePlan();
            }
            finally
            {
                UI.DestroyUI(UIType.LaunchView);
                UI.DestroyUI(UIType.CompanyView);
                UI.DestroyUI(UIType.MyInfoView);
                LeaveHome();
            }
        }

        /// <summary>
        /// With a plan open, the tag page closed before its list arrived, and the home screen's
        /// draw shortcut (home shown by the personal bar's home button, its tile hovered and
        /// pressed, then hovered again once home is hidden) throw nothing.
        /// </summary>
        [Fact]
        public void TagPageClosedAtOnceAndHomeDrawShortcutOverAPlanThrowNothing()
        {
            SignedInNew();
            int exceptions = PlayerLoopHost.Exceptions.Count;
            Lanvafen.Tests.HousePlans.HousePlanTests.NewPlan(program);
            try
            {
                // As the goods page's tag manager entry opens it; the server holds its answer (its
                // store locked) until the closed page is gone.
                int lists = program.Calls("GetTags");
                lock (program.Server.Store)
                {
                    UI.ShowUI(UIType.TagManagerView, delegate { }, new object[0]);
                    UIClickListener.Get(Shown<TagManagerView>(UIType.TagManagerView).close.gameObject).OnClick();
                    PlayerLoopHost.RunFrame();
                }
                Until(() => program.Calls("GetTags") > lists);
                ProgramFixture.Frames(() => false, 10);

                Shown<NewPurePersonalView>(UIType.NewPurePersonalView).LognBtn.button.onClick.Invoke();
                var home = Shown<NewRichHomeView>(UIType.NewRichHomeView);
                UIClickListener tile = UIClickListener.Get(home.drawBtn.gameObject);
                tile.OnPointerEnter(null);
                home.drawBtn.button.onClick.Invoke();
                Assert.False(home.gameObject.activeInHierarchy);
                tile.OnPointerEnter(null);
                tile.OnPointerExit(null);
                PlayerLoopHost.RunFrames(3);
                Assert.Equal(string.Empty, string.Join("\n", PlayerLoopHost.Exceptions.Skip(exceptions)));
            }
            finally
            {
                Lanvafen.Tests.HousePlans.HousePlanTests.ClosePlan();
                LeaveHome();
            }
        }

        /// <summary>
        /// Brands: the brand manager lists the server's brands; a brand created on its create page,
        /// with a logo picked from a file, is listed after, and found by searching for it.
        /// </summary>
        [Fact]
        public void BrandsAreListedAndOneCreated()
        {
            SignedInNew();
            string logo = System.IO.Path.Combine(program.WorkingFolder, "logo.png");
            System.IO.File.WriteAllBytes(logo, new Texture2D(4, 4).EncodeToPNG());
            string name = "北欧之家" + new System.Random().Next(1000, 9999);
            try
            {
                // As the goods page's brand manager entry does.
                UI.ShowUI(UIType.BrandManagerView, delegate { }, new object[0]);
                var view = Shown<BrandManagerView>(UIType.BrandManagerView);
                Func<string[]> rows = () => view.grid.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.gameObject != view.brandItem)
                    .Select(t => t.Find("Name").GetComponent<Text>().text).ToArray();
                view.create.button.onClick.Invoke();
                var create = Shown<CreateBrandView>(UIType.CreateBrandView);
                create.nameInput.TextContent = name;
                create.descriptionInput.TextContent = "北欧风格家具";
                PickPicture(logo, create.logoBtn.button);
                create.submit.button.onClick.Invoke();
                Until(() => !UI.LoadedUI(UIType.CreateBrandView) && rows().Contains(name));

                view.search.inputField.SubmitText(name.Substring(4));
                Until(() => rows().SequenceEqual(new[] { name }));
                lock (program.Server.Store) Assert.NotEmpty((string)program.Server.Store.Brands.Single(b => (string)b["Name"] == name)["Logo"]);
            }
            finally
            {
                UI.DestroyUI(UIType.CreateBrandView);
                UI.DestroyUI(UIType.BrandManagerView);
                UserHelper.Logout();
                // A new brand changes the server's category config: sync it, as the next start
                // would, so the program holds the server's flags again.
                int categories = program.Calls("GetCategoryConfig");
                WebConfigHelper.Sync();
                Until(() => program.Calls("GetCategoryConfig") == categories + 1 && WebConfigHelper.Category.Brands.Any(b => b.Name == name));
            }
        }

        /// <summary>
        /// Switch workspace: on the account screen, switching to the account's company workspace
        /// (given to it on the server here) and confirming switches it on the server, saves the
        /// account in the new workspace, starts the helper from the data folder's Managed (as the
        /// Player lays it out) to start this program again once it has quit, and quits.
        /// </summary>
        [Fact]
        public void SwitchWorkspaceQuitsAndTheHelperRestartsTheProgram()
        {
            string phone = SignedInNew();
            var company = new LanvafenServer.Workspace { Id = Guid.NewGuid().ToString("N"), Name = "设计公司", Type = 1, CompanyId = Guid.NewGuid().ToString("N"), Created = DateTime.Now };
            lock (program.Server.Store) ServerAccount(phone).Workspaces.Add(company);
            HTTPStatus? read = null;
            UserHelper.GetUserInfo(s => read = s);
            Until(() => read != null);
            LanvafenPlayer.Program.LayOutData();
            int self = System.Diagnostics.Process.GetCurrentProcess().Id;
            System.Diagnostics.Process helper = null;
            try
            {
                UI.ShowUI(UIType.MyInfoView);
                var info = Shown<MyInfoView>(UIType.MyInfoView);
                Transform row = info.grid.Cast<Transform>().Single(t => t.gameObject.activeSelf && t.Find("Name").GetComponent<Text>().text == "设计公司");
                row.Find("AdminSpace").GetComponent<Button>().onClick.Invoke();
                Until(() => MessageBoxView.Instance.GetComponent<CanvasGroup>().alpha == 1f);
                Quits(MessageBoxView.Instance.trueAct.button.onClick.Invoke);

                lock (program.Server.Store) Assert.Equal(company.Id, ServerAccount(phone).WorkspaceId);
                Assert.Equal(company.Id, StorageHelper.Read<Lanvafen.HouseBox.Models.Account>("account").WorkspaceId);
                // The helper, waiting for this process to end before starting it again.
                Until(() => (helper = HelperWaitingFor(self)) != null);
                string[] args = System.IO.File.ReadAllText("/proc/" + helper.Id + "/cmdline").TrimEnd('\0').Split('\0');
                Assert.Equal(System.IO.Path.GetFullPath(Application.dataPath + "/Managed/HouseBoxHelper.exe"), System.IO.Path.GetFullPath(helper.MainModule.FileName));
                Assert.Equal(new[] { "-switchworkspace", self.ToString(), System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName }, args.Skip(1));
                Assert.False(helper.HasExited);
            }
            finally
            {
                if (helper != null && !helper.HasExited) helper.Kill();
                UI.DestroyUI(UIType.MyInfoView);
                UserHelper.Logout();
            }
        }

        /// <summary>
        /// Clear data, from the personal bar's settings menu and confirmed: starts the helper to
        /// reset the data folder once this process has ended, and quits at once.
        /// </summary>
        [Fact]
        public void ClearDataQuitsAndTheHelperResetsTheDataFolder()
        {
            SignedInNew();
            LanvafenPlayer.Program.LayOutData();
            int self = System.Diagnostics.Process.GetCurrentProcess().Id;
            System.Diagnostics.Process helper = null;
            try
            {
                UI.ShowUI(UIType.NewPurePersonalView);
                var bar = Shown<NewPurePersonalView>(UIType.NewPurePersonalView);
                UIClickListener.Get(bar.settingView.gameObject).OnClick();
                bar.clearDataButton.button.onClick.Invoke();
                Until(() => MessageBoxView.Instance.GetComponent<CanvasGroup>().alpha == 1f);
                Quits(MessageBoxView.Instance.trueAct.button.onClick.Invoke);
                Until(() => (helper = HelperWaitingFor(self, "-reset")) != null);
                string[] args = System.IO.File.ReadAllText("/proc/" + helper.Id + "/cmdline").TrimEnd('\0').Split('\0');
                Assert.Equal(new[] { "-reset", self.ToString(), System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName, MJPath.PersistentDataFilePath }, args.Skip(1));
            }
            finally
            {
                if (helper != null && !helper.HasExited) helper.Kill();
                Until(() => !MessageBoxView.Instance.gameObject.activeSelf);
                UI.DestroyUI(UIType.NewPurePersonalView);
                UserHelper.Logout();
            }
        }

        /// <summary>
        /// Runs the action and waits until the program quits through Application.Quit (its
        /// wantsToQuit asked: PlayerLoopHost.QuitRequested stays set once a test has quit).
        /// </summary>
        private static void Quits(Action action)
        {
            bool asked = false;
            Func<bool> quitting = () => asked = true;
            Application.wantsToQuit += quitting;
            try
            {
                action();
                Until(() => asked && PlayerLoopHost.QuitRequested);
            }
            finally { Application.wantsToQuit -= quitting; }
        }

        private static System.Diagnostics.Process HelperWaitingFor(int pid, string mode = "-switchworkspace")
        {
            foreach (string dir in System.IO.Directory.GetDirectories("/proc"))
            {
                if (!int.TryParse(System.IO.Path.GetFileName(dir), out int id)) continue;
                string cmdline;
                try { cmdline = System.IO.File.ReadAllText(dir + "/cmdline"); }
                catch (System.IO.IOException) { continue; }
                catch (UnauthorizedAccessException) { continue; }
                if (cmdline.Contains(mode + "\0" + pid + "\0")) return System.Diagnostics.Process.GetProcessById(id);
            }
            return null;
        }
    }
}
