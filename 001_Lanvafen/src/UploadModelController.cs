/// <summary>
/// Upload of an own model (上传模型); UploadModelView runs the form and the upload itself.
/// </summary>
public class UploadModelController : UIController
{
    public UploadModelController() : base(UIType.UploadModelView, UILayer.Middle, UIDepth.Forward) { }
}
