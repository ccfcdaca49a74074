/*
 * Declares the change-email dialog's inputs and buttons; WhenAwake only defers to
 * PersonalNextView.
 */
using DG.Tweening;
using UnityEngine.UI;

public class SetEmailView : PersonalNextView
{
    public InputFieldView emailInput;
    public InputFieldView codeInput;
    public Button newGetCode;
    public ButtonView submitBtn;

    protected override void WhenAwake()
    {
        base.WhenAwake();
    }
}
