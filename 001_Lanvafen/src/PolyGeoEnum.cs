/// <summary>
/// Ids of the lofting profiles (BuiderModelManager.CreateLofting / ReplaceLofting). Null means no
/// profile is chosen, so nothing is built; the others are the LowPoly.Type codes of the swept
/// shapes.
/// </summary>
public enum PolyGeoEnum
{
    Null = 0,
    LoftBase = (int)PolygonType.LoftBase8000,
    LoftingRect = (int)PolygonType.LoftingRect,
    LoftingTemplet1 = (int)PolygonType.LoftingTemplet1,
    LoftingTemplet2 = (int)PolygonType.LoftingTemplet2,
    LoftingTemplet3 = (int)PolygonType.LoftingTemplet3,
    LoftingTemplet4 = (int)PolygonType.LoftingTemplet4,
    LoftingTemplet5 = (int)PolygonType.LoftingTemplet5,
    LoftingTempletCuston = (int)PolygonType.LoftingTempletCuston,
}
