/*
 * Each frame, Update copies AssetHelper.OverallProgress into a fill image and a label. The Start
 * coroutine waits until that progress is above 0.99 and AssetBundleManager.Progress() returns 3,
 * then destroys the view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlanLoadingController : UIController
{
    public PlanLoadingController() : base(UIType.PlanLoadingView, UILayer.Back, UIDepth.Forward)
    {
        this.resident = true;
    }
}

public class PlanLoadingView : ViewPresenter
{
    private Image progressImg;
    private Text valueText;

    private float progress;

    protected override void WhenAwake()
    {
        AssetHelper.ResetProgress();
        progressImg = transform.Find("Progress").GetComponent<Image>();
        valueText = transform.Find("Progress/Value").GetComponent<Text>();
    }

    IEnumerator Start()
    {
        yield return new WaitUntil(delegate
        {
            return progress > 0.99f && AssetBundleManager.Progress() == 3;
        });
        Singleton<UIManager>.Instance.DestroyUI(UIType.PlanLoadingView);
    }

    void Update()
    {
        progress = AssetHelper.OverallProgress;
        // Below 1, "p0" formats progress as a whole percentage, so 0.456 shows as 46%. At 1 or
        // above, the bar is pinned full and the label switches to fixed text.
        if(progress<1)
        {
            progressImg.fillAmount = progress;
            valueText.text = progress.ToString("p0");
        }
        else
        {
            progressImg.fillAmount = 1;
            valueText.text = "加载中";
        }
    }
}
