using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One design work cell of the home and estate pages: cover, name, designer and browse count.
/// </summary>
public class HouseItemView : MonoBehaviour
{
    public RawImage picture;
    public Text nameText;
    public Text designer;
    public Text browsers;
    public DesignWork work;

    public void FillData(RawImageFlag flag, DesignWork design)
    {
        work = design;
        name = design.Id.ToString();
        nameText.text = design.Name;
        designer.text = design.Designer;
        browsers.text = design.Browsers.ToString();
        Singleton<RawImageManager>.Instance.SetRawImage(flag, design.Thumb, picture, placeHolderType: PlaceHolderType.X16x9);
    }
}
