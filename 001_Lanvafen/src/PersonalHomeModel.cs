/// <summary>
/// Holds the designer's edited profile values so the edit save and the home page repaint share
/// them.
/// </summary>
public class PersonalHomeModel : Singleton<PersonalHomeModel>
{
    public int id;
    public int year;
    public string StyleIds;
    public string Profile;
    public string Company;
    public string ServedAreas;
    public string designSorder;
    public string QueLink;
}
