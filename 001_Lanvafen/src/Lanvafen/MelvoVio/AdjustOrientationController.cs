/*
 * Binds the orientation-adjust view type to the middle UI layer with forward depth and adds no
 * behavior of its own.
 */
namespace Lanvafen.MelvoVio
{
    using UnityEngine;

    public class AdjustOrientationController : UIController
    {
        public AdjustOrientationController() : base(UIType.AdjustOrientationView, UILayer.Middle, UIDepth.Forward) { }
    }
}
