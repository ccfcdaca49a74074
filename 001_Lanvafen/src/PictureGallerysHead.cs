/*
 * Shows a plan name, layout and style in three child Text fields found by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class PictureGallerysHead : MonoBehaviour
{

    public Text planName;
    public Text layout;
    public Text style;

    // Use this for initialization
    void Start()
    {
        planName = transform.Find("Name").GetComponent<Text>();
        layout = transform.Find("Layout").GetComponent<Text>();
        style = transform.Find("Style").GetComponent<Text>();
    }


    public void FillData(string planName, string layout, string style)
    {
        // FillData may run before Start. It looks the fields up itself only when all three are
        // still unassigned.
        if (!this.planName && !this.layout && !this.style)
        {
            Start();
        }
        // Names longer than 7 characters keep only their first 7. Layout and style are shown in
        // brackets, e.g. "[Loft]".
        if (planName.Length > 7)
        {
            planName = planName.Substring(0, 7);
        }
        this.planName.text = planName;
        this.layout.text = string.Format("[{0}]", layout);
        this.style.text = string.Format("[{0}]", style);
    }
}
