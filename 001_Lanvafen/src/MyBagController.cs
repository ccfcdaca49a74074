/*
 * Shows the user's wallet. SetView runs base setup, wires the close and recharge buttons, then
 * calls GetScoreDetails with arguments 1 and 10. On success it shows or hides the no-data
 * placeholder, writes the balance, and adds one cloned row per record. Recharge opens the QR code
 * view with the recharge link and closes the wallet. Every close path destroys MyBagView through
 * UIManager.
 */
using System;
using Lanvafen.MelvoVio;
using static Lanvafen.HouseBox.APIHelper;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;

public class MyBagController : UIController
{
    private MyBagView myBagView;

    public MyBagController() : base(UIType.MyBagView, UILayer.Top, UIDepth.Forward)
    {

    }

    protected override void SetView()
    {
        if (null != view)
        {
            base.SetView();
            // The cast result is cached so the asynchronous callback below can reach the widgets.
            myBagView = View as MyBagView;

            myBagView.closeBtn.onClick.AddListener(CloseBtnClickHandler);
            myBagView.rechargeBtn.onClick.AddListener(RechargeBtnClickHandler);

            GetScoreDetails(1, 10, (result, status) => {
                if (status == HTTPStatus.Success)
                {
                    if (result == null || result.Count == 0)
                    {
                        myBagView.noData.gameObject.SetActive(true);
                    }
                    else
                    {
                        myBagView.noData.gameObject.SetActive(false);
                    }

                    // A null result leaves only the placeholder shown; a result with Count 0 still
                    // writes the balance and loops over Items.
                    if (result == null) return;

                    myBagView.coinNum.text = result.Scores.ToString();
                    foreach (ScoreDetail item in result.Items)
                    {
                        //交易时间、交易类型、交易金额、交易内容
                        GameObject itemGo = GameObject.Instantiate(myBagView.transactRecordItem, myBagView.scrollView.content);
                        // Clones are activated explicitly, so the template's own active state does
                        // not matter.
                        itemGo.SetActive(true);

                        itemGo.transform.Find("TransactContent").GetComponent<Text>().text = item.Content;

                        // Only Type 1 counts as income; any other value is shown as spending. For
                        // example, Amount 50 shows "+50" with Type 1 and "-50" with Type 2.
                        bool isincome = item.Type == 1 ? true : false;
                        itemGo.transform.Find("TransactSum").GetComponent<Text>().text = isincome ? "+" + item.Amount : "-" + item.Amount;

                        itemGo.transform.Find("TransactIncome").gameObject.SetActive(isincome);
                        itemGo.transform.Find("TransactExpenditure").gameObject.SetActive(!isincome);
                        itemGo.transform.Find("TransactTime").GetComponent<Text>().text = item.Time;
                    }
                }
            });
        }
    }

    private void RechargeBtnClickHandler()
    {
        UIManager.Instance.ShowUI(UIType.QrCodeView,null, UserHelper.RechargeLink,"请扫描二维码进入充值流程");

        // The QR view is requested before the wallet is destroyed.
        UIManager.Instance.DestroyUI(UIType.MyBagView);
    }

    private void PaymentBtnClickHandler()
    {
        UIManager.Instance.DestroyUI(UIType.MyBagView);
    }

    private void GiveupBtnClickHanlder()
    {
        UIManager.Instance.DestroyUI(UIType.MyBagView);
    }
    private void CloseBtnClickHandler()
    {
        UIManager.Instance.DestroyUI(UIType.MyBagView);

    }

}
