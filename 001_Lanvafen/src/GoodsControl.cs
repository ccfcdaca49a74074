using UnityEngine;

/// <summary>
/// Slider panel of a selected object or light (GoodsControlView): angle and length, width, height.
/// </summary>
public class GoodsControl : UIController
{
    public GoodsControl() : base(UIType.GoodsControlView, UILayer.Back, UIDepth.Forward)
    {
    }

    /// <summary>
    /// Takes the asset argument array: args[1] angle (float), args[2] scale and args[3] size
    /// (Vector3). The values are set before the view's Init, which builds the sliders from them
    /// once; a later call (another item picked) shows its values on them.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 3)
        {
            GoodsControlView controlView = view as GoodsControlView;
            controlView.angleValue = (float)args[1];
            controlView.scaleValue = (Vector3)args[2];
            controlView.sizeValue = (Vector3)args[3];
            if (!controlView.initialized)
            {
                controlView.Init();
                controlView.initialized = true;
            }
            else
            {
                controlView.ShowValues();
            }
        }
    }
}
