/*
 * Registers the DisplayView panel as a back-layer, forward-depth UI controller.
 */
using UnityEngine;

public class DisplayController : UIController
{
    DisplayView displayView;

    public DisplayController()
        : base(UIType.DisplayView, UILayer.Back, UIDepth.Forward)
    {

    }

}
