/*
 * Controller for a password-change screen: SetView attaches the view's back, send-code and submit
 * handlers, and DestroyView detaches the same three before tearing down. Send-code reads the phone
 * field, disables its button and requests a code, and submit sends code, new password and phone.
 * Any success returns to the previous UI.
 */
using System;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class ModifyController : UIController
{
    public ModifyController(UIType type, UILayer layer, UIDepth depth) : base(type, layer, depth)
    {
    }

    protected override void SetView()
    {
        // Handlers are attached only when a view exists.
        if (view != null)
        {
            (view as ModifyView).back.AddClickListener(Back);
            (view as ModifyView).sendCode.button.onClick.AddListener(GetCode);
            (view as ModifyView).modifyPassword.button.onClick.AddListener(ModifyPasswordClick); 
        }
    }

    private void ModifyPasswordClick()
    {
        string pwd=(view as ModifyView).passwordInput.inputField.text;
        string phone=(view as ModifyView).phoneInput.inputField.text;
        string code=(view as ModifyView).checkCodeInput.inputField.text;
        // The arguments go in the order code, password, phone, not the order the fields are read.
        // A non-OK status leaves the screen open and does nothing.
        APIHelper.ModifyPassword(code,pwd,phone,(empty, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                Singleton<UIManager>.Instance.BackUI();
                Debug.Log("修改成功");
            }
        });
    }
    
    private void GetCode()
    {
        string phone=(view as ModifyView).phoneInput.inputField.text;
        (view as ModifyView).sendCode.text.color = new Color(0.6039216f, 0.6039216f, 0.6039216f);
        (view as ModifyView).sendCode.Interactable = false;
        // The button stays disabled on success while the view's timer runs, and is re-enabled only
        // on failure. Its text colour is restored in both cases.
        APIHelper.ApplyAuthCode(phone, 3,(empty, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                Debug.Log("发送成功");
                (view as ModifyView).StartTimeCount();
            }
            else
            {
                (view as ModifyView).sendCode.Interactable = true;
            }

            (view as ModifyView).sendCode.text.color = new Color(1f, 0.627451f, 0.09803922f);
        });
    }

    public override void DestroyView(Action callback = null)
    {
        // With no view, base.DestroyView is skipped, so callback is never invoked.
        if (view != null)
        {
            (view as ModifyView).back.RemoveClickListener(Back);
            (view as ModifyView).sendCode.button.onClick.RemoveListener(GetCode);
            (view as ModifyView).modifyPassword.button.onClick.RemoveListener(ModifyPasswordClick);
            base.DestroyView(callback);   
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
