/*
 * Fields for the password form. On awake, the phone label shows the current user's phone, which
 * GetConfirmCode passes to GetCode as the number.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SetPasswordView : PersonalNextView
{
	public TextView phoneContent;

	public Button getCode;

	public InputFieldView codeInput;

	public InputFieldView passwordInput;

	public InputFieldView configPasswordInput;

	public ButtonView submitBtn;

	protected override void WhenAwake()
	{
		base.WhenAwake();

		phoneContent.TextContent = UserHelper.User.Phone;
	}
}
