/*
 * Boots the application and then stays running as its per-frame input and screen handler. Awake
 * picks up the server address, initializes the API clients, logging, tweening and the UI manager,
 * and starts the web configuration sync. The Start coroutine waits for that configuration, shows
 * either the signed-in views or the login views, can open a plan file given on the command line,
 * and finally checks for a newer version. Update keeps the UI root sized to the window and handles
 * Escape, F11 and Ctrl+L. Event handlers subscribed in Init are removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections;
using Lanvafen.MelvoVio;
using Lanvafen.HouseBox.Models;
using UnityEngine.Networking;
using UnityEngine.Events;
using Lanvafen.HouseBox;

public class Driver : MonoBehaviour
{
  public string address;
  public static GlobalFunc globalFunc;
  private int screenW;
  private int screenH;

  private Vector2 resolution;

  void Awake() {
    Application.wantsToQuit += WantsToQuit;
    var args = System.Environment.GetCommandLineArgs();
    // Launching with exactly "/s <address>" overrides the address set in the inspector; any other
    // argument list keeps it.
    if (args.Length == 3 && args[1] == "/s") {
      address = args[2];
    }
    ConfigHelper.Address = address;
    Lanvafen.MelvoVio.APIHelper.Init(address, StorageHelper.Key, ConfigHelper.DeviceId);
    Lanvafen.HouseBox.APIHelper.Init(address, StorageHelper.Key, ConfigHelper.DeviceId);
    gameObject.AddComponent<MJLogHandler>();
    globalFunc = new GlobalFunc();
    DOTween.Init();

    Singleton<UIManager>.Instance.DoInit();
    WebConfigHelper.Sync();
    // Called once by hand so the UI root is sized to the screen before the first frame.
    Update();
  }

  IEnumerator Start() {
    resolution = new Vector2(Screen.width, Screen.height);
    Init();
    // Nothing below may run until the web config has a Flag and the category list has loaded,
    // because the picture path and views depend on them.
    while (String.IsNullOrEmpty(WebConfigHelper.Config.Flag) || WebConfigHelper.Category == null) {
      yield return null;
    }
    Singleton<UIManager>.Instance.picturePath = WebConfigHelper.Config.PicturePath;
    var level = UserHelper.AuthLevel;
    if (level != AccessLevel.None && UserHelper.Workspace != null) {
      Singleton<UIManager>.Instance.ShowUI(UIType.NewPurePersonalView);
      Singleton<UIManager>.Instance.ShowUI(UIType.NewRichHomeView);
      UserHelper.GetUserInfo((status) => {
      });

      var args = System.Environment.GetCommandLineArgs();
      if (args.Length == 3 && args[1] == "/o" && args[2].ToLower().EndsWith(".m3d")) {
        this.ReadHousePlanFile(args[2]);
        yield break;
      }
    } else {
      Singleton<UIManager>.Instance.ShowUI(UIType.BgView);
      Singleton<UIManager>.Instance.ShowUI(UIType.HomeLoginView);
    }
    // A stored UpdateVersion that matches the running version means an update has just been
    // installed. The marker is cleared either way, so the notes appear only once.
    var updateVersion = ConfigHelper.GetConfigValue("UpdateVersion", String.Empty);
    if (!string.IsNullOrEmpty(updateVersion)) {
      if (updateVersion == ConfigHelper.Version) {
        // 更新到最新版本
        HTTPEvents.InfoTipsHandle(InfoStr.Updated_To_The_Latest_Version);
        // 显示更新的版本日志
        Singleton<UIManager>.Instance.ShowUI(UIType.ReleaseNotesView);
      }
      ConfigHelper.SetConfigValue("UpdateVersion", String.Empty);
    }
    while (!WebConfigHelper.SyncDone) {
      yield return null;
    }
    if (!String.IsNullOrEmpty(WebConfigHelper.Config.LatestVersion) && !String.IsNullOrEmpty(ConfigHelper.Version)) {
      string lValue = WebConfigHelper.Config.LatestVersion;
      string hValue = ConfigHelper.Version;
      // Offers an update only when the server's latest version is strictly newer than the local
      // one.
      if (CompareVersion(lValue, hValue) > 0) {
        Lanvafen.MelvoVio.APIHelper.CheckForUpdates(ConfigHelper.Platform, ConfigHelper.Version, 0, SystemInfo.operatingSystem, (result, status) => {
          if (status == HTTPStatus.OK && !String.IsNullOrEmpty(result.Address)) {
            Singleton<UIManager>.Instance.ShowUI(UIType.CheckForUpdateView, null, result);
          }
        });
      }
    }
  }

  private void Update() {
    if (this.screenW != Screen.width || this.screenH != Screen.height) {
      this.screenW = Screen.width;
      this.screenH = Screen.height;
      // The UI root's height is fixed at 1536 and its width follows the aspect ratio, so a
      // 1920x1080 window gives a width of 1536*1920/1080, about 2730.7.
      Singleton<UIManager>.Instance.uiRoot.sizeDelta = new Vector2(1536 * this.screenW * 1.0f / this.screenH, 1536);
    }
    if(Input.GetKeyDown(KeyCode.Escape)) {
      // Escape cancels the innermost activity first: line drawing, then area drawing, and only
      // then the general close check.
      if (LineDraw.State != LineDrawState.NONE) {
        GlobalValue._2DParent.GetComponent<LineDraw>().Close();
      } else if (AreaDraw.State != LineDrawState.NONE) {
        (Singleton<UIManager>.Instance.GetController(UIType.JoinToolView) as JoinToolController).ExecuteClose();
      } else {
        Singleton<UIManager>.Instance.IsNeedJudgeClose(() => { });
      }
    }
    if (Input.GetKeyDown(KeyCode.F11)) {
      if (Screen.fullScreen) {
        Screen.SetResolution((int)resolution.x, (int)resolution.y, false);
      } else {
        // The windowed size is saved before going full screen so that the next F11 press can
        // restore it.
        resolution = new Vector2(Screen.width, Screen.height);
        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
      }
    }

    // Ctrl+L toggles the language entry view, and only when the current language is not Chinese.
    if (Input.GetKeyDown(KeyCode.L) && !Singleton<LanguageManager>.Instance.LauageTypeIsChinese && Input.GetKey(KeyCode.LeftControl)) {
      if (!Singleton<UIManager>.Instance.LoadedUI(UIType.LanguageEntryView)) {
        Singleton<UIManager>.Instance.ShowUI(UIType.LanguageEntryView);
      } else {
        Singleton<UIManager>.Instance.DestroyUI(UIType.LanguageEntryView);
      }
    }
  }

  private void OnDestroy() {
    // The elapsed time is saved both here and when the app is paused, so the value stays recorded
    // even if the app never gets a clean shutdown.
    ConfigHelper.UsageTime = Time.time.ToString();
    EventDispatcher.RemoveListener<string>(MyEventType.ReplaceList, globalFunc.ReplaceList);
    HTTPEvents.OnUnAuthEvent -= this.HTTPEvents_OnUnAuthEvent;
    Singleton<UIManager>.Instance.Release();
  }

  private void OnApplicationPause(bool pause) {
    if (pause) {
      ConfigHelper.UsageTime = Time.time.ToString();
    }
  }

  private void Init() {
    EnvironmentHelper.Init();
    CameraControl.Instance.OnStartSwitchCamera += MenuBarBehaviour.OnSwitchCameraView;
    CameraControl.Instance.OnEndSwitchCamera += MenuBarBehaviour.OnEndSwitchCamera;
    EventDispatcher.AddListener<string>(MyEventType.ReplaceList, globalFunc.ReplaceList);
    EventDispatcher.AddListener<string>(MyEventType.SelectPlan, (s) => {
      if (HousePlanHelper.Plan.Rooms.Count == 0 && CameraControl.Instance.CurrentView != CameraView.LayoutView) {
        Singleton<UIManager>.Instance.ShowUI(UIType.MiniView, null, false);
      }
      Singleton<UIManager>.Instance.DestroyUI(UIType.PictureAdjustView);
      Singleton<DataController>.Instance.SelectPlanChangeRoomName(s);
      ViewHelper.Close();
    });
    HTTPEvents.OnUnAuthEvent += this.HTTPEvents_OnUnAuthEvent;
    Singleton<DataController>.Instance.CheckInit(String.Empty);
  }

  /// <summary>
  /// When the server reports that the user is not authorized, every open plan is force-closed
  /// first, and only after that is the user logged out.
  /// </summary>
  private void HTTPEvents_OnUnAuthEvent(int arg1, string arg2) {
    (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).ForceCloseAllPlan(new UnityAction(() => {
      UserHelper.Logout();
      GlobalFunc.LoginOutCallback();
    }));
  }

  private void ReadHousePlanFile(string path) {
    var planFile = StorageHelper.ReadBinary<HousePlanFile>(path);
    UnityAction unityAction = () => {
      (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController)
        .AddTitle(Tabpage.PlanDesign, null, true);
      // The imported plan gets a fresh GUID, shared by its Plan and Info, so it opens as a new
      // plan and not under the ID it was exported with.
      var guid = System.Guid.NewGuid().ToString();
      planFile.Plan.Id = guid;
      planFile.Info.Id = guid;
      GlobalFunc.OpenPlan(planFile.Info, planFile.Plan, true);
    };
    if (!String.IsNullOrEmpty(planFile.Password)) {
      MessageBoxView.DisplayWithInput(
        MessageInfoStr.Access_Verification,
        "请输入访问密码",
        MessageInfoStr.Verification,
        MessageInfoStr.Sign_Out,
        String.Empty,
        () => {
          // The plan opens only for the password it was exported with (the dialog still holds
          // the typed text while its confirm callbacks run).
          if (MessageBoxView.Instance.input.TextContent == planFile.Password) {
            unityAction();
          } else {
            HTTPEvents.ErrorHandle((int)HTTPError.Other, InfoStr.Pwd_Diff);
          }
        },
        () => {
          // Choosing Sign Out at the password prompt quits the whole application.
          Application.Quit();
        });
    } else {
      unityAction();
    }
  }

  /// <summary>
  /// Compares dotted version strings part by part as integers and returns a negative, zero or
  /// positive result. A missing or empty part counts as 0, so "1.2" equals "1.2.0", and "1.2.10" is
  /// newer than "1.2.9" because 10 &gt; 9. A part that is not numeric makes Int32.Parse throw.
  /// </summary>
  private static int CompareVersion(string a, string b) {
    var pa = a.Split('.');
    var pb = b.Split('.');
    for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++) {
      int va = i < pa.Length && pa[i].Length > 0 ? Int32.Parse(pa[i]) : 0;
      int vb = i < pb.Length && pb[i].Length > 0 ? Int32.Parse(pb[i]) : 0;
      if (va != vb) {
        return va.CompareTo(vb);
      }
    }
    return 0;
  }

  /// <summary>
  /// Unity cancels the quit when this returns false. Unless GlobalFunc.allowQuitting is set, the
  /// quit request goes to GlobalFunc.QuitApplication instead.
  /// </summary>
  private bool WantsToQuit() {
    if(!GlobalFunc.allowQuitting) {
      GlobalFunc.QuitApplication(false);
      return false;
    }
    return true;
  }
}
