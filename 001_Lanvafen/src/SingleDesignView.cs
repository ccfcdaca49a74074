using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of MyDesignView's grid: a design's cover, name and change time. The entry is named
/// after the design's id so MyDesignController can find it again.
/// </summary>
public class SingleDesignView : MonoBehaviour
{
    public RawImage pic;
    public Text nameText;
    public Text timeText;
    public HousePlanInfo info;

    private Texture noPic;

    public void FillData(HousePlanInfo design)
    {
        if (noPic == null)
        {
            // The prefab's own picture stands for designs without a cover.
            noPic = pic.texture;
        }
        info = design;
        name = design.Id;
        nameText.text = design.Name;
        timeText.text = design.ModifyTime;
        UpdateThumb();
    }

    /// <summary>
    /// Loads the design's cover again, e.g. after a new cover was chosen.
    /// </summary>
    public void UpdateThumb()
    {
        if (info != null && !string.IsNullOrEmpty(info.Thumb))
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic, placeHolderType: PlaceHolderType.X16x9);
        }
        else
        {
            pic.texture = noPic;
        }
    }
}
