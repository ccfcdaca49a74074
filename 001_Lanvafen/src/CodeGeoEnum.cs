/// <summary>
/// Ids of the parametric shapes the model tool offers: its tiles are named 101, 201, ... 901 in the
/// order of ModelToolModel._3dModelList, OutPanelAction sends that number, and
/// BuiderModelManager.CreatePro switches on it.
/// </summary>
public enum CodeGeoEnum
{
    ProCube = 101,
    ProStair = 201,
    ProCone = 301,
    ProCylinder = 401,
    ProPipe = 501,
    ProPrism = 601,
    ProArch = 701,
    ProIcosphere = 801,
    ProTorus = 901,
}
