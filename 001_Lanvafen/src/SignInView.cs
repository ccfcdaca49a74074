/*
 * Binds the sign-in screen's UI by finding each element under a fixed child path when the view
 * wakes, and stores the results in public fields for other code to use. The elements form a tree.
 * The root is the sign-in back panel. Under it sit the left tab bar, the sign-in panel, the
 * time-limit panel, the daily task panel and the advanced task panel. Each lookup goes through a
 * parent that is found earlier, so the order of the lookups matters. The view holds references
 * only and adds no behaviour of its own.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 签到页面绑定
/// </summary>
public class SignInView: ViewPresenter
{
    public Transform signInViewBack;
    public Button closeBtn;
    public Transform leftPanel;
    public Toggle signIn;
    public Toggle timeLimit;
    public Toggle dailyTasks;
    public Toggle advancedTasks;
    public Button integralMall;
    public Transform signInPanel;
    public Text coinNum;
    public Text ruleContentTxt;
    public Transform dailySignInContent;
    public Text todayNumTxt;
    public Text totalNumTxt;
    public Button signInBtn;
    public Transform signInSuccess;
    public Transform limitTimePanel;
    public ScrollRect limitTimeScrollView;
    public GameObject limitTimeItem;
    public Transform dailyTaskPanel;
    public ScrollRect dailyTaskScrollView;
    public Transform goToInvite;
    public Transform goToUpload;
    public Transform enjoyGoodProject;
    public Transform enjoyMyProject;
    public Transform advancedPanel;
    public ScrollRect advancedScrollView;
    public Transform goHouseDesign;
    /// <summary>
    /// Transform.Find returns null for a missing path. A renamed or moved child therefore makes the
    /// GetComponent call or the next Find on it throw a NullReferenceException.
    /// </summary>
    protected override void WhenAwake()
    {
        // Every later lookup starts from signInViewBack, so this lookup must succeed first.
        signInViewBack = transform.Find("SignInViewBack");
        closeBtn = signInViewBack.Find("CloseBtn").GetComponent<Button>();
        leftPanel =  signInViewBack.transform.Find("LeftPanel");
        // The four tab toggles share the parent ToggleGroup under the left panel. The points-mall
        // entry is a Button beside that group, not a toggle.
        signIn = leftPanel.Find("ToggleGroup/SignIn").GetComponent<Toggle>();
        timeLimit = leftPanel.Find("ToggleGroup/TimeLimit").GetComponent<Toggle>();
        dailyTasks = leftPanel.Find("ToggleGroup/DailyTasks").GetComponent<Toggle>();
        advancedTasks = leftPanel.Find("ToggleGroup/AdvancedTasks").GetComponent<Toggle>();
        integralMall = leftPanel.Find("IntegralMall").GetComponent<Button>();

        signInPanel = signInViewBack.Find("SignInPanel");
        coinNum = signInPanel.Find("BottomPanel/CoinNum").GetComponent<Text>();
        ruleContentTxt = signInPanel.Find("TopPanel/RuleContentTxt").GetComponent<Text>();
        dailySignInContent = signInPanel.Find("BottomPanel/DailySignInContent");
        todayNumTxt = signInPanel.Find("BottomPanel/SignInCount/TodayNum").GetComponent<Text>();
        totalNumTxt = signInPanel.Find("BottomPanel/SignInCount/TotalNum").GetComponent<Text>();
        signInBtn = signInPanel.Find("BottomPanel/SignInBtn").GetComponent<Button>();
        signInSuccess = signInPanel.Find("SignInSuccess");

        limitTimePanel = signInViewBack.Find("LimitTimePanel");
        limitTimeScrollView = limitTimePanel.Find("ScrollView").GetComponent<ScrollRect>();
        // This entry is kept as a GameObject rather than a component, unlike the panel's
        // ScrollRect.
        limitTimeItem = limitTimePanel.Find("LimitTimeItem").gameObject;

        dailyTaskPanel = signInViewBack.Find("DailyTaskPanel");
        dailyTaskScrollView = dailyTaskPanel.Find("ScrollView").GetComponent<ScrollRect>();
        // The daily task entries are searched under the ScrollRect's content, not the panel. The
        // content reference must be set on the ScrollRect in the scene, and dailyTaskScrollView
        // must be resolved before these lines.
        goToInvite = dailyTaskScrollView.content.Find("GoToInvite");
        goToUpload = dailyTaskScrollView.content.Find("GoToUpload");
        enjoyGoodProject = dailyTaskScrollView.content.Find("EnjoyGoodProject");
        enjoyMyProject = dailyTaskScrollView.content.Find("EnjoyMyProject");

        advancedPanel = signInViewBack.Find("AdvancedPanel");
        advancedScrollView = advancedPanel.Find("ScrollView").GetComponent<ScrollRect>();
        // The house design entry is also found under the advanced scroll view's content rather
        // than under advancedPanel itself.
        goHouseDesign = advancedScrollView.content.Find("HouseDesign");
    }
}
