/*
 * Each frame, checks whether this item's screen y lies strictly between 256 and 470. When it does,
 * it turns on the position toggle whose label matches this item's text and recolors the toggle
 * labels.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class EditPlanPositionItem : MonoBehaviour {
    private Text positionInfo;
    public EffectPicture effectPicture;

    void Start () {
        positionInfo = transform.Find("PositionInfo").GetComponent<Text>();
    }

    void Update () {
        Vector3 vec = Singleton<UIManager>.Instance.uiCamera.WorldToScreenPoint(transform.position);
        if (vec.y > 256 && vec.y < 470) {
            foreach (Transform t in (Singleton<UIManager>.Instance.GetController(UIType.EditPlanView).View as EditPlanView).posToggleGroup.transform) {
                if (t.GetComponentInChildren<Text>().text.Equals(this.positionInfo.text) && t.GetComponent<Toggle>().isOn) {
                    // The loop stops at a matching toggle that is already on. Toggles after it
                    // keep their color, while earlier non-matching ones have already been grayed.
                    break;
                }
                if (t.GetComponentInChildren<Text>().text.Equals(this.positionInfo.text)) {
                    t.GetComponent<Toggle>().isOn = true;
                    t.GetComponentInChildren<Text>().color = new Color(250f / 255f, 140f / 255f, 19f / 255f);
                } else {
                    t.GetComponentInChildren<Text>().color = new Color(153f / 255f, 153f / 255f, 153f / 255f);
                }
            }
        }
    }
}
