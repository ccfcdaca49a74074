/*
 * Verifies the user's account with a code before a phone, email or password change; verifyIs
 * selects which one (1, 2 or 3). PassValue reads the mode and fills the account field, and
 * VerifyGetCode requests a code. Submit verifies the account and, on success, opens the matching
 * view with the code and then closes this one. setVerifyView is set only in SetView, so PassValue
 * depends on SetView having run first.
 */
using UnityEngine;
using Lanvafen.HouseBox.Models;
using Lanvafen.HouseBox;
using System.Text;
using UnityEngine.UI;

/// <summary>
///验证账户页面
/// </summary>
public class SetVerifyController : UIController
{
    public int verifyIs;
    public int codeType;

    SetVerifyView setVerifyView;

    public SetVerifyController() : base(UIType.SetVerifyView, UILayer.Top, UIDepth.LastDepth)
    {
    }

    public override void PassValue(params object[] args)
    {
        if (args != null)
        {
            if (args.Length > 0)
            {
                // args[0] must be a boxed int. It is stored for Submit and used right away to fill
                // the view.
                verifyIs = (int)args[0];
            }
            Debug.Log(verifyIs);
            UpdateView(verifyIs);
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            setVerifyView = View as SetVerifyView;

            setVerifyView.close.AddClickListener(CloseBtn);
            setVerifyView.swichImage.onClick.AddListener(SwichImageClickHandler);
            UIClickListener.Get(setVerifyView.newGetCode.gameObject).ClickHandler = VerifyGetCode;
            setVerifyView.submitBtn.button.onClick.AddListener(Submit);

            base.SetView();
        }
    }

    void SwichImageClickHandler()
    {
        // Switches between phone and email only when the shown text equals one of them; any other
        // typed text is left as is.
        if (setVerifyView.verifyInput.text.text.Equals(UserHelper.User.Phone))
        {
            setVerifyView.verifyInput.inputField.text = UserHelper.User.Email;
        }
        else if (setVerifyView.verifyInput.text.text.Equals(UserHelper.User.Email))
        {
            setVerifyView.verifyInput.inputField.text = UserHelper.User.Phone;
        }
    }

    /// <summary>
    /// 根据参数改变ui
    /// </summary>
    /// <param name="verify"></param>
    void UpdateView(int verify)
    {
        // Modes 1 and 3 prefer the phone and mode 2 the email, each falling back to the other when
        // it is empty. Other values leave the field unchanged.
        switch (verify)
        {
            case 1:
                if (!string.IsNullOrEmpty(UserHelper.User.Phone))
                {
                    setVerifyView.verifyInput.TextContent = UserHelper.User.Phone;
                }
                else
                {
                    setVerifyView.verifyInput.TextContent = UserHelper.User.Email;
                }
                break;
            case 2:
                if (!string.IsNullOrEmpty(UserHelper.User.Email))
                {
                    setVerifyView.verifyInput.TextContent = UserHelper.User.Email;
                }
                else
                {
                    setVerifyView.verifyInput.TextContent = UserHelper.User.Phone;
                }
                break;
            case 3:
                if (!string.IsNullOrEmpty(UserHelper.User.Phone))
                {
                    setVerifyView.verifyInput.TextContent = UserHelper.User.Phone;
                }
                else
                {
                    setVerifyView.verifyInput.TextContent = UserHelper.User.Email;
                }
                break;
        }

        // The switch button is shown only when both phone and email exist; it is never hidden
        // here.
        if (!string.IsNullOrEmpty(UserHelper.User.Phone) && !string.IsNullOrEmpty(UserHelper.User.Email))
        {
            setVerifyView.swichImage.gameObject.SetActive(true);
        }
    }

    void CloseBtn(GameObject obj)
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.SetVerifyView);
    }

    void Submit()
    {
        // A missing code or account ends the submit without a message.
        if (string.IsNullOrEmpty(setVerifyView.codeInput.TextContent) || string.IsNullOrEmpty(setVerifyView.verifyInput.TextContent))
        {
            return;
        }
        APIHelper.DoWaiting();
        APIHelper.VerifyAccount(setVerifyView.verifyInput.TextContent, setVerifyView.codeInput.TextContent, delegate (Empty e, HTTPStatus s)
        {
            if (s == HTTPStatus.OK)
            {
                switch (verifyIs)
                {
                    case 1:
                        // The code is read for ShowUI before DestroyUI runs. Mode 3 also passes
                        // the verified account, matching SetPasswordController.PassValue. An
                        // unknown mode leaves this view open.
                        Singleton<UIManager>.Instance.ShowUI(UIType.SetPhoneView, null, setVerifyView.codeInput.TextContent);
                        Singleton<UIManager>.Instance.DestroyUI(UIType.SetVerifyView);
                        break;
                    case 2:
                        Singleton<UIManager>.Instance.ShowUI(UIType.SetEmailView, null, setVerifyView.codeInput.TextContent);
                        Singleton<UIManager>.Instance.DestroyUI(UIType.SetVerifyView);
                        break;
                    case 3:
                        Singleton<UIManager>.Instance.ShowUI(UIType.SetPasswordView, null, setVerifyView.codeInput.TextContent, setVerifyView.verifyInput.TextContent);
                        Singleton<UIManager>.Instance.DestroyUI(UIType.SetVerifyView);
                        break;
                }
            }
        });
    }

    public void VerifyGetCode(GameObject go)
    {
        // Hands the shown account and the code type to the VerifyGetCode component on the clicked
        // button, then runs it.
        VerifyGetCode verifyGetCode = go.GetComponent<VerifyGetCode>();
        verifyGetCode.VerifyNum = setVerifyView.verifyInput.TextContent;
        verifyGetCode.codeType = (int)CodeType.验证诗云账户;
        verifyGetCode.Execute();
    }

    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    //判断是否是数字类型
    bool IsNumeric(string str)
    {
        // Returns true only for a non-empty string of ASCII digits: byte values 48 to 57 are '0'
        // to '9'. ASCIIEncoding turns non-ASCII characters into '?', so "123" gives true and "12a"
        // gives false.
        if (str == null || str.Length == 0)
        {
            return false;    //如果是 Null 或是空字符串则返回 false;
        }
        System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();   //new ASCIIEncoding 的实例 
        byte[] byteArray = asciiEncoding.GetBytes(str);   //把string 转化成码字符数组
        foreach (byte c in byteArray)
        {
            if (c < 48 || c > 57)
            {
                return false;
            }
        }
        return true;
    }
}
