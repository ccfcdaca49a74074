using Lanvafen.MelvoVio.Models;

/// <summary>
/// An effect picture in the plan editor's list, with whether it is ticked for a batch action.
/// </summary>
public class EffectPictureDto
{
    public EffectPicture effectPicture;
    public bool isSelect;
}
