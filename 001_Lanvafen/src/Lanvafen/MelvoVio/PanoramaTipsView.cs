/*
 * Holds the share dialog's widgets for PanoramaTipsController, which wires their events. On awake
 * it shows the start panel, hides the send panel and turns the hour toggle on, matching the
 * controller's default expiry of 0.
 */
namespace Lanvafen.MelvoVio
{
    using UnityEngine;
    using UnityEngine.UI;
    using Lanvafen.MelvoVio.Models;

    public class PanoramaTipsView : ViewPresenter
    {
        public ButtonView close;
        public ButtonView tips;
        public Button openWebBtn;
        public Button sendMessBtn;
        public RawImageView qrCode;
        public Transform startPanel;
        public Transform sendMessPanel;
        public InputFieldView accountInput;
        public InputField infoInputField;
        public Toggle hourToggle;
        public Toggle dayToggle;
        public Toggle weekToggle;
        public Toggle foreverToggle;
        public Button sendBtn;
        public Button returnBtn;
        public Text title;
        public Text text;

        protected override void WhenAwake()
        {
            startPanel.gameObject.SetActive(true);
            sendMessPanel.gameObject.SetActive(false);
            hourToggle.isOn = true;
            base.WhenAwake();
        }

    }
}
