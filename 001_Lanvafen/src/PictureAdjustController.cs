/*
 * Controller for PictureAdjustView on the back layer at forward depth; curType reads the view's
 * selected UI type, and PassValue and SetView just call the base class.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class PictureAdjustController : UIController
{

    public PictureAdjustController() : base(UIType.PictureAdjustView, UILayer.Back, UIDepth.Forward) { }

    public UIType curType
    {
        get
        {
            return (view as PictureAdjustView).curSelectUI;
        }
    }

    public override void PassValue(params object[] args)
    {
        base.PassValue(args);
        
    }

    protected override void SetView()
    {
        base.SetView();
        
    }
}
