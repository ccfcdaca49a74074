//==========================================================================
//描述：户型解析入口界面 控制器
//==========================================================================
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;
using System;

/// <summary>
/// Controller for EstatesView. PassValue fills the estate header and the floor-plan list, and style
/// and layout clicks set the filters. Every filter change reloads page 1 of the estate's design
/// works into the paged scroll view.
/// </summary>
public class EstatesController : UIController
{

    private Estate estate;                      //选择的小区

    private List<Style> styles;                 //方案风格列表
    /// <summary>
    /// Computed in SetView from the UI root width and left at 0 if there is no root. Two rows of
    /// this many cells form one request page.
    /// </summary>
    private int designCount;                    //一行方案数量
    private const float designSpace = 20;       //方案间距
    private const float designItemWidth = 469;  //方案Item宽
    private ScrollViewPage scrollView;          //方案滑动列表视图
    /// <summary>
    /// Its Id is sent as the layout filter. A fresh HouseLayout stands for no layout.
    /// </summary>
    private HouseLayout selectLayout;           //选中的户型
    /// <summary>
    /// A value of -1 means no style filter.
    /// </summary>
    private int selectStyleId;                  //选中的风格ID
    /// <summary>
    /// Thumbnail URLs in the order they were cached, oldest first, so trimming removes from the
    /// front.
    /// </summary>
    private List<string> cacheTex;              //缓存纹理列表
    private const int cacheMax = 36;            //最大缓存36张

    public EstatesController() : base(UIType.EstatesView, UILayer.Forward, UIDepth.Forward)
    {


    }

    //处理传递参数
    //第一个参数：小区信息
    public override void PassValue(params object[] args)
    {
        if (view == null) return;
        // args[0] must be an Estate, or the cast throws. Every design-works request uses its Id.
        this.estate = (Estate)args[0];    //覆盖、小区变量
                                            //变量小区信息赋值相关数据
        (view as EstatesView).titleText.text = this.estate.Name;    //标头标题
        (view as EstatesView).estateName.text = this.estate.Name;   //小区名
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, this.estate.Picture, (view as EstatesView).estateRawImage.rawImage, callback: () =>
        {
            UIUtility.ImageResize((view as EstatesView).estateRawImage.rawImage);   //当加载大图的时候自动解析原图框比例
        });
        //选择的第一个户型是全部 默认全部户型
        //右Ctrl键被按住时为 true ；否则为false。
        //如果按下右Ctrl键，那么为个人作品
        if (Input.GetKey(KeyCode.RightControl))
        {
            APIHelper.GetPersonalHouseLayouts(this.estate.Id, (list, s) =>
            {
                //创建户型按钮列表(个人作品)
                if (s == HTTPStatus.OK)
                {
                    (view as EstatesView).FillLayouts(list);                    //填充户型到视图上
                    // FillLayouts has just replaced layoutGroup, so the click handlers attach to
                    // the new buttons.
                    foreach (var layout in (view as EstatesView).layoutGroup.childrens)   //遍历户型按钮组，接收户型Item
                    {
                        layout.ClickAction += LayoutClick;  //这个作品只能判断右Ctrl键再加载这个组
                    }
                }
            });
        }
        else
        {
            APIHelper.GetHouseLayouts(this.estate.Id, (list, s) =>
            {
                //创建户型按钮列表(普通作品)
                if (s == HTTPStatus.OK)
                {
                    (view as EstatesView).FillLayouts(list);                    //填充户型到视图上
                    foreach (var layout in (view as EstatesView).layoutGroup.childrens)   //遍历户型按钮组，接收户型Item
                    {
                        layout.ClickAction += LayoutClick;
                    }
                }
            });
        }


