/*
 * Drives the QR code view. PassValue draws a string into the QR image and sets the detail text.
 * Both buttons destroy the view. SetView must run first to capture the view and hook up the
 * buttons. The confirm button also switches workspace, and its callback refreshes the shown name
 * on whichever of two other views is loaded.
 */
using UnityEngine.Events;

public class QrCodeController : UIController
{
    private QrCodeView qrCodeView;

    public QrCodeController() : base(UIType.QrCodeView, UILayer.Top, UIDepth.Forward)
    {
        
    }

    public override void PassValue(object[] args)
    {
        // Each argument is optional, and a non-string argument becomes null through the as cast.
        if (args.Length > 0)
        {
            // 二维码
            qrCodeView.qrCode.texture = QrCode.Encoding(args[0] as string, 256, 256);
        }
        if (args.Length > 1)
        {
            // 详情
            qrCodeView.detailTxt.text = args[1] as string;
        }
    }

    protected override void SetView()
    {
        // 触发视图的初始化
        if (View != null)
        {
            qrCodeView = View as QrCodeView;
            qrCodeView.paymentBtn.onClick.AddListener(PaymentBtnClickHandler);
            qrCodeView.giveupBtn.onClick.AddListener(GiveupBtnClickHanlder);
        }
    }

    /// <summary>
    /// 确认支付按钮点击事件
    /// </summary>
    void PaymentBtnClickHandler()
    {
        // The refresh runs in SwitchWorkspace's callback and only for loaded views; the destroy
        // below follows the call directly.
        UserHelper.SwitchWorkspace(() => {
            if (UIManager.Instance.LoadedUI(UIType.NewPurePersonalView))
            {
                (UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).UpdateInfoName();
            }
            if (UIManager.Instance.LoadedUI(UIType.NewRichHomeView))
            {
                (UIManager.Instance.GetController(UIType.NewRichHomeView) as NewRichHomeControll).UpdateInfoName();
            }
        });

        // 销毁自己
        UIManager.Instance.DestroyUI(UIType.QrCodeView);
    }

    /// <summary>
    /// 放弃支付按钮点击事件
    /// </summary>
    void GiveupBtnClickHanlder()
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.QrCodeView);
    }
}
