/*
 * Fields for the verification form; SetVerifyController activates swichImage only when the user
 * has both phone and email.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SetVerifyView : PersonalNextView
{
    public InputFieldView verifyInput;
    public InputFieldView codeInput;
    public Button newGetCode;
    public ButtonView submitBtn;
    public Button swichImage;

    protected override void WhenAwake()
    {
        base.WhenAwake();
    }
}
