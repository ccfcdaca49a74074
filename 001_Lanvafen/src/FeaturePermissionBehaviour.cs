/*
 * Disables the button on the same object when added and tints every Image and Text under it grey.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeaturePermissionBehaviour : MonoBehaviour
{
    public Button button;

    // 参考文案
    public string tips;

    void Awake()
    {
        button = GetComponent<Button>();
        button.interactable = false;
        // GetComponentsInChildren includes the button's own object, so its own Image and Text get
        // the RGB 100,100,100 tint too.
        Image[] images = button.GetComponentsInChildren<Image>();
        foreach (var im in images)
        {
            im.color = new Color(100/255f, 100/255f, 100/255f);
        }
        Text[] texts = button.GetComponentsInChildren<Text>();
        foreach (var im in texts)
        {
            im.color = new Color(100 / 255f, 100 / 255f, 100 / 255f);
        }
    }
}
