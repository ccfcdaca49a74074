/*
 * Debug IMGUI buttons. One picks a .dxf file, loads it and draws it under the first Canvas found;
 * the other opens the CAD preview UI.
 */
using CAD;
using UnityEngine;

public class TestCAD : MonoBehaviour
{
    void OnGUI()
    {
        if (GUI.Button(new Rect(100, 100, 150,  90), "打开"))
        {
            string path = FileBrowser.OpenFileDialog("DXF files (*.dxf)\0*.dxf", "打开");
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            Manager.Instance.LoadDXF(path);
            Manager.Instance.DrawCAD(FindObjectOfType<Canvas>().transform);
        }
        if (GUI.Button(new Rect(200, 300, 150, 90), "加载CAD预览页面"))
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.CADPreview, null, null);
        }
    }
}
