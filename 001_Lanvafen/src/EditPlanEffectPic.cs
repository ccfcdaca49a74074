/*
 * Holds an effect picture's image and its empty-state object. ShowNoneEffectPic swaps one for the
 * other.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditPlanEffectPic : MonoBehaviour {
    public RawImage rawimage;
    public GameObject panorama;
    public GameObject noneEffectPic;

    public void ShowNoneEffectPic()
    {
        rawimage.enabled = false;
        noneEffectPic.SetActive(true);
    }
}
