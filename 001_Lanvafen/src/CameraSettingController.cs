/*
 * Registers the camera settings view on the back UI layer at forward depth and adds no further
 * behaviour.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CameraSettingController : UIController
{
    public CameraSettingController()
        : base(UIType.CameraSettingView, UILayer.Back, UIDepth.Forward)
    {
    }
}
