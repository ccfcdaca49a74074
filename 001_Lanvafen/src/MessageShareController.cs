/*
 * Drives the share dialog for an effect picture. PassValue stores the picture and a title, and
 * SetView wires the view's close button, send button and four expiry toggles. Sending passes the
 * recipient text, the chosen expiry code, the picture id, a type flag, the title and the message
 * to APIHelper.CreateShareContent. The dialog closes itself only when that request answers OK.
 */
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class MessageShareController : UIController
{
    private EffectPicture panorama;

    private MessageShareView messageShareView;
    /// <summary>
    /// Expiry code: 0 hour, 1 day, 2 week, 3 forever. It starts at 0 to match the hour toggle that
    /// the view turns on when it wakes.
    /// </summary>
    private int expiredtime = 0;

    private string title;
    public MessageShareController() : base(UIType.MessageShareView, UILayer.Top, UIDepth.Forward)
    {
    }
    public override void PassValue(object[] args)
    {
        if (args != null && args.Length > 0)
        {
            panorama = args[0] as EffectPicture;
            if (args.Length > 1)
            {
                title = args[1].ToString();
            }
            else
            {
                // Without a second argument, the current plan's name is the title.
                title = HousePlanHelper.PlanInfo.Name;
            }
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            messageShareView = View as MessageShareView;
            messageShareView.close.button.onClick.AddListener(Close);
            messageShareView.hourToggle.onValueChanged.AddListener(HourToggleChanged);
            messageShareView.dayToggle.onValueChanged.AddListener(DayToggleChanged);
            messageShareView.weekToggle.onValueChanged.AddListener(WeekToggleChanged);
            messageShareView.foreverToggle.onValueChanged.AddListener(ForeverToggleChanged);
            messageShareView.sendBtn.onClick.AddListener(SendBtnClick);
        }

    }

    private void SendBtnClick()
    {
        APIHelper.DoWaiting();
        APIHelper.CreateShareContent(messageShareView.accountInput.text.text.ToString(), expiredtime, panorama.Id,
            panorama.PanoId == 0 ? 2 : 1, title, messageShareView.infoInputField.text,
            new System.Action<Empty, HTTPStatus>(delegate (Empty e, HTTPStatus statue) { if (statue == HTTPStatus.OK) { DestroyView(null); } }));
    }

    private void ForeverToggleChanged(bool ison)
    {
        if (ison)
        {
            expiredtime = 3;
        }
    }

    private void WeekToggleChanged(bool ison)
    {
        if (ison)
        {
            expiredtime = 2;
        }
    }

    private void DayToggleChanged(bool ison)
    {
        if (ison)
        {
            expiredtime = 1;
        }
    }

    private void HourToggleChanged(bool ison)
    {
        if (ison)
        {
            expiredtime = 0;
        }
    }

    private void Close()
    {
        DestroyView(null);
    }

}
