/*
 * A controller for the web page UI that hands the view a URL and connects its back, forward,
 * refresh and close controls to the view's navigation methods.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class WebController : UIController
{
    /// <summary>
    /// Registers this controller as the Web UI type on the top layer at the last depth.
    /// </summary>
    public WebController() : base(UIType.Web, UILayer.Top, UIDepth.LastDepth)
    {
    }

    /// <summary>
    /// Expects args[0] to hold the address. Listeners are added on each call.
    /// </summary>
    public override void PassValue(object[] args)
    {
        (view as WebView).OpenWeb(args[0].ToString());
        (view as WebView).back.onClick.AddListener(WebBackClick);
        (view as WebView).forward.onClick.AddListener(WebForwardClick);
        (view as WebView).refresh.onClick.AddListener(WebRefreshClick);
        (view as WebView).close.AddClickListener(WebCloseClick);
    }

    /// <summary>
    /// Closing destroys the whole Web UI through UIManager.
    /// </summary>
    void WebCloseClick(GameObject obj)
    {
        Debug.Log("关闭界面");
        UIManager.Instance.DestroyUI(UIType.Web, null);
    }

    void WebRefreshClick()
    {
        Debug.Log("刷新");
        (view as WebView).RefreshWeb();
    }

    void WebForwardClick()
    {
        Debug.Log("前进");
        (view as WebView).ForwardWeb();
    }

    void WebBackClick()
    {
        (view as WebView).BackWeb();
        Debug.Log("后退");
    }
}
