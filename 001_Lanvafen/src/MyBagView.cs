/*
 * Resolves the wallet panel's widgets by child path. Every widget except noData is found under
 * MyBagViewBack, while noData sits directly under the view root. MyBagController clones
 * transactRecordItem into scrollView's content.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyBagView : ViewPresenter
{
    public GameObject myBagViewBack;

    public Button closeBtn;
    public Text coinNum;
    public Button rechargeBtn;
    public ScrollRect scrollView;
    public GameObject transactRecordItem;

    //没有交易记录
    public GameObject noData;


    protected override void WhenAwake()
    {
        myBagViewBack = transform.Find("MyBagViewBack").gameObject;
        closeBtn = myBagViewBack.transform.Find("CloseBtn").GetComponent<Button>();
        coinNum = myBagViewBack.transform.Find("CoinNum").GetComponent<Text>();
        rechargeBtn = myBagViewBack.transform.Find("RechargeBtn").GetComponent<Button>();
        scrollView = myBagViewBack.transform.Find("ScrollView").GetComponent<ScrollRect>();
        transactRecordItem = myBagViewBack.transform.Find("TransactRecordItem").gameObject;
        noData = transform.Find("NoData").gameObject;
    }
}
