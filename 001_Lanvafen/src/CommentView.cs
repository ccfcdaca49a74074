/*
 * Looks up the review dialog's widgets by fixed child paths when the view wakes and draws the star
 * rating. The star toggles and the controls are public fields that the controller hooks into.
 * ChangeSelectStarCount lights the first count stars and shows the number as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommentView : ViewPresenter
{
  public Text titleTxt;
  public InputField inputField;
  public Toggle anonyToggle;
  public Button submitBtn;
  public Transform contentPanel;
  public Text starCount;
  public Transform starComment;
  public Toggle oneStar;
  public Toggle twoStar;
  public Toggle threeStar;
  public Toggle fourStar;
  public Toggle fiveStar;
  public Button closeBtn;
  /// <summary>
  /// Every Toggle under StarComment, in hierarchy order, used to light the stars from left to
  /// right.
  /// </summary>
  private Toggle[] toggleList;

  protected override void WhenAwake() {
    titleTxt = transform.Find("InfoPanel/TitleTxt").GetComponent<Text>();
    inputField = transform.Find("InfoPanel/InputField").GetComponent<InputField>();
    anonyToggle = transform.Find("InfoPanel/AnonyToggle").GetComponent<Toggle>();
    submitBtn = transform.Find("InfoPanel/SubmitBtn").GetComponent<Button>();
    contentPanel = transform.Find("InfoPanel/ContentPanel");
    starCount = contentPanel.Find("StarCount").GetComponent<Text>();
    starComment = contentPanel.Find("StarComment");
    oneStar = starComment.Find("OneStar").GetComponent<Toggle>();
    twoStar = starComment.Find("TwoStar").GetComponent<Toggle>();
    threeStar = starComment.Find("ThreeStar").GetComponent<Toggle>();
    fourStar = starComment.Find("FourStar").GetComponent<Toggle>();
    fiveStar = starComment.Find("FiveStar").GetComponent<Toggle>();
    this.toggleList = starComment.GetComponentsInChildren<Toggle>();
    closeBtn = transform.Find("InfoPanel/CloseBtn").GetComponent<Button>();
    // The rating panel starts hidden, and the controller's PassValue decides whether to show it.
    contentPanel.gameObject.SetActive(false);
  }

  public void ChangeSelectStarCount(int count) {
    // All icons are cleared first, so lowering the rating, for example from 4 to 2, switches off
    // stars 3 and 4.
    foreach (var toggle in toggleList)
    {
      toggle.transform.Find("Background/Icon").gameObject.SetActive(false);
    }
    for (int i = 0; i < count; i++)
    {
      toggleList[i].transform.Find("Background/Icon").gameObject.SetActive(true);
    }
    
    starCount.text = count.ToString();
  }
}
