/// <summary>
/// Texts of the model upload tools.
/// </summary>
public static class ModelStringConstant
{
    /// <summary>
    /// Label of the upload button when the chosen category takes a texture.
    /// </summary>
    public const string UploadMap = "上传贴图";

    /// <summary>
    /// Label of the upload button when the chosen category takes a model.
    /// </summary>
    public const string UploadModel = "上传模型";
}
