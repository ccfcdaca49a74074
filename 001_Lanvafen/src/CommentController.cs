/*
 * Runs the asset review dialog: PassValue resets the rating state for the given AssetItem and
 * fills in the dialog, SetView wires the dialog's star toggles, anonymity toggle and buttons to
 * handlers on this controller, and submission sends the review through APIHelper. The fields
 * starCount, id and isAnonymous carry state between these callbacks. The dialog closes itself once
 * the server answers OK.
 */
using UnityEngine;
using UnityEngine.Events;
using Lanvafen.HouseBox.Models;
using Lanvafen.HouseBox;

public class CommentController : UIController
{
  /// <summary>
  /// Rating from 0 (nothing picked) to 5; only a toggle being switched on changes it, so switching
  /// a star off keeps the last value.
  /// </summary>
  int starCount;
  string id;
  /// <summary>
  /// Sent to the server as an int flag, 1 for anonymous and 0 otherwise, rather than a bool.
  /// </summary>
  int isAnonymous;

  public CommentController() : base(UIType.CommentView, UILayer.Back, UIDepth.Forward) { }

  /// <summary>
  /// Expects args[0] to be an AssetItem and args[1] a bool that shows or hides the star rating
  /// panel.
  /// </summary>
  public override void PassValue(object[] args) {
    if (args.Length > 0) {
      this.starCount = 0;
      this.isAnonymous = 0;
      this.id = (args[0] as AssetItem).Id;
      (view as CommentView).contentPanel.gameObject.SetActive((bool)args[1]);
      // The asset name goes through CutString with a limit of 20 before it is used as the title.
      var title = StringUtility.CutString((args[0] as AssetItem).Name, 20, true);
      (view as CommentView).titleTxt.text = string.Format((view as CommentView).titleTxt.text, title);
    }
    base.PassValue(args);
  }

  protected override void SetView() {
    (view as CommentView).oneStar.onValueChanged.AddListener(this.OneStarChanged);
    (view as CommentView).twoStar.onValueChanged.AddListener(this.TwoStarChanged);
    (view as CommentView).threeStar.onValueChanged.AddListener(this.ThreeStarChanged);
    (view as CommentView).fourStar.onValueChanged.AddListener(this.FourStarChanged);
    (view as CommentView).fiveStar.onValueChanged.AddListener(this.FiveStarChanged);
    (view as CommentView).anonyToggle.onValueChanged.AddListener(this.AnonyToggleChanged);
    (view as CommentView).submitBtn.onClick.AddListener(this.SubmitBtnClick);
    (view as CommentView).closeBtn.onClick.AddListener(this.CloseBtnClick);
  }

  void CloseBtnClick() {
    Singleton<UIManager>.Instance.DestroyUI(UIType.CommentView);
  }

  void SubmitBtnClick() {
    var contentStr = (view as CommentView).inputField.text;
    // The review is refused only when both parts are empty, so stars alone or text alone is enough
    // to submit.
    if (starCount == 0 && contentStr.Length == 0) {
      HTTPEvents.ErrorHandle(-1, InfoStr.The_Review_Not_Be_Empty);
      return;
    }
    APIHelper.DoWaiting();
    // The dialog stays open on any status other than OK, so the user can try again.
    APIHelper.CommentAsset(id, (view as CommentView).inputField.text, starCount, isAnonymous, (Empty empty, HTTPStatus status) => {
      if (status == HTTPStatus.OK) {
        Singleton<UIManager>.Instance.DestroyUI(UIType.CommentView);
      }
    });
  }

  void AnonyToggleChanged(bool arg0) {
    if (arg0) {
      isAnonymous = 1;
    } else {
      isAnonymous = 0;
    }
  }

  void FiveStarChanged(bool arg0) {
    if (arg0) {
      starCount = 5;
      (view as CommentView).ChangeSelectStarCount(starCount);
    }
  }

  void FourStarChanged(bool arg0) {
    if (arg0) {
      starCount = 4;
      (view as CommentView).ChangeSelectStarCount(starCount);
    }
  }

  void ThreeStarChanged(bool arg0) {
    if (arg0) {
      starCount = 3;
      (view as CommentView).ChangeSelectStarCount(starCount);
    }
  }

  void TwoStarChanged(bool arg0) {
    if (arg0) {
      starCount = 2;
      (view as CommentView).ChangeSelectStarCount(starCount);
    }
  }

  void OneStarChanged(bool arg0) {
    if (arg0) {
      starCount = 1;
      (view as CommentView).ChangeSelectStarCount(starCount);
    }
  }
}
