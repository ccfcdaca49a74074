/// <summary>
/// A PersonalNextView subtype with no members of its own.
/// </summary>
public class MoneyView : PersonalNextView
{
    public MoneyView()
    {
    }
}
