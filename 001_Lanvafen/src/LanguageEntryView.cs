using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View of LanguageEntryController (语言版权切换入口界面): the list of screens with texts, the texts
/// of the chosen screen, and the translate/reset/import/export buttons.
/// </summary>
public class LanguageEntryView : ViewPresenter
{
    public Text titleTxt;
    public Button close;
    public Button exportBtn;
    public Button importBtn;
    public Toggle showAllToggle;
    public Button traAllBtn;
    public Button resetAllBtn;
    public Button oneTraBtn;
    public Button oneResteBtn;
    public Button preBtn;
    /// <summary>
    /// Template and parent of the screen name entries.
    /// </summary>
    public Transform viewNameItem;
    public Transform viewNameContent;
    /// <summary>
    /// Template and parent of the text entries of the chosen screen.
    /// </summary>
    public Transform textItem;
    public Transform viewInfoContent;

    /// <summary>
    /// Removes the text entries.
    /// </summary>
    public void ClearItem()
    {
        ClearChildren(viewInfoContent);
    }

    /// <summary>
    /// Removes the screen name entries.
    /// </summary>
    public void ClearViewName()
    {
        ClearChildren(viewNameContent);
    }

    /// <summary>
    /// Entries leave the hierarchy at once, so a list built right after starts at child 0.
    /// </summary>
    private void ClearChildren(Transform content)
    {
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Transform child = content.GetChild(i);
            if (child == viewNameItem || child == textItem)
            {
                continue;
            }
            child.SetParent(null, false);
            Destroy(child.gameObject);
        }
    }
}
