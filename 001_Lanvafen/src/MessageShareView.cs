/*
 * Holds the share dialog's widgets for MessageShareController; waking turns the hour toggle on,
 * matching the controller's starting expiry code 0.
 */
using UnityEngine.UI;
using UnityEngine;

public class MessageShareView : ViewPresenter
{
    public ButtonView close;
    public InputFieldView accountInput;
    public InputField infoInputField;
    public Toggle hourToggle;
    public Toggle dayToggle;
    public Toggle weekToggle;
    public Toggle foreverToggle;
    public Button sendBtn;

    protected override void WhenAwake()
    {
        hourToggle.isOn = true;
        base.WhenAwake();
    }
}
