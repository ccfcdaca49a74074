using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Serialized references for one comment entry; replies are placed under replyCommentRoot.
/// </summary>
public class DesignInfoViewCommentItem : MonoBehaviour
{
    /// <summary>
    /// 头像
    /// </summary>
    public RawImage commentHead;
    /// <summary>
    /// 名称
    /// </summary>
    public Text commentName;
    /// <summary>
    /// 时间
    /// </summary>
    public Text commentTime;
    /// <summary>
    /// 内容
    /// </summary>
    public Text commentContent;
    /// <summary>
    /// 间隔线
    /// </summary>
    public GameObject intervalLine;

    public Transform replyCommentRoot;
}
