/*
 * Finds the gallery list's scroll view and content. Start stores the world y of two marker objects
 * in static fields, and OnDestroy clears the cached picture textures.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

public class PictureGallerysView : PersonalNextView
{
    public Transform content;
    /// <summary>
    /// The static values are shared by every instance, and the last one to run Start sets them.
    /// </summary>
    public static float yMin;
    public static float yMax;
    public SupScrollView supScrollView;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        content = transform.Find("ScrollRect/Viewport/Content");
        supScrollView = transform.Find("ScrollView").GetComponent<SupScrollView>();
    }
    void Start()
    {
        // These markers are siblings of the content under Viewport. Their world-space y is read
        // once at Start.
        yMin = content.parent.Find("yMin").position.y;
        yMax = content.parent.Find("yMax").position.y;
    }

    public void FillData(List<Gallery> gallery)
    {
    }

    void OnDestroy()
    {
        // Cached picture textures are dropped when the gallery view is destroyed.
        Singleton<RawImageManager>.Instance.DestroyCacheTex(RawImageFlag.Picture);
    }
}
