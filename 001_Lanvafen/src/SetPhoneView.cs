/*
 * Fields for the new-phone form. On awake, nextGroup is looked up by the child name NextGroup,
 * replacing any assigned value.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SetPhoneView : PersonalNextView
{
	public Transform nextGroup;

	public InputFieldView phoneInput;

	public InputFieldView codeInput;

	public Button newGetCode;

	public ButtonView submitBtn;

	protected override void WhenAwake()
	{
		base.WhenAwake();
		nextGroup = m_transform.Find("NextGroup");
	}
}
