/*
 * On wake, caches the ViewPresenter on the same GameObject and fills objPostions with eight fixed
 * 2D positions. Both are hidden from the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class launchView: PersonalNextView
{


    public UnityEngine.UI.RawImage Housebox;
    public Transform ParItem;

    [HideInInspector]
    public ViewPresenter priView;
    [HideInInspector]
    public List<Vector2> objPostions;
    protected override void WhenAwake()
    {
        priView = transform.GetComponent<ViewPresenter>();
        objPostions = new List<Vector2>();
        // The list is rebuilt on every wake, so it always starts with exactly these eight entries.
        objPostions.Add(new Vector2(-71, -62.5f));
        objPostions.Add(new Vector2(-77, -153.5f));
        objPostions.Add(new Vector2(-630, 0.5f));
        objPostions.Add(new Vector2(851, -62.5f));
        objPostions.Add(new Vector2(301, -232.5f));
        objPostions.Add(new Vector2(-451, 222.5f));
        objPostions.Add(new Vector2(-111, -472.5f));
        objPostions.Add(new Vector2(-271, 562.5f));
    }
}
