/*
 * Collects a new password twice and sends it with the code and account passed in through
 * PassValue. SetVerifyController opens this view after verification and supplies those two values.
 * GetConfirmCode can also request a code through the GetCode component on the view's button.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;

/// <summary>
/// 修改密码
/// </summary>
public class SetPasswordController : UIController
{
	public string oldCode;

	public string oldAccount;

	public SetPasswordController() : base(UIType.SetPasswordView, UILayer.Top, UIDepth.LastDepth) { }

	public override void PassValue(params object [] args)
	{
		if (args != null)
		{
			if (args.Length > 0)
			{
				// args[0] is the verification code and args[1] the verified account, in the order
				// SetVerifyController passes them. Missing entries keep their earlier values.
				oldCode = (string)args [0];
			}
			if (args.Length > 1)
			{
				oldAccount = (string)args [1];
			}
			Debug.Log(oldCode + "  " + oldAccount);
		}
	}

	protected override void SetView()
	{
		if (this.view != null)
		{
			(view as SetPasswordView).close.AddClickListener(CloseBtnClick);
			(view as SetPasswordView).getCode.onClick.AddListener(GetConfirmCode);
			(view as SetPasswordView).submitBtn.button.onClick.AddListener(Submit);

			base.SetView();
		}
	}

	void CloseBtnClick(GameObject obj)
	{
		Singleton<UIManager>.Instance.DestroyUI(UIType.SetPasswordView);
	}

	public override void DestroyView(System.Action callback = null)
	{
		if (this.view != null)
		{
			(view as SetPasswordView).submitBtn.button.onClick.RemoveListener(Submit);

			base.DestroyView(callback);
		}
	}

	void GetConfirmCode()
	{
		GetCode getCode = (view as SetPasswordView).getCode.GetComponent<GetCode>();
		getCode.phoneNum = (view as SetPasswordView).phoneContent.TextContent;
		getCode.codeType = (int)CodeType.修改密码;
		getCode.Execute();
	}

	void Submit()
	{

		string code = (view as SetPasswordView).codeInput.TextContent;
		string password = (view as SetPasswordView).passwordInput.TextContent;
		// Checks run in order: code, password, match with the confirmation field, then length 6 to
		// 16. The first failure shows its message and stops. The typed code is only checked for
		// being non-empty; the request sends oldCode instead.
		if (string.IsNullOrEmpty(code))
		{
			HTTPEvents.ErrorHandle((int)HTTPError.Other, InfoStr.Empty_Code);
			return;
		}
		if (string.IsNullOrEmpty(password))
		{
			HTTPEvents.ErrorHandle((int)HTTPError.Other, InfoStr.Empty_Pwd);
			return;
		}
		if (password != (view as SetPasswordView).configPasswordInput.TextContent)
		{
			HTTPEvents.ErrorHandle((int)HTTPError.Other, InfoStr.Pwd_Diff);
			return;
		}
		if (password.Length < 6 || password.Length > 16)
		{
			HTTPEvents.ErrorHandle((int)HTTPError.Other, InfoStr.Psw_Limit);
			return;
		}

		APIHelper.DoWaiting();
		APIHelper.ModifyPassword(oldCode, password, oldAccount, delegate (Empty e, HTTPStatus s)
		{
			if (s == HTTPStatus.OK)
			{
				Singleton<UIManager>.Instance.DestroyUI(UIType.SetPasswordView);
				Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
			}
		});
	}
}
