/*
 * Drives a login panel with two modes, account and password or phone and verification code,
 * switched by clicking their tab labels. The active tab is drawn opaque orange and the other
 * half-transparent white, and that alpha is the only record of which mode is active. Switching
 * moves an underline, swaps the visible input group and copies the typed account or phone number
 * across. Enter clicks the login button, and the send-code button runs a sixty-second cooldown
 * that carries on while the panel is disabled.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class LoginView : ViewPresenter
{
    public ImageView back;

    public TextView accountLogin;

    public TextView checkLogin;

    public ButtonView login;

    public InputFieldView accountInput;

    public InputFieldView passwordInput;

    public TextView register;

    public TextView forgetPassword;

    public InputFieldView phoneInput;

    public InputFieldView codeInput;

    public ButtonView sendCode;

    private CanvasGroup accountLoginGroup;

    private CanvasGroup checkLoginGroup;

    public GameObject accountRegisterBtn;

    public Transform line;

    /// <summary>
    /// Cooldown length in seconds for the send-code button.
    /// </summary>
    private int timer = 60;

    /// <summary>
    /// Whole seconds of realtimeSinceStartup when the cooldown began; -1 means no cooldown is
    /// running.
    /// </summary>
    private int startTime = -1;

    public LoginView()
    {
    }

    /// <summary>
    /// Account mode starts active: the phone tab is dimmed and its group hidden. Hovering any of
    /// the four inputs shows its InputField/ShowEdge child.
    /// </summary>
    protected override void WhenAwake()
    {
        this.accountLogin.AddClickListener(new Action<GameObject>(this.AccountLogin));
        this.checkLogin.AddClickListener(new Action<GameObject>(this.CheckLogin));
        this.checkLogin.TextColor = new Color(1f, 1f, 1f, 0.5f);
        this.accountLoginGroup = ((Transform)base.m_transform).Find("AccountLoginGroup").GetComponent<CanvasGroup>();
        this.checkLoginGroup = ((Transform)base.m_transform).Find("CheckLoginGroup").GetComponent<CanvasGroup>();
        this.checkLoginGroup.alpha = 0f;
        this.checkLoginGroup.gameObject.SetActive(false);
        UIClickListener.Get(this.accountInput.gameObject).MouseEnterHandler = new Action<GameObject>(this.MouseEnter);
        UIClickListener.Get(this.accountInput.gameObject).MouseExitHandler = new Action<GameObject>(this.MouseExit);
        UIClickListener.Get(this.passwordInput.gameObject).MouseEnterHandler = new Action<GameObject>(this.MouseEnter);
        UIClickListener.Get(this.passwordInput.gameObject).MouseExitHandler = new Action<GameObject>(this.MouseExit);
        UIClickListener.Get(this.phoneInput.gameObject).MouseEnterHandler = new Action<GameObject>(this.MouseEnter);
        UIClickListener.Get(this.phoneInput.gameObject).MouseExitHandler = new Action<GameObject>(this.MouseExit);
        UIClickListener.Get(this.codeInput.gameObject).MouseEnterHandler = new Action<GameObject>(this.MouseEnter);
        UIClickListener.Get(this.codeInput.gameObject).MouseExitHandler = new Action<GameObject>(this.MouseExit);
    }

    private void MouseExit(GameObject obj)
    {
        obj.transform.Find("InputField/ShowEdge").gameObject.SetActive(false);
    }

    private void MouseEnter(GameObject obj)
    {
        obj.transform.Find("InputField/ShowEdge").gameObject.SetActive(true);
    }

    protected override void WhenDestroy()
    {
        this.accountLogin.RemoveClickListener(new Action<GameObject>(this.AccountLogin));
        this.checkLogin.RemoveClickListener(new Action<GameObject>(this.CheckLogin));
        this.forgetPassword.RemoveClickListener(new Action<GameObject>(this.ForgetPassword));
    }

    /// <summary>
    /// Enter or keypad Enter fires a synthetic pointer click on the login button, but only if the
    /// account, password or phone field holds text.
    /// </summary>
    private void LateUpdate()
    {
        if ((Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) && (this.accountInput.TextContent != string.Empty || this.passwordInput.TextContent != string.Empty || this.phoneInput.TextContent != string.Empty))
        {
            this.login.button.OnPointerClick(new PointerEventData(EventSystem.current));
        }
    }

    private void ForgetPassword(GameObject go)
    {
    }

    private void AccountLogin(GameObject go)
    {
        // An alpha below 1 means this tab is inactive, so clicking the tab that is already active
        // does nothing.
        if (this.accountLogin.TextColor.a != 1f)
        {
            this.ChangeLoginType(this.checkLoginGroup, this.accountLoginGroup, new Vector2(389f, -138f));
            this.checkLogin.TextColor = new Color(1f, 1f, 1f, 0.5f);
            this.accountLogin.TextColor = new Color32(byte.MaxValue, 160, 25, byte.MaxValue);
            if (!string.IsNullOrEmpty(this.phoneInput.TextContent))
            {
                this.accountInput.TextContent = this.phoneInput.TextContent;
            }
        }
    }

    private void CheckLogin(GameObject go)
    {
        if (this.checkLogin.TextColor.a != 1f)
        {
            this.ChangeLoginType(this.accountLoginGroup, this.checkLoginGroup, new Vector2(622f, -138f));
            this.accountLogin.TextColor = new Color(1f, 1f, 1f, 0.5f);
            this.checkLogin.TextColor = new Color32(byte.MaxValue, 160, 25, byte.MaxValue);
            if (!string.IsNullOrEmpty(this.accountInput.TextContent))
            {
                this.phoneInput.TextContent = this.accountInput.TextContent;
            }
        }
    }

    /// <summary>
    /// Tweens the underline over 0.1 s to v2, hides the from group and shows the to group.
    /// </summary>
    private void ChangeLoginType(CanvasGroup from, CanvasGroup to, Vector2 v2)
    {
        this.line.GetComponent<RectTransform>().DOAnchorPos(v2, 0.1f, false).Play<DG.Tweening.Tweener>();
        from.alpha = 0f;
        from.gameObject.SetActive(false);
        to.gameObject.SetActive(true);
        to.alpha = 1f;
    }

    public void StartTimeCount()
    {
        this.sendCode.TextContent = this.timer + "s后重新发送";
        this.sendCode.Interactable = false;
        // realtimeSinceStartup ignores Time.timeScale, so the countdown runs in real time even
        // when the game is paused.
        this.startTime = (int)Time.realtimeSinceStartup;
        base.StartCoroutine(this.TimeCount());
    }

    private IEnumerator TimeCount()
    {
        int deltaTime;
        // WaitUntil checks this every frame and refreshes the label. Example: started at 100.7 s,
        // startTime is 100; at 130.2 s deltaTime is 30 and the label shows 30s; once deltaTime
        // reaches 60, the button is enabled again.
        yield return new WaitUntil(delegate
        {
            deltaTime = (int)Time.realtimeSinceStartup - this.startTime;
            this.sendCode.TextContent = this.timer - deltaTime + "s后重新发送";
            return deltaTime >= this.timer;
        });
        this.sendCode.TextContent = "发送验证码";
        this.sendCode.Interactable = true;
        this.startTime = -1;
        yield break;
    }

    /// <summary>
    /// Unity stops coroutines when the object is disabled, so a pending cooldown is resumed here;
    /// it measures from the stored startTime, so time spent disabled still counts.
    /// </summary>
    private void OnEnable()
    {
        if (this.startTime != -1)
        {
            base.StartCoroutine(this.TimeCount());
        }
    }
}
