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
        foreach (Transform button in (view as MenuDecorateView).buttons)
        {
            Behaviour behaviour = (Behaviour)System.Enum.Parse(typeof(Behaviour), button.name);
            button.GetComponent<Button>().onClick.AddListener(() => Act(behaviour));
        }
        base.SetView();
    }

    /// <summary>
    /// A menu button: paving and modelling open their tools, replace the replacement list, rotate
    /// turns as the edit panel does; the other actions go to the picked item as commands.
    /// </summary>
    private void Act(Behaviour behaviour)
    {
        DecorAssetDetail detail = GetDecorAssetDetail();
        var edit = Singleton<UIManager>.Instance.GetController(UIType.FurnitureEditView) as Lanvafen.HouseBox.FurnitureEditController;
        switch (behaviour)
        {
            case Behaviour.Paving:
                MaterialControl.EnterPavingView(detail.Target, detail.AssetStyleId);
                break;
            case Behaviour.Modeling:
                // The editor's id is the ceiling the shape attaches to: a ceiling's own name, or
                // none for a built shape, whose ceiling EnterModelingView looks up.
                MaterialControl.EnterModelingView(detail.Target, detail.BehaviourTarget == BehaviourTarget.Modeling ? string.Empty : detail.Target.name);
                break;
            case Behaviour.Replace:
                EventDispatcher.TriggerEvent<string>(MyEventType.ReplaceList, detail.AssetStyleId);
                break;
            case Behaviour.Rotate:
                edit.Rotate();
                break;
            default:
                (edit.View as FurnitureEditView).ObjectBehaviourHandle(behaviour, 0);
                break;
        }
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
