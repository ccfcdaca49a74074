/// <summary>
/// Render output panel (渲染输出面板), opened from the tools bar: an output opens the plan effect
/// screen on its page.
/// </summary>
public class RenderOutputController : UIController
{
    public RenderOutputController() : base(UIType.RenderOutputView, UILayer.Back, UIDepth.Forward) { }

    protected override void SetView()
    {
        RenderOutputView outputView = view as RenderOutputView;
        for (int i = 0; i < outputView.outputs.Length; i++)
        {
            int viewType = i + 1;
            outputView.outputs[i].onClick.AddListener(() =>
            {
                HideView();
                Singleton<UIManager>.Instance.ShowUI(UIType.PlanEffectView, null, viewType);
            });
        }
        outputView.closeBtn.onClick.AddListener(() => HideView());
        base.SetView();
    }
}
