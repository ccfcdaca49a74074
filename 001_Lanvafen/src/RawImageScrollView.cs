using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Horizontal strip of thumbnails: one copy of the item template per address in Images, in the
/// same order, each loaded from the web config's picture path. Clicking a thumbnail raises
/// itemClick with it; its sibling index is the index into Images.
/// </summary>
public class RawImageScrollView : ViewPresenter
{
    public Transform content;
    /// <summary>
    /// Hidden template of one thumbnail; it carries a RawImage.
    /// </summary>
    public GameObject item;
    public string[] Images = new string[0];

    public event Action<GameObject> itemClick;

    private MJTextureLoader texLoader = new MJTextureLoader();

    /// <summary>
    /// Replaces the thumbnails with one per address in Images and starts loading them.
    /// </summary>
    public void DownLoadImageFill()
    {
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Transform child = content.GetChild(i);
            if (child.gameObject != item)
            {
                // Leaves the hierarchy at once so the new thumbnails start at sibling index 0.
                child.SetParent(null, false);
                Destroy(child.gameObject);
            }
        }
        for (int i = 0; i < Images.Length; i++)
        {
            GameObject thumb = Instantiate(item, content);
            thumb.SetActive(true);
            RawImage raw = thumb.GetComponent<RawImage>();
            raw.texture = texLoader[ConfigHelper.WebConfig.PicturePath + Images[i], tex => { if (raw) raw.texture = tex; }];
            UIClickListener.Get(thumb).ClickHandler = Click;
        }
    }

    /// <summary>
    /// Acts as if the thumbnail at index was clicked; an index outside the strip does nothing.
    /// </summary>
    public void ForceSelect(int index)
    {
        if (index >= 0 && index < content.childCount && content.GetChild(index).gameObject != item)
        {
            Click(content.GetChild(index).gameObject);
        }
    }

    private void Click(GameObject go)
    {
        if (itemClick != null)
        {
            itemClick(go);
        }
    }

    protected override void WhenDestroy()
    {
        texLoader.DestroyTexture();
    }
}
