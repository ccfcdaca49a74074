/*
 * Registers the release notes view on the top UI layer at forward depth.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine.UI;
using UnityEngine;

public class ReleaseNotesController : UIController
{
    public ReleaseNotesController() : base(UIType.ReleaseNotesView, UILayer.Top, UIDepth.Forward) { }
}
