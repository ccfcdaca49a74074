using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recycle bin of my designs (回收站): lists the plans moved to the trash, read from the server
/// each time it is shown; one can be restored to the design list or deleted for good.
/// </summary>
public class NewRecycleBinController : UIController
{
    public NewRecycleBinController() : base(UIType.NewRecycleBinView, UILayer.Forward, UIDepth.Forward) { }

    private NewRecycleBinModel Model
    {
        get { return Singleton<NewRecycleBinModel>.Instance; }
    }

    protected override void SetView()
    {
        NewRecycleBinView binView = view as NewRecycleBinView;
        binView.close.AddClickListener(go => Singleton<UIManager>.Instance.HideUI(uiType));
        binView.supScrollView.FillItem = FillItem;
    }

    public override void PassValue(params object[] args)
    {
        APIHelper.GetHousePlans(1, (list, status) =>
        {
            if (status == HTTPStatus.Success && view)
            {
                Model.deletedPlans = list;
                (view as NewRecycleBinView).supScrollView.FillCurScrollView(list.Count, list.Count);
            }
        });
    }

    private void FillItem(int index, Transform item)
    {
        HousePlanInfo info = Model.deletedPlans[index];
        item.Find("Name").GetComponent<Text>().text = info.Name;
        UIClickListener.Get(item.Find("Recover").gameObject).ClickHandler = go => Singleton<MyDesignModel>.Instance.Recover(info, () =>
        {
            Remove(info);
            // The restored plan is back in the design list the next time it is read.
            Singleton<PersonalModel>.Instance.UpdateDesignList(null);
        });
        UIClickListener.Get(item.Find("Delete").gameObject).ClickHandler = go => Singleton<MyDesignModel>.Instance.Delete(info, () => Remove(info));
    }

    private void Remove(HousePlanInfo info)
    {
        int index = Model.deletedPlans.IndexOf(info);
        Model.deletedPlans.Remove(info);
        if (view && index >= 0)
        {
            (view as NewRecycleBinView).supScrollView.DelItem(index, Model.deletedPlans.Count);
        }
    }
}
