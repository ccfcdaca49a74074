/// <summary>
/// Ids of the parametric shapes the model tool offers (BuiderModelManager.CreatePro). They are the
/// shape codes kept in LowPoly.Type (PolygonType), so a created shape saves and restores under the
/// same number.
/// </summary>
public enum CodeGeoEnum
{
    ProCube = (int)PolygonType.Cube,
    ProStair = (int)PolygonType.Stair,
    ProPrism = (int)PolygonType.Prism,
    ProCylinder = (int)PolygonType.Cylinder,
    ProPipe = (int)PolygonType.Pipe,
    ProCone = (int)PolygonType.Cone,
    ProArch = (int)PolygonType.Arch,
    ProIcosphere = (int)PolygonType.Icosphere,
    ProTorus = (int)PolygonType.Torus,
}
