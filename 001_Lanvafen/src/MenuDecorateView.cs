using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View of MenuDecorateController (设计菜单界面): the picked item's detail and argument array, and
/// whether its material panel is open.
/// </summary>
public class MenuDecorateView : ViewPresenter
{
    public DecorAssetDetail detail;
    public object[] args;
    /// <summary>
    /// Opens the picked item's material panel.
    /// </summary>
    public Toggle materialToggle;
    /// <summary>
    /// One button per action, named after its Behaviour; only those the item allows are shown.
    /// </summary>
    public Transform buttons;

    /// <summary>
    /// True while the material panel is open.
    /// </summary>
    public bool MateriaState
    {
        get { return materialToggle != null && materialToggle.isOn; }
    }

    /// <summary>
    /// Takes the picked item; the material toggle is offered only for items that can be re-paved
    /// or modelled.
    /// </summary>
    public void SetAssetDetail(DecorAssetDetail assetDetail)
    {
        detail = assetDetail;
        foreach (Transform button in buttons)
        {
            button.gameObject.SetActive((detail.Behaviour & (Behaviour)System.Enum.Parse(typeof(Behaviour), button.name)) != 0);
        }
        if (materialToggle != null)
        {
            bool material = (detail.Behaviour & (Behaviour.Paving | Behaviour.Modeling)) != 0;
            materialToggle.gameObject.SetActive(material);
            if (!material)
            {
                materialToggle.isOn = false;
            }
        }
    }
}
