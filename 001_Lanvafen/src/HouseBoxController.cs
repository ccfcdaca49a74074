/*
 * Registers HouseBoxView on the top layer at forward depth; SetView binds nothing, since the view
 * wires its own handlers.
 */
using UnityEngine;

public class HouseBoxController : UIController
{
	
    public HouseBoxController() : base(UIType.HouseBoxView, UILayer.Top, UIDepth.Forward) { }


    protected override void SetView()
    {
        if(view !=null)
        {
        }
    }
}
