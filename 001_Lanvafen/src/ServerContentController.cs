/*
 * Shows a server-supplied text page that can be scrolled with up and down buttons. SetView wires
 * the buttons, requests content config 2 and fills the title and body from the reply. Clicking
 * readView goes back. DestroyView removes the three listeners before the base teardown.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ServerContentController : UIController
{
    public ServerContentController() : base(UIType.ServerContentView, UILayer.Forward, UIDepth.Forward) { }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as ServerContentView).readView.AddClickListener(Back);
            (view as ServerContentView).upBtn.button.onClick.AddListener(UpMoveRoller);
            (view as ServerContentView).downBtn.button.onClick.AddListener(DownMoveRoller);

            // The title and body are written from the callback, not inside SetView itself, so they
            // appear once the reply is handled.
            APIHelper.GetContentConfig(2, (c, s) =>
            {
                (view as ServerContentView).title.TextContent = c.Title;
                (view as ServerContentView).textContent.TextContent = c.Content;
            });
            base.SetView();
        }
    }

    void UpMoveRoller()
    {
        (view as ServerContentView).MoveRoller(true);
    }

    void DownMoveRoller()
    {
        (view as ServerContentView).MoveRoller(false);
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as ServerContentView).readView.RemoveClickListener(Back);
            (view as ServerContentView).upBtn.button.onClick.RemoveListener(UpMoveRoller);
            (view as ServerContentView).downBtn.button.onClick.RemoveListener(DownMoveRoller);
            base.DestroyView(callback);
        }
    }

    void Back(GameObject go)
    {
        // BackUI is given this controller's uiType and true, unlike the argument-less BackUI calls
        // in other controllers.
        Singleton<UIManager>.Instance.BackUI(uiType, true);
    }
}
