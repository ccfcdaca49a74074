/// <summary>
/// Feedback page (意见反馈界面), opened from the personal pages.
/// </summary>
public class FeedbackController : UIController
{
    public FeedbackController() : base(UIType.FeedbackView, UILayer.Forward, UIDepth.LastDepth) { }
}
