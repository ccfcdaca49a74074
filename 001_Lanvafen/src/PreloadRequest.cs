/// <summary>
/// 预加载请求（链表节点）
/// </summary>
public class PreloadRequest
{
    /// <summary>
    /// Doubly linked node: previousRequest and nextRequest point to the neighbouring requests and
    /// both start null.
    /// </summary>
    public PreloadRequest previousRequest;
    public PreloadRequest nextRequest;
}
