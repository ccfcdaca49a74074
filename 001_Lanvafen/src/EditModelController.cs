/// <summary>
/// Editor of an uploaded model (模型编辑界面).
/// </summary>
public class EditModelController : UIController
{
    public EditModelController() : base(UIType.EditModelView, UILayer.Middle, UIDepth.Forward) { }

    /// <summary>
    /// args[0] is -1 for a new model, or the GUID of the goods being edited. goodID keeps -1 for
    /// a new model and 0 for an existing one (its GUID stays in UploadModelManager).
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            (view as EditModelView).goodID = args[0] is int ? (int)args[0] : 0;
        }
    }
}
