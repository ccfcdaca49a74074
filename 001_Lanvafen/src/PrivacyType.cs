/// <summary>
/// Who may see an uploaded model: the values are the asset access levels the server stores
/// (see AssetAccessLevel).
/// </summary>
public enum PrivacyType
{
    Private = AssetAccessLevel.Private,
    Pubilc = AssetAccessLevel.Public,
}
