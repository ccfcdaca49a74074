/*
 * Changes the user's phone number. PhoneGetCode requests a code for the typed number. Submit sends
 * the verification code from PassValue together with the new number and its code. On success the
 * number is saved on UserHelper.User and the info view is refreshed.
 */
using UnityEngine;
using Lanvafen.HouseBox.Models;
using Lanvafen.HouseBox;

/// <summary>
/// 设置手机
/// </summary>
public class SetPhoneController : UIController
{
	public string oldCode;

	public SetPhoneController() : base(UIType.SetPhoneView, UILayer.Top, UIDepth.LastDepth) { }

	public override void PassValue(params object [] args)
	{
		if (args != null)
		{
			if (args.Length > 0)
			{
				oldCode = (string)args [0];
			}
			Debug.Log(oldCode);
		}
	}

	protected override void SetView()
	{
		if (this.view != null)
		{
			(view as SetPhoneView).close.AddClickListener(CloseBtn);
			// ClickHandler is assigned rather than added, so any earlier handler on that button is
			// replaced.
			UIClickListener.Get((view as SetPhoneView).newGetCode.gameObject).ClickHandler = PhoneGetCode;
			(view as SetPhoneView).submitBtn.button.onClick.AddListener(Submit);

			base.SetView();
		}
	}

	void CloseBtn(GameObject obj)
	{
		Singleton<UIManager>.Instance.DestroyUI(UIType.SetPhoneView);
	}

	void Submit()
	{
		APIHelper.DoWaiting();
		APIHelper.ModifyPhone(oldCode, (view as SetPhoneView).phoneInput.TextContent, (view as SetPhoneView).codeInput.TextContent, delegate (Empty e, HTTPStatus s)
		{
			if (s == HTTPStatus.OK)
			{
				// The number is saved from the raw input field text, and only after the server
				// accepts the change.
				UserHelper.User.Phone = (view as SetPhoneView).phoneInput.inputField.text;
				Singleton<UIManager>.Instance.DestroyUI(UIType.SetPhoneView);
				Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
			}
		});
	}

	public void PhoneGetCode(GameObject go)
	{
		// Input containing '@' is treated as an email address and rejected before any code
		// request.
		if ((view as SetPhoneView).phoneInput.TextContent.Contains("@"))
		{
			HTTPEvents.ErrorHandle((int)HTTPError.Other, InfoStr.Account_Is_Illegal);
			return;
		}
		GetCode getCode = go.GetComponent<GetCode>();
		getCode.phoneNum = (view as SetPhoneView).phoneInput.TextContent;
		getCode.codeType = (int)CodeType.设置手机;
		getCode.Execute();
	}

	void Back(GameObject go)
	{
		Singleton<UIManager>.Instance.BackUI();
	}
}
