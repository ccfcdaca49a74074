/// <summary>
/// View of FeedbackController.
/// </summary>
public class FeedbackView : ViewPresenter
{
}
