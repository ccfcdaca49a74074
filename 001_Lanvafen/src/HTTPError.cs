/// <summary>
/// Codes carried in QueryResult.status and passed to HTTPEvents.ErrorHandle. The server answers 0
/// for success; HTTPRequest writes 10000 and -10000 itself.
/// </summary>
public enum HTTPError
{
    /// <summary>
    /// 成功
    /// </summary>
    None = 0,
    /// <summary>
    /// 请求被拒绝(参数错误、密码错误、记录不存在等)
    /// </summary>
    Failed = 1,
    /// <summary>
    /// 未登录或令牌失效: raises HTTPEvents.UnAuthHandle
    /// </summary>
    Unauthorized = 401,
    /// <summary>
    /// 接口不存在
    /// </summary>
    NotFound = 404,
    /// <summary>
    /// 无法连接到服务器或服务器出错
    /// </summary>
    Network = 10000,
    /// <summary>
    /// 请求被 AbortQuery 中断
    /// </summary>
    Abort = -10000,
    /// <summary>
    /// 客户端自己发现的错误(输入检查等)
    /// </summary>
    Other = -1,
}
