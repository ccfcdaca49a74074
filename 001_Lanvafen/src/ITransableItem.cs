/// <summary>
/// Marks decorate items that can be moved freely in the room (furniture, wall and ceiling
/// decorations, lights, groups), as opposed to finishes and doors fixed to their place. Keep-out
/// checks and copying treat these items as movable.
/// </summary>
public interface ITransableItem
{
}
