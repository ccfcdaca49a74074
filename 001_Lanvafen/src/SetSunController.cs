/*
 * Shows the sun-direction panel and, before placing its marker, makes sure the plan has a sun
 * light with a position.
 */
using UnityEngine;

/// <summary>
/// 设置日照
/// </summary>
public class SetSunController : UIController
{
    public SetSunController() : base(UIType.SetSunView, UILayer.Back, UIDepth.Forward)
    {
        resident = true;
    }

    public override void ShowView(System.Action callback, params object[] args)
    {
        base.ShowView(callback, args);

        if (HousePlanHelper.Plan.SunLight == null || HousePlanHelper.Plan.SunLight.Position == null)
        {
            // The default direction (1, 0) equals clamp[0] in SetSunView, so the marker starts at
            // 0 degrees.
            HousePlanHelper.Plan.SunLight = new Lanvafen.MelvoVio.Models.SunLight { Time = 9, Position = new Lanvafen.MelvoVio.Models.IVector2(1f, 0f) };
        }
        (view as SetSunView).SetPos((Vector2)HousePlanHelper.Plan.SunLight.Position);
    }
}
