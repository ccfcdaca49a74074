/*
 * Shows the current workspace's storage figures and offers a way to buy more space. When the view
 * is set, it wires the close and expand buttons and fills every text and the fill bar from
 * UserHelper.Workspace.Storage. It also passes that same fill routine to
 * UserHelper.SwitchWorkspace. The expand button opens the QR code view with
 * UserHelper.PurchaseLink and then destroys this view.
 */
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 查看存储空间
/// </summary>
public class SpaceCapacityController : UIController
{
    SpaceCapacityView spaceCapacityView;
    /// <summary>
    /// The view sits on the Top layer at Forward depth.
    /// </summary>
    public SpaceCapacityController() : base(UIType.SpaceCapacityView, UILayer.Top, UIDepth.Forward)
    {
    }
    public override void PassValue(object[] args)
    {
        base.PassValue(args);
    }
    protected override void SetView()
    {
        base.SetView();
        spaceCapacityView = View as SpaceCapacityView;
        spaceCapacityView.closeBtn.onClick.AddListener(CloseBtnClickHandler);
        spaceCapacityView.goDilatationBtn.onClick.AddListener(GoDilatationHanlder);
        // Fills the figures right away, then hands InitData to SwitchWorkspace.
        InitData();
        UserHelper.SwitchWorkspace(InitData);
    }

    void InitData()
    {
        spaceCapacityView.userName.text = UserHelper.User.Name;
        spaceCapacityView.surplusNum.text = UserHelper.Workspace.Storage.Available + UserHelper.Workspace.Storage.Unit;
        // The used amount is Total minus Available. For example, Total 10 and Available 3 give "7
        // / 10" followed by the unit.
        spaceCapacityView.alreadyUse.text = (UserHelper.Workspace.Storage.Total - UserHelper.Workspace.Storage.Available) + " / " + UserHelper.Workspace.Storage.Total + UserHelper.Workspace.Storage.Unit;
        spaceCapacityView.projectsNum.text = UserHelper.Workspace.Storage.PlanUsage + UserHelper.Workspace.Storage.Unit;
        spaceCapacityView.materialsNum.text = UserHelper.Workspace.Storage.AssetUsage + UserHelper.Workspace.Storage.Unit;
        spaceCapacityView.picturesNum.text = UserHelper.Workspace.Storage.ImageUsage + UserHelper.Workspace.Storage.Unit;
        // The fill is the used share of the total. With Total 10 and Available 3 it is 7 / 10,
        // which gives 0.7 when the storage fields are floating point.
        spaceCapacityView.dilatationImage.fillAmount = (UserHelper.Workspace.Storage.Total - UserHelper.Workspace.Storage.Available) / UserHelper.Workspace.Storage.Total;
    }
    void GoDilatationHanlder()
    {
        // The QR code view is shown before this view is destroyed, so the purchase link reaches it
        // as the ShowUI argument.
        Singleton<UIManager>.Instance.ShowUI(UIType.QrCodeView, null, UserHelper.PurchaseLink);
        Singleton<UIManager>.Instance.DestroyUI((UIType.SpaceCapacityView));
    }

    void CloseBtnClickHandler()
    {
        Singleton<UIManager>.Instance.DestroyUI((UIType.SpaceCapacityView));
    }
}
