/// <summary>
/// Marks the temporary item a test placement shows (TemItemComponent): it can be removed
/// without an undo step.
/// </summary>
public interface IItemTest
{
    void Destroy();
}
