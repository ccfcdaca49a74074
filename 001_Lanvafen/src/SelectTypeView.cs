/*
 * Holds the controls of the plan-start panel, looked up by path when it wakes, and switches its
 * recent-design area between a grid of up to three slots and a no-design message. It starts
 * transparent for the controller to fade in, and CloseSelectView fades it out before destroying it
 * through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SelectTypeView : ViewPresenter
{
    public Button draw;
    public Button search;
    public Button copy;
    public Button close;
    public Button CAD;
    public Button videoBtn;
    public Transform selectView;
    Transform myDesign;
    Transform noDesign;
    [HideInInspector]
    public SingleSleectView[] singleSleectView;

    public SelectTypeView() { }

    protected override void WhenAwake()
    {
        base.WhenAwake();

        ViewGroup.alpha = 0;
        selectView = transform.Find("SelectView").transform;
        search = selectView.Find("Search").GetComponent<Button>();
        draw = selectView.Find("Draw").GetComponent<Button>();
        copy = selectView.Find("Copy").GetComponent<Button>();
        close = selectView.Find("Close").GetComponent<Button>();
        videoBtn = selectView.Find("Topbg/VideoBtn").GetComponent<Button>();

        // Two sibling panels: SetMyDesignGridView shows the first, ChangeHideDesign the second.
        myDesign = transform.Find("SelectView/RecentDesignPanel/MyDesign") ;
        noDesign = transform.Find("SelectView/RecentDesignPanel/NoDesign") ;

        singleSleectView = transform.Find("SelectView/RecentDesignPanel/MyDesign/DesignGrid").GetComponentsInChildren<SingleSleectView>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void CloseSelectView()
    {
        // The UI is destroyed only after the 0.3 second fade completes.
        GetComponent<CanvasGroup>().DOFade(0.0f, 0.3f).OnComplete(() =>
        {
            UIManager.Instance.DestroyUI(UIType.SelectTypeView);
        }).Play();
    }

    public void SetMyDesignGridView(int count)
    {
        if(myDesign.gameObject.activeSelf == false)
        {
            myDesign.gameObject.SetActive(true);
            noDesign.gameObject.SetActive(false);
        }
        // Count is capped at 3, so 5 designs show 3 slots; slots at or beyond the count are
        // hidden.
        if (count > 3)
        {
            count = 3;
        }
        for (int i = 0; i < singleSleectView.Length; i++)
        {
            if (i < count)
            {
                singleSleectView[i].gameObject.SetActive(true);
            }
            else
            {
                singleSleectView[i].gameObject.SetActive(false);
            }
        }
    }

    public void ChangeHideDesign()
    {
        myDesign.gameObject.SetActive(false);
        noDesign.gameObject.SetActive(true);
    }

}
