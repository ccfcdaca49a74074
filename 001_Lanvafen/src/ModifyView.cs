/*
 * Runs a password-change form. Hovering over any of the three input fields shows its edge
 * highlight, and a countdown locks the send-code button. StartTimeCount stores the start time and
 * launches TimeCount, which rewrites the button label each frame until timer seconds have passed.
 * TimeCount then restores the button and sets startTime back to -1. Unity stops coroutines when an
 * object is deactivated, so OnEnable restarts TimeCount from the stored start, and the countdown
 * resumes rather than resetting.
 */
using UnityEngine;
using System.Collections;

public class ModifyView : ViewPresenter
{
    public ImageView back;
    public InputFieldView phoneInput;
    public InputFieldView checkCodeInput;
    public ButtonView sendCode;
    public InputFieldView passwordInput;
    public ButtonView modifyPassword;

    private int timer = 60;
    /// <summary>
    /// -1 means no countdown is running; any other value is the whole-second realtimeSinceStartup
    /// at which it began.
    /// </summary>
    private int startTime = -1;

    protected override void WhenAwake()
    {
        UIClickListener.Get(phoneInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(phoneInput.gameObject).MouseExitHandler = MouseExit;

        UIClickListener.Get(checkCodeInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(checkCodeInput.gameObject).MouseExitHandler = MouseExit;

        UIClickListener.Get(passwordInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(passwordInput.gameObject).MouseExitHandler = MouseExit;
    }

    private void MouseExit(GameObject obj)
    {
        // The hovered object must have an InputField/ShowEdge child; otherwise Find returns null
        // and .gameObject throws.
        obj.transform.Find("InputField/ShowEdge").gameObject.SetActive(false);
    }

    private void MouseEnter(GameObject obj)
    {
        obj.transform.Find("InputField/ShowEdge").gameObject.SetActive(true);
    }

    public void StartTimeCount()
    {
        sendCode.TextContent = timer + "s后重新发送";
        sendCode.Interactable = false;
        // realtimeSinceStartup ignores Time.timeScale, and truncating to int makes the label step
        // in whole seconds.
        startTime = (int)Time.realtimeSinceStartup;
        StartCoroutine(TimeCount());
    }

    private IEnumerator TimeCount()
    {
        int deltaTime;
        yield return new WaitUntil(() =>
         {
             // Worked example: startTime 100 and a current time of 125 give deltaTime 25, so the
             // label reads 35s until deltaTime reaches 60.
             deltaTime = (int)Time.realtimeSinceStartup - startTime;
             sendCode.TextContent = (timer - deltaTime) + "s后重新发送";
             return deltaTime >= timer;
         });
        sendCode.TextContent = "发送验证码";
        sendCode.Interactable = true;
        startTime = -1;
    }

    void OnEnable()
    {
        if(startTime != -1)
            StartCoroutine(TimeCount());
    }
}
