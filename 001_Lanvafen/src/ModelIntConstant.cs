/// <summary>
/// Integer codes of the model upload tools.
/// </summary>
public static class ModelIntConstant
{
    /// <summary>
    /// Category resource type of a texture (map) upload, as ThirdLevel.ResType holds it; models
    /// are ResType.Model.
    /// </summary>
    public const int MapResType = (int)ResType.Texture;
}
