/// <summary>
/// 返回结果
/// </summary>
public class QueryResult<T>
{
    /// <summary>
    /// 状态
    /// </summary>
    public string status { get; set; }
    /// <summary>
    /// 异常
    /// </summary>
    public string error { get; set; }
    /// <summary>
    /// 结果
    /// </summary>
    public T msg { get; set; }
    /// <summary>
    /// 是否加密
    /// </summary>
    public bool encrypted { get; set; }
    /// <summary>
    /// 结果文本
    /// </summary>
    public string text { get; set; }

}
