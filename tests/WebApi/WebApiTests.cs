using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Tests;
using UnityEngine;
using Xunit;

namespace Tests.WebApi
{
    /// <summary>
    /// The web API client against the server stand-in, from the program started by ProgramFixture.
    /// Each test signs in its own fresh account, so the order of the tests does not matter.
    /// </summary>
    [Collection("Program")]
    public class WebApiTests
    {
        private readonly ProgramFixture program;

        public WebApiTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// Takes Driver's handler of unauthorised replies off until disposed: it closes the plans
        /// through the personal screen, which has no view here (no prefab), and would throw.
        /// </summary>
        private sealed class DriverUnAuthDetached : IDisposable
        {
            private readonly Action<int, string> handler;

            public DriverUnAuthDetached()
            {
                Driver driver = GameObject.Find("Driver").GetComponent<Driver>();
                handler = (Action<int, string>)Delegate.CreateDelegate(typeof(Action<int, string>), driver, "HTTPEvents_OnUnAuthEvent");
                HTTPEvents.OnUnAuthEvent -= handler;
            }

            public void Dispose()
            {
                HTTPEvents.OnUnAuthEvent += handler;
            }
        }

        /// <summary>
        /// The home login screen, opened from its prefab as the start opens it; the password group
        /// is the shown one.
        /// </summary>
        private static HomeLoginView LoginScreen()
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.HomeLoginView);
            return (HomeLoginView)Singleton<UIManager>.Instance.GetController(UIType.HomeLoginView).View;
        }

        /// <summary>
        /// Account: the login screen refuses empty fields before any request, a wrong password is
        /// refused by the server and leaves the user signed out, the right one signs in and the user's
        /// info comes from the server; logging out then drops the token on the server too.
        /// </summary>
        [Fact]
        public void LoginRefusesEmptyAndWrongPasswordThenSignsInAndLogsOut()
        {
            string phone = program.SignInNew();
            UserHelper.Logout();
            var errors = new List<string>();
            Action<int, string> onError = (code, msg) => errors.Add(msg);
            Action<bool, string> onEndWaiting = (failed, msg) => { if (failed) errors.Add(msg); };
            HTTPEvents.OnErrorEvent += onError;
            HTTPEvents.OnEndWaitingEvent += onEndWaiting;
            try
            {
                HomeLoginView view = LoginScreen();
                int logins = program.Calls("Login");
                view.accountInput.TextContent = phone;
                view.login.button.onClick.Invoke();
                PlayerLoopHost.RunFrames(3);
                Assert.Equal(new[] { InfoStr.Empty_PhoneNum_Or_Psw }, errors);
                Assert.Equal(logins, program.Calls("Login"));

                errors.Clear();
                view.passwordInput.TextContent = "wrong-password";
                view.login.button.onClick.Invoke();
                Assert.True(ProgramFixture.Frames(() => errors.Count > 0));
                Assert.Equal("密码错误", errors[0]);
                Assert.Equal(AccessLevel.None, UserHelper.AuthLevel);
                Assert.True(string.IsNullOrEmpty(Lanvafen.HouseBox.APIHelper.AccessToken));

                errors.Clear();
                view.passwordInput.TextContent = "secret12";
                view.login.button.onClick.Invoke();
                // Signed in, then the account is read from the server before the screen goes.
                Assert.True(ProgramFixture.Frames(() => UserHelper.User != null && UserHelper.User.Phone == phone));
                Assert.Empty(errors);
                Assert.Equal(AccessLevel.General, UserHelper.AuthLevel);
                Assert.Equal(Lanvafen.MelvoVio.APIHelper.AccessToken, Lanvafen.HouseBox.APIHelper.AccessToken);
                Assert.Equal(phone, StorageHelper.Read<Lanvafen.HouseBox.Models.Account>("account").Phone);
                Assert.True(ProgramFixture.Frames(() => view == null));

                // Logging out as the personal menu does: the old token no longer signs anything.
                string token = Lanvafen.MelvoVio.APIHelper.AccessToken;
                int logouts = program.Calls("Logout");
                Lanvafen.MelvoVio.APIHelper.Logout();
                UserHelper.Logout();
                Assert.Null(StorageHelper.Read<AuthInfo>("auth", true));
                Assert.True(ProgramFixture.Frames(() => program.Calls("Logout") == logouts + 1));
                Lanvafen.MelvoVio.APIHelper.AccessToken = token;
                HTTPStatus? status = null;
                using (new DriverUnAuthDetached())
                {
                    Lanvafen.MelvoVio.APIHelper.GetTags(0, (tags, s) => status = s);
                    Assert.True(ProgramFixture.Frames(() => status != null));
                }
                Assert.Equal(HTTPStatus.Error, status);
            }
            finally
            {
                HTTPEvents.OnErrorEvent -= onError;
                HTTPEvents.OnEndWaitingEvent -= onEndWaiting;
                UserHelper.Logout();
            }
        }

        /// <summary>
        /// Signing: a signed request is accepted; a sign made with a tampered token, or none on an
        /// endpoint that needs a user, is refused as unauthorised and raises HTTPEvents.OnUnAuthEvent.
        /// </summary>
        [Fact]
        public void TamperedOrAbsentSignIsRefusedAsUnauthorised()
        {
            program.SignInNew();
            var unauth = new List<int>();
            Action<int, string> onUnAuth = (code, msg) => unauth.Add(code);
            var detached = new DriverUnAuthDetached();
            HTTPEvents.OnUnAuthEvent += onUnAuth;
            try
            {
                HTTPStatus? status = null;
                Lanvafen.MelvoVio.APIHelper.GetTags(0, (tags, s) => status = s);
                Assert.True(ProgramFixture.Frames(() => status != null));
                Assert.Equal(HTTPStatus.OK, status);

                Lanvafen.MelvoVio.APIHelper.AccessToken += "x";
                status = null;
                Lanvafen.MelvoVio.APIHelper.GetTags(0, (tags, s) => status = s);
                Assert.True(ProgramFixture.Frames(() => status != null));
                Assert.Equal(HTTPStatus.Error, status);
                Assert.Equal(new[] { (int)HTTPError.Unauthorized }, unauth);

                UserHelper.Logout();
                List<HousePlanInfo> plans = null;
                status = null;
                Lanvafen.MelvoVio.APIHelper.GetHousePlans(0, (list, s) => { plans = list; status = s; });
                Assert.True(ProgramFixture.Frames(() => status != null));
                Assert.Equal(HTTPStatus.Error, status);
                Assert.Null(plans);
                Assert.Equal(new[] { (int)HTTPError.Unauthorized, (int)HTTPError.Unauthorized }, unauth);
            }
            finally
            {
                HTTPEvents.OnUnAuthEvent -= onUnAuth;
                detached.Dispose();
                UserHelper.Logout();
            }
        }

        /// <summary>
        /// Configuration: a second sync with the flags unchanged asks for the configuration only and
        /// keeps what the first one stored.
        /// </summary>
        [Fact]
        public void SecondSyncWithUnchangedFlagsDownloadsNothingAgain()
        {
            Assert.True(ProgramFixture.Frames(() => WebConfigHelper.SyncDone && WebConfigHelper.HotCities != null && WebConfigHelper.DecorStyles != null));
            string flag = WebConfigHelper.Config.Flag;
            var category = WebConfigHelper.Category;
            int configs = program.Calls("GetConfig"), categories = program.Calls("GetCategoryConfig"), cities = program.Calls("GetHotCities");

            WebConfigHelper.Sync();
            Assert.True(ProgramFixture.Frames(() => program.Calls("GetConfig") == configs + 1));
            PlayerLoopHost.RunFrames(10);
            Assert.Equal(categories, program.Calls("GetCategoryConfig"));
            Assert.Equal(cities, program.Calls("GetHotCities"));
            Assert.Equal(flag, WebConfigHelper.Config.Flag);
            Assert.Same(category, WebConfigHelper.Category);
            // The category list the first sync stored is indexed for the goods search.
            Assert.Equal(new[] { "沙发" }, WebConfigHelper.GetCategoriesByKeyword("沙").Select(c => c.Name));
        }

        /// <summary>
        /// Tags: a tag added through the tag manager is listed by the server, and gone once deleted.
        /// </summary>
        [Fact]
        public void TagAddedIsListedAndGoneWhenDeleted()
        {
            program.SignInNew();
            var tags = Singleton<TagManager>.Instance;
            tags.ClearData();
            TagItem added = null;
            tags.AddTag(1, "北欧风", t => added = t);
            Assert.True(ProgramFixture.Frames(() => added != null));
            Assert.Equal("北欧风", tags.LookUpTag(1, added.Id));

            List<TagItem> listed = null;
            Lanvafen.MelvoVio.APIHelper.GetTags(1, (r, s) => listed = r);
            Assert.True(ProgramFixture.Frames(() => listed != null));
            Assert.Equal(new[] { added.Id }, listed.Select(t => t.Id));

            HTTPStatus? deleted = null;
            tags.DeleteTag(added.Id, s => deleted = s);
            Assert.True(ProgramFixture.Frames(() => deleted != null));
            Assert.Equal(HTTPStatus.OK, deleted);
            Assert.Equal(string.Empty, tags.LookUpTag(1, added.Id));
            listed = null;
            Lanvafen.MelvoVio.APIHelper.GetTags(1, (r, s) => listed = r);
            Assert.True(ProgramFixture.Frames(() => listed != null));
            Assert.Empty(listed);
        }
    }
}