        (view as EstatesView).styleGroup.childrens[0].OnClick();  //默认选中全部户型按钮
    }

    //设置显示视图
    protected override void SetView()
    {
        if (view == null) return;

        (view as EstatesView).back.AddClickListener(Back);
        (view as EstatesView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);

        styles = Singleton<DecorateMenuModel>.Instance.styles; //风格
        (view as EstatesView).FillStyle(styles);   //风格类型没有改变，所以可以直接赋值，不用重新创建

        foreach (var sty in (view as EstatesView).styleGroup.childrens) //绑定风格点击
        {
            // Style clicks go through UIClickListener rather than the toggle group.
            UIClickListener.Get(sty.gameObject).ClickHandler += SelectStyle;
        }

        //计算一行行装数量（除以方案间距加1，因为至少有一个）
        if (Singleton<UIManager>.Instance.uiRoot)
        {
            // For example, a 1920-wide root gives (1920 - 469) / 489 ≈ 2.97, which truncates to 2
            // and adds 1, for 3 cells per row.
            designCount = (int)((Singleton<UIManager>.Instance.uiRoot.rect.width - designItemWidth) / (designItemWidth + designSpace)) + 1;
        }

        //方案显示列表视图
        scrollView = (view as EstatesView).scrollViewPage;

        //惰性加载启用
        scrollView.BeginChangePage += BeginChangePage;

        //设置列表视图竖直方向
        scrollView.direction = Scroll.Direction.Vertical;

        //设置固定列 列数量为一行可以显示的单元格 用于显示下一页
        scrollView.constraintCount = designCount;

        //设置单元格宽高
        scrollView.cellSize = new Vector2(designItemWidth, 423);

        //执行设置 页数量为 每行数量*2
        scrollView.Excute(designCount * 2);

        selectLayout = new HouseLayout();
        selectStyleId = -1;
        cacheTex = new List<string>();
    }

    /// <summary>
    /// 销毁视图
    /// </summary>
    public override void DestroyView(Action callback = null)
    {
        if (view == null) return;
        //取消惰性加载
        scrollView.BeginChangePage -= BeginChangePage;

        // Adds the release of every cached thumbnail to the callback passed to the base class.
        UIUtility.CombineAction(ref callback, () =>
        {
            Singleton<RawImageManager>.Instance.DestroyTex(cacheTex.ToArray());
        });
        base.DestroyView(callback);
    }

    private void Back(GameObject obj)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    //户型选择
    private void LayoutClick(GameObject go)
    {
        var layout = go.GetComponent<LayoutItem>().layout;
        // Clicking the selected floor plan again clears the layout filter by selecting a new
        // layout whose id is 0.
        if (selectLayout == layout)
        {
            selectLayout = new HouseLayout();
        }
        else
            selectLayout = layout;

        // A filter change always restarts from page 1.
        FillScrollViewItem(false, 1);
    }

    //翻页
    private void BeginChangePage(bool forward)
    {
        // forward moves to the previous page. From page 1, the target 0 stops here, while from
        // page 2 page 1 is loaded.
        var page = 0;
        if (forward)    //true向上
        {
            page = scrollView.CurPageIndex - 1;
            if (page <= 0) return;  //当前视图索引-1小于1，返回
        }
        else    //向下
        {
            page = scrollView.CurPageIndex + 1;
            // A page past MaxPageCount is never requested.
            if (page > scrollView.MaxPageCount) return; //当前视图索引值+1大于最大页数，返回
        }

        FillScrollViewItem(true, page);
    }

    //填充滑动视图项
    private void FillScrollViewItem(bool nextPage, int page)
    {
        APIHelper.GetDesignWorks(estate.Id, selectStyleId, page: page, pageSize: designCount * 2, layoutId: selectLayout.Id, onComplete: (list, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // list.Count is the total number of matching works, so 13 works with page size 6
                // give ceil(2.17) = 3 pages.
                scrollView.MaxPageCount = Mathf.CeilToInt((list.Count * 1f) / scrollView.pageSize);
                if (nextPage)
                {
                    scrollView.FillNextPage(list.Items.Count);
                }
                else
                {
                    // A fresh query resets the view to page 1 before filling it.
                    scrollView.CurPageIndex = 1;    //当前页面设置为1
                    scrollView.FillCurPage(list.Items.Count);    //填充当前页面
                }
                FillDesigns(nextPage, list.Items);
            }
        });
    }

    //填充方案数据
    //判断是下一页还是当前页
    private void FillDesigns(bool nextPage, List<Lanvafen.MelvoVio.Models.DesignWork> list)
    {
        // Nothing is filled when the view is gone or the result is empty.
        if (view != null && list != null && list.Count > 0)
        {
            var cells = new HouseItemView[list.Count];
            if (nextPage)
            {
                cells = scrollView.NextPage.GetComponentsInChildren<HouseItemView>();   //获取下一页的户型
            }
            else
            {
                cells = scrollView.CurPage.GetComponentsInChildren<HouseItemView>();   //获取当前页的户型
            }
            // The page was just sized for list.Items.Count cells, so it must hold at least
            // list.Count HouseItemView cells.
            for (int i = 0; i < list.Count; i++)    //遍历列表
            {
                cells[i].FillData(RawImageFlag.Plan, list[i]);  //列表赋值填充户型
                CacheTex(list[i].Thumb);    //数据缓存户型
            }
        }
    }

    //数据缓存
    private void CacheTex(string url)
    {
        // URLs that are already cached or listed in RichHomeModel's designWorkPic are not added,
        // so this list never releases them.
        if (!cacheTex.Contains(url) && !Singleton<RichHomeModel>.Instance.designWorkPic.Contains(url))
        {
            cacheTex.Add(url);
        }
        // Past 36 entries the oldest thumbnails beyond the limit are released and dropped from the
        // list.
        if (cacheTex.Count > cacheMax)
        {
            // For example, with 38 entries the 2 oldest are released and removed, leaving 36.
            string[] arry = new string[cacheTex.Count - cacheMax];
            for (int i = 0; i < arry.Length; i++)
            {
                arry[i] = cacheTex[i];
            }
            Singleton<RawImageManager>.Instance.DestroyTex(arry);
            cacheTex.RemoveRange(0, arry.Length);
        }
    }

    //风格选择
    private void SelectStyle(GameObject go)
    {
        // The style is matched by the button's label text.
        var styleName = go.GetComponentInChildren<Text>().text;
        var style = styles.Find((s) => s.Name == styleName);  //查找风格类型
        if (style != null)  //有风格类型
        {
            // Clicking the current style again sends no request.
            if (selectStyleId != style.Id)   //如果选择的风格和当前选择的风格不同
            {
                selectStyleId = style.Id;
                FillScrollViewItem(false, 1);
            }
        }
        else   //没有风格类型
        {
            // No match, as for the all-styles item, clears the filter and always reloads.
            selectStyleId = -1;
            FillScrollViewItem(false, 1);
        }
    }
}
