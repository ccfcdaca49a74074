using UnityEngine;

/// <summary>
/// 上传资源统合
/// </summary>
public class ResourceItem 
{
    //本地上传获取类型
    public string ImageType;
    //上传文件名+大小显示
    public string fileNameAndSize;
    //删除按钮
    public string inHandle;
    //上传进度
    public float uploadProgress;
    //状态：初始化0，上传中：1，上传成功：2，上传失败：3，删除：4；
    public int status;
    //提示文本
    public string tips;
    //路径
    public string path;
    //文件大小
    public int length;
    //当前上传大小
    public int curUploadLength;
    // 文件唯一标识
    public string guid;
}
