using UnityEngine;

/// <summary>
/// Purchase panel of the picked goods (BuyControlView prefab, BuyControllerView component): its
/// style variants with price, brand and shop link.
/// </summary>
public class BuyController : UIController
{
    public BuyController() : base(UIType.BuyControlView, UILayer.Back, UIDepth.Forward) { }

    /// <summary>
    /// args[0] is the goods id and args[1] the style id of the placed item.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 1)
        {
            BuyControllerView buyView = view as BuyControllerView;
            buyView.id = System.Convert.ToString(args[0]);
            buyView.FillInfo(buyView.id, System.Convert.ToString(args[1]));
        }
    }
}
