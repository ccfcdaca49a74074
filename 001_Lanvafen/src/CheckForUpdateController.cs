/*
 * Registers the resident update view on the top layer and hands it the UpgradeNote from the first
 * argument; an argument of another type reaches Init as null.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Lanvafen.MelvoVio.Models;

public class CheckForUpdateController : UIController
{
    public CheckForUpdateController()
        : base(UIType.CheckForUpdateView, UILayer.Top, UIDepth.Forward)
    {
        resident = true;
    }

    public override void PassValue(object[] args)
    {
        CheckForUpdateView checkForUpdateView = view as CheckForUpdateView;
        checkForUpdateView.Init(args[0] as UpgradeNote);
    }
}
