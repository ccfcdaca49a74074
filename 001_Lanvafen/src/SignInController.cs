/*
 * Runs the sign-in and points popup. SetView wires the close, shop and sign-in buttons and four
 * tab toggles, shows the user's score, then requests the score tasks. When they arrive, they are
 * kept in scoreTasks and the daily check-in grid is filled. Each tab handler shows its panel and
 * fills cards by matching task Alias values; while scoreTasks is still null, the cards stay empty
 * until the tab is reopened. The sign-in button applies the check-in task and then updates the
 * grid, total and coin count locally rather than asking the server again.
 */
using DG.Tweening;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SignInController : UIController {

    public SignInController() : base(UIType.SignInView, UILayer.Top, UIDepth.Forward) { }

    /// <summary>
    /// Set once in SetView; every handler reads it, so none may run before SetView has cast the
    /// view.
    /// </summary>
    private SignInView signInView;

    /// <summary>
    /// Gray colour for the label and icon of a tab that is not selected.
    /// </summary>
    private Color normalColor = new Color(0.6f, 0.6f, 0.6f);
    /// <summary>
    /// Used for the selected tab and for the enabled sign-in button; it is the same colour that is
    /// hard-coded for claimed AddCoin texts.
    /// </summary>
    private Color selectColor = new Color(250f / 255, 140f / 255, 19f / 255);

    /// <summary>
    /// Stays null until GetScoreTasks returns OK, and every tab handler returns early while it is
    /// null.
    /// </summary>
    private List<ScoreTask> scoreTasks;

    /// <summary>
    /// The DailyCheckIn task. SignInClickHandler applies it by Id and raises its CompletedAmount
    /// locally.
    /// </summary>
    private ScoreTask signInScoreTask;

    /// <summary>
    /// Layout fitter on the parent of the total text. It is kept off until RefreshSignInPanel
    /// writes the real total, so the layout is not sized around placeholder text.
    /// </summary>
    ContentSizeFitter contentSizeFitter;

    protected override void SetView()
    {
        if (view != null)
        {
            // Base setup runs before the cast and the listener wiring, which all rely on view
            // being assigned.
            base.SetView();

            signInView = View as SignInView;

            //刷新积分
            signInView.coinNum.text = UserHelper.User.Scores.ToString();
            signInView.closeBtn.onClick.AddListener(CloseBtnClickHandler);
            // Each tab handler gets true when its toggle turns on and false when it turns off, and
            // restyles only its own label and icon.
            signInView.signIn.onValueChanged.AddListener(SignInPanelShowHandler);
            signInView.timeLimit.onValueChanged.AddListener(TimeLimitPanelShowHandler);
            signInView.dailyTasks.onValueChanged.AddListener(DailyTaskPanelShowHandler);
            signInView.advancedTasks.onValueChanged.AddListener(AdvancedTasksPanelShowHandler);
            signInView.signInBtn.onClick.AddListener(SignInClickHandler);
            signInView.integralMall.onClick.AddListener(IntegralMallHandler);

            contentSizeFitter = signInView.totalNumTxt.transform.parent.GetComponent<ContentSizeFitter>();
            contentSizeFitter.enabled = false;

            //获取积分任务
            APIHelper.DoWaiting();
            // Only an OK status stores the list. On any other status scoreTasks and
            // signInScoreTask stay null, so the tabs stay empty and the sign-in button does
            // nothing.
            APIHelper.GetScoreTasks((list, status) =>{
                if (status == HTTPStatus.OK) {
                    scoreTasks = list;
                    RefreshSignInPanel();
                }
            });
        }
    }
        
    //积分商城
    void IntegralMallHandler() {
        // Opens the QR view with the purchase link, then closes this popup.
        Singleton<UIManager>.Instance.ShowUI(UIType.QrCodeView,null, UserHelper.PurchaseLink);
        Singleton<UIManager>.Instance.DestroyUI(UIType.SignInView);
    }

    //关闭按钮
    void CloseBtnClickHandler() {
        Singleton<UIManager>.Instance.DestroyUI(UIType.SignInView);
    }

    //打开或关闭连续签到界面
    void SignInPanelShowHandler(bool value) {
        if (value) {
            // Returns when the panel is already showing, so the styling and filling below do not
            // run twice.
            if (signInView.signInPanel.gameObject.activeSelf) {
                return;
            }

            signInView.signInPanel.gameObject.SetActive(value);
            signInView.signIn.transform.Find("Label").GetComponent<Text>().color = selectColor;
            signInView.signIn.transform.Find("Icon").GetComponent<Image>().color = selectColor;
        } else {
            signInView.signInPanel.gameObject.SetActive(value);
            signInView.signIn.transform.Find("Label").GetComponent<Text>().color = normalColor;
            signInView.signIn.transform.Find("Icon").GetComponent<Image>().color = normalColor;
        }
    }

    //打开或关闭限时任务界面
    void TimeLimitPanelShowHandler(bool value) {

        if (value) {
            if (signInView.limitTimePanel.gameObject.activeSelf) {
                return;
            }

            signInView.limitTimePanel.gameObject.SetActive(value);
            signInView.timeLimit.transform.Find("Label").GetComponent<Text>().color = selectColor;
            signInView.timeLimit.transform.Find("Icon").GetComponent<Image>().color = selectColor;

            // Cards are built only once. After the first fill this tab only shows the panel and
            // never rebuilds the list.
            if(signInView.limitTimeScrollView.content.childCount > 0) {
                return;
            }

            // With no tasks yet, the panel opens empty. Because content then still has no
            // children, a later reopen builds the cards.
            if (scoreTasks == null) {
                return;
            }

            // Takes every task whose Alias begins with "TimeLimit", for example "TimeLimit2",
            // keeping the list order.
            var models = scoreTasks.FindAll(m=>m.Alias.StartsWith("TimeLimit"));

            for (int i = 0; i < models.Count; i++) {
                // Clones the limitTimeItem template under the scroll content and activates the
                // clone explicitly.
                var go = GameObject.Instantiate(signInView.limitTimeItem, signInView.limitTimeScrollView.content);
                go.SetActive(true);

                //设置缩略图
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, models[i].Thumb, go.transform.GetComponentInChildren<RawImage>());

                go.transform.GetComponentInChildren<Text>().text = models[i].Summary;
                // Copied into a local variable so each click closure keeps the link of its own
                // card rather than a shared loop value.
                var link = models[i].Link;

                UIClickListener.Get(go).ClickHandler = (gameObject) =>{
                    // A card with a null or empty link ignores clicks.
                    if (string.IsNullOrEmpty(link)) {
                        return;
                    }

                    // Shows the link, passed through GetLinkWithAuth, in the QR view together with
                    // a prompt text.
                    Singleton<UIManager>.Instance.ShowUI(UIType.QrCodeView, null, UserHelper.GetLinkWithAuth(link), "请扫描二维码进入活动流程");
                };
            }
              
        } else {
            signInView.limitTimePanel.gameObject.SetActive(value);
            signInView.timeLimit.transform.Find("Label").GetComponent<Text>().color = normalColor;
            signInView.timeLimit.transform.Find("Icon").GetComponent<Image>().color = normalColor;
        }
    }

    //打开或关闭每日任务界面
    void DailyTaskPanelShowHandler(bool value) {
        if (value) {
            if (signInView.dailyTaskPanel.gameObject.activeSelf) {
                return;
            }

            // Unlike the limited-time tab, this fills the cards on every open; the invite listener
            // is replaced and the other click listeners are added again each time.
            signInView.dailyTaskPanel.gameObject.SetActive(value);
            signInView.dailyTasks.transform.Find("Label").GetComponent<Text>().color = selectColor;
            signInView.dailyTasks.transform.Find("Icon").GetComponent<Image>().color = selectColor;

            //刷新界面
            if (scoreTasks == null) {
                return;
            }

            // Each fixed card is matched by an exact Alias. If no task matches, the card is
            // deactivated, and nothing in this class activates it again.
            var inviteRegister = scoreTasks.Find(c=>c.Alias == "InviteRegister");
            if (inviteRegister != null) {
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, inviteRegister.Thumb, signInView.goToInvite.Find("Icon").GetComponent<RawImage>());
                signInView.goToInvite.Find("Title").GetComponent<Text>().text = inviteRegister.Name;
                signInView.goToInvite.Find("Details").GetComponent<Text>().text = inviteRegister.Summary;
                // Clearing first leaves a single OpenURL listener however often the tab is opened.
                signInView.goToInvite.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                signInView.goToInvite.Find("Button").GetComponent<Button>().onClick.AddListener(() => {
                    Application.OpenURL(inviteRegister.Link);
                });
                signInView.goToInvite.Find("Button/Text").GetComponent<Text>().text = inviteRegister.Action;
            } else {
                signInView.goToInvite.gameObject.SetActive(false);
            }
            
            // Fills the upload card from the PublicModel task; its button listener has an empty
            // body.
            var publicModel = scoreTasks.Find(c=>c.Alias == "PublicModel");
            if (publicModel != null) {
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, publicModel.Thumb, signInView.goToUpload.Find("Icon").GetComponent<RawImage>());
                signInView.goToUpload.Find("Title").GetComponent<Text>().text = publicModel.Name;
                signInView.goToUpload.Find("Details").GetComponent<Text>().text = publicModel.Summary;
                signInView.goToUpload.Find("Button").GetComponent<Button>().onClick.AddListener(() => {
                });
                signInView.goToUpload.Find("Button/Text").GetComponent<Text>().text = publicModel.Action;
            }
            else {
                signInView.goToUpload.gameObject.SetActive(false);
            }

            // Same pattern for the SharingPlan card, whose button listener is also empty.
            var sharPlan = scoreTasks.Find(c => c.Alias == "SharingPlan");
            if (sharPlan != null) {
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, sharPlan.Thumb, signInView.enjoyGoodProject.Find("Icon").GetComponent<RawImage>());
                signInView.enjoyGoodProject.Find("Title").GetComponent<Text>().text = sharPlan.Name;
                signInView.enjoyGoodProject.Find("Details").GetComponent<Text>().text = sharPlan.Summary;
                signInView.enjoyGoodProject.Find("Button").GetComponent<Button>().onClick.AddListener(() => {
                });
                signInView.enjoyGoodProject.Find("Button/Text").GetComponent<Text>().text = sharPlan.Action;
            }
            else {
                signInView.enjoyGoodProject.gameObject.SetActive(false);
            }

            // Same pattern for the PublicPlan card.
            var publicPlan = scoreTasks.Find(c => c.Alias == "PublicPlan");
            if (publicPlan != null) {
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, publicPlan.Thumb, signInView.enjoyMyProject.Find("Icon").GetComponent<RawImage>());
                signInView.enjoyMyProject.Find("Title").GetComponent<Text>().text = publicPlan.Name;
                signInView.enjoyMyProject.Find("Details").GetComponent<Text>().text = publicPlan.Summary;
                signInView.enjoyMyProject.Find("Button").GetComponent<Button>().onClick.AddListener(() => {
                });
                signInView.enjoyMyProject.Find("Button/Text").GetComponent<Text>().text = publicPlan.Action;
            }
            else {
                signInView.enjoyMyProject.gameObject.SetActive(false);
            }

        } else {
            signInView.dailyTaskPanel.gameObject.SetActive(value);
            signInView.dailyTasks.transform.Find("Label").GetComponent<Text>().color = normalColor;
            signInView.dailyTasks.transform.Find("Icon").GetComponent<Image>().color = normalColor;
        }
    }

    //打开或关闭高级任务界面
    void AdvancedTasksPanelShowHandler(bool value) {
        if (value) {
            if (signInView.advancedPanel.gameObject.activeSelf) {
                return;
            }

            signInView.advancedPanel.gameObject.SetActive(value);
            signInView.advancedTasks.transform.Find("Label").GetComponent<Text>().color = selectColor;
            signInView.advancedTasks.transform.Find("Icon").GetComponent<Image>().color = selectColor;

            //刷新界面
            if (scoreTasks == null) {
                return;
            }

            // The advanced tab has a single card, filled from the HouseDesign task or hidden when
            // that task is missing.
            var houseDesign = scoreTasks.Find(c => c.Alias == "HouseDesign");
            if (houseDesign != null) {
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, houseDesign.Thumb, signInView.goHouseDesign.Find("Icon").GetComponent<RawImage>());
                signInView.goHouseDesign.Find("Title").GetComponent<Text>().text = houseDesign.Name;
                signInView.goHouseDesign.Find("Details").GetComponent<Text>().text = houseDesign.Summary;
                signInView.goHouseDesign.Find("Button").GetComponent<Button>().onClick.AddListener(() => {

                });
                signInView.goHouseDesign.Find("Button/Text").GetComponent<Text>().text = houseDesign.Action;
            }
            else {
                signInView.goHouseDesign.gameObject.SetActive(false);
            }
            
        } else {
            signInView.advancedPanel.gameObject.SetActive(value);
            signInView.advancedTasks.transform.Find("Label").GetComponent<Text>().color = normalColor;
            signInView.advancedTasks.transform.Find("Icon").GetComponent<Image>().color = normalColor;
        }
    }

    //刷新连续签到界面
    void RefreshSignInPanel() {
        // Stored even when null; SignInClickHandler checks it before use.
        var dailyCheckIn = scoreTasks.Find(c => c.Alias == "DailyCheckIn");
        signInScoreTask = dailyCheckIn;

        if (dailyCheckIn == null) {
            return;
        }

        // The rule text is the check-in task's Details.
        signInView.ruleContentTxt.text = dailyCheckIn.Details;

        // The first CompletedAmount day cards are marked as signed in, so dailySignInContent must
        // have at least that many children or GetChild fails.
        for (int i = 0; i < dailyCheckIn.CompletedAmount; i++) {
            signInView.dailySignInContent.GetChild(i).Find("NoSignIn").gameObject.SetActive(false);
            signInView.dailySignInContent.GetChild(i).Find("SignIned").gameObject.SetActive(true);

            // The placeholder word in the Score formula is replaced by the day number before the
            // result is passed to Evaluator.Eval. If the formula is the placeholder followed by
            // "*10", day 3 passes "3*10".
            var score = Evaluator.Eval(dailyCheckIn.Score.Replace("天数",(i+1).ToString()));
            signInView.dailySignInContent.GetChild(i).Find("AddCoin").GetComponent<Text>().text = "+" + score;
            signInView.dailySignInContent.GetChild(i).Find("AddCoin").GetComponent<Text>().color = new Color(250f / 255, 140f / 255, 19f / 255);

            // A Status of 1 is treated as already signed in today, so today's value is the last
            // signed day. With CompletedAmount 3, that is index 2, which is day 3.
            if (i == dailyCheckIn.CompletedAmount - 1 && dailyCheckIn.Status == 1) {
                signInView.todayNumTxt.text = "+" + score;
            }
        }

        // The remaining cards are marked as not signed and get a dark gray score.
        for (int i = dailyCheckIn.CompletedAmount; i < signInView.dailySignInContent.childCount; i++) {
            signInView.dailySignInContent.GetChild(i).Find("NoSignIn").gameObject.SetActive(true);
            signInView.dailySignInContent.GetChild(i).Find("SignIned").gameObject.SetActive(false);

            var score = Evaluator.Eval(dailyCheckIn.Score.Replace("天数", (i + 1).ToString()));
            signInView.dailySignInContent.GetChild(i).Find("AddCoin").GetComponent<Text>().text = "+" + score;
            signInView.dailySignInContent.GetChild(i).Find("AddCoin").GetComponent<Text>().color = new Color(50f/255, 50f/255, 50f/255);

            // With Status 0, today is the first unsigned day. With CompletedAmount 3, that is
            // index 3, which is day 4.
            if (i == dailyCheckIn.CompletedAmount && dailyCheckIn.Status == 0) {
                signInView.todayNumTxt.text = "+" + score;
            }
        }
        signInView.totalNumTxt.text = dailyCheckIn.CompletedAmount.ToString();
        // The fitter is turned back on now that the total text holds its final value.
        contentSizeFitter.enabled = true;

        // Status 1 disables the button and draws it white. Any other status enables it with the
        // select colour.
        if (dailyCheckIn.Status == 1) {
            signInView.signInBtn.interactable = false;
            signInView.signInBtn.GetComponent<Image>().color = Color.white;
            signInView.signInBtn.GetComponentInChildren<Text>().color = Color.white;
        } else {
            signInView.signInBtn.interactable = true;
            signInView.signInBtn.GetComponent<Image>().color = selectColor;
            signInView.signInBtn.GetComponentInChildren<Text>().color = Color.white;
        }
    }

    //签到事件
    void SignInClickHandler() {
        // Does nothing until RefreshSignInPanel has found a DailyCheckIn task.
        if (signInScoreTask == null) {
            return;
        }
        APIHelper.DoWaiting();
        APIHelper.ApplyScoreTask(signInScoreTask.Id, (e, s) => {
            if (s == HTTPStatus.OK) {
                // Mirrors the server locally. Going from 3 to 4 makes index 3, the fourth card,
                // the newly signed day; its AddCoin text already holds the score written by
                // RefreshSignInPanel.
                signInScoreTask.CompletedAmount++;
                signInView.dailySignInContent.GetChild(signInScoreTask.CompletedAmount - 1).Find("NoSignIn").gameObject.SetActive(false);
                signInView.dailySignInContent.GetChild(signInScoreTask.CompletedAmount - 1).Find("SignIned").gameObject.SetActive(true);
                
                signInView.dailySignInContent.GetChild(signInScoreTask.CompletedAmount - 1).Find("AddCoin").GetComponent<Text>().color = new Color(250f / 255, 140f / 255, 19f / 255);
                signInView.totalNumTxt.text = signInScoreTask.CompletedAmount.ToString();

                // Gives the button the same disabled look as Status 1.
                signInView.signInBtn.GetComponent<Image>().color = Color.white;
                signInView.signInBtn.GetComponentInChildren<Text>().color = Color.white;
                signInView.signInBtn.interactable = false;

                //签到增加的积分
                signInView.signInSuccess.gameObject.SetActive(true);
                // The success popup shows the "+score" text copied from the card that was just
                // signed.
                signInView.signInSuccess.Find("SuccessNum").GetComponent<Text>().text = signInView.dailySignInContent.GetChild(signInScoreTask.CompletedAmount - 1).Find("AddCoin").GetComponent<Text>().text;
                // Fades the popup in while it moves up 50 units over 0.5 seconds, and both tweens
                // hide it again when they complete.
                signInView.signInSuccess.GetComponent<CanvasGroup>().DOFade(1, 0.5f).OnComplete(() => {
                    signInView.signInSuccess.gameObject.SetActive(false);
                }).Play();
                signInView.signInSuccess.GetComponent<RectTransform>().DOAnchorPosY(signInView.signInSuccess.GetComponent<RectTransform>().anchoredPosition.y + 50f,0.5f).OnComplete(()=> {
                    signInView.signInSuccess.gameObject.SetActive(false);
                }).Play();

                //刷新积分
                float score = float.Parse(signInView.signInSuccess.Find("SuccessNum").GetComponent<Text>().text.Replace("+", string.Empty));
                signInView.coinNum.text = (float.Parse(signInView.coinNum.text) + score).ToString();
                UserHelper.User.Scores = int.Parse(signInView.coinNum.text);
            }
        });
    }
}
