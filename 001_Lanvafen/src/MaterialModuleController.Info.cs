/*
 * Shows a material item's details in the SortInfoView on the view's child named "Info", passing it
 * the object, item and down flag.
 */
using Lanvafen.HouseBox.Models;
using UnityEngine;

public partial class MaterialModuleController
{
    /// <summary>
    /// 打开素材详情：与素材库相同，交给列表旁的详情面板（预制体中名为Info的SortInfoView）
    /// </summary>
    private void OpenInfoViewAction(GameObject obj, AssetItem item, bool isDown)
    {
        Transform info = materialModuleView.transform.Find("Info");
        // Without an "Info" child, nothing is shown.
        if (info != null)
        {
            info.GetComponent<SortInfoView>().FillInfo(obj, item, isDown);
        }
    }
}
