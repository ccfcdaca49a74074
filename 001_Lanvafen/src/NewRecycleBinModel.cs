using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;

/// <summary>
/// Designs in the recycle bin: those deleted from "my designs" in this session, newest first, until
/// the bin reads them all from the server when shown; isChange tells the design list that the bin
/// changed since it was last shown.
/// </summary>
public class NewRecycleBinModel : Singleton<NewRecycleBinModel>
{
    public List<HousePlanInfo> deletedPlans = new List<HousePlanInfo>();

    public bool isChange;

    /// <summary>
    /// A deleted design goes to the top of the bin (once).
    /// </summary>
    public void AddDeleteInfo(HousePlanInfo planInfo)
    {
        if (planInfo == null)
        {
            return;
        }
        deletedPlans.RemoveAll(m => m == planInfo || (!string.IsNullOrEmpty(m.Id) && m.Id == planInfo.Id));
        deletedPlans.Insert(0, planInfo);
        isChange = true;
    }
}
