using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One floor plan toggle of EstatesView; EstatesController reads its layout when it is clicked.
/// </summary>
public class LayoutItem : MonoBehaviour
{
    public HouseLayout layout;
    public Text label;

    public void FillData(HouseLayout houseLayout)
    {
        layout = houseLayout;
        name = houseLayout.Id.ToString();
        label.text = houseLayout.Name;
    }
}
