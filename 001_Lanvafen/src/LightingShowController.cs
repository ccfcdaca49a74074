/*
 * Registers the lighting show view on the back layer at the last depth.
 */
using UnityEngine;

public class LightingShowController : UIController
{
    public LightingShowController():base(UIType.LightingShowView, UILayer.Back, UIDepth.LastDepth)
    {

    }
}
