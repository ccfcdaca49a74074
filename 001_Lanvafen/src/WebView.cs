/*
 * Exposes the back, forward, refresh and close controls and the browser object, plus the open and
 * navigation entry points that WebController calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebView : ViewPresenter
{
    public Button back;
    public Button forward;
    public Button refresh;
    public ImageView close;
    public GameObject browserGUI;

    protected override void WhenAwake()
    {
    }
    
    public void OpenWeb(string path)
    {
    }

    public void BackWeb()
    {
    }

    public void ForwardWeb()
    {
    }

    public void RefreshWeb()
    {
    }

    protected override void WhenDestroy()
    {
        base.WhenDestroy();
    }
}
