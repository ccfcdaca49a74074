/*
 * Builds the home page layout at runtime. On awake it sizes the design and author rows from the UI
 * root width, clones a template cell to fill each grid, and starts transparent so Show can fade it
 * in. Update watches the screen size and hides or re-enables design cells to match the new width,
 * never going past the cells created on awake. The controller reads designCount and houseItemView
 * to know how many works to request and where to draw them.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class RichHomeView : ViewPresenter
{
    public ImageView mainclose;

    public ButtonView city;
    public InputFieldView search;
    public ButtonView find;
    public ButtonView draw;
    public ButtonView upload;

    public ButtonView productService;
    public ButtonView supplyChain;
    public ButtonView cityPartner;
    public ButtonView newsCenter;
    public ButtonView aboutUs;
    public ButtonView videoCourse;

    public TextView more;

    /// <summary>
    /// Filled in code on awake, not through the inspector.
    /// </summary>
    [HideInInspector]
    public HouseItemView[] houseItemView;

    public CompanyItem companyItem;
    public RectTransform left;
    public RectTransform right;
    public Transform autherParent;

    // 横向设计数量
    public int designCount;
    // 设计缩略图宽度
    private const float designItemWidth = 592.2f;
    // 设计缩略图水平间距
    private const float designSpace = 20f;

    public int authorCount;
    private const float authorItemWidth = 405f;
    private const float authorSpace = 19.66f;

    ScrollRect scrollRect;

    int screenW;
    int screenH;
    /// <summary>
    /// Number of design cells currently active. Update compares the new width's count against it.
    /// </summary>
    int curActiveCount;

    const float srcAnchoredPositionY = 0f;
    const float upAnchoredPositionY = 600f;

    public RichHomeView() : base()
    {

    }

    protected override void WhenAwake()
    {
        if (Singleton<UIManager>.Instance.uiRoot)
        {
            #region 设计
            float leftWidth = 120.9f;
            // Example: width 1920 gives (1920 - 120.9 - 592.2) / 612.2 ≈ 1.97, truncated to 1,
            // plus 1, so designCount is 2.
            designCount = (int)((Singleton<UIManager>.Instance.uiRoot.rect.width - leftWidth - designItemWidth) / (designItemWidth + designSpace)) + 1;
            #endregion

            #region 作者
            // 作者左右边距
            float authorFarPadding = 16.5f;
            // 按钮宽度
            float authorButtonWidth = 46.5f;
            float authorNextPadding = 32f;
            float authorLeftWidth = (Singleton<UIManager>.Instance.uiRoot.rect.width - leftWidth) * 0.5f;

            // Example: width 1920 gives half of 1799.1 = 899.55. Subtracting 500 leaves 399.55,
            // and 399.55 / 424.66 ≈ 0.94 truncates to 0, plus 1, so authorCount is 1.
            authorCount = (int)((authorLeftWidth - authorNextPadding - authorFarPadding - authorButtonWidth - authorItemWidth) / (authorItemWidth + authorSpace)) + 1;
            #endregion
        }


        UIClickListener.Get(search.transform.GetChild(0).gameObject).ClickHandler += UpAnimation;

        #region 设计av
        Transform designGridParent = m_transform.Find("Background/ExDesignPanel/Grid");
        // The first child is the template. It is activated before cloning, so with designCount 2
        // the grid ends with four cells, the template included.
        Transform designGridChild = designGridParent.GetChild(0);
        designGridChild.gameObject.SetActive(true);

        for (int i = 1; i < designCount * 2; i++)
        {
            Transform paste = Instantiate(designGridChild).transform;
            paste.SetParent(designGridParent, false);
        }
        // GetComponentsInChildren skips inactive objects by default. The cells are found because
        // the template was activated before being cloned.
        houseItemView = m_transform.Find("Background/ExDesignPanel/Grid").GetComponentsInChildren<HouseItemView>();
        #endregion 

        #region 作者
        scrollRect = GetComponent<ScrollRect>();

        autherParent = m_transform.Find("Background/RecommandPanel/AuthorRecommand/Background/List");
        Transform grid = autherParent.GetChild(0);
        grid.gameObject.SetActive(true);

        // Author slots are three times authorCount, again counting the template.
        for (int i = 1; i < authorCount * 3; i++)
        {
            Transform paste = Instantiate(grid).transform;
            paste.SetParent(autherParent, false);
        }
        #endregion

        // Starting at alpha 0 means the first Show passes its opacity check and fades in.
        ViewGroup.alpha = 0;

        screenW = Screen.width;
        screenH = Screen.height;
        curActiveCount = designCount * 2;
    }

    void Update()
    {
        // Runs only when the screen size changed since the last pass.
        if ((screenH != Screen.height || screenW != Screen.width) && Singleton<UIManager>.Instance.uiRoot)
        {
            #region 设计av
            Transform designGridParent = m_transform.Find("Background/ExDesignPanel/Grid");
            int count = (int)((Singleton<UIManager>.Instance.uiRoot.rect.width - 120.9f - designItemWidth) / (designItemWidth + designSpace)) + 1;
            count *= 2;
            if(count < curActiveCount)
            {
                for (int i = count; i < curActiveCount; i++)
                {
                    designGridParent.GetChild(i).gameObject.SetActive(false);
                }
            }
            else if (count > curActiveCount)
            {
                // 设计缩略图总数限制
                if(count > designCount * 2)
                {
                    // Only designCount * 2 cells exist, so a wider screen is capped there. For
                    // example, a new count of 6 with designCount 2 becomes 4.
                    count = designCount * 2;
                }

                for (int i = curActiveCount; i < count; i++)
                {
                    designGridParent.GetChild(i).gameObject.SetActive(true);
                }
            }
            #endregion

            screenW = Screen.width;
            screenH = Screen.height;
            // The capped count is stored so the next resize compares against cells that are really
            // active.
            curActiveCount = count;
        }
    }

    public override void Show(Action callback = null)
    {
        // An already opaque view returns early, so the fade is not restarted.
        if (ViewGroup.alpha == 1f)
        {
            return;
        }
        m_transform.gameObject.SetActive(true);
        ShowTween = ViewGroup.DOFade(1f, 0.3f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0f, 0.3f);
        base.Hide(callback);
    }

    private void UpAnimation(GameObject go)
    {
        // Tweens the scroll position from its current value to 0.58 over 0.3 seconds when the
        // search box's first child is clicked.
        DOTween.To(delegate(float x)
        {
            scrollRect.verticalNormalizedPosition = x;
        }, scrollRect.verticalNormalizedPosition, 0.58f, 0.3f).Play();
    }
}
