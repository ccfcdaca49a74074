using Lanvafen.MelvoVio.Models;
using UnityEngine.UI;

/// <summary>
/// View of DecorationListController (装修清单): the plan's decoration list with its budget and
/// notes. Editing either marks the list changed; SaveInfo stores them on the plan.
/// </summary>
public class DecorationListView : ViewPresenter
{
    public ImageView close;
    public InputField costInput;
    public InputField descriptionInput;

    private HousePlanInfo info;
    private bool changed;

    /// <summary>
    /// The plan whose list is shown; setting it fills the inputs and clears the changed mark.
    /// </summary>
    public HousePlanInfo planInfo
    {
        get { return info; }
        set
        {
            info = value;
            if (info != null)
            {
                costInput.text = info.Cost.ToString();
                descriptionInput.text = info.Description;
            }
            changed = false;
        }
    }

    /// <summary>
    /// True while nothing was edited since the list was filled or saved.
    /// </summary>
    public bool NoJudeInfoChanged
    {
        get { return !changed; }
    }

    protected override void WhenStart()
    {
        costInput.onValueChanged.AddListener(MarkChanged);
        descriptionInput.onValueChanged.AddListener(MarkChanged);
    }

    protected override void WhenDestroy()
    {
        if (costInput != null)
        {
            costInput.onValueChanged.RemoveListener(MarkChanged);
            descriptionInput.onValueChanged.RemoveListener(MarkChanged);
        }
    }

    private void MarkChanged(string value)
    {
        changed = true;
    }

    /// <summary>
    /// Writes the budget (whole number; other text keeps the old one) and notes to the plan info
    /// and to the open plan with the same id, which is then saved with the plan.
    /// </summary>
    public void SaveInfo()
    {
        if (info == null)
        {
            return;
        }
        int cost;
        if (int.TryParse(costInput.text, out cost))
        {
            info.Cost = cost;
        }
        info.Description = descriptionInput.text;
        if (HousePlanHelper.PlanInfo != null && HousePlanHelper.PlanInfo.Id == info.Id && HousePlanHelper.PlanInfo != info)
        {
            HousePlanHelper.PlanInfo.Cost = info.Cost;
            HousePlanHelper.PlanInfo.Description = info.Description;
        }
        if (HousePlanHelper.Plan != null)
        {
            HousePlanHelper.Plan.Changed = true;
        }
        changed = false;
    }
}
