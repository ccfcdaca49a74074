using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuDecorateController : UIController
{
    public MenuDecorateController() : base(UIType.MenuDecorateView, UILayer.Back, UIDepth.Back)
    {
    }

    /// <summary>
    /// args[0] is the GameObject and args[1] the asset's argument array; both casts throw on other
    /// types.
    /// </summary>
    public override void PassValue(object[] args)
    {
        (view as MenuDecorateView).SetAssetDetail(new DecorAssetDetail((GameObject) args[0], (object[]) args[1]));
        (view as MenuDecorateView).args = (object[])args[1];
    }

    protected override void SetView()
    {
        base.SetView();
    }

    /// <summary>
    /// Returns the view's detail, or null when none has been set.
    /// </summary>
    public DecorAssetDetail GetDecorAssetDetail()
    {
        if ((view as MenuDecorateView).detail != null)
        {
            return (view as MenuDecorateView).detail;
        }

        return null;
    }

    public object[] GetArgsAsset()
    {
        if ((view as MenuDecorateView).args != null)
        {
            return (view as MenuDecorateView).args;
        }

        return null;
    }

    /// <summary>
    /// Returns false before a view exists.
    /// </summary>
    public bool GetMaterialState()
    {
        if (view)
        {
            return (view as MenuDecorateView).MateriaState;
        }

        return false;
    }
}
