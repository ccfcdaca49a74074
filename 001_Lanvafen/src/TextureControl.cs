/*
 * Passes position, scale and size vectors into the texture control view and initializes that view
 * once, on the first call that carries them.
 */
using DG.Tweening;
using UnityEngine;

public class TextureControl : UIController
{
    public TextureControl() : base(UIType.TextureControlView, UILayer.Back, UIDepth.Forward)
    {

    }

    public override void PassValue(object[] obj)
    {
        // Needs at least four entries, and index 0 is not read here.
        if (obj.Length > 3)
        {
            Vector3 position = (Vector3)obj[1];
            (view as TextureControlView).positionValue = position;
            (view as TextureControlView).scaleValue = (Vector3)obj[2];
            (view as TextureControlView).sizeValue = (Vector3)obj[3];
            if (!(view as TextureControlView).initialized)
            {
                (view as TextureControlView).Init();
                (view as TextureControlView).initialized = true;
            }
        }

    }
}
