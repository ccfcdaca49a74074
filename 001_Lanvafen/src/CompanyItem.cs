using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The company card of RichHomeView: one recommended company at a time, stepped forwards and
/// backwards through RichHomeModel's company list.
/// </summary>
public class CompanyItem : MonoBehaviour
{
    public RawImage logo;
    public Text companyName;
    public Company company;

    private int index = -1;

    /// <summary>
    /// Shows the next company (true) or the previous one (false), wrapping at either end of the
    /// known count.
    /// </summary>
    public void FillData(bool next)
    {
        int count = Mathf.Max(1, Singleton<RichHomeModel>.Instance.maxCompany);
        index = next ? (index + 1) % count : (index - 1 + count) % count;
        Singleton<RichHomeModel>.Instance.GetCompany(index, c =>
        {
            company = c;
            companyName.text = c.Name;
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.HomeLogo, c.Logo, logo);
        });
    }
}
