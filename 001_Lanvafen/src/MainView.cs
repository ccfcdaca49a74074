/*
 * Drives the main screen: on wake it finds the plan toggles under PlanBg/HousePlans, groups them
 * and collects each one's Close child, and it wires three tab-style buttons that highlight
 * whichever was clicked. Every frame it checks keyboard shortcuts that reach DecorateController
 * and MainController. Showing it also shows DecorateView, and destroying it resets MainModel so
 * the plan lists start empty next time.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class MainView : ViewPresenter
{
    /// <summary>
    /// logo
    /// </summary>
    public RawImageView logo;
    /// <summary>
    /// 添加户型
    /// </summary>
    public ImageView planAdd;

    /// <summary>
    /// 户型列表
    /// </summary>
    public MyToggleGroup planGroup;

    /// <summary>
    /// 户型关闭按钮
    /// </summary>
    public List<GameObject> closes;

    /// <summary>
    /// 户型模板
    /// </summary>
    public Transform housePlans;

    public ToggleButton[] buttons;

    public  ToggleButton togbtn;
    public  ToggleButton togbtn1;
    public  ToggleButton togbtn2;

    public MainView(){ }

    protected override void WhenAwake()
    {
        housePlans = transform.Find("PlanBg/HousePlans");
        var tobtn = housePlans.GetComponentsInChildren<ToggleButton>(true);

        // closes is filled in the same order as planGroup.childrens, so index i in one matches
        // index i in the other.
        planGroup = new MyToggleGroup(tobtn);
        closes = new List<GameObject>();
        for (int i = 0; i < planGroup.childrens.Length; i++)
        {
            var btn = planGroup.childrens[i].transform.Find("Close").gameObject;
            closes.Add(btn);
        }
        var decorateMenu = transform.Find("MenuBg/DecorateMenu");
         tobtn = decorateMenu.GetComponentsInChildren<ToggleButton>(true);

        // The three buttons share one look: the clicked one gets the lighter background and white
        // text, and the other two fall back to the darker background and grey text.
        UIClickListener.Get(togbtn.gameObject).ClickHandler = (obj)=>SetTogBtn(obj);
        UIClickListener.Get(togbtn1.gameObject).ClickHandler = (obj) => SetTogBtn1(obj);
        UIClickListener.Get(togbtn2.gameObject).ClickHandler = (obj) => SetTogBtn2(obj);
    }

    // Update is called once per frame
    public void Update()
    {
        KeyCodeControll();
    }

    public void SetTogBtn(GameObject obj)
    {
        // Selected colours are background 34,34,34 with white text; unselected ones are 24,24,24
        // with grey 102,102,102 text. SetTogBtn1 and SetTogBtn2 do the same for their own button.
        togbtn.GetComponent<Image>().color = new Color32(34, 34, 34, 255);
        togbtn.transform.Find("Text").GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        togbtn1.GetComponent<Image>().color = new Color32(24, 24, 24, 255);
        togbtn1.transform.Find("Text").GetComponent<Text>().color = new Color32(102, 102, 102, 255);
        togbtn2.GetComponent<Image>().color = new Color32(24, 24, 24, 255);
        togbtn2.transform.Find("Text").GetComponent<Text>().color = new Color32(102, 102, 102, 255);
    }
    public void SetTogBtn1(GameObject obj)
    {
        togbtn1.GetComponent<Image>().color = new Color32(34, 34, 34, 255);
        togbtn1.transform.Find("Text").GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        togbtn.GetComponent<Image>().color = new Color32(24, 24, 24, 255);
        togbtn.transform.Find("Text").GetComponent<Text>().color = new Color32(102, 102, 102, 255);
        togbtn2.GetComponent<Image>().color = new Color32(24, 24, 24, 255);
        togbtn2.transform.Find("Text").GetComponent<Text>().color = new Color32(102, 102, 102, 255);
    }
    public void SetTogBtn2(GameObject obj)
    {
        togbtn2.GetComponent<Image>().color = new Color32(34, 34, 34, 255);
        togbtn2.transform.Find("Text").GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        togbtn1.GetComponent<Image>().color = new Color32(24, 24, 24, 255);
        togbtn1.transform.Find("Text").GetComponent<Text>().color = new Color32(102, 102, 102, 255);
        togbtn.GetComponent<Image>().color = new Color32(24, 24, 24, 255);
        togbtn.transform.Find("Text").GetComponent<Text>().color = new Color32(102, 102, 102, 255);
    }

    public void KeyCodeControll()
    {
        // Shortcuts are skipped while an input field has focus, so typing H or N into a field does
        // not trigger them.
        if (UIUtility.IsFocusOnInputField)
            return;

        // H calls GetClick(true) on the DecorateView controller.
        if (Input.GetKeyDown(KeyCode.H))
            (UIManager.Instance.GetController(UIType.DecorateView) as DecorateController).GetClick(true);

        // Left Ctrl held down plus N pressed this frame runs the same PlanAdd as adding a plan,
        // with a null argument.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.N))
            (UIManager.Instance.GetController(UIType.MainView) as MainController).PlanAdd(null);

    }
    void CloseBtnMouseEnter(GameObject obj)
    {
        // Hover colour is orange (1, 140/255, 20/255); CloseBtnMouseExit returns it to white.
        obj.transform.Find("Button/Background").GetComponent<Image>().color = new Color(1, 140 / 255f, 20 / 255f);
    }
    public void CloseBtnMouseExit(GameObject obj)
    {
        obj.transform.Find("Button/Background").GetComponent<Image>().color = Color.white;
    }
    public override void Show(System.Action callback = null)
    {
        base.Show(callback);
        UIManager.Instance.ShowUI(UIType.DecorateView);
    }

    protected override void WhenDestroy()
    {
        base.WhenDestroy();
        // Emptying MainModel here means the next MainView starts with no plans and no selection.
        MainModel.Instance.Reset();
    }
}
