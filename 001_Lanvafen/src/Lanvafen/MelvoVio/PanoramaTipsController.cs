/*
 * Drives the share dialog for a rendered picture or panorama. SetView caches the view and wires
 * its buttons and toggles, PassValue fills in the QR code and texts, and the send panel posts
 * share content with the chosen expiry. SetView must run before PassValue, because PassValue
 * writes through panoramaTipsView. args[0] is the EffectPicture, and optional args[1], args[2] and
 * args[3] set the title text, body text and share title.
 */
namespace Lanvafen.MelvoVio
{
    using Lanvafen.MelvoVio.Models;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using UnityEngine.SceneManagement;

    public class PanoramaTipsController : UIController
    {
        /// <summary>
        /// Set by PassValue and read by SendBtnClick and OpenLink.
        /// </summary>
        private EffectPicture panorama;
        private PanoramaTipsView panoramaTipsView;
        /// <summary>
        /// Expiry code sent with the share: 0 for hour, 1 for day, 2 for week, 3 for forever. It
        /// starts at 0, which matches the hour toggle the view switches on in WhenAwake.
        /// </summary>
        private int expiredtime;
        /// <summary>
        /// Share title: args[3] when given, otherwise the current plan's name.
        /// </summary>
        private string title;

        public PanoramaTipsController() : base(UIType.PanoramaTipsView, UILayer.Top, UIDepth.Forward) { }

        public override void PassValue(object[] args)
        {
            // Null or empty args leave the dialog and every field unchanged.
            if (args != null && args.Length > 0)
            {
                panorama = (EffectPicture)args[0];
                // A non-zero PanoId marks a panorama, which is encoded from its Link. Zero marks a
                // still picture, encoded from the configured picture path plus the file name. Both
                // cases produce a 256x256 texture.
                if (panorama.PanoId != 0)
                {
                    panoramaTipsView.qrCode.rawImage.texture = QrCode.Encoding(panorama.Link, 256, 256);
                }
                else
                {
                    panoramaTipsView.qrCode.rawImage.texture = QrCode.Encoding(ConfigHelper.WebConfig.PicturePath + panorama.Picture, 256, 256);
                }
                if (args.Length > 1)
                {
                    panoramaTipsView.title.text = args[1].ToString();
                }
                if (args.Length > 2)
                {
                    panoramaTipsView.text.text = args[2].ToString();
                }
                if (args.Length > 3)
                {
                    title = args[3].ToString();
                }
                else
                {
                    title = HousePlanHelper.PlanInfo.Name;
                }
            }
        }

        protected override void SetView()
        {
            if (view != null)
            {
                panoramaTipsView = view as PanoramaTipsView;
                panoramaTipsView.close.button.onClick.AddListener(Close);
                panoramaTipsView.openWebBtn.onClick.AddListener(OpenLink);
                panoramaTipsView.sendMessBtn.onClick.AddListener(SendMessBtnClick);
                panoramaTipsView.hourToggle.onValueChanged.AddListener(HourToggleChanged);
                panoramaTipsView.dayToggle.onValueChanged.AddListener(DayToggleChanged);
                panoramaTipsView.weekToggle.onValueChanged.AddListener(WeekToggleChanged);
                panoramaTipsView.foreverToggle.onValueChanged.AddListener(ForeverToggleChanged);
                panoramaTipsView.sendBtn.onClick.AddListener(SendBtnClick);
                panoramaTipsView.returnBtn.onClick.AddListener(ReturnBtnClick);

            }
        }

        /// <summary>
        /// The Return and SendMess buttons swap between the start panel and the send-message panel.
        /// </summary>
        private void ReturnBtnClick()
        {
            panoramaTipsView.sendMessPanel.gameObject.SetActive(false);
            panoramaTipsView.startPanel.gameObject.SetActive(true);
        }

        private void SendBtnClick()
        {
            APIHelper.DoWaiting();
            // The share type is 1 for a panorama and 2 for a picture. The dialog is destroyed only
            // on an OK status, so any other status leaves it open.
            APIHelper.CreateShareContent(panoramaTipsView.accountInput.text.text.ToString(), expiredtime, panorama.Id, panorama.PanoId == 0 ? 2 : 1, title, panoramaTipsView.infoInputField.text, (e, statue) =>
            {
                if (statue == HTTPStatus.OK)
                {
                    DestroyView();
                }
            });
        }

        /// <summary>
        /// Each expiry toggle writes only when it turns on, so the last toggle switched on decides
        /// expiredtime.
        /// </summary>
        private void ForeverToggleChanged(bool ison)
        {
            if (ison)
            {
                expiredtime=3;
            }
        }

        private void WeekToggleChanged(bool ison)
        {
            if (ison)
            {
                expiredtime=2;
            }
        }

        private void DayToggleChanged(bool ison)
        {
            if (ison)
            {
                expiredtime=1;
            }
        }

        private void HourToggleChanged(bool ison)
        {
            if (ison)
            {
                expiredtime = 0;
            }
        }

        private void SendMessBtnClick()
        {
            panoramaTipsView.sendMessPanel.gameObject.SetActive(true);
            panoramaTipsView.startPanel.gameObject.SetActive(false);
        }

        private void Close()
        {
            // If the photo editor is loaded, its share toggle is switched off as this dialog
            // closes.
            if (Singleton<UIManager>.Instance.LoadedUI(UIType.PhotoEditorView))
            {
                (Singleton<UIManager>.Instance.GetController(UIType.PhotoEditorView).View as PhotoEditorView).share.isOn = false;
            }
            // The QR texture is destroyed before the view so it does not outlive the dialog.
            Destroy(panoramaTipsView.qrCode.rawImage.texture);
            DestroyView();
        }
        
        private void OpenLink()
        {
            Application.OpenURL(panorama.Link);
        }
    }
}
