/*
 * Plain holder: selection flag, effect picture and its main image.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class EditPlanRawImageItem : MonoBehaviour {
    public bool isSelect;
    public EffectPicture effectPicture;
    public RawImage mainRawImage;
}
