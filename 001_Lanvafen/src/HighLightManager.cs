using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Highlights of decorate items by item id (e.g. while the pointer is over the item's entry in
/// a menu). Mode 1 is a steady outline, any other mode a flashing one. The main camera gets the
/// highlighting effect the first time something is highlighted.
/// </summary>
public class HighLightManager
{
    private static HighLightManager instance;

    public static HighLightManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HighLightManager();
            }
            return instance;
        }
    }

    private readonly Dictionary<string, HighlightableObject> highlights = new Dictionary<string, HighlightableObject>();

    /// <summary>
    /// Highlights the object of item id; a highlight the item already has is replaced.
    /// </summary>
    public void HightlightInit(Transform target, string id, int mode)
    {
        if (!target || string.IsNullOrEmpty(id))
        {
            return;
        }
        Destroy(id);
        Camera main = Camera.main;
        if (main && !main.GetComponent<HighlightingEffect>())
        {
            main.gameObject.AddComponent<HighlightingEffect>();
        }
        HighlightableObject highlight = target.gameObject.AddComponent<HighlightableObject>();
        if (mode == 1)
        {
            highlight.ConstantOn(Global.HighLightColor);
        }
        else
        {
            highlight.FlashingOn(Global.HighLightColor, Global.HighLightColor * 0.75f);
        }
        highlights[id] = highlight;
    }

    /// <summary>
    /// Takes the highlight of item id away.
    /// </summary>
    public void Destroy(string id)
    {
        HighlightableObject highlight;
        if (id != null && highlights.TryGetValue(id, out highlight))
        {
            highlights.Remove(id);
            if (highlight)
            {
                highlight.Off();
                Object.Destroy(highlight);
            }
        }
    }
}
