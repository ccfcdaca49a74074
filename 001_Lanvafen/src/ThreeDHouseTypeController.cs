/// <summary>
/// Floor plan or VR picture of a design (户型图或VR图).
/// </summary>
public class ThreeDHouseTypeController : UIController
{
    public ThreeDHouseTypeController() : base(UIType.ThreeDHouseTypeImage, UILayer.Forward, UIDepth.Forward) { }
}
