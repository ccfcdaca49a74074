/// <summary>
/// Shared enumerations of the model editor.
/// </summary>
public class Enums
{
    /// <summary>
    /// What the model editor opens for (the argument ModelEditView is shown with): 1 edit the
    /// styles of a model, 2 edit the info only (the model itself can't be edited), 3 adjust the
    /// orientation.
    /// </summary>
    public enum OptionType
    {
        ModelStyleEdit = 1,
        ModelInfoEdit = 2,
        AdjustOrientation = 3,
    }
}
