/*
 * Builds the edit panel for one structural part. Open stores the part, and Start, which runs
 * later, reads it to set the title, offer rotation for one type only and wire three size sliders.
 * Every user action is forwarded by name through ViewHelper.Execute to the current controller.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// 结构界面 UI
/// </summary>
public class StructuralPartControlView : MonoBehaviour, IControlView {
    StructuralPart structural;

    float maxWidth = 1f;

    public void Open(params object[] args)
    {
        // Must run before Start, which reads this field; ViewHelper.Open calls it right after
        // instantiating the prefab.
        structural = (StructuralPart)args[0];
    }

    void Start()
    {
        // Type indexes this title list, so it must lie between 0 and 4.
        string title = new string[] { "独立墙", "柱子", "烟道", "横梁", "墙洞" }[structural.Type];

        transform.Find("Title/Text").GetComponent<Text>().text = title;
        transform.Find("Title/Text").gameObject.AddComponent<LanguageItem>();
        transform.Find("Title/Delete").GetComponent<Button>().onClick.AddListener(delegate {
            ViewHelper.Execute("Delete");

        });

        //这个是旋转的对象
        Transform rotateRl = transform.Find("Title/Rotate");
        // Type 3 gets the Rotate button and a dimmed, locked Length group. Every other type hides
        // Rotate and locks Height instead.
        if (structural.Type == 3)
        {
            rotateRl.gameObject.SetActive(true);
            rotateRl.GetComponent<Button>().onClick.AddListener(delegate
            {
                ViewHelper.Execute("Rotate");
            });

            CanvasGroup heightCg = transform.Find("Length").GetComponent<CanvasGroup>();
            heightCg.alpha = 0.3f;
            heightCg.interactable = false;
        }
        else
        {
            rotateRl.gameObject.SetActive(false);

            CanvasGroup widthCg = transform.Find("Height").GetComponent<CanvasGroup>();
            widthCg.alpha = 0.3f;
            widthCg.interactable = false;
        }

        // All three sizes share the range 0.1 to maxWidth in base units, converted by the unit
        // factor with multiples 1.
        new SliderGroup(transform.Find("Length"), structural.Size.X, 0.1f, maxWidth, 1f, delegate (float value) {
            ViewHelper.Execute("Length", value);
        });
        new SliderGroup(transform.Find("Width"), structural.Size.Y, 0.1f, maxWidth, 1f, delegate (float value) {
            ViewHelper.Execute("Width", value);
        });
        new SliderGroup(transform.Find("Height"), structural.Size.Z, 0.1f, maxWidth, 1f, delegate (float value) {
            ViewHelper.Execute("Height", value);
        });
    }

    void Update()
    {
        // Keyboard shortcuts send the same actions as the buttons, and R sends Rotate for every
        // type.
        if (Input.GetKeyUp(KeyCode.Delete))
        {
            ViewHelper.Execute("Delete");
        }
        if (Input.GetKeyUp(KeyCode.R))
        {
            ViewHelper.Execute("Rotate");
        }
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    public void Refresh()
    {

    }
}
