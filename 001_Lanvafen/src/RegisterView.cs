using System.Collections;
using UnityEngine;

/// <summary>
/// Shared registration panel: phone, SMS code and password inputs, the agreement toggle and the
/// resend countdown of the code button. RegisterController binds the buttons.
/// </summary>
public class RegisterView : ViewPresenter
{
    public ImageView back;

    public InputFieldView phoneInput;

    public InputFieldView checkCodeInput;

    public InputFieldView passwordInput;

    public ButtonView sendCode;

    public ButtonView register;

    public ToggleView agree;

    public TextView serviceContract;

    private int timer = 60;

    private int startTime = -1;

    protected override void WhenStart()
    {
        // Registering is possible only while the service agreement is accepted.
        agree.toggle.onValueChanged.AddListener(AgreeChanged);
        AgreeChanged(agree.toggle.isOn);
    }

    protected override void WhenDestroy()
    {
        if (agree != null)
        {
            agree.toggle.onValueChanged.RemoveListener(AgreeChanged);
        }
    }

    private void AgreeChanged(bool isOn)
    {
        register.Interactable = isOn;
    }

    /// <summary>
    /// Disables the code button and counts down 60 s of real time on its label.
    /// </summary>
    public void StartTimeCount()
    {
        sendCode.TextContent = timer + "s后重新发送";
        sendCode.Interactable = false;
        startTime = (int)Time.realtimeSinceStartup;
        StartCoroutine(TimeCount());
    }

    private IEnumerator TimeCount()
    {
        int deltaTime;
        yield return new WaitUntil(delegate
        {
            deltaTime = (int)Time.realtimeSinceStartup - startTime;
            sendCode.TextContent = timer - deltaTime + "s后重新发送";
            return deltaTime >= timer;
        });
        sendCode.TextContent = "发送验证码";
        sendCode.Interactable = true;
        startTime = -1;
    }

    private void OnEnable()
    {
        // A countdown cut off by disabling the view goes on from its saved start.
        if (startTime != -1)
        {
            StartCoroutine(TimeCount());
        }
    }
}
