/*
 * After the base wake-up, finds the QR panel, its code image, two buttons and the detail text by
 * child name, for QrCodeController to fill and hook up.
 */
using UnityEngine;
using UnityEngine.UI;

public class QrCodeView : ViewPresenter
{
    public GameObject qrCodePanel;
    public RawImage qrCode;
    public Button paymentBtn;
    public Button giveupBtn;
    public Text detailTxt;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        qrCodePanel = transform.Find("QrCodePanel").gameObject;
        qrCode = qrCodePanel.transform.Find("QrCode").GetComponent<RawImage>();
        paymentBtn = qrCodePanel.transform.Find("PaymentBtn").GetComponent<Button>();
        giveupBtn = qrCodePanel.transform.Find("GiveupBtn").GetComponent<Button>();
        detailTxt = qrCodePanel.transform.Find("DetailTxt").GetComponent<Text>();
    }
}
