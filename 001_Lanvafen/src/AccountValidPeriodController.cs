/*
 * Declares a controller passing PanoramaTipsView, the Middle layer and Back depth to UIController,
 * plus an empty view presenter.
 */
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class AccountValidPeriodController : UIController
{
    public AccountValidPeriodController() : base(UIType.PanoramaTipsView, UILayer.Middle, UIDepth.Back)
    {
    }
}

public class AccountValidPeriodView : ViewPresenter
{
}
