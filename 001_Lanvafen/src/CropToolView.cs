using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View of CropToolController: the picture, the crop frame inside it, and the two buttons.
/// </summary>
public class CropToolView : ViewPresenter
{
    public RawImage picture;
    public RectTransform frame;
    public Button confirm;
    public Button cancel;
}
