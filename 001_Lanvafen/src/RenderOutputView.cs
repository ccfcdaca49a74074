using UnityEngine.UI;

/// <summary>
/// View of RenderOutputController: one button per output of the plan effect screen (its
/// PlanEffectModel.viewType: 1 effect pictures, 2 panoramas, 3 videos), and close.
/// </summary>
public class RenderOutputView : ViewPresenter
{
    public Button[] outputs;
    public Button closeBtn;
}
