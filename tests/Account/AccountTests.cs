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

        /// <summary>Refusals and failures the program reports, while the action runs.</summary>
        private static List<string> Errors(Action action)
        {
            var errors = new List<string>();
            Action<int, string> onError = (code, msg) => errors.Add(msg);
            Action<bool, string> onEndWaiting = (failed, msg) => { if (failed) errors.Add(msg); };
            HTTPEvents.OnErrorEvent += onError;
            HTTPEvents.OnEndWaitingEvent += onEndWaiting;
            try { action(); }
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
        /// Register from the login screen: a wrong code is refused by the server; the right one
        /// registers, signs in and the home screens replace the login screen.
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
                view.passwordInput.TextContent = "secret12";
                view.agree.toggle.isOn = true;
                Assert.True(view.register.Interactable);

                string code = program.LastCode(phone);
                var errors = Errors(() =>
                {
                    view.checkCodeInput.TextContent = code == "000000" ? "111111" : "000000";
                    view.register.button.onClick.Invoke();
                    Assert.True(ProgramFixture.Frames(() => program.ServerLog.ToString().Contains("Api/Register")));
                    PlayerLoopHost.RunFrames(5);
                });
                Assert.Equal(new[] { "验证码错误" }, errors);
                Assert.True(string.IsNullOrEmpty(Lanvafen.MelvoVio.APIHelper.AccessToken));

                view.checkCodeInput.TextContent = code;
                view.register.button.onClick.Invoke();
                Until(() => UI.LoadedUI(UIType.NewRichHomeView) && UI.LoadedUI(UIType.NewPurePersonalView));
                Assert.Equal(phone, UserHelper.User.Phone);
                Assert.False(UI.LoadedUI(UIType.HomeRegisterView));
                Assert.Equal(phone, Shown<NewRichHomeView>(UIType.NewRichHomeView).username.text);
            }
            finally
            {
                LeaveHome();
            }
        }
    }
}
