using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tile of the model tool's shape list or of the ceiling templates: it keeps the shape's name
/// (shown on the tile's "Text" child when it has one) and hands a click on the tile to the
/// controller as (tile, name).
/// </summary>
public class ModelItem : MonoBehaviour
{
    /// <summary>Name of the shape or template the tile stands for.</summary>
    public string itemName;

    private Action<GameObject, string> clickHandler;

    public void FillInfo(string name, Action<GameObject, string> handler)
    {
        itemName = name;
        clickHandler = handler;
        Transform label = transform.Find("Text");
        if (label != null && label.GetComponent<Text>() != null)
        {
            label.GetComponent<Text>().text = name;
        }
        UIClickListener.Get(gameObject).ClickHandler = OnItemClick;
    }

    private void OnItemClick(GameObject go)
    {
        if (clickHandler != null)
        {
            clickHandler(gameObject, itemName);
        }
    }
}
