/// <summary>
/// Layout of a panorama picture (EffectPicture.PanoType): six cube faces, one spherical
/// (equirectangular) image, or one image in proportion.
/// </summary>
public enum PanoTypeEnum
{
    Six = 1,
    Sphere = 2,
    Proportion = 3,
}
