/// <summary>
/// Marks decoration items that are surface textures (TextureItem): they are painted on a surface
/// rather than placed as objects, so DecorateItem handles their creation and removal apart.
/// </summary>
public interface ITexture
{
    /// <summary>
    /// Puts the texture on the surface hit, sized to it.
    /// </summary>
    void SetTexture(UnityEngine.Vector3 size, UnityEngine.GameObject hitob);
}
