/*
 * Binds the home modify view to the forward UI layer and forward depth.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 定制修改器
/// </summary>
public class HomeModifyController : ModifyController
{
    public HomeModifyController() : base(UIType.HomeModifyView, UILayer.Forward, UIDepth.Forward)
    {

    }
}
